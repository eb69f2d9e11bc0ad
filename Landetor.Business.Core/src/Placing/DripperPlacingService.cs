/*
 * Places drippers in a polygon bed. It lays a square grid, aligned with the bed's longest edge,
 * over the bed and links each grid node to its four side neighbours. A backtracking search over
 * DripperGridState then finds the best walks through the grid. Each kept state becomes one
 * DripperPlacingResult whose path is the ordered node positions. findOrientedBound supplies the
 * rotated rectangle that ExecuteGridPlacing fills with points, and BeginExecuteGridPlacing and
 * EndExecuteGridPlacing run the same work on the thread pool. Cancellation is polled in the grid,
 * linking and search loops.
 */
namespace Landetor.Business.Core.Placing
{
	using Landetor.Business.Core.Placing.Objects;
	using Landetor.Business.Core.Repository;
	using Landetor.Common.Async;
	using Landetor.Common.Math;
	using Landetor.Model.DTO.Core;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;

	public class DripperPlacingService
	{
		/// <summary>
		/// Turns a search state into a result holding one DripperPlacing whose path is the
		/// positions of the nodes GetNodesList returns for lastNode, in that order; an empty node
		/// list yields a result with no drippers, not null.
		/// </summary>
		private DripperPlacingResult getResult(DripperGridState state, DripperGridNode lastNode)
		{
			DripperPlacingResult result = new DripperPlacingResult();
			IList<DripperGridNode> path = state.GetNodesList(lastNode);
			if (path.Count == 0)
			{
				return result; 
			}

			DripperPlacing placing = new DripperPlacing();
			for (int i = 0; i < path.Count; i++)
			{
				placing.Path.Add(path[i].Position);
			}

			result.Drippers.Add(placing);
			return result; 
		}

		/// <summary>
		/// Builds a rectangle aligned with the bed's longest edge from the bed's axis-aligned box.
		/// A line is drawn through each box corner, alternating between edgeDir and edgeNormal, and
		/// each pair of neighbouring lines is intersected to give a rectangle corner.
		/// </summary>
		private Vector2[] findOrientedBound(DripperBound bound, out Vector2 edgeDir, out Vector2 edgeNormal)
		{
			Edge longestEdge = bound.GetLongestEdge();
			edgeDir = longestEdge.End - longestEdge.Start;
			edgeDir.Normalize();
			edgeNormal = longestEdge.GetNormal();

			// a faster method would be with angles, but lest overcomplicate things
			Vector2 dim = bound.TopLeft - bound.BottomRight;
			// Perpendicular lines through two adjacent corners meet at most one side length from
			// either corner, so reaching half of three diagonals to each side is always enough for
			// every intersection to be found.
			double length = dim.Length * 3.0;

			Vector2[] boundPoints = new Vector2[] 
				{
					bound.TopLeft, 
					new Vector2(bound.BottomRight.x, bound.TopLeft.y), 
					bound.BottomRight, 
					new Vector2(bound.TopLeft.x, bound.BottomRight.y)
				};

			// find the point which would have the longest path along the edge direction
			// to begin with
			int pt = 0;
			double longestDist = -1.0;
			for (int i = 0; i < boundPoints.Length; i++)
			{
				// The corner farthest from the longest edge is chosen, and its line along edgeDir
				// becomes the bottom side.
				Vector2 closestPoint = longestEdge.Segment.ClosestTo(boundPoints[i]);
				double vanillaLength = (closestPoint - boundPoints[i]).Length;
				if (vanillaLength > longestDist)
				{
					pt = i;
					longestDist = vanillaLength;
				}
			}

			// create segments 
			Vector2 bottomStart = boundPoints[pt] + edgeDir * (length * 0.5);
			Vector2 bottomEnd = boundPoints[pt] - edgeDir * (length * 0.5);
			Segment segBottom = new Segment(bottomStart, bottomEnd);

			// Walks the corners in the order TL, (BR.x, TL.y), BR, (TL.x, BR.y) with wrap-around;
			// for example, a bottom at corner 2 puts left at 3, top at 0 and right at 1.
			pt = (pt + 1) % 4;
			Vector2 leftStart = boundPoints[pt] + edgeNormal * (length * 0.5);
			Vector2 leftEnd = boundPoints[pt] - edgeNormal * (length * 0.5);
			Segment segLeft = new Segment(leftStart, leftEnd);

			pt = (pt + 1) % 4;
			Vector2 topStart = boundPoints[pt] - edgeDir * (length * 0.5);
			Vector2 topEnd = boundPoints[pt] + edgeDir * (length * 0.5);
			Segment segTop = new Segment(topStart, topEnd);

			pt = (pt + 1) % 4;
			Vector2 rightStart = boundPoints[pt] - edgeNormal * (length * 0.5);
			Vector2 rightEnd = boundPoints[pt] + edgeNormal * (length * 0.5);
			Segment segRight = new Segment(rightStart, rightEnd);

			// Corners come out as bottom-right, bottom-left, top-left and top-right; a pair of
			// lines that fails to intersect leaves its entry unset.
			Vector2[] resultIntPoints = new Vector2[4];
			Vector2 intPoint;
			if (segBottom.Intersection(segRight, out intPoint))
			{
				resultIntPoints[0] = intPoint;
			}

			if (segBottom.Intersection(segLeft, out intPoint))
			{
				resultIntPoints[1] = intPoint;
			}

			if (segTop.Intersection(segLeft, out intPoint))
			{
				resultIntPoints[2] = intPoint;
			}

			if (segTop.Intersection(segRight, out intPoint))
			{
				resultIntPoints[3] = intPoint;
			}

			return resultIntPoints;
		}

		public IList<DripperPlacingResult> ExecuteGridPlacing(DripperBound bound, DripperPlacingArgs args, Action<DripperPlacingResult> updateCallback)
		{
			Dripper dripper = args.AvailableDripper;
			double delta = dripper.Range;

			DripperGrid grid = new DripperGrid();
			Vector2 edgeDir;
			Vector2 edgeNormal;
			Vector2[] orientedBoundPoints = this.findOrientedBound(bound, out edgeDir, out edgeNormal);
			
			// The corner with the least summed projection on edgeDir and edgeNormal is the grid
			// origin; rows run along edgeDir and step along edgeNormal.
			Vector2 bottomRight = orientedBoundPoints.OrderBy(p => p.Dot(edgeDir) + p.Dot(edgeNormal)).First();

			// Both sides are padded by one delta because both loops start half a step before the
			// edge.
			double length = (orientedBoundPoints[1] - orientedBoundPoints[0]).Length + delta;
			double width = (((orientedBoundPoints[2] - orientedBoundPoints[1]).Length + delta));

			// With width 10 and delta 4, the row offsets are -2, 2, 6 and 10, giving four rows, so
			// maxGridV ends at 4; maxGridU ends at the last row's column count, which every row
			// shares because all rows use the same length.
			int maxGridU = 0;
			int maxGridV = 0;
			
			// generate grid
			for (double pathOffset = -delta / 2.0; pathOffset <= width; pathOffset += delta, maxGridV++)
			{
				Vector2 pt = bottomRight + edgeNormal * pathOffset + edgeDir * (-delta / 2.0);
				maxGridU = 0;

				for (double pathL = -delta / 2.0; pathL <= length; pathL += delta, maxGridU++)
				{
					args.CheckCancellation();

					// Points outside the bed are skipped, but u and v still advance, so indices
					// keep their places across holes and lookups by index stay consistent.
					if (bound.IsPointInside(pt, false))
					{
						grid.AddNode(pt, maxGridU, maxGridV);
					}

					pt += edgeDir * delta;
				}
			}
			
			// setup neighbours
			foreach (DripperGridNode node in grid.Nodes)
			{
				args.CheckCancellation();
				DripperGridNode neighbour = null;
				// Each link is written on both nodes, so a later node whose slot was already
				// filled skips the lookup. u±1 pairs NorthEast with SouthWest, and v±1 pairs
				// SouthEast with NorthWest.
				if (node.Neighbours[(int)DripperGridDirection.NorthEast] == null)
				{
					neighbour = grid.GetNode(node.u + 1, node.v);
					if (neighbour != null)
					{
						node.Neighbours[(int)DripperGridDirection.NorthEast] = neighbour;
						neighbour.Neighbours[(int)DripperGridDirection.SouthWest] = node;
					}
				}

				if (node.Neighbours[(int)DripperGridDirection.SouthEast] == null)
				{
					neighbour = grid.GetNode(node.u, node.v + 1);
					if (neighbour != null)
					{
						node.Neighbours[(int)DripperGridDirection.SouthEast] = neighbour;
						neighbour.Neighbours[(int)DripperGridDirection.NorthWest] = node;
					}
				}

				if (node.Neighbours[(int)DripperGridDirection.SouthWest] == null)
				{
					neighbour = grid.GetNode(node.u - 1, node.v);
					if (neighbour != null)
					{
						node.Neighbours[(int)DripperGridDirection.SouthWest] = neighbour;
						neighbour.Neighbours[(int)DripperGridDirection.NorthEast] = node;
					}
				}

				if (node.Neighbours[(int)DripperGridDirection.NorthWest] == null)
				{
					neighbour = grid.GetNode(node.u, node.v - 1);
					if (neighbour != null)
					{
						node.Neighbours[(int)DripperGridDirection.NorthWest] = neighbour;
						neighbour.Neighbours[(int)DripperGridDirection.SouthEast] = node;
					}
				}
			}
			
			// A bed too small to hold a grid point has nothing to place.
			if (grid.Nodes.Count == 0)
			{
				return new List<DripperPlacingResult>();
			}

			// do the sectioning
			DripperGridNode currentNode = grid.Nodes[0];
			DripperGridState bestState = new DripperGridState(maxGridU, maxGridV);
			// Debug builds stop here when the grid has 65536 or more nodes.
			System.Diagnostics.Debug.Assert(grid.Nodes.Count < (1 << 16), "Invalid hash value");
			bestState.CheckNode(currentNode, DripperGridNeighbour.Invalid);

			// best solutions
			IList<DripperGridState> bestStates = new List<DripperGridState>();
			DripperGridStateStat bestStateStats = null;
			int updatePeriod = 0;

			while(true)
			{
				args.CheckCancellation();
				DripperGridNeighbour neighbour = bestState.GetNextNeighbour(currentNode);

				DripperGridStateStat stats = bestState.Stats;
				// A branch ends when no neighbour is left, or, once a best exists, when it already
				// has more lines than the best, which prunes it.
				if (neighbour == DripperGridNeighbour.Invalid || (bestStateStats != null && stats.LinesCount > bestStateStats.LinesCount))
				{
					// A state at least as good becomes the new reference, and stored states that
					// are not at least as good are dropped, so equally good states are kept side
					// by side. Clones are required because bestState keeps changing as the search
					// goes on.
					if (bestStateStats == null || stats.BetterEqualThan(bestStateStats))
					{
						bestStateStats = stats.Clone();
						// clean up the list, 
						int checkedSth = 0;
						while (checkedSth < bestStates.Count)
						{
							DripperGridStateStat lineStats = bestStates[checkedSth].Stats;
							if (lineStats.BetterEqualThan(bestStateStats))
							{
								checkedSth++;
							}
							else
							{
								bestStates.RemoveAt(checkedSth);
							}
						}

						bestStates.Add(bestState.Clone());
					}

					// The callback fires on every (UpdatePeriod + 1)th finished branch: with
					// UpdatePeriod 3, the counter goes 0, 1, 2, 3 and the callback fires at the
					// fourth.
					if (updatePeriod >= args.UpdatePeriod)
					{
						if (updateCallback != null)
						{
							updateCallback(this.getResult(bestState, currentNode));
						}

						updatePeriod = 0;
					}
					else
					{
						updatePeriod++;
					}

					// get another node to check
					DripperGridNode nodeBack = bestState.GetAvailableNeighboursBack();
					if (nodeBack == null)
					{
						break;
					}

					bestState.MoveBackTo(nodeBack);
					currentNode = nodeBack;
					continue;
				}

				// The walk continues from the node that CheckNode returns.
				currentNode = bestState.CheckNode(currentNode, neighbour);
			}

			
			IList<DripperPlacingResult> result = new List<DripperPlacingResult>();
			foreach (DripperGridState bestStateCurrent in bestStates)
			{
				// Each stored state yields its own result, built from its LastCheckedNode, so the
				// list holds one result per equally good solution.
				DripperPlacingResult stateResult = getResult(bestStateCurrent, bestStateCurrent.LastCheckedNode);
				result.Add(stateResult);
			}

			return result;
		}

		/// <summary>
		/// Runs the placing on the thread pool. An exception thrown inside the work item, a cancel
		/// included, is passed to asyncResult and rethrown by EndExecuteGridPlacing.
		/// </summary>
		public IAsyncResult BeginExecuteGridPlacing(DripperBound bound, DripperPlacingArgs args, Action<DripperPlacingResult> updateCallback, AsyncCallback finishedCallback, object userState)
		{
			AsyncResult<IList<DripperPlacingResult>> asyncResult = new AsyncResult<IList<DripperPlacingResult>>(finishedCallback, userState);
			ThreadPool.QueueUserWorkItem((o) => 
				{
					IList<DripperPlacingResult> results;
					try
					{
						// Errors are caught so that they complete asyncResult instead of escaping
						// on the pool thread.
						results = ExecuteGridPlacing(bound, args, updateCallback);
					}
					catch (Exception ex)
					{
						asyncResult.SetComplete(ex, false);
						return;
					}

					asyncResult.SetComplete(results, false);
				});

			return asyncResult;
		}

		public IList<DripperPlacingResult> EndExecuteGridPlacing(IAsyncResult asyncResult)
		{
			AsyncResult<IList<DripperPlacingResult>> typedAsyncResult = AsyncResult<IList<DripperPlacingResult>>.End(asyncResult);
			return typedAsyncResult.Result;
		}
	}

	namespace Objects
	{
		public class DripperGridNode
		{
			public Vector2 Position
			{
				get; set;
			}

			public int u
			{
				get;
				set;
			}

			public int v
			{
				get;
				set;
			}

			/// <summary>
			/// There are four slots indexed by DripperGridDirection cast to int, and a null slot
			/// means no linked node on that side; NumNeighbours counts the non-null slots.
			/// </summary>
			public DripperGridNode[] Neighbours
			{
				get;
				private set;
			}

			public int NumNeighbours
			{
				get
				{
					int count = 0;
					for (int i = 0; i < this.Neighbours.Length; i++)
					{
						if (this.Neighbours[i] != null)
						{
							count++;
						}
					}

					return count;
				}
			}

			public DripperGridNode()
			{
				this.Neighbours = new DripperGridNode[4];
			}
		}

		public class DripperBound : BaseBound
		{
			public DripperBound()
			{ }

			public DripperBound(IList<Vector2> points)
				: base(points)
			{

			}
		}
	}
}
