using System;
using System.Collections.Generic;
using System.Linq;
using CommonServiceLocator;
using System.Threading;
using Landetor.Common.Math;
using Landetor.Business.Core.Placing.Objects;
using Landetor.Model.DTO.Core;
using Landetor.Common.Designer.Scene;

namespace Landetor.Business.Core.Placing {
    /// <summary>
    /// Arugment class for sprinkler placing service
    /// </summary>
    public class SprinklerPlacingArgs {
        // one and only principle for this class:
        // DONT store objects that may change between the actions in the ui
        // the actions load the data from the disk new for THIS REASON

        /// <summary>The sprinklers and heads that are placed will be at least 'MinDistanceFactor' * 'coverage of rotating head'</summary>
        public double MinDistanceFactor { get; set; }

        /// <summary>The sprinklers and heads are doing overlap at max by 'MaxDistanceFactor' * 'coverage of rotating head'</summary>
        public double MaxDistanceFactor { get; set; } 

        /// <summary>
        /// The epsilon radius in cm
        /// Needed to determine whether two radiuses are similar
        /// </summary>
        public double EpsilonRadius { get; set; }

        /// <summary>
        /// Has no effect within this class; FindSprinklerMaxRadius and AreRadiusesEqual use only
        /// EpsilonRadius.
        /// </summary>
        public double EpsilonFactor { get; set; }

        /// <summary>
        /// Defines the minimum radius in which the nozzle is still usable
        /// </summary>
        public double MinUsableRadius { get; set; }

        /// <summary>
        /// Defines the mimimum rotation sprinkler head radius factor for still usable sprinklers.
        /// The factor will be multiplied with the range of placed sprinklers, thus preventing
        /// too large sprinklers (big retreat arm) at the border for settings where sprinklers get retreated quite high
        /// </summary>
        public double MinUsableSprinklerHeadRadiusFactor { get; set; }

        /// <summary>
        /// Defines the maximum iterations for the Edge Filtereing algorithm
        /// </summary>
        public int MaxEdgeFilterIterations { get; set; }

        /// <summary>The delta (in cm) for the grid of testing possible sprinkler placing locations</summary>
        public double SprinklerGridDelta { get; set; }

        /// <summary>
        /// The avaible sprinklers. Will not be changed
        /// </summary>
        public IList<Sprinkler> AvailableSprinklers { get; set; }

        /// <summary>
        /// Polled by CheckCancellation; a default token is never cancelled, so checks then pass.
        /// </summary>
        public CancellationToken CancellationToken { get; set; }


        /// <summary>
        /// Finds a sprinkler with the given maximal range in the available sprinklers.
        /// Heads that are smaller are not considered).
        /// Given radius has to be smaller than max radius
        /// </summary>
        /// <param name="maxRadius">The maximal radius of the sprinkler head that will be searched</param>
        /// <param name="sprinklerFound">The sprinkler found (null if nothing found)</param>
        /// <param name="headFound">The head for this sprinkler found (null if nothing found)</param>
        /// <param name="maxRadiusFound">The max radius found for the sprinkler (0 if nothing found)</param>
        /// <returns>True when a max radius was found, else false</returns>
        internal bool FindSprinklerMaxRadius(double maxRadius, out Sprinkler sprinklerFound, out SprinklerHead headFound, out double maxRadiusFound) {
            // A negative minAngle switches the angle filter off, so any head angle is accepted.
            return FindSprinklerMaxRadius(maxRadius, -1, out sprinklerFound, out headFound, out maxRadiusFound);
        }

        /// <summary>
        /// Finds the sprinkler head with the max radius that is lower than the given 'maxRadius', but has at least the min angle as given and the lowest angle in the set of heads with that min angle
        /// </summary>
        /// <param name="maxRadius">The maxRadius to find</param>
        /// <param name="minAngle">The minAngle to search in the set of available sprinkler heads (will search for a head &lt;= maxRadius and &gt;= minAngle and with the lowest angle in that set)</param>
        /// <param name="sprinklerFound">The sprinkler found for the head</param>
        /// <param name="headFound">The head that was found</param>
        /// <param name="maxRadiusFound">The radius of the found head</param>
        /// <returns>True when a head was found, else false</returns>
        internal bool FindSprinklerMaxRadius(double maxRadius, int minAngle, out Sprinkler sprinklerFound, out SprinklerHead headFound, out double maxRadiusFound) {
            // All outputs start unset so every false return leaves the sprinkler and head null and
            // the radius zero.
            sprinklerFound = null;
            headFound = null;
            Sprinkler largeLowerOrEqualSpr = null;
            Sprinkler largeHigherOrEqualSpr = null;
            SprinklerHead largeLowerOrEqualHead = null;
            SprinklerHead largeHigherOrEqualHead = null;
            bool lowerRadiusFoundAny = false;
            maxRadiusFound = 0;
            // Starts at 360 so the first head meeting minAngle is taken, after which later heads
            // must have an equal or lower angle.
            int minAngleFound = 360;
            
            // Find the maximal single radius lower than _or_ equal the given radius
            foreach(Sprinkler spr in this.AvailableSprinklers) {
                foreach(SprinklerHead head in spr.AvailableHeads) {
                    // If is same radius (epsilon distance) to searched radius, then
                    // use this sprinkler (even if sprinkler head is too small), because
                    // its the max radius that were looking for
                    if((maxRadius - head.Range) <= this.EpsilonRadius && (head.Range * MinUsableSprinklerHeadRadiusFactor - maxRadius) <= this.EpsilonRadius) {
                        // Later heads replace the current pick only at equal or lower range, so
                        // the smallest range within epsilon below maxRadius and above the head
                        // factor is kept.
                        if(head.Range <= maxRadiusFound || !lowerRadiusFoundAny) {
                            int angle = (int)head.Angle;
                            // Check that there is a minimal angle and only search sprinkler heads with higher angles (the search radius should not exceed the angle boundaries)
                            if(minAngle < 0 || (minAngle > 0 && minAngle <= angle && angle <= minAngleFound)) {
                                maxRadiusFound = head.Range;
                                largeLowerOrEqualSpr = spr;
                                largeLowerOrEqualHead = head;
                                minAngleFound = angle;
                                lowerRadiusFoundAny = true;
                            }
                        }
                    }
                }
            }
            
            // Find the minimal single radius less than the given radius
            double minRadiusFoundLarge = -1;
            // Reset because the second pass keeps its own smallest qualifying angle, independent
            // of the first pass.
            minAngleFound = 360;
            foreach(Sprinkler spr in this.AvailableSprinklers) {
                foreach(SprinklerHead head in spr.AvailableHeads) {
                    // If is same radius (epsilon distance) to searched radius, then
                    // use this sprinkler (even if sprinkler head is too small), because
                    // its the max radius that were looking for
                    if((head.Range - maxRadius) <= EpsilonRadius && head.Range >= (minRadiusFoundLarge)) {
                        int angle = (int)head.Angle;
                        // Check that there is a minimal angle and only search sprinkler heads with higher angles (the search radius should not exceed the angle boundaries)
                        if(minAngle < 0 || (minAngle > 0 && minAngle <= angle && angle <= minAngleFound)) {
                            largeHigherOrEqualSpr = spr;
                            largeHigherOrEqualHead = head;
                            minRadiusFoundLarge = head.Range;
                            minAngleFound = angle;
                        }
                    }
                }
            }

            // Both passes can find nothing, for example with an empty sprinkler list or when no
            // head lies within epsilon of maxRadius.
            if((lowerRadiusFoundAny == false) && (largeHigherOrEqualSpr == null)) {
                // Nothing found
                return false;
            } else if((lowerRadiusFoundAny == false) && (largeHigherOrEqualSpr != null)) {
                // only one found
                sprinklerFound = largeHigherOrEqualSpr;
                headFound = largeHigherOrEqualHead;
                maxRadiusFound = minRadiusFoundLarge;
                return true;
            } else if((lowerRadiusFoundAny == true) && (largeHigherOrEqualSpr == null)) {
                // only one other found
                sprinklerFound = largeLowerOrEqualSpr;
                headFound = largeLowerOrEqualHead;
                // The requested radius is returned instead of the head range, so callers get
                // maxRadius for a head from the lower pass.
                maxRadiusFound = maxRadius;
                return true;
            }

            // Find actual minimal radius
            // Here, both are set, get min
            double distMinLargeToFinal = Math.Abs(maxRadius - maxRadiusFound);
            double distMinSmallToFinal = Math.Abs(maxRadius - minRadiusFoundLarge);
            if(distMinLargeToFinal < distMinSmallToFinal) {
                headFound = largeLowerOrEqualHead;
                sprinklerFound = largeLowerOrEqualSpr;
                // As in the single-result case, the lower pick reports the requested radius, not
                // its head range.
                maxRadiusFound = maxRadius;
            } else {
                headFound = largeHigherOrEqualHead;
                sprinklerFound = largeHigherOrEqualSpr;
                maxRadiusFound = minRadiusFoundLarge;
            }
            return true;
        }


        /// <summary>
        /// Checks if the two given radiuses are equal (or basically equal if within the epsilon distance)
        /// </summary>
        /// <param name="rad1">The one radius</param>
        /// <param name="rad2">The second radius</param>
        /// <returns>True when the radiuses are equal within a epsilon region</returns>
        internal bool AreRadiusesEqual(double rad1, double rad2) {
            return Math.Abs(rad1 - rad2) <= EpsilonRadius;
        }

        /// <summary>
        /// Finds the head with the given angle and nameHint for the given sprinkler
        /// </summary>
        /// <param name="realAngle">The angle of the sprinkler head (&lt;= 360) (to search for)</param>
        /// <param name="sprinkler">The sprinkler with the head</param>
        /// <param name="headNameHint">A hint for the name of the head (if not found, will search for one anyway)</param>
        /// <param name="headRange">The radius of the head</param>
        /// <returns>The found head</returns>
        internal SprinklerHead FindSprinklerHeadForAngle(int realAngle, Sprinkler sprinkler, string headNameHint, double headRange) {
            // Looks the sprinkler up by Id in AvailableSprinklers so the head comes from the
            // current list, not from the passed instance.
            Sprinkler sprFound = AvailableSprinklers.FirstOrDefault((el) => el.Id == sprinkler.Id);
            if (sprFound == null) return null; // Occasionally happens that sprinkler from map not loaded
            var currHeads = sprFound.AvailableHeads;
            // The headRange lets this method fail sometimes (because values are somehow not the same, happens when calculating the angles of a head for a sprinkler radius)
            var sameAngleHeads = currHeads.Where((head) => (int)head.Angle == realAngle && this.AreRadiusesEqual(head.Range, headRange));
            var sameAngleAndName = sameAngleHeads.FirstOrDefault((el) => el.Name == headNameHint);
            if(sameAngleAndName != null)
                return sameAngleAndName;
            else
                // Dont not search for head name
                return sameAngleHeads.FirstOrDefault();
        }


        /// <summary>
        /// Checks cancellation (for canceling the data generation)
        /// </summary>
        public void CheckCancellation() {
            // ThrowIfCancellationRequested throws OperationCanceledException, ending the running
            // generation.
            if(this.CancellationToken.IsCancellationRequested)
                this.CancellationToken.ThrowIfCancellationRequested();
        }
    }
}
