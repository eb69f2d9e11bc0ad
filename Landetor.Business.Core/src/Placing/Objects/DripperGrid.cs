/*
 * Stores grid nodes addressed by integer (u, v) pairs, each with a position, in one list that
 * Nodes exposes directly.
 */
using System.Collections.Generic;
using System.Linq;
using Landetor.Common.Math;

namespace Landetor.Business.Core.Placing.Objects
{
    public class DripperGrid
    {
        List<DripperGridNode> _nodes;
        public List<DripperGridNode> Nodes {
            get{
                return _nodes;
            }
        }

        public DripperGrid()
        {
            _nodes = new List<DripperGridNode>();
        }

        public void AddNode(Vector2 position, int u, int v)
        {
            DripperGridNode node = new DripperGridNode(){
                Position = position,
                u = u, v = v
            };

            _nodes.Add(node);
        }

        public DripperGridNode GetNode(int u, int v)
        {
            // Scans the list in order and returns the first node with the given (u, v), or null
            // when none matches; AddNode does not reject duplicates.
            var r = _nodes.FirstOrDefault(el => el.u == u && el.v == v);
            return r;
        }
    }
}
