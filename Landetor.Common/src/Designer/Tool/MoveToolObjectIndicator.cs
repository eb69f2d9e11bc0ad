/*
 * Indicator shapes for the move tool, where each alias shares the value of a base member.
 */
namespace Landetor.Common.Designer.Tool
{
    public enum MoveToolObjectIndicator
    {
        None,
        Arrows, 
        Circle,

        CrossArrows = Arrows,
        Cross = Arrows,
        CircularArrows = Circle,
        Round = Circle
    }
}
