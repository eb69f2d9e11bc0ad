/*
 * Searches a 5 by 3 grid with SpatialAStar, indexed [x, y], where some cells of column 2 are
 * blocked. The tests check that a path goes round the wall through its only gap, that an instance
 * can be searched more than once, and that the search returns null when there is no way through.
 */
using System.Linq;
using Landetor.Common.Math.Searching;
using Xunit;

namespace Landetor.Tests
{
    public class SpatialAStarTests
    {
        /// <summary>
        /// The search context is ignored. Walkability comes only from the Walkable field.
        /// </summary>
        private class Cell : IPathNode<object>
        {
            public int X;
            public int Y;
            public bool Walkable = true;

            public bool IsWalkable(object inContext)
            {
                return Walkable;
            }
        }

        /// <summary>
        /// A 5 x 3 grid with the cells of column 2 blocked where <paramref name="wallRows"/> says.
        /// </summary>
        private static Cell[,] gridWithWall(params int[] wallRows)
        {
            var grid = new Cell[5, 3];
            for (var x = 0; x < 5; x++)
                for (var y = 0; y < 3; y++)
                    grid[x, y] = new Cell { X = x, Y = y, Walkable = x != 2 || !wallRows.Contains(y) };
            return grid;
        }

        [Fact]
        public void Search_GoesRoundTheWallThroughItsGap_OnAnInstanceSearchedBefore()
        {
            var grid = gridWithWall(0, 1);
            var search = new SpatialAStar<Cell, object>(grid);
            // A search between neighbouring cells returns both cells, so a path includes its start
            // and its end.
            Assert.Equal(new[] { grid[0, 2], grid[1, 2] }, search.Search(0, 2, 1, 2, null));

            // This reuses the instance that was just searched, to show that the earlier search
            // leaves nothing behind.
            var path = search.Search(0, 0, 4, 0, null).ToList();

            // The gap at (2,2) is the only way through: straight diagonals down to it and back up.
            Assert.Equal(new[] { "0,0", "1,1", "2,2", "3,1", "4,0" }, path.Select(c => c.X + "," + c.Y));
        }

        [Fact]
        public void Search_ReturnsNull_WhenTheWallHasNoGap()
        {
            var search = new SpatialAStar<Cell, object>(gridWithWall(0, 1, 2));

            // With all three rows of column 2 blocked, the result is null rather than an empty
            // path.
            Assert.Null(search.Search(0, 0, 4, 0, null));
        }
    }
}
