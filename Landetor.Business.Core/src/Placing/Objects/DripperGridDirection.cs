namespace Landetor.Business.Core.Placing.Objects
{
    /// <summary>
    /// The four grid steps that index DripperGridNode.Neighbours. The values match
    /// DripperGridNeighbour, so opposite directions are two apart.
    /// </summary>
    public enum DripperGridDirection : int
    {
        NorthEast = 0,
        SouthEast,
        SouthWest,
        NorthWest
    }
}
