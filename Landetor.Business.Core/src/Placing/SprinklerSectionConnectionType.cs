/*
 * Kinds of link by which a sprinkler section can be connected.
 */
namespace Landetor.Business.Core.Placing
{
    public enum SprinklerSectionConnectionType
    {
        Unknown = 0,
        EdgeDirect,
        InnerDirect,
        Path,
        ValveBoxConnection
    }
}
