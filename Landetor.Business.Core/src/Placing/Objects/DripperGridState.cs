/*
 * Holds the state of a depth-first path search over a grid of DripperGridNodes. A flat stateNode
 * array, indexed by v * dimU + u, records which cells are on the current path, the direction to
 * each cell's parent and child, and which neighbour directions have already been tried. CheckNode
 * either starts a path at a node or extends it by one neighbour, and pushes nodes that still have
 * untried directions onto a stack. To branch, a caller pops a node with
 * GetAvailableNeighboursBack, cuts the path after it with MoveBackTo, and asks GetNextNeighbour
 * for a fresh direction. Stats tracks the checked nodes and the number of straight runs.
 */
using System.Collections.Generic;

namespace Landetor.Business.Core.Placing.Objects
{
    /// <summary>
    /// Represents algorithm state used for finding continous line across the designated dripper grid.
    /// It handles path graph, branching and going backwards in case that the path fails and can't get to the
    /// specified destination point.
    /// </summary>
    public class DripperGridState
    {
        /// <summary>
        /// CheckNode compares against Peek so that the same node is not pushed twice in a row.
        /// </summary>
        private Stack<stateNode> _withNeighbours; // Stores nodes with not yet checked neighbours

        // Dimensionalities : rows('y' axis) = number of rows, columns('x' axis) = number of columns
        private int _dimU; // dimension along X
        private int _dimV; // dimension along Y

        /// <summary>
        /// One entry per cell at index v * _dimU + u; for example, with _dimU 5, cell (u 2, v 3) is
        /// at 17. A default entry has IsValid false, meaning the cell is not on the current path.
        /// </summary>
        private stateNode[] _checkedNodes; 

        /// <summary>
        /// Direction of the current straight run; a move that changes it counts as a new line in
        /// Stats.
        /// </summary>
        private lineDir _curLineDir;

        /// <summary>
        /// How many nodes were checked, and how many lines were created
        /// </summary>
        public DripperGridStateStat Stats { get; private set; }

        /// <summary>
        /// Last checked node - it could be any node, i.e the last node in line or node from
        /// line that is concurrent with last node in line(used with branching)
        /// </summary>
        public DripperGridNode LastCheckedNode { get; private set; }

        private DripperGridState()
        { 
        }

        public DripperGridState(int dimU, int dimV)
        {
            _dimU = dimU;
            _dimV = dimV;
            _checkedNodes = new stateNode[dimU * dimV];
            Stats = new DripperGridStateStat();
            _withNeighbours = new Stack<stateNode>();

            _curLineDir = lineDir.None;
        }

        /// <summary>
        /// The copy starts with an empty branch stack, so GetAvailableNeighboursBack returns null
        /// on it until new nodes are checked. Checked arrays are copied so that marking tried
        /// directions in one copy leaves the other untouched; Node references are shared.
        /// </summary>
        public DripperGridState Clone()
        {
            DripperGridState copy = new DripperGridState();
            copy._withNeighbours = new Stack<stateNode>();
            copy._dimU = this._dimU;
            copy._dimV = this._dimV;
            copy.LastCheckedNode = this.LastCheckedNode;
            copy.Stats = this.Stats.Clone();
            copy._curLineDir = this._curLineDir;
            copy._checkedNodes = (stateNode[])this._checkedNodes.Clone();
            for (int i = 0; i < copy._checkedNodes.Length; ++i)
            {
                // Each stateNode gets its own copy of its Checked array.
                if (copy._checkedNodes[i].Checked != null)
                {
                    copy._checkedNodes[i] = copy._checkedNodes[i].Clone();
                }
            }

            return copy;
        }

        public IList<DripperGridNode> GetNodesList(DripperGridNode lastNode)
        {
            List<DripperGridNode> nodesList = new List<DripperGridNode>();
            if(lastNode == null)
            {
                return nodesList;
            }
            // Follows ParentNeighbour links, so the list runs from lastNode back to the path
            // start. The walk stops at a cell that is not valid or has no parent, but lastNode is
            // always included.
            for (DripperGridNode node = lastNode; node != null;)
            {
                nodesList.Add(node);
                stateNode state = _checkedNodes[node.v * _dimU + node.u];
                if (!state.IsValid || state.ParentNeighbour == DripperGridNeighbour.Invalid)
                {
                    break;
                }

                node = node.Neighbours[(int)state.ParentNeighbour];
            }

            return nodesList;
        }

        /// <summary>
        /// Picks the lowest-index direction that has a neighbour, has not been tried from this
        /// node, and leads to a cell not already on the path. It returns Invalid at once when
        /// NeighboursLeft is zero.
        /// </summary>
        private DripperGridNeighbour findNextNeighbour(stateNode nodeToCheck)
        {
            if(nodeToCheck.NeighboursLeft <= 0)
            {
                return DripperGridNeighbour.Invalid;
            }
            int index = 0;
            for(; index < nodeToCheck.Checked.Length; ++index)
            {
                var neigh = nodeToCheck.Node.Neighbours[index];
                if(neigh != null && nodeToCheck.Checked[index] == false)
                {
                    stateNode neighState = _checkedNodes[neigh.v * _dimU + neigh.u];
                    if(neighState.IsValid == false)
                    {
                        // we found next available state
                        break;
                    }
                }
            }
            // if we crossed boundary - it means we haven't found next neighbour
            if(index == nodeToCheck.Checked.Length)
            {
                return DripperGridNeighbour.Invalid;
            }
            return (DripperGridNeighbour)index;
        }

        /// <summary>
        /// Counts with the same test that findNextNeighbour uses.
        /// </summary>
        private int getNeigboursLeft(stateNode nodeToCheck)
        {
            int result = 0;
            for (int index = 0; index < nodeToCheck.Checked.Length; ++index)
            {
                var neigh = nodeToCheck.Node.Neighbours[index];
                if (neigh != null && nodeToCheck.Checked[index] == false)
                {
                    stateNode neighState = _checkedNodes[neigh.v * _dimU + neigh.u];
                    if (neighState.IsValid == false)
                    {
                        ++result;
                    }
                }
            }
            return result;
        }

        public DripperGridNeighbour GetNextNeighbour(DripperGridNode curNode)
        {
            stateNode curState = _checkedNodes[curNode.v * _dimU + curNode.u];
            if(curState.IsValid == false)
            {
                return DripperGridNeighbour.Invalid;
            }
            return findNextNeighbour(curState);
        }

        /// <summary>
        /// This function marks the node we're currently at as checked, as well as marks child - the node 
        /// we just went to.
        /// </summary>
        /// <param name="curNode">The node we're coming from</param>
        /// <returns>The node we'ra coming to</returns>
        public DripperGridNode CheckNode(DripperGridNode curNode, DripperGridNeighbour neighbourToAdd)
        {
            // CheckedNodesCount goes up for every call, including one that only starts a path.
            LastCheckedNode = curNode;
            ++Stats.CheckedNodesCount;

            stateNode curState = _checkedNodes[curNode.v * _dimU + curNode.u];
            // In case that current node is not check - check it - set it to 
            // valid with neighbours to go to
            if (curState.IsValid == false || neighbourToAdd == DripperGridNeighbour.Invalid)
            {
                // Starting case, used when curNode is off the path or no direction is given. The
                // node is reset to a path start with no parent and nothing tried. NeighboursLeft
                // comes from NumNeighbours without checking which neighbours are on the path, and
                // curNode itself is returned.
                curState = new stateNode(true);
                curState.Node = curNode;
                curState.NeighboursLeft = curNode.NumNeighbours;

                _checkedNodes[curNode.v * _dimU + curNode.u] = curState;
                if(curState.NeighboursLeft > 0)
                {
                    _withNeighbours.Push(curState);
                }

                return curNode;
            }

            // Set destination one as checked with the neighbour we came from
            curState.ChildNeighbour = neighbourToAdd;
            // Marks the direction as tried, so that after backtracking findNextNeighbour does not
            // choose it again.
            curState.Checked[(int)neighbourToAdd] = true;
            if(curState.NeighboursLeft > 0)
            {
                --curState.NeighboursLeft;
            }

            _checkedNodes[curNode.v * _dimU + curNode.u] = curState;
            var nextNode = curNode.Neighbours[(int)neighbourToAdd];

            LastCheckedNode = nextNode;

            // Now destination one - mark as valid and set checked flags based on numNeighbours
            stateNode nextState = new stateNode(true);
            // The reached node always gets a fresh state. Its parent is the opposite of the move,
            // which lets GetNodesList and MoveBackTo walk back. curNode is already valid in the
            // array, so getNeigboursLeft does not count it.
            nextState.Node = nextNode;
            
            nextState.NeighboursLeft = getNeigboursLeft(nextState);
            switch(neighbourToAdd)
            {
                case DripperGridNeighbour.Up:
                    nextState.ParentNeighbour = DripperGridNeighbour.Down;
                    break;
                case DripperGridNeighbour.Down:
                    nextState.ParentNeighbour = DripperGridNeighbour.Up;
                    break;
                case DripperGridNeighbour.Left:
                    nextState.ParentNeighbour = DripperGridNeighbour.Right;
                    break;
                case DripperGridNeighbour.Right:
                    nextState.ParentNeighbour = DripperGridNeighbour.Left;
                    break;
            }
            _checkedNodes[nextNode.v * _dimU + nextNode.u] = nextState;

            // A change of v while running horizontally, or of u while running vertically, starts a
            // new line. For the path (0,0)→(1,0)→(2,0)→(2,1), the first move sets Horizontal with
            // 1 line and the turn to (2,1) makes 2.
            if (_curLineDir == lineDir.Horizontal && curNode.v != nextNode.v)
            {
                ++Stats.LinesCount;
                _curLineDir = lineDir.Vertical;
            }
            else if(_curLineDir == lineDir.Vertical && curNode.u != nextNode.u)
            {
                ++Stats.LinesCount;
                _curLineDir = lineDir.Horizontal;
            }
            else if(_curLineDir == lineDir.None)
            {
                if(curNode.v == nextNode.v)
                {
                    _curLineDir = lineDir.Horizontal;
                }
                else if(curNode.u == nextNode.u)
                {
                    _curLineDir = lineDir.Vertical;
                }
                ++Stats.LinesCount;
            }

            // curNode stays on the stack while it has untried directions. Once it has none left,
            // it is popped if it is on top.
            if(curState.NeighboursLeft > 0)
            {
                if(_withNeighbours.Count > 0)
                {
                    if(_withNeighbours.Peek().Node != curState.Node)
                    {
                        _withNeighbours.Push(curState);
                    }
                }
                else
                {
                    _withNeighbours.Push(curState);
                }
            }
            else if(_withNeighbours.Count > 0 && _withNeighbours.Peek().Node == curState.Node)
            {
                _withNeighbours.Pop();
            }

            return nextNode;
        }

        /// <summary>
        /// Returns null when no node with untried directions remains, which ends the search.
        /// </summary>
        public DripperGridNode GetAvailableNeighboursBack()
        {
            if(_withNeighbours.Count == 0)
            {
                return null;
            }
            return _withNeighbours.Pop().Node;
        }

        /// <summary>
        /// Clears every cell after startNode along the ChildNeighbour chain. startNode keeps its
        /// Checked flags, so GetNextNeighbour from it yields an untried direction. Nothing changes
        /// if startNode is off the path or has no child.
        /// </summary>
        public void MoveBackTo(DripperGridNode startNode)
        {
            if(startNode == null)
            {
                return;
            }

            stateNode startState = _checkedNodes[startNode.v * _dimU + startNode.u];
            if (startState.IsValid == false || startState.ChildNeighbour == DripperGridNeighbour.Invalid)
            {
                return;
            }

           
            // The run direction is restored from the move into startNode; it is None when
            // startNode has no parent.
            lineDir lastDir =  lineDir.None;

            if(startState.ParentNeighbour != DripperGridNeighbour.Invalid)
            {
                var parent = startNode.Neighbours[(int)startState.ParentNeighbour];
                if(startNode.u == parent.u)
                {
                    lastDir = lineDir.Vertical;
                }
                else if(startNode.v == parent.v)
                {
                    lastDir = lineDir.Horizontal;
                }
            }
            _curLineDir = lastDir;

            // Lets see what the child state was and travel from there invalidating path
            var curNode = startNode.Neighbours[(int)startState.ChildNeighbour];

            
            stateNode curState = _checkedNodes[curNode.v * _dimU + curNode.u];
            stateNode prevState = startState;
            // The walk stops at the first cell that is not valid or has no child. For each cleared
            // cell, the counters are undone with the same turn rule CheckNode uses and are clamped
            // at zero.
            while (curState.IsValid)
            {
                // Clear state
                _checkedNodes[curState.Node.v * _dimU + curState.Node.u].IsValid = false;
                --Stats.CheckedNodesCount;
                if(Stats.CheckedNodesCount < 0)
                {
                    Stats.CheckedNodesCount = 0;
                }
                // Polish to see that when we move back the number of lines stays right
                if(lastDir == lineDir.Horizontal && 
                   prevState.Node.v != curState.Node.v)
                {
                    --Stats.LinesCount;
                    lastDir = lineDir.Vertical;
                }
                else if(lastDir == lineDir.Vertical &&
                        prevState.Node.u != curState.Node.u)
                {
                    --Stats.LinesCount;
                    lastDir = lineDir.Horizontal;
                }
                else if(lastDir == lineDir.None)
                {
                    --Stats.LinesCount;
                }
                if(Stats.LinesCount < 0)
                {
                    Stats.LinesCount = 0;
                }

                if (curState.ChildNeighbour == DripperGridNeighbour.Invalid)
                {
                    break;
                }

                curNode = curState.Node.Neighbours[(int)curState.ChildNeighbour];
                prevState = curState;
                curState = _checkedNodes[curNode.v * _dimU + curNode.u];
            } 
            
            
        }

        enum lineDir
        {
            None,
            Horizontal,
            Vertical
        }

        /// <summary>
        /// stateNode is a struct, so values read from _checkedNodes are copies and changes must be
        /// written back to the array. The Checked array, however, is a shared reference, which is
        /// why Clone copies it.
        /// </summary>
        private struct stateNode
        {
            public DripperGridNode Node;
            public bool[] Checked; // 0-Up,1-Down,2-Left,3-Right
            public DripperGridNeighbour ChildNeighbour;
            public DripperGridNeighbour ParentNeighbour;
            public int NeighboursLeft;
            public bool IsValid;

            /// <summary>
            /// A default-constructed struct leaves Checked null; this constructor allocates the
            /// four direction flags.
            /// </summary>
            public stateNode(bool valid)
            {
                Checked = new bool[4];
                ChildNeighbour = DripperGridNeighbour.Invalid;
                ParentNeighbour = DripperGridNeighbour.Invalid;
                Node = null;
                NeighboursLeft = 0;
                IsValid = valid;
            }

            /// <summary>
            /// Checked must not be null here; DripperGridState.Clone checks for that before
            /// calling.
            /// </summary>
            public stateNode Clone()
            {
                return new stateNode() { Node = this.Node, Checked = (bool[])this.Checked.Clone(), 
                                         ChildNeighbour = this.ChildNeighbour, ParentNeighbour = this.ParentNeighbour, 
                                         IsValid = this.IsValid, NeighboursLeft = this.NeighboursLeft};
            }
        }
    }
}
