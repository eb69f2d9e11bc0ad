namespace Landetor.Common.Designer.Scene
{
    /// <summary>
    /// How ISceneBackground sizes the background image against the page.
    /// </summary>
    public enum BackgroundImageSizeMode
    {
        Normal,
        FitToPage,

        /// <summary>The image at its own size times BackgroundImageScale.</summary>
        Original = Normal,
        Scale = Normal,
        /// <summary>The image stretched to the page.</summary>
        Stretch = FitToPage,
        AlignWithPage = FitToPage
    }
}
