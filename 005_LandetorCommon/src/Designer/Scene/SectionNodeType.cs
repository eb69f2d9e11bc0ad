namespace Landetor.Common.Designer.Scene
{
    /// <summary>
    /// Unknown is value 0, the default for a node whose type was never set.
    /// </summary>
    public enum SectionNodeType
    {
        Unknown,
        Sprinkler,
        Phantom,
        ValveBox
    }
}
