namespace Landetor.Business.Core.Placing
{
	using Landetor.Common.Math;
	using System.Collections.Generic;

	/// <summary>
	/// Contains the result of a ditching interaction
	/// </summary>
	public class DitchingResult
	{
		/// <summary>
		/// Gets the set of paths to be created.
		/// </summary>
		/// <value>
		/// The paths.
		/// </value>
		public IList<DitchingPath> Paths { get; private set; }

		/// <summary>
		/// Starts with an empty list, so Paths is never null.
		/// </summary>
		public DitchingResult()
		{
			this.Paths = new List<DitchingPath>();
		}
	}

	/// <summary>
	/// Defines a path to ditch between a valve and a sprinkler
	/// </summary>
	public class DitchingPath
	{
		public IList<Vector2> Path { get; private set; }

		/// <summary>
		/// Points are kept in the order they are traced.
		/// </summary>
		public DitchingPath()
		{
			this.Path = new List<Vector2>();
		}
	}
}
