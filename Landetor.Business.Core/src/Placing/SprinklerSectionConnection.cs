namespace Landetor.Business.Core.Placing
{
	using Landetor.Business.Core.Placing.Objects;
	using Landetor.Common.Math;
	using System.Collections.Generic;

	/// <summary>
	/// Defines a sprinkler connection in a section.
	/// </summary>
	public class SprinklerSectionConnection
	{
		/// <summary>
		/// Gets or sets the first.
		/// </summary>
		/// <value>
		/// The first.
		/// </value>
		public SprinklerPlacing First
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the second.
		/// </summary>
		/// <value>
		/// The second.
		/// </value>
		public SprinklerPlacing Second
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the type of the connection.
		/// </summary>
		/// <value>
		/// The type of the connection.
		/// </value>
		public SprinklerSectionConnectionType ConnectionType
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the path.
		/// </summary>
		/// <value>
		/// The path.
		/// </value>
		public IList<Vector2> Path
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the path distance.
		/// </summary>
		/// <value>
		/// The path distance.
		/// </value>
		public double PathDistance
		{
			get
			{
				// A null path has length 0. A path with one point also gives 0, since there are no
				// segments.
				if (this.Path == null)
				{
					return 0.0;
				}

				double length = 0.0;
				for (int i = 0; i < this.Path.Count - 1; i++)
				{
					length += (this.Path[i] - this.Path[i + 1]).Length;
				}

				return length;
			}
		}

		/// <summary>
		/// Gets the other sprinkler than the one is specified
		/// </summary>
		/// <param name="getOther">The get other.</param>
		/// <returns></returns>
		public SprinklerPlacing GetOtherThan(SprinklerPlacing getOther)
		{
			if (this.First == getOther)
			{
				return this.Second;
			}

			if (this.Second == getOther)
			{
				return this.First;
			}

			// Returns null for a sprinkler that is not an end of this connection.
			return null;
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns></returns>
		public SprinklerSectionConnection Clone()
		{
			SprinklerSectionConnection conn = new SprinklerSectionConnection();
			conn.ConnectionType = this.ConnectionType;
			conn.First = this.First;
			conn.Second = this.Second;

			if (this.Path != null)
			{
				// Copies the path so that edits to the clone do not reach the original. A null
				// path stays null.
				conn.Path = new List<Vector2>(this.Path);
			}

			return conn;
		}
	}
}
