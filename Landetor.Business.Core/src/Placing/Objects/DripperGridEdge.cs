/*
 * Links two grid nodes as the start and end of an edge.
 */
namespace Landetor.Business.Core.Placing.Objects
{
    public class DripperGridEdge
    {
        public DripperGridNode NodeStart { get; set; }
        public DripperGridNode NodeEnd { get; set; }
    }
}
