namespace Landetor.Common.Designer.Scene
{
    /// <summary>
    /// How ISceneBackground sizes the background image against the page.
    /// </summary>
    public enum BackgroundImageSizeMode
    {
        Normal,
        FitToPage
    }
}
