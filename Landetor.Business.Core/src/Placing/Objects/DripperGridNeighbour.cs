/*
 * Names the four side neighbours of a grid cell; Count equals four.
 */
namespace Landetor.Business.Core.Placing.Objects
{
    public enum DripperGridNeighbour : int 
    {
        Up = 0,
        Right,
        Down,
        Left,
        Count,
        Invalid
    }
}
