namespace Landetor.Business.Core.Placing
{
	using Landetor.Business.Core.Placing.Objects;
	using Landetor.Common.Math;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Represents a sprinkler section
	/// a section is a group of sprinklers which have a connection between start and end sprinklers
	/// and the sections &amp; their might need the same valve for ditching.
	/// </summary>
	public class SprinklerSection
	{
		/// <summary>
		/// Gets or sets the sprinkler connections.
		/// </summary>
		/// <value>
		/// The connections.
		/// </value>
		public IList<SprinklerSectionConnection> Connections
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the unique sprinklers of the section.
		/// </summary>
		public IEnumerable<SprinklerPlacing> UniqueSprinklers
		{
			// Built from connection ends, so a sprinkler without any connection is never part of
			// the section. A sprinkler shared by several connections counts once.
			get
			{
				HashSet<SprinklerPlacing> unique = new HashSet<SprinklerPlacing>();
				foreach (SprinklerSectionConnection conn in this.Connections)
				{
					if (conn.First != null)
					{
						unique.Add(conn.First);
					}

					if (conn.Second != null)
					{
						unique.Add(conn.Second);
					}
				}

				return unique;
			}
		}

		/// <summary>
		/// Gets the sprinklers efficiency.
		/// </summary>
		/// <value>
		/// The sprinklers efficiency.
		/// </value>
		public double SprinklersEfficiency
		{
			get
			{
				IEnumerable<SprinklerPlacing> sprinklers = this.UniqueSprinklers;
				// Summed over unique sprinklers, so a shared end is not counted twice toward the
				// flow limit.
				return sprinklers.Sum(el => el.SprinklerHead.EfficiencyPerHour);
			}
		}

		public SprinklerSection()
		{
			this.Connections = new List<SprinklerSectionConnection>();
		}

		/// <summary>
		/// Adds a connection to a section.
		/// Connection is a line
		/// </summary>
		/// <param name="first">The first.</param>
		/// <param name="second">The second.</param>
		/// <param name="connectionType">Type of the connection.</param>
		public void AddConnection(SprinklerPlacing first, SprinklerPlacing second, SprinklerSectionConnectionType connectionType)
		{
			List<Vector2> path = new List<Vector2>();
			path.Add(first.Position);
			path.Add(second.Position);
			this.AddConnection(first, second, connectionType, path);
		}

		/// <summary>
		/// Adds a connection to a section.
		/// Connection is a line
		/// </summary>
		/// <param name="first">The first.</param>
		/// <param name="second">The second.</param>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="path">The path.</param>
		public void AddConnection(SprinklerPlacing first, SprinklerPlacing second, SprinklerSectionConnectionType connectionType, IList<Vector2> path)
		{
			// The path list is stored as given, not copied, so later changes by the caller show up
			// in the section.
			this.Connections.Add(
				new SprinklerSectionConnection()
				{
					First = first,
					Second = second,
					Path = path,
					ConnectionType = connectionType
				});
		}

		/// <summary>
		/// Removes a connection from a section
		/// </summary>
		/// <param name="toRemove">To remove.</param>
		public void RemoveConnection(SprinklerSectionConnection toRemove)
		{
			this.Connections.Remove(toRemove);
		}

		/// <summary>
		/// Adds the specified connections to a section
		/// </summary>
		/// <param name="connections">The connections.</param>
		public void AddConnections(IList<SprinklerSectionConnection> connections)
		{
			foreach (SprinklerSectionConnection conn in connections)
			{
				this.Connections.Add(conn);
			}
		}

		/// <summary>
		/// Tries to split the section since
		/// first I need to find a sprinkler with single connection
		/// to its name and walk through the connections until the 
		/// end until max unknown connection splits found
		/// </summary>
		/// <param name="starting">The starting.</param>
		/// <param name="connCount">The conn count.</param>
		/// <param name="lastConn">The last conn.</param>
		/// <returns></returns>
		private SprinklerSection tryToSplit(SprinklerPlacing starting, int connCount, out SprinklerSectionConnection lastConn)
		{
			// Walks from a line end through sprinklers that have at most two connections. It stops
			// at a branch, at a dead end, or once it has gathered half of connCount.
			SprinklerPlacing current = starting;
			SprinklerSection newSection = new SprinklerSection();
			HashSet<SprinklerSectionConnection> checkedConnections = new HashSet<SprinklerSectionConnection>();
			lastConn = null;

			do
			{
				var connections = this.GetConnectionsWithEnd(current);
				SprinklerSectionConnection newConn = null;

				// More than two connections marks a junction, and the walk never crosses one.
				if (connections.Count > 2)
				{
					break;
				}

				if (connections.Count > 0)
				{
					foreach (SprinklerSectionConnection sectConn in connections)
					{
						if (checkedConnections.Contains(sectConn) == false)
						{
							newSection.Connections.Add(sectConn);
							checkedConnections.Add(sectConn);
							if (newConn == null)
							{
								newConn = sectConn;
							}
						}
					}
				}

				if (newConn == null)
				{
					break;
				}

				// Moves to the far end of the first new connection; any other new connection taken
				// at the same step is only recorded.
				current = newConn.GetOtherThan(current);

				lastConn = newConn;
			} while (newSection.Connections.Count < connCount / 2);
			return newSection;
		}

		/// <summary>
		/// Splits the section into two sections, since
		/// dynamic split can cause the splitting of a sprinkler section
		/// and the efficiency values might vary
		/// </summary>
		/// <returns></returns>
		public SprinklerSection Split()
		{
			// find a sprinkler which has one connection to its name
			int connCount = this.Connections.Count;
			IList<SprinklerPlacing> startingSprinklers = new List<SprinklerPlacing>();
			var sprinklers = this.UniqueSprinklers;
			foreach (SprinklerPlacing p in sprinklers)
			{
				var connections = this.GetConnectionsWithEnd(p);
				if (connections.Count == 1)
				{
					startingSprinklers.Add(p);
				}
			}

			if (startingSprinklers.Count == 0)
			{
				return null;
			}

			SprinklerSection anotherSection = null;
			SprinklerSectionConnection lastConn;
			foreach (SprinklerPlacing s in startingSprinklers)
			{
				lastConn = null;
				anotherSection = this.tryToSplit(s, connCount, out lastConn);

				if (anotherSection != null)
				{
					if (anotherSection.Connections.Count <= 1)
					{
						anotherSection = null;
					}
					else
					{
						// Every walked connection is taken out of this section, including
						// lastConn. lastConn is then also removed from the new section, so the
						// link that joined the two parts belongs to neither.
						this.Connections = this.Connections.Except(anotherSection.Connections).ToList();
						anotherSection.Connections.Remove(lastConn);
						break;
					}
				}
			}

			return anotherSection;
		}

		/// <summary>
		/// Determines whether [contains] [the specified to find].
		/// </summary>
		/// <param name="toFind">To find.</param>
		/// <returns>
		///   <c>true</c> if [contains] [the specified to find]; otherwise, <c>false</c>.
		/// </returns>
		public bool ContainsSprinkler(SprinklerPlacing toFind)
		{
			foreach (SprinklerSectionConnection conn in this.Connections)
			{
				if (conn.First == toFind || conn.Second == toFind)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Determines whether [contains] [the specified first].
		/// </summary>
		/// <param name="first">The first.</param>
		/// <param name="second">The second.</param>
		/// <returns>
		///   <c>true</c> if [contains] [the specified first]; otherwise, <c>false</c>.
		/// </returns>
		public bool ContainsDirectConnection(SprinklerPlacing first, SprinklerPlacing second)
		{
			foreach (SprinklerSectionConnection conn in this.Connections)
			{
				if ((conn.First == first && conn.Second == second) || (conn.First == second && conn.Second == first))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Gets the connections with the specified sprinkler is their name.
		/// </summary>
		/// <param name="endSprinkler">The end sprinkler.</param>
		/// <returns></returns>
		public IList<SprinklerSectionConnection> GetConnectionsWithEnd(SprinklerPlacing endSprinkler)
		{
			IList<SprinklerSectionConnection> withEnd = new List<SprinklerSectionConnection>();
			foreach (SprinklerSectionConnection conn in this.Connections)
			{
				if (conn.First == endSprinkler || conn.Second == endSprinkler)
				{
					withEnd.Add(conn);
				}
			}

			return withEnd;
		}

		/// <summary>
		/// Gets the connections with the specified sprinkler is their name.
		/// </summary>
		/// <param name="endSprinkler">The end sprinkler.</param>
		/// <returns></returns>
		public IList<SprinklerSectionConnection> GetConnectionsWithEnd(SprinklerPlacing endSprinkler, bool ignoreUnknownConnections)
		{
			IList<SprinklerSectionConnection> withEnd = new List<SprinklerSectionConnection>();
			foreach (SprinklerSectionConnection conn in this.Connections)
			{
				if (ignoreUnknownConnections == false || conn.ConnectionType != SprinklerSectionConnectionType.Unknown)
				{
					if (conn.First == endSprinkler || conn.Second == endSprinkler)
					{
						withEnd.Add(conn);
					}
				}
			}

			return withEnd;
		}

		/// <summary>
		/// Unions two sections into a new section.
		/// </summary>
		/// <param name="other">The other section to be unioned to.</param>
		/// <param name="inThisSection">The connection point in this section.</param>
		/// <param name="inOtherSection">The connection point in other section.</param>
		/// <param name="inThisinOtherConnectionType">Type of the in thisin other connection.</param>
		/// <param name="path">The path/.</param>
		/// <returns></returns>
		public SprinklerSection Union(SprinklerSection other, SprinklerPlacing inThisSection, SprinklerPlacing inOtherSection, SprinklerSectionConnectionType inThisinOtherConnectionType, IList<Vector2> path)
		{
			// Makes a new section from copies of both connection lists. The connection objects
			// themselves are shared, and neither input section is changed.
			SprinklerSection sectionToConnect = new SprinklerSection();
			List<SprinklerSectionConnection> newConnections = new List<SprinklerSectionConnection>(this.Connections);
			newConnections.AddRange(other.Connections);
			sectionToConnect.Connections = newConnections;
			sectionToConnect.AddConnection(inThisSection, inOtherSection, inThisinOtherConnectionType, path);
			return sectionToConnect;
		}

		/// <summary>
		/// Determines whether this instance [can add sprinkler] [the specified to be added].
		/// </summary>
		/// <param name="toBeAdded">To be added.</param>
		/// <param name="maxEfficiency">The maximum efficiency.</param>
		/// <returns>
		///   <c>true</c> if this instance [can add sprinkler] [the specified to be added]; otherwise, <c>false</c>.
		/// </returns>
		public bool CanAddSprinkler(SprinklerPlacing toBeAdded, double maxEfficiency)
		{
			// The limit is inclusive; reaching maxEfficiency exactly is allowed.
			return (toBeAdded.SprinklerHead.EfficiencyPerHour + this.SprinklersEfficiency) <= maxEfficiency;
		}

		/// <summary>
		/// Determines whether this instance [can union with] the specified other section.
		/// </summary>
		/// <param name="otherSection">The other section.</param>
		/// <param name="maxEfficiency">The maximum efficiency.</param>
		/// <returns>
		///   <c>true</c> if this instance [can union with] the specified other section; otherwise, <c>false</c>.
		/// </returns>
		public bool CanUnionWith(SprinklerSection otherSection, double maxEfficiency)
		{
			return (this.SprinklersEfficiency + otherSection.SprinklersEfficiency) <= maxEfficiency;
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns></returns>
		public SprinklerSection Clone()
		{
			// Connections and paths are copied, but the SprinklerPlacing objects are shared with
			// the original.
			SprinklerSection clone = new SprinklerSection();

			foreach (SprinklerSectionConnection conn in this.Connections)
			{
				clone.Connections.Add(conn.Clone());
			}

			return clone;
		}

		/// <summary>
		/// Determines whether [is point on section] [the specified pt].
		/// </summary>
		/// <param name="pt">The pt.</param>
		/// <returns>
		///   <c>true</c> if [is point on section] [the specified pt]; otherwise, <c>false</c>.
		/// </returns>
		public bool IsPointOnSection(Vector2 pt)
		{
			foreach (SprinklerSectionConnection connection in this.Connections)
			{
				if (connection.First != null)
				{
					Vector2 toOther = connection.First.Position - pt;
					// Only an exact match passes, since double.Epsilon is the smallest positive
					// double and acts as no tolerance.
					if (toOther.LengthSquare <= double.Epsilon)
					{
						return true;
					}
				}

				if (connection.Second != null)
				{
					Vector2 toOther = connection.Second.Position - pt;
					if (toOther.LengthSquare <= double.Epsilon)
					{
						return true;
					}
				}

				if (connection.Path != null)
				{
					for (int i = 0; i < connection.Path.Count - 1; i++)
					{
						Segment pathSeg = new Segment(connection.Path[i], connection.Path[i + 1]);
						Vector2 toOtherClosest = pathSeg.ClosestTo(pt) - pt;
						// A point projected onto a slanted segment misses it by rounding, so a
						// micrometre counts as on the path.
						if (toOtherClosest.LengthSquare <= 1e-12)
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Gives one nearest point per connection, taken from its ends, the straight line between
		/// them and its path segments. Connections with no ends and no path add nothing.
		/// </summary>
		public IList<Vector2> GetClosestPoints(Vector2 pt)
		{
			IList<Vector2> closestPoints = new List<Vector2>();
			foreach (SprinklerSectionConnection connection in this.Connections)
			{
				Vector2 minPoint = Vector2.Invalid;
				double dist = -1.0;
				if (connection.First != null)
				{
					minPoint = connection.First.Position;

					Vector2 toOther = connection.First.Position - pt;
					
					dist = toOther.Length;
				}

				if (connection.Second != null)
				{
					// A negative dist means no candidate has been found yet.
					if (dist < 0.0 || (connection.Second.Position - pt).Length < dist)
					{
						minPoint = connection.Second.Position;
						Vector2 toOther = connection.Second.Position - pt;

						dist = toOther.Length;
					}
				}

				if (connection.First != null && connection.Second != null)
				{
					Segment entireConn = new Segment(connection.First.Position, connection.Second.Position);
					Vector2 closestPt = entireConn.ClosestTo(pt);
					// lets just see if the closest point is 
					if (dist < 0.0 || (closestPt - pt).Length < dist)
					{
						minPoint = closestPt;
						dist = (closestPt - pt).Length;
					}
				}
	
				if (connection.Path != null)
				{
					for (int i = 0; i < connection.Path.Count - 1; i++)
					{
						Segment pathSeg = new Segment(connection.Path[i], connection.Path[i + 1]);
						Vector2 toOtherClosest = pathSeg.ClosestTo(pt);
						if (dist >= 0.0 && (toOtherClosest - pt).Length >= dist)
						{
							continue;
						}

						minPoint = toOtherClosest;
						dist = (toOtherClosest - pt).Length;
					}
				}

				if (minPoint.IsInvalid() == false)
				{
					closestPoints.Add(minPoint);
				}
			}

			return closestPoints;
		}

		/// <summary>
		/// Gets the closest sprinkler.
		/// </summary>
		/// <param name="pt">The point.</param>
		/// <returns></returns>
		public SprinklerPlacing GetClosestSprinkler(Vector2 pt)
		{
			// Returns null when there are no connections. On equal distances the first sprinkler
			// found is kept.
			SprinklerPlacing closestSprinkler = null;
			double closestDist = -1.0;
			foreach (SprinklerSectionConnection connection in this.Connections)
			{
				
				if (connection.First != null)
				{
					if (closestDist < 0.0 || (connection.First.Position - pt).Length < closestDist)
					{
						closestSprinkler = connection.First;
						Vector2 toOther = connection.First.Position - pt;

						closestDist = toOther.Length;
					}
				}

				if (connection.Second != null)
				{
					if (closestDist < 0.0 || (connection.Second.Position - pt).Length < closestDist)
					{
						closestSprinkler =  connection.Second;
						Vector2 toOther = connection.Second.Position - pt;

						closestDist = toOther.Length;
					}
				}
			}

			return closestSprinkler;
		}
	}
}
