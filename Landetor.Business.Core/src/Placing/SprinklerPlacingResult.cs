/*
 * Collects sprinkler placings into one result list by walking a closed ring of joints and edges,
 * optionally keeping only those a bound reports as inside. It also carries a result type and a
 * list of Clipper polygons, both plain settable properties.
 */
using System.Collections.Generic;
using Landetor.Business.Core.Placing.Objects;
using Landetor.Common.Math;
using Landetor.Model.DTO.Core;

using Clipper;

namespace Landetor.Business.Core.Placing
{
    public class SprinklerPlacingResult
    {
        public PlacingResultType ResultType { get; set; }
        public List<SprinklerPlacing> Placings { get; private set; }

        public List<List<TDoublePoint>> Polys { get; set; }

        public SprinklerPlacingResult()
        {
            Placings = new List<SprinklerPlacing>();
        }

        /// <summary>
        /// Adds to Placings if the placing is inside the bound.
        /// </summary>
        /// <param name="sprinklers"></param>
        /// <param name="bound"></param>
        private void addWithBoundCheck(IList<SprinklerPlacing> sprinklers, BaseBound bound)
        {
            foreach (var v in sprinklers)
            {
                if (bound.IsPointInside(v.Position, false))
                {
                    Placings.Add(v);
                }
            }
        }

        /// <summary>
        /// Starts at startingJoint and adds its sprinklers, then those of its OutgoingEdge, then
        /// crosses to that edge's other joint, stopping on return to the start. The joints must
        /// form a closed ring through OutgoingEdge; a joint that is not an end of its edge makes
        /// GetOtherJoint return null, and the next pass throws.
        /// </summary>
        public void AddFromJoints(Joint startingJoint, BaseBound bound)
        {
            
            var joint = startingJoint;
            do
            {
                if (bound != null)
                {
                    addWithBoundCheck(joint.Sprinklers, bound);
                }
                else
                {
                    this.Placings.AddRange(joint.Sprinklers);
                }

                var edge = joint.OutgoingEdge;

                if (bound != null)
                {
                    addWithBoundCheck(edge.Sprinklers, bound);
                }
                else
                {
                    this.Placings.AddRange(edge.Sprinklers);
                }

                joint = edge.GetOtherJoint(joint);
            } while (joint != startingJoint);
        }
    }
}
