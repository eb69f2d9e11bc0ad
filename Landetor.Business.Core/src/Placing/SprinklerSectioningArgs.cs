namespace Landetor.Business.Core.Placing
{
	using Landetor.Business.Core.Repository;
	using Landetor.Common.Designer.Scene;
	using Landetor.Common.Math;
	using Landetor.Model.DTO.Core;
	using System;
	using System.Collections.Generic;
	using System.Threading;

	/// <summary>
	/// Contains arguments to be given on sectioning or placing.
	/// </summary>
	public class SprinklerSectioningArgs
	{
		/// <summary>
		/// Gets or sets the sprinklers.
		/// </summary>
		/// <value>
		/// The sprinklers.
		/// </value>
		public IList<Objects.SprinklerPlacing> Sprinklers { get; set; }
		/// <summary>
		/// Gets or sets the maximum efficiency per hour.
		/// </summary>
		/// <value>
		/// The maximum efficiency per hour.
		/// </value>
		public double MaxEfficiencyPerHour { get; set; }
		/// <summary>
		/// Gets or sets the efficiency epsilon.
		/// </summary>
		/// <value>
		/// The efficiency epsilon.
		/// </value>
		public double EfficiencyEpsilon { get; set; }
		/// <summary>
		/// Gets or sets the sprinkler grid delta.
		/// </summary>
		/// <value>
		/// The sprinkler grid delta.
		/// </value>
		public double SprinklerGridDelta { get; set; }
		/// <summary>
		/// Gets or sets the valve box position.
		/// </summary>
		/// <value>
		/// The valve box position.
		/// </value>
		public Vector2 ValveBoxPosition { get; set; }
		/// <summary>
		/// Gets or sets the valve id.
		/// </summary>
		/// <value>
		/// The valve id.
		/// </value>
		public Guid ValveId { get; set; }
		/// <summary>
		/// Gets or sets the maximum bound sprinkler distance.
		/// </summary>
		/// <value>
		/// The maximum bound sprinkler distance.
		/// </value>
		public double MaxBoundSprinklerDistance { get; set; }
		/// <summary>
		/// Gets or sets the distance edge connection factor.
		/// when comparing two possible connections, the distance near to the bound is decreased with this
		/// factor.
		/// </summary>
		/// <value>
		/// The distance edge connection factor.
		/// </value>
		public double DistanceEdgeConnectionFactor { get; set; }
		/// <summary>
		/// Gets or sets the distance inner connection factor.
		/// it is similiar to DistanceEdgeConnectionFactor
		/// </summary>
		/// <value>
		/// The distance inner connection factor.
		/// </value>
		public double DistanceInnerConnectionFactor { get; set; }
		/// <summary>
		/// Gets or sets the water source pressure.
		/// </summary>
		/// <value>
		/// The water source pressure.
		/// </value>
		public double WaterSourcePressure { get; set; }
		/// <summary>
		/// Gets or sets the path maximum dot product margin.
		/// it is the margin for comparing normalized direction to find the two closest points to direction.
		/// </summary>
		/// <value>
		/// The path maximum dot product margin.
		/// </value>
		public double PathMaxDotProductMargin { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether [try to level sprinklers count].
		/// </summary>
		/// <value>
		///   <c>true</c> if [try to level sprinklers count]; otherwise, <c>false</c>.
		/// </value>
		public bool TryToLevelSprinklersCount { get; set; }
		/// <summary>
		/// Gets or sets the default type of the sprinkler connector set.
		/// </summary>
		/// <value>
		/// The default type of the sprinkler connector set.
		/// </value>
		public SprinklerConnectorSetType SprinklerConnectorSetType { get; set; }
		/// <summary>
		/// Gets or sets the cancellation token the algorithm should pool.
		/// </summary>
		/// <value>
		/// The cancellation token.
		/// </value>
		public CancellationToken CancellationToken { get; set; }
		/// <summary>
		/// Gets or sets the default tube diameter.
		/// </summary>
		/// <value>
		/// The default tube diameter.
		/// </value>
		public double DefaultTubeDiameter { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether to use only the default tubes.
		/// </summary>
		/// <value>
		///   <c>true</c> if [use only default tubes]; otherwise, <c>false</c>.
		/// </value>
		public bool UseOnlyDefaultTubes { get; set; }
		/// <summary>
		/// Gets or sets the tube repository.
		/// </summary>
		/// <value>
		/// The tube repository.
		/// </value>
		public ITubeRepository TubeRepository { get; set; }
		/// <summary>
		/// Gets or sets the sprinkler head repository.
		/// </summary>
		/// <value>
		/// The sprinkler head repository.
		/// </value>
		public ISprinklerHeadRepository SprinklerHeadRepository { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether [dynamic split].
		/// when true, the sectioning algorithm can split sections without an available direct link when
		/// the pressure is bad
		/// </summary>
		/// <value>
		///   <c>true</c> if [dynamic split]; otherwise, <c>false</c>.
		/// </value>
		public bool SplitSectionsOnLowPressure { get; set; }
		/// <summary>
		/// Gets or sets the scene.
		/// </summary>
		/// <value>
		/// The scene.
		/// </value>
		public IScene Scene { get; set; }
		/// <summary>
		/// Gets or sets the maximum efficiencies of the sections by section index.
		/// </summary>
		/// <value>
		/// The sections maximum efficiencies.
		/// </value>
		public Dictionary<int, double> SectionsMaxEfficiencies { get; set; }

		/// <summary>
		/// Starts with an empty per-section map, so every section falls back to
		/// MaxEfficiencyPerHour until an entry is added.
		/// </summary>
		public SprinklerSectioningArgs()
		{
			this.SectionsMaxEfficiencies = new Dictionary<int, double>();
		}

		/// <summary>
		/// Checks the cancellation.
		/// </summary>
		public void CheckCancellation()
		{
			// Copies the token once and checks it before throwing. Without a cancellation request
			// this is a no-op, so it is cheap to call inside tight loops.
			CancellationToken token = this.CancellationToken;
			if (token.IsCancellationRequested)
			{
				this.CancellationToken.ThrowIfCancellationRequested();
			}
		}


		/// <summary>
		/// Gives the per-section limit when one is set for this index; otherwise it returns the
		/// shared MaxEfficiencyPerHour. For example, with {1: 12.0} and a shared 20.0, index 1
		/// gives 12.0 and index 2 gives 20.0.
		/// </summary>
		public double GetSectionMaxEfficiency(int index)
		{
			if (this.SectionsMaxEfficiencies.ContainsKey(index))
			{
				return this.SectionsMaxEfficiencies[index];
			}

			return this.MaxEfficiencyPerHour;
		}
	}
}
