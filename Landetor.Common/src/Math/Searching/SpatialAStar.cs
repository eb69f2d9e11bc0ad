using System.Collections.Generic;

namespace Landetor.Common.Math.Searching
{
    /// <summary>
    /// A* search over a 2D grid of nodes indexed [x, y]. Each cell links to its 8 neighbours;
    /// a straight step costs 1 and a diagonal step √2. One instance can be searched many times.
    /// </summary>
    public class SpatialAStar<TPathNode, TUserContext> where TPathNode : IPathNode<TUserContext>
    {
        private static readonly double Sqrt2 = System.Math.Sqrt(2.0);

        private readonly TPathNode[,] _grid;
        private readonly searchNode[,] _searchNodes;
        private readonly PriorityQueue<searchNode> _openSet = new PriorityQueue<searchNode>(new searchNodeComparer());
        private int _searchId;

        /// <summary>
        /// The scene position of cell [0, 0].
        /// </summary>
        public Vector2 SpatialTopLeftCoord { get; set; }

        public int Width
        {
            get { return _grid.GetLength(0); }
        }

        public int Height
        {
            get { return _grid.GetLength(1); }
        }

        public SpatialAStar(TPathNode[,] grid)
        {
            _grid = grid;
            _searchNodes = new searchNode[Width, Height];
            for (var x = 0; x < Width; x++)
            {
                for (var y = 0; y < Height; y++)
                {
                    _searchNodes[x, y] = new searchNode { X = x, Y = y };
                }
            }
        }

        /// <summary>
        /// Finds a shortest path over walkable cells. The start cell itself is not tested for
        /// walkability.
        /// </summary>
        /// <returns>The cells from start to end, both included, or null when there is no path.</returns>
        public IEnumerable<TPathNode> Search(int startX, int startY, int endX, int endY, TUserContext userContext)
        {
            // Nodes stamped by an earlier search count as unvisited, so nothing needs clearing.
            _searchId++;
            _openSet.Clear();

            var start = _searchNodes[startX, startY];
            var end = _searchNodes[endX, endY];
            visit(start, null, 0.0, end);
            _openSet.Push(start);

            while (_openSet.Count > 0)
            {
                var current = _openSet.Pop();
                if (current == end)
                    return buildPath(end);

                current.Closed = true;

                for (var dx = -1; dx <= 1; dx++)
                {
                    for (var dy = -1; dy <= 1; dy++)
                    {
                        var x = current.X + dx;
                        var y = current.Y + dy;
                        if ((dx == 0 && dy == 0) || x < 0 || y < 0 || x >= Width || y >= Height)
                            continue;

                        var neighbour = _searchNodes[x, y];
                        var isNew = neighbour.SearchId != _searchId;
                        if (!isNew && neighbour.Closed)
                            continue;
                        if (!_grid[x, y].IsWalkable(userContext))
                            continue;

                        var cost = current.Cost + (dx != 0 && dy != 0 ? Sqrt2 : 1.0);
                        if (isNew)
                        {
                            visit(neighbour, current, cost, end);
                            _openSet.Push(neighbour);
                        }
                        else if (cost < neighbour.Cost)
                        {
                            neighbour.Parent = current;
                            neighbour.Estimate += cost - neighbour.Cost;
                            neighbour.Cost = cost;
                            _openSet.Update(neighbour);
                        }
                    }
                }
            }

            return null;
        }

        private void visit(searchNode node, searchNode parent, double cost, searchNode end)
        {
            node.SearchId = _searchId;
            node.Closed = false;
            node.Parent = parent;
            node.Cost = cost;
            node.Estimate = cost + distance(node, end);
        }

        /// <summary>
        /// The octile distance: the cost of the cheapest 8-neighbour path with no obstacles.
        /// </summary>
        private static double distance(searchNode a, searchNode b)
        {
            var dx = System.Math.Abs(a.X - b.X);
            var dy = System.Math.Abs(a.Y - b.Y);
            return System.Math.Max(dx, dy) + (Sqrt2 - 1.0) * System.Math.Min(dx, dy);
        }

        private IEnumerable<TPathNode> buildPath(searchNode end)
        {
            var path = new List<TPathNode>();
            for (var node = end; node != null; node = node.Parent)
            {
                path.Add(_grid[node.X, node.Y]);
            }
            path.Reverse();
            return path;
        }

        private class searchNode : IIndexedObject
        {
            public int X;
            public int Y;
            public int SearchId;
            public bool Closed;
            public searchNode Parent;
            /// <summary>
            /// The cost from the start.
            /// </summary>
            public double Cost;
            /// <summary>
            /// Cost plus the estimated rest to the end; the queue's key.
            /// </summary>
            public double Estimate;

            public int Index { get; set; }
        }

        private class searchNodeComparer : IComparer<searchNode>
        {
            public int Compare(searchNode a, searchNode b)
            {
                return a.Estimate.CompareTo(b.Estimate);
            }
        }
    }
}
