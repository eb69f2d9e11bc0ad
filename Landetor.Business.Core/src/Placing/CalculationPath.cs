namespace Landetor.Business.Core.Placing
{
	using Landetor.Model.DTO.Core;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// Defines a calculation path
	/// </summary>
	public class PathNode
	{
		/// <summary>
		/// Gets or sets the node.
		/// </summary>
		/// <value>
		/// The node.
		/// </value>
		public SectionHydroNode Node
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the direction segment.
		/// </summary>
		/// <value>
		/// The direction segment.
		/// </value>
		public SectionHydroSegment DirectionSegment
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the node sum efficency.
		/// </summary>
		/// <value>
		/// The node sum efficency.
		/// </value>
		public double NodeSumEfficency
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Represents a calculation path for a pressure redistribution
	/// </summary>
	public class CalculationPath
	{
		/// <summary>
		/// Gets the nodes.
		/// </summary>
		/// <value>
		/// The nodes.
		/// </value>
		public IList<PathNode> Nodes
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the current node changing.
		/// </summary>
		/// <value>
		/// The current node changing.
		/// </value>
		public int CurrentNodeChanging
		{
			get;
			private set;
		}

		public CalculationPath()
		{
			this.Nodes = new List<PathNode>();
			this.CurrentNodeChanging = 0;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CalculationPath"/> class.
		/// </summary>
		/// <param name="src">The source.</param>
		public CalculationPath(CalculationPath src)
		{
			// Copies the list but shares the PathNode objects, and their hydro nodes, with the
			// source.
			this.Nodes = new List<PathNode>(src.Nodes);
			this.CurrentNodeChanging = src.CurrentNodeChanging;
		}

		/// <summary>
		/// Calculates the pressure at the end.
		/// </summary>
		/// <returns></returns>
		public double CalcPressureAtTheEnd()
		{
			// Writes each node's outgoing pressure into the next node, so calling this changes the
			// NodePressure of every node after the first. Example: 3.0 in, a 0.2 drop and a
			// correction of 1.5 give 2.7 at the next node.
			for (int i = 0; i < this.Nodes.Count; i++)
			{
				PathNode node = this.Nodes[i];

				// lower pressure
				double dropPressure = node.DirectionSegment.GetSegmentPressureDrop(node.NodeSumEfficency);

				// apply the exit correction of the path node
				double realDropPressure = dropPressure * node.Node.NodeExitCorrection;

				// calculate the exiting pressure from the node
				double nodeExitingPressure = node.Node.NodePressure;
				double nextNodePressure = nodeExitingPressure - realDropPressure;

				// last node?
				if (i < this.Nodes.Count - 1)
				{
					PathNode nextNode = this.Nodes[i + 1];
					nextNode.Node.NodePressure = nextNodePressure;
					// continue on
				}
				else
				{
					// this is the end
					return nextNodePressure;
				}
			}

			// Reached only when there are no nodes.
			return 0.0;
		}

		/// <summary>
		/// Nexts the tube diameter.
		/// </summary>
		/// <param name="args">The args.</param>
		/// <returns></returns>
		public bool NextTubeDiameter(SectionHydroCalculationArgs args)
		{
			// Enlarges one segment per call. That is the first segment whose diameter differs from
			// the first node's, or else the first segment. It returns false when there are no
			// nodes or no bigger tube exists.
			if (this.Nodes.Count == 0)
			{
				return false;
			}

			int currDiam = -1;
			int candidateDiamIndex = -1;
			for (int i = 0; i < this.Nodes.Count; i++)
			{
				PathNode node = this.Nodes[i];
				if (currDiam < 0)
				{
					currDiam = node.DirectionSegment.TubeDiameter;
				}
				else if (node.DirectionSegment.TubeDiameter != currDiam)
				{
					candidateDiamIndex = i;
					break;
				}
			}

			if (candidateDiamIndex < 0)
			{
				candidateDiamIndex = 0;
			}

			PathNode candidateNode = this.Nodes[candidateDiamIndex];
			Tube biggerDiamTube = args.GetBiggerTube(candidateNode.DirectionSegment.TubeDiameter);
			if (biggerDiamTube == null)
			{
				return false;
			}

			// The diameter is truncated to an int to match the segment's integer diameter.
			candidateNode.DirectionSegment.TubeDiameter = (int)biggerDiamTube.Diameter;
			candidateNode.DirectionSegment.TubeId = biggerDiamTube.Id;
			

			return true;
		}

		/// <summary>
		/// Adds the specified n.
		/// </summary>
		/// <param name="n">The n.</param>
		public void Add(PathNode n)
		{
			this.Nodes.Add(n);
		}
	}
}
