/*
 * Records a search state's checked-node count, line count and last node, and ranks two such
 * states.
 */
namespace Landetor.Business.Core.Placing.Objects
{
    public class DripperGridStateStat 
    {

        public int CheckedNodesCount { get; set; }

        public int LinesCount { get; set; }

        public DripperGridNode LastNode { get; set; }

        /// <summary>
        /// More checked nodes wins; on a tie, fewer or equal lines wins: (5 nodes, 3 lines) against
        /// (5, 4) gives true, and the reverse gives false.
        /// </summary>
        public bool BetterEqualThan(DripperGridStateStat other)
        {
            if (this.CheckedNodesCount < other.CheckedNodesCount)
                return false;

            if (this.CheckedNodesCount > other.CheckedNodesCount)
                return true;

            if (this.LinesCount > other.LinesCount)
                return false;

            return true;
        }


        /// <summary>
        /// Copies shallowly: LastNode still refers to the same node object.
        /// </summary>
        public DripperGridStateStat Clone()
        {
            DripperGridStateStat r = new DripperGridStateStat() { 
                CheckedNodesCount = CheckedNodesCount,
                LastNode = LastNode,
                LinesCount = LinesCount,
            };

            return r;
        }
    }
}
