namespace Landetor.Business.Core.Placing
{
	using Landetor.Common.Designer.Scene;
	using System.Collections.Generic;

	/// <summary>
	/// Resulting sections of the Sprinkler sectioning algorithm.
	/// </summary>
	public class SprinklerSectioningResult
	{
		/// <summary>
		/// Gets or sets the sections.
		/// </summary>
		/// <value>
		/// The sections.
		/// </value>
		public IList<ISection> Sections { get; set; }

		/// <summary>
		/// Gets or sets the args.
		/// </summary>
		/// <value>
		/// The args.
		/// </value>
		public SprinklerSectioningArgs Args { get; set; }

		/// <summary>
		/// Starts with an empty list; Args stays null until it is set.
		/// </summary>
		public SprinklerSectioningResult()
		{
			this.Sections = new List<ISection>();
		}
	}
}
