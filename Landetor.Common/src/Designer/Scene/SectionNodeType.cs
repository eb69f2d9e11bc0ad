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
        ValveBox,

        Null = Unknown,
        /// <summary>A sprinkler end of a pipe.</summary>
        Public = Sprinkler,
        SectionOutlet = Sprinkler,
        EmptyNode = Sprinkler,
        /// <summary>The valve box end of a section, which carries the valve id.</summary>
        ValveBoxConnection = ValveBox,
        Valve = ValveBox,
        Compressor = ValveBox,
        /// <summary>A joint or knee of pipes, which carries a connector.</summary>
        Joint = 4,
        Internal = Joint,
        Connector = Joint,
        FilledNode = Joint
    }
}
