/*
 * Splits the sprinkler placements of a bound into pipe sections and builds an ISection graph of
 * nodes and segments for each one. Sprinklers are grouped by head drop dose. Within a group,
 * weighted links between sprinkler pairs drive a greedy merge capped by an efficiency limit; a
 * link is straight, runs along the edge, or is routed on an A* grid. Sections may then be
 * rebalanced by size. CreateSections runs up to five passes that restore saved connections,
 * reroute links toward the bound's edges, add a valve box link, simplify paths and build the
 * graphs. A section failing hydraulics may be split, and the split carries into the next pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommonServiceLocator;
using Landetor.Business.Core.Placing.Objects;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Math;
using Landetor.Common.Math.Searching;
using Landetor.Model.DTO.Core;

namespace Landetor.Business.Core.Placing
{
    /// <summary>
    /// This is the first stage of hydruleics calculations design.
    /// </summary>
    public class SprinklerSectioningService
    {
        /// <summary>
        /// Creates the sections with parent assignment.
        /// </summary>
        /// <param name="bound">The bound.</param>
        /// <param name="obstacles">The list of obstacles to avoid.</param>
        /// <param name="args">The args.</param>
        /// <param name="updateCallback">Specifies the callback which is called after new connections was added so the current design can be updated.</param>
        /// <returns>The created sections.</returns>
        /// <remarks>
        /// The sectioning result together with arguments.
        /// </remarks>
        public SprinklerSectioningResult CreateSectionsWithParentAssignment(SprinklerBound bound, IList<SprinklerBound> obstacles, SprinklerSectioningArgs args, Action<SprinklerSectioningResult> updateCallback)
        {
            // Sprinklers are assigned to the bound first, with MaxBoundSprinklerDistance as the
            // reach. Everything after that is exactly what CreateSections does with the same
            // inputs.
            var parentBoundDist = args.MaxBoundSprinklerDistance;
            // ellasjonen tilhører alle sprinkler den dekker
            bound.AssignSprinklers(args.Sprinklers, parentBoundDist);
            return CreateSections(bound, obstacles, args, updateCallback);
        }

        /// <summary>
        /// Creates the sections.
        /// </summary>
        /// <param name="bound">The bound.</param>
        /// <param name="obstacles">The list of obstacles to avoid.</param>
        /// <param name="args">The args.</param>
        /// <param name="updateCallback">Specifies the callback which is called after new connections was added so the current design can be updated.</param>
        /// <returns>
        /// The sectioning result.
        /// </returns>
        /// <remarks>
        /// Logic:
        /// 0. Tildelt sprinkler og bestem maks antall sprinklere per seksjon
        /// 1. Lag forbindelser mellom hode i seksjonene ut fra avstander
        /// 2. Fjern tilfeller hvor det går an å kutte av en forbindelse og minske maks rørlegnde
        /// 3. Koble seksjonene til ventilboks
        /// 4. Test om optimal og endre størrelse på seksjoner hvis ikke
        /// </remarks>
        public SprinklerSectioningResult CreateSections(SprinklerBound bound, IList<SprinklerBound> obstacles, SprinklerSectioningArgs args, Action<SprinklerSectioningResult> updateCallback)
        {
            var sprinklers = args.Sprinklers;
            // One walkability grid over the bound is built up front and shared by every type group
            // and every pass. It routes sprinkler-to-sprinkler links and reroutes connections
            // toward the edges. Valve box routing uses a separate obstacle grid, sized to include
            // the valve box and the obstacles.
            var spatialFind = createSpatialAStar(bound, args);

            // CheckCancellation is called here, once per type group, once per pass and inside the
            // per-section loops below, so cancellation can only take effect at these points.
            args.CheckCancellation();

            // Create sections for each type.
            var sprinklerTypes = sprinklers.GroupBy(el => el.SprinklerHead.DropDose);
            var allSections = new List<SprinklerSection>();

            // Sprinklers with different DropDose values never share a section. Each group is
            // sectioned on its own and the resulting lists are simply concatenated.
            foreach (var group in sprinklerTypes) {
                args.CheckCancellation();

                var currentSections = createSectionsForType(bound, spatialFind, group, args, updateCallback);
                allSections.AddRange(currentSections);
            }

            // Snapshot of each section's connections as the greedy grouping left them. Every pass
            // restores the sections from it, and calculateHydro rewrites it when it splits a
            // section. It is therefore what carries state from one pass to the next.
            var savedConnections = new Dictionary<SprinklerSection, List<SprinklerSectionConnection>>();
            foreach (var section in allSections) {
                if (!savedConnections.ContainsKey(section)) {
                    savedConnections[section] = new List<SprinklerSectionConnection>();
                }
                savedConnections[section].AddRange(section.Connections);
            }

            // Hydrauliske tester kan deles opp i flere seksjoner.
            const int iterations = 5;
            IList<ISection> sectionsToSignalUpdate = new List<ISection>();
            // Each pass starts again from the saved connections because the ditch and valve box
            // steps add and remove connections in place. Without the reset, a second pass would
            // stack another valve box link on every section and reroute links that were already
            // rerouted. The loop stops at the first pass where every section passes hydraulics, or
            // at once when SplitSectionsOnLowPressure is off. Otherwise it stops after the fifth
            // pass, whose result is returned as it is.
            for (var i = 0; i < iterations; i++) {
                args.CheckCancellation();

                foreach (var section in allSections) {
                    section.Connections.Clear();
                }

                foreach (var section in allSections) {
                    var conns = savedConnections[section];
                    section.AddConnections(conns);
                }

                // Order matters. Links are rerouted toward the edges before the valve box link
                // exists, so the ditch step only sees sprinkler connections. After that, every
                // path, including the new valve box link, is simplified before createFinal turns
                // the paths into segments.
                optimizeDitchesForBound(bound, allSections, spatialFind, args);

                // An invalid valve box position skips both the valve box link here and the
                // hydraulic check inside createFinal. A single pass then returns true and ends the
                // loop.
                if (!args.ValveBoxPosition.IsInvalid()) {
                    connectSectionsWithValveBox(args.ValveBoxPosition, bound, obstacles, allSections, args);
                }

                optimizePaths(allSections, args);

                // Cleared each pass, so the result holds only the ISection graphs of the last
                // pass. createFinal may also append split-off sections to allSections, and the
                // next pass picks them up together with their entries in savedConnections.
                sectionsToSignalUpdate.Clear();
                var ok = createFinal(allSections, args, savedConnections, sectionsToSignalUpdate);

                if (ok || !args.SplitSectionsOnLowPressure) {
                    break;
                }
            }

            var outArgs = new SprinklerSectioningResult() {
                Sections = sectionsToSignalUpdate,
                Args = args
            };

            return outArgs;
        }

        /// <summary>
        /// Builds one ISection per sprinkler section and reports whether all of them passed
        /// hydraulics. Connections with a sprinkler at both ends are converted first, so their
        /// nodes already exist when the one-ended links (edge stubs and the valve box link) are
        /// attached to them. The result is false if any section failed, even one that could not be
        /// split. Split-off parts are added to sections after the loop, so the caller's next pass
        /// includes them.
        /// </summary>
        private bool createFinal(IList<SprinklerSection> sections, SprinklerSectioningArgs args, Dictionary<SprinklerSection, List<SprinklerSectionConnection>> connections, IList<ISection> finalSections) {
            // Bruk rissens diameter som default
            var availableTubes = args.TubeRepository.GetByCriteria(null, Guid.Empty, args.DefaultTubeDiameter);
            // The default tube is the first tube matching DefaultTubeDiameter, otherwise the first
            // tube in the repository. With no tubes at all, segments get Guid.Empty and a diameter
            // of 0.
            Tube defaultTube = null;
            if (availableTubes != null && availableTubes.Count > 0) {
                defaultTube = availableTubes[0];
            }
            else {
                defaultTube = args.TubeRepository.GetAll().FirstOrDefault();
            }
            IList<SprinklerSection> sectionsToAdd = new List<SprinklerSection>();
            bool allOk = true;
            foreach (var sprinklerSection in sections) {
                args.CheckCancellation();

                // Each section gets a fresh ISection from the service locator, starting at the
                // water source pressure. New nodes created below also start at that pressure.
                var section = ServiceLocator.Current.GetInstance<ISection>();
                section.SectionPressure = args.WaterSourcePressure;
                var valveId = args.ValveId;
                var mergedConnections = new List<SprinklerSectionConnection>();
                foreach (var connection in sprinklerSection.Connections) {
                    // A connection missing either sprinkler cannot be laid between two sprinkler
                    // positions, so it is deferred to the second loop.
                    if (connection.First == null || connection.Second == null) {
                        mergedConnections.Add(connection);
                        continue;
                    }

                    var firstPoint = new Point(connection.First.Position.x, connection.First.Position.y);
                    var secondPoint = new Point(connection.Second.Position.x, connection.Second.Position.y);
                    // getSectionNode reuses any node FindNodeByPosition returns at that position.
                    // This is how a sprinkler shared by several connections becomes one junction
                    // node with several segments.
                    var firstNode = getSectionNode(section, firstPoint, args.WaterSourcePressure);
                    var secondNode = getSectionNode(section, secondPoint, args.WaterSourcePressure);
                    firstNode.SectionNodeType = SectionNodeType.Public;
                    secondNode.SectionNodeType = SectionNodeType.Public;

                    createSegment(connection, firstNode, secondNode, defaultTube != null ? defaultTube.Id : Guid.Empty, defaultTube != null ? (int)defaultTube.Diameter : 0);

                    // addRoot runs after createSegment, so the segment counts it checks already
                    // include the segment just made.
                    addRoot(section, firstNode);
                    addRoot(section, secondNode);
                }

                foreach (var connection in mergedConnections) {
                    if (connection.Path == null || connection.Path.Count == 0) {
                        continue;
                    }

                    // Only links with one known end, or the valve box link, are built here. A
                    // connection with neither end that is not a valve box link produces no
                    // segment.
                    if (connection.First != null || connection.Second != null || connection.ConnectionType == SprinklerSectionConnectionType.ValveBoxConnection) {
                        var path1Point = new Point();
                        var path2Point = new Point();
                        // The valve box segment runs from the path end farther from the valve box
                        // to the valve box position itself. Example: a path from (0,0) to (10,0)
                        // with the valve box at (10,1) has ends about 10.05 and 1 away. The first
                        // end is not nearer, so the segment starts at (0,0) and ends at (10,1).
                        if (connection.ConnectionType == SprinklerSectionConnectionType.ValveBoxConnection) {
                            var vbPoint = new Point(args.ValveBoxPosition.x, args.ValveBoxPosition.y);

                            var path1 = new Point(connection.Path[0].x, connection.Path[0].y);
                            var path2 = new Point(connection.Path[connection.Path.Count - 1].x, connection.Path[connection.Path.Count - 1].y);
                            if ((path1 - vbPoint).Length < (path2 - vbPoint).Length) {
                                path1Point = path2;
                                path2Point = vbPoint;
                            }
                            else {
                                path1Point = path1;
                                path2Point = vbPoint;
                            }
                        }
                        else {
                            // 3 -> X
                            if (connection.First == null) {
                                // With only Second set, the segment starts at the first path point
                                // and ends at the Second sprinkler.
                                path1Point = new Point(connection.Path[0].x, connection.Path[0].y);
                                path2Point = new Point(connection.Second.Position.x, connection.Second.Position.y);
                            }
                            // X -> 3
                            else {
                                // With only First set, as in the InnerDirect stubs built by
                                // optimizeDitchesForBound, the segment starts at the last path
                                // point (the point reached on the edge) and ends at the First
                                // sprinkler.
                                path1Point = new Point(connection.Path[connection.Path.Count - 1].x, connection.Path[connection.Path.Count - 1].y);
                                path2Point = new Point(connection.First.Position.x, connection.First.Position.y);
                            }
                        }


                        // The start node is looked up at the position first. A newly created node
                        // is also passed to the section's AddNodeSplitSegment, with
                        // SprinklerGridDelta as precision. A node still of type Null afterwards
                        // becomes Internal, and a node that already had a type keeps it.
                        var firstNode = getSectionNodeSplitSegment(section, path1Point, args.SprinklerGridDelta, args.WaterSourcePressure);
                        if (firstNode.SectionNodeType == SectionNodeType.Null) {
                            firstNode.SectionNodeType = SectionNodeType.Internal;
                        }

                        // The end node is either a ValveBoxConnection node tagged with
                        // args.ValveId or a Public sprinkler node.
                        var secondNode = getSectionNode(section, path2Point, args.WaterSourcePressure);
                        if (connection.ConnectionType == SprinklerSectionConnectionType.ValveBoxConnection) {
                            secondNode.SectionNodeType = SectionNodeType.ValveBoxConnection;
                            secondNode.ConnectorId = valveId;
                        }
                        else {
                            secondNode.SectionNodeType = SectionNodeType.Public;
                        }

                        createSegment(connection, firstNode, secondNode, defaultTube != null ? defaultTube.Id : Guid.Empty, defaultTube != null ? (int)defaultTube.Diameter : 0);

                        // Root choice: the valve box node always becomes a root. Otherwise the
                        // first endpoint that is a leaf, with exactly one segment, is added. Nodes
                        // are only added to RootNodes here, never removed, unlike in addRoot.
                        if (secondNode.SectionNodeType == SectionNodeType.ValveBoxConnection) {
                            section.RootNodes.Add(secondNode);
                        }
                        else if (firstNode.Segments.Count == 1) {
                            section.RootNodes.Add(firstNode);
                        }
                        else if (secondNode.Segments.Count == 1) {
                            section.RootNodes.Add(secondNode);
                        }
                    }
                }

                // Det siste segmentet som inneholder root noder som skal legges til, hvis de ikke er lagt til som startnode i en segment.
                section.FixRootNodes();

                // Utfør rørberegning.
                if (!args.ValveBoxPosition.IsInvalid()) {
                    // Hydraulics are checked only when the valve box position is valid. A failing
                    // section counts against allOk even when it cannot be split. A split-off
                    // section is only collected here, because appending to sections inside this
                    // foreach would modify the collection being enumerated.
                    SprinklerSection splittedSection = null;
                    if (!calculateHydro(section, sprinklerSection, args, connections, out splittedSection)) {
                        allOk = false;
                        if (splittedSection != null) {
                            sectionsToAdd.Add(splittedSection);
                        }
                    }
                }

                // The ISection is reported whether or not it passed, so even a failing pass yields
                // a complete set of graphs.
                finalSections.Add(section);
            }

            foreach (var sprinklerSection in sectionsToAdd) {
                sections.Add(sprinklerSection);
            }

            return allOk;
        }

        /// <summary>
        /// Runs the hydraulic calculation for one built ISection and, on failure, tries to split
        /// the matching sprinkler section for the next pass. True means the section passed or no
        /// tube was available to test with. False means it failed, and newSection is set only if a
        /// split succeeded. The split works on a copy rebuilt from the saved connections, not on
        /// the live section, whose connections by now include rerouted and valve box links.
        /// </summary>
        private bool calculateHydro(ISection section, SprinklerSection sprinklerSection, SprinklerSectioningArgs args, Dictionary<SprinklerSection, List<SprinklerSectionConnection>> connections, out SprinklerSection newSection)
        {
            newSection = null;

            var hydroCalcArgs = new SectionHydroCalculationArgs();

            // With UseOnlyDefaultTubes, the calculation is offered only the first tube of the
            // default diameter. Otherwise it gets every tube in the repository, ordered from
            // smallest diameter up.
            if (args.UseOnlyDefaultTubes) {
                // Bruk rissens diameter som default
                var availableTubes = args.TubeRepository.GetByCriteria(null, Guid.Empty, args.DefaultTubeDiameter);

                if (availableTubes != null && availableTubes.Count > 0) {
                    hydroCalcArgs.AvailableTubes = new List<Tube>() { availableTubes.First() };
                }
            }
            else {
                hydroCalcArgs.AvailableTubes = args.TubeRepository.GetAll().OrderBy(t => t.Diameter).ToList();
            }

            // With no tube to calculate with, the section is accepted as passing.
            if (hydroCalcArgs.AvailableTubes == null || hydroCalcArgs.AvailableTubes.Count == 0) {
                return true;
            }

            hydroCalcArgs.CreateFromSection(section, args.Scene, args.SprinklerHeadRepository);
            var hydroCalcService = new SectionHydroCalculationsService();
            IList<SectionHydroNode> support;
            if (hydroCalcService.ExecuteCalculations(hydroCalcArgs, out support)) {
                return true;
            }

            // Split the section.
            if (connections == null) {
                // Without saved connections, as when called from CreateSectionToDrippingLine, a
                // failing section is reported but never split.
                return false;
            }

            var tempSection = new SprinklerSection();
            tempSection.AddConnections(connections[sprinklerSection]);
            // Sections with fewer than three saved connections are not split, but the failure is
            // still reported.
            if (tempSection.Connections.Count < 3) {
                return false;
            }

            // After Split, newSection's connections are saved under the new section. The original
            // section's saved list is replaced with whatever tempSection still holds. The next
            // pass therefore rebuilds both from these lists.
            newSection = tempSection.Split();
            if (newSection == null) {
                return false;
            }

            // Add saved connections.
            connections[newSection] = new List<SprinklerSectionConnection>();
            connections[newSection].AddRange(newSection.Connections);

            // Replace saved connections.
            connections[sprinklerSection].Clear();
            connections[sprinklerSection].AddRange(tempSection.Connections);

            return false;
        }

        /// <summary>
        /// Returns the section's node at position, or a new node at the given pressure. A new node
        /// is not added to the section here; callers attach it only through segments and RootNodes.
        /// </summary>
        private ISectionNode getSectionNode(ISection section, Point position, double pressure)
        {
            var node = section.FindNodeByPosition(position);
            if (node != null) {
                return node;
            }

            var newNode = ServiceLocator.Current.GetInstance<ISectionNode>();
            newNode.Position = position;
            newNode.NodePressure = pressure;
            return newNode;
        }

        /// <summary>
        /// Same as getSectionNode, except that a newly created node is also handed to the section's
        /// AddNodeSplitSegment together with the precision value.
        /// </summary>
        private ISectionNode getSectionNodeSplitSegment(ISection section, Point position, double precision, double pressure)
        {
            var node = section.FindNodeByPosition(position);
            if (node != null) {
                return node;
            }

            var newNode = ServiceLocator.Current.GetInstance<ISectionNode>();
            newNode.Position = position;
            newNode.NodePressure = pressure;
            section.AddNodeSplitSegment(newNode, precision);
            return newNode;
        }

        /// <summary>
        /// Turns a connection path into one or more segments from firstNode to secondNode, all
        /// using the default tube. Every path point is stored in path order. At an interior point
        /// where the direction turns by 90 degrees or more, an Internal knee node ends the current
        /// segment and starts a new one, and the knee point is stored in both. Example: path
        /// (0,0),(1,0),(1,1) turns 90 degrees at (1,0), giving segments (0,0)-(1,0) and
        /// (1,0)-(1,1). A 45 degree bend stays inside one segment.
        /// </summary>
        private void createSegment(SprinklerSectionConnection conn, ISectionNode firstNode, ISectionNode secondNode, Guid defaultTubeId, int defaultTubeDiameter)
        {
            var segment = ServiceLocator.Current.GetInstance<ISectionSegment>();
            segment.StartNode = firstNode;
            segment.TubeId = defaultTubeId;
            segment.TubeDiameter = defaultTubeDiameter;
            firstNode.Segments.Add(segment);

            // Optimaliser ditch connections i tilfelle
            if (conn.Path != null && conn.Path.Count > 0) {
                for (var i = 0; i < conn.Path.Count; i++) {
                    var currPath = conn.Path[i];
                    if (i > 0 && i < conn.Path.Count - 1) {
                        var prevPath = conn.Path[i - 1];
                        var nextPath = conn.Path[i + 1];
                        var v1 = currPath - prevPath;
                        v1.Normalize();
                        var v2 = nextPath - currPath;
                        v2.Normalize();
                        // Vector.AngleBetween returns a signed angle in degrees between -180 and
                        // 180. Taking the absolute, rounded value measures the turn in either
                        // direction, so 89.6 rounds to 90 and counts as a knee.
                        var angle = (int)Math.Round(Math.Abs(Vector.AngleBetween(new Vector(v1.x, v1.y), new Vector(v2.x, v2.y))));
                        if (angle >= 90) {
                            // Create new segment, we have a knee in this point
                            var knee = ServiceLocator.Current.GetInstance<ISectionNode>();
                            knee.Position = new Point(currPath.x, currPath.y);
                            knee.SectionNodeType = SectionNodeType.Internal;
                            knee.Segments.Add(segment);
                            segment.Points.Add(new Point(currPath.x, currPath.y));
                            segment.EndNode = knee;
                            segment = ServiceLocator.Current.GetInstance<ISectionSegment>();
                            segment.StartNode = knee;
                            segment.TubeId = defaultTubeId;
                            segment.TubeDiameter = defaultTubeDiameter;
                            knee.Segments.Add(segment);
                        }
                    }

                    segment.Points.Add(new Point(currPath.x, currPath.y));
                }
            }

            // Both end nodes list the segment touching them, which is what addRoot and the root
            // selection in createFinal count.
            segment.EndNode = secondNode;
            secondNode.Segments.Add(segment);
        }

        /// <summary>
        /// Keeps RootNodes equal to the leaf nodes seen so far: a node joins when it has exactly
        /// one segment and leaves once it has more. Example: node A used by one connection has one
        /// segment and becomes a root. When a second connection also ends at A, it has two segments
        /// and is removed. A node that already has two segments on its first visit is never added.
        /// </summary>
        private void addRoot(ISection section, ISectionNode node)
        {
            if (!section.RootNodes.Contains(node)) {
                if (node.Segments.Count == 1) {
                    section.RootNodes.Add(node);
                }
            }
            else {
                if (node.Segments.Count > 1) {
                    section.RootNodes.Remove(node);
                }
            }
        }

        /// <summary>
        /// Links a dripper line to the valve box as a single section. The dripper path end nearer
        /// the valve box is routed to over an obstacle grid, the path is simplified, and
        /// createFinal builds the ISection. Null saved connections mean a failed hydraulic check is
        /// never split, and createFinal's pass flag is not used.
        /// </summary>
        public SprinklerSectioningResult CreateSectionToDrippingLine(DripperPlacing dripper, IList<SprinklerBound> obstacles, SprinklerSectioningArgs args)
        {
            // Find closest end of dripper
            var firstPoint = dripper.Path.First();
            var lastPoint = dripper.Path.Last();
            var vbPos = args.ValveBoxPosition;
            Vector2 startPoint;
            // Example: with the valve box at (0,0), a dripper running from (5,0) to (20,0) is
            // joined at (5,0).
            if ((firstPoint - vbPos).Length < (lastPoint - vbPos).Length) {
                startPoint = firstPoint;
            }
            else {
                startPoint = lastPoint;
            }

            // The grid spans only the rectangle between the valve box and the chosen end, so the
            // route has to stay inside that rectangle.
            var spatialFind = createSpatialAStarForObstacles(vbPos, startPoint, obstacles, args);
            var path = findPath(vbPos, startPoint, args.SprinklerGridDelta, spatialFind);

            var section = new SprinklerSection();
            // Both ends are null and the type is ValveBoxConnection. createFinal needs exactly
            // this to attach the far end of the path to a valve box node.
            section.AddConnection(null, null, SprinklerSectionConnectionType.ValveBoxConnection, path);

            var sections = new List<SprinklerSection>();
            sections.Add(section);

            optimizePaths(sections, args);

            var finalSections = new List<ISection>();
            createFinal(sections, args, null, finalSections);

            var outArgs = new SprinklerSectioningResult() {
                Sections = finalSections,
                Args = args
            };

            return outArgs;
        }

        private double getConnectionDistanceWithFactor(SprinklerSectionConnection connection, SprinklerSectioningArgs args)
        {
            if (connection.ConnectionType == SprinklerSectionConnectionType.EdgeDirect) {
                return connection.PathDistance * args.DistanceEdgeConnectionFactor;
            }
            if (connection.ConnectionType == SprinklerSectionConnectionType.InnerDirect || connection.ConnectionType == SprinklerSectionConnectionType.Path) {
                return connection.PathDistance * args.DistanceInnerConnectionFactor;
            }

            return connection.PathDistance;
        }

        private SprinklerSectionConnection getShortestConnectionWithDistanceFactor(IList<SprinklerSectionConnection> connections, SprinklerSectioningArgs args, out double shortestDistanceWithFactor)
        {
            shortestDistanceWithFactor = -1;
            SprinklerSectionConnection toUse = null;
            foreach (var connection in connections) {
                var normedDist = getConnectionDistanceWithFactor(connection, args);

                if (shortestDistanceWithFactor < 0 || normedDist < shortestDistanceWithFactor) {
                    toUse = connection;
                    shortestDistanceWithFactor = normedDist;
                }
            }

            return toUse;
        }

        private void optimizeSections(SprinklerBound bound, List<SprinklerSection> sections, SprinklerSectioningArgs args)
        {
            foreach (var section in sections) {
                var uniqueSprinklers = section.UniqueSprinklers;

                // Check direct connections opportunites
                foreach (var sprinklerOne in uniqueSprinklers) {
                    foreach (var sprinklerTwo in uniqueSprinklers) {
                        if (sprinklerOne == sprinklerTwo) {
                            continue;
                        }

                        if (!bound.AreDirectlyConnected(sprinklerOne, sprinklerTwo, true)) {
                            continue;
                        }

                        if (section.ContainsDirectConnection(sprinklerOne, sprinklerTwo)) {
                            continue;
                        }

                        var normedLen = (sprinklerOne.Position - sprinklerTwo.Position).Length * args.DistanceEdgeConnectionFactor;

                        var oneToTwoConnections = section.GetConnectionsWithEnd(sprinklerTwo);
                        var otherWayConnections = section.GetConnectionsWithEnd(sprinklerOne);

                        if (oneToTwoConnections != null && oneToTwoConnections.Count > 0 && otherWayConnections != null && otherWayConnections.Count > 0) {
                            double normedDistOneToTwo;
                            var conToRemoveOneToTwo = getShortestConnectionWithDistanceFactor(oneToTwoConnections, args, out normedDistOneToTwo);
                            double normedDistOthWay;
                            var conToRemoveOthWay = getShortestConnectionWithDistanceFactor(otherWayConnections, args, out normedDistOthWay);

                            if (normedLen < normedDistOneToTwo || normedLen < normedDistOthWay) {
                                section.AddConnection(sprinklerOne, sprinklerTwo, SprinklerSectionConnectionType.EdgeDirect);
                                if (normedDistOneToTwo < normedDistOthWay) {
                                    // Fjern eksisterende
                                    section.RemoveConnection(conToRemoveOthWay);
                                }
                                else {
                                    // Fjern eksisterende
                                    section.RemoveConnection(conToRemoveOneToTwo);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Simplifies in place every connection path that has more than two points, in three steps.
        /// First it drops points crowding their successor, then it collapses straight runs to their
        /// end points, then it drops everything between the last turn and the final point. It works
        /// on whatever section.Connections holds, so rerouted links and the valve box link are
        /// simplified too.
        /// </summary>
        private void optimizePaths(List<SprinklerSection> sections, SprinklerSectioningArgs args)
        {
            // Remove elements in path with low cosine value.
            var maxDotPr = 1 - args.PathMaxDotProductMargin;

            foreach (var section in sections) {
                foreach (var connection in section.Connections) {
                    if (connection.Path == null || connection.Path.Count <= 2) {
                        continue;
                    }

                    // Fjern minimale segmenter
                    for (var i = 0; i < connection.Path.Count - 1;) {
                        // A point closer than half a grid step to the next point is removed, and
                        // the same index is checked again against its new successor. Example: with
                        // SprinklerGridDelta 0.5, two points 0.2 apart lose the earlier one. The
                        // last point is never removed by this step.
                        var first = connection.Path[i];
                        var second = connection.Path[i + 1];
                        var len = (first - second).Length;
                        if (len < args.SprinklerGridDelta / 2) {
                            connection.Path.RemoveAt(i);
                        }
                        else {
                            i++;
                        }
                    }

                    // knee is the index of the last kept turning point. Each step is compared with
                    // the direction from the knee to the previous point. If the dot product of the
                    // unit vectors is at or below 1 - PathMaxDotProductMargin, the path turned:
                    // the points strictly between knee and i - 1 are removed and i - 1 becomes the
                    // new knee. Example: margin 0.01 and points (0,0),(1,0),(2,0),(3,0),(3,1). At
                    // i = 4 the dot is 0, so (1,0) and (2,0) go, leaving (0,0),(3,0),(3,1) with
                    // knee 1.
                    var knee = 0;
                    for (var i = 2; i < connection.Path.Count; i++) {
                        var v1 = connection.Path[i] - connection.Path[i - 1];
                        var v2 = connection.Path[i - 1] - connection.Path[knee];
                        v1.Normalize();
                        v2.Normalize();
                        var dotProd = v1.Dot(v2);
                        if (!(dotProd > maxDotPr)) {
                            var removed = 0;
                            var pathCount = connection.Path.Count;
                            for (var j = knee + 1; j < i - 1 && j < pathCount; j++) {
                                connection.Path.RemoveAt(knee + 1);
                                removed++;
                            }

                            // i is pulled back by the number of removed points, so it still refers
                            // to the same point after the list shrank.
                            i -= removed;
                            knee = i - 1;
                        }
                    }

                    // Sjekk om siste punkt kan slettes.
                    var maxIndex = connection.Path.Count - 1;
                    // The points between the last knee and the final point lie on one straight run
                    // and are removed. Example: (0,0),(1,0),(2,0) has no turn, so knee stays 0 and
                    // only (1,0) is removed.
                    for (var i = knee + 1; i < maxIndex; i++) {
                        connection.Path.RemoveAt(knee + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Returns every section for which IsPointOnSection holds, and an empty list, not null,
        /// when none match. Callers use it to ask whether an edge point belongs to the section
        /// being routed.
        /// </summary>
        private List<SprinklerSection> pointOnSections(Vector2 point, List<SprinklerSection> sections)
        {
            var containedInSections = new List<SprinklerSection>();

            foreach (var section in sections) {
                if (section.IsPointOnSection(point)) {
                    containedInSections.Add(section);
                }
            }

            return containedInSections;
        }

        /// <summary>
        /// Sums the lengths of consecutive path legs. A null path gives -1, which callers treat as
        /// no path, and an empty or one-point path gives 0. Example: (0,0),(3,0),(3,4) gives 3 + 4
        /// = 7.
        /// </summary>
        private double calcPathLen(IList<Vector2> path)
        {
            if (path == null) {
                return -1;
            }

            double currPathLen = 0;
            for (var i = 0; i < path.Count - 1; i++) {
                currPathLen += (path[i] - path[i + 1]).Length;
            }

            return currPathLen;
        }

        private void getClosestPathToEdge(IList<Vector2> closestPoints, SprinklerPlacing onEdge, Vector2 startPoint, double currPathLen, SprinklerBound bound, SpatialAStar<gridNode, object> spatial, SprinklerSectioningArgs args, out IList<Vector2> closestPathNotOnEdge, out IList<Vector2> closestPathOnEdge, out Vector2 closestPointOnEdge)
        {
            closestPathOnEdge = null;
            closestPathNotOnEdge = null;
            closestPointOnEdge = Vector2.Invalid;
            double closestTotalLen = -1;

            for (var i = 0; i < closestPoints.Count; i++) {
                var closestPoint = closestPoints[i];
                IList<Vector2> pathNotOnEdgeToClosestPoint;
                IList<Vector2> pathToOnEdge;

                pathNotOnEdgeToClosestPoint = findPath(startPoint, closestPoint, args.SprinklerGridDelta, spatial);
                pathToOnEdge = findPath(closestPoint, onEdge.Position, args.SprinklerGridDelta, spatial);

                if (pathNotOnEdgeToClosestPoint != null && pathToOnEdge != null) {
                    var pathOnLen = calcPathLen(pathToOnEdge);
                    var pathOutLen = calcPathLen(pathNotOnEdgeToClosestPoint);

                    if (closestTotalLen < 0 || pathOnLen < currPathLen && pathOutLen < currPathLen) {
                        var useCurr = false;

                        // Hvis starter fra sprinkler på kanten så er det best å bruk ventilboks.
                        if (onEdge.Parent != null) {
                            var joint = onEdge.Parent as Joint;
                            if (joint != null) {
                                var distToJoin = joint.Position - closestPoint;
                                if (distToJoin.LengthSquare <= double.Epsilon) {
                                    useCurr = true;
                                }
                                else {
                                    var distToOutEdge = joint.OutgoingEdge.Segment.ClosestTo(closestPoint) - closestPoint;
                                    if (distToOutEdge.LengthSquare <= double.Epsilon) {
                                        useCurr = true;
                                    }
                                    else {
                                        var distToIngEdge = joint.IngoingEdge.Segment.ClosestTo(closestPoint) - closestPoint;
                                        if (distToIngEdge.LengthSquare <= double.Epsilon) {
                                            useCurr = true;
                                        }
                                    }
                                }
                            }
                            else {
                                var edge = onEdge.Parent as Edge;
                                var distToEdge = edge.Segment.ClosestTo(closestPoint) - closestPoint;
                                if (distToEdge.LengthSquare <= double.Epsilon) {
                                    useCurr = true;
                                }
                            }
                        }

                        closestPathOnEdge = pathToOnEdge;
                        closestPathNotOnEdge = pathNotOnEdgeToClosestPoint;
                        closestPointOnEdge = closestPoint;
                        if (useCurr) {
                            return;
                        }

                        closestTotalLen = pathOnLen + pathOutLen;
                    }
                }
            }
        }

        /// <summary>
        /// For each candidate point, finds a grid path from startPoint to the point and a path
        /// along the bound edges from the point to the onEdge sprinkler. The first candidate with
        /// both paths is always kept. A later candidate replaces it only if each leg is shorter
        /// than currPathLen, the length of the connection being rerouted, so the last such
        /// candidate wins unless the search exits early. If no candidate yields both paths, the
        /// outs stay null and Invalid.
        /// </summary>
        private void getClosestPathAlongEdge(IList<Vector2> closestPoints, SprinklerPlacing onEdge, Vector2 startPoint, double currPathLen, SprinklerBound bound, SpatialAStar<gridNode, object> spatial, SprinklerSectioningArgs args, out IList<Vector2> closestPathNotOnEdge, out IList<Vector2> closestPathOnEdge, out Vector2 closestPointOnEdge)
        {
            closestPathOnEdge = null;
            closestPathNotOnEdge = null;
            closestPointOnEdge = Vector2.Invalid;
            var closestTotalLen = -1d;

            for (var i = 0; i < closestPoints.Count; i++) {
                var closestPoint = closestPoints[i];
                IList<Vector2> pathNotOnEdgeToClosestPoint;
                IList<Vector2> pathToOnEdge;

                pathNotOnEdgeToClosestPoint = findPath(startPoint, closestPoint, args.SprinklerGridDelta, spatial);
                pathToOnEdge = bound.FindPathAlongEdges(closestPoint, onEdge);

                if (pathNotOnEdgeToClosestPoint != null && pathToOnEdge != null) {
                    var pathOnLen = calcPathLen(pathToOnEdge);
                    var pathOutLen = calcPathLen(pathNotOnEdgeToClosestPoint);

                    // && binds tighter than ||. closestTotalLen < 0 only marks that nothing is
                    // kept yet; after that, each leg is compared with currPathLen, not with the
                    // kept pair.
                    if (closestTotalLen < 0 || pathOnLen < currPathLen && pathOutLen < currPathLen) {
                        // A candidate touching the onEdge sprinkler's parent ends the search at
                        // once. For a Joint, that is the joint position or a point on its outgoing
                        // or ingoing edge segment; for an Edge, a point on that edge's segment.
                        // LengthSquare is compared with double.Epsilon, the smallest positive
                        // double, so in practice an exact hit is required.
                        var useCurr = false;

                        // Hvis starter fra sprinkler på kanten så er det best å bruk ventilboks.
                        if (onEdge.Parent != null) {
                            var joint = onEdge.Parent as Joint;
                            if (joint != null) {
                                var distToJoin = joint.Position - closestPoint;
                                if (distToJoin.LengthSquare <= double.Epsilon) {
                                    useCurr = true;
                                }
                                else {
                                    var distToOutEdge = joint.OutgoingEdge.Segment.ClosestTo(closestPoint) - closestPoint;
                                    if (distToOutEdge.LengthSquare <= double.Epsilon) {
                                        useCurr = true;
                                    }
                                    else {
                                        var distToIngEdge = joint.IngoingEdge.Segment.ClosestTo(closestPoint) - closestPoint;
                                        if (distToIngEdge.LengthSquare <= double.Epsilon) {
                                            useCurr = true;
                                        }
                                    }
                                }
                            }
                            else {
                                var edge = onEdge.Parent as Edge;
                                var distToEdge = edge.Segment.ClosestTo(closestPoint) - closestPoint;
                                if (distToEdge.LengthSquare <= double.Epsilon) {
                                    useCurr = true;
                                }
                            }
                        }

                        closestPathOnEdge = pathToOnEdge;
                        closestPathNotOnEdge = pathNotOnEdgeToClosestPoint;
                        closestPointOnEdge = closestPoint;
                        if (useCurr) {
                            return;
                        }

                        closestTotalLen = pathOnLen + pathOutLen;
                    }
                }
            }
        }

        /// <summary>
        /// Variant used for the valve box route. It makes no early exit, and the first candidate
        /// with both paths is always kept. closestTotalLen holds the kept edge leg and
        /// closestToStartLen the kept start leg.
        /// </summary>
        private void getClosestPathAlongEdge(IList<Vector2> closestPoints, SprinklerPlacing onEdge, Vector2 startPoint, bool ignorePathDistOnEdge, SprinklerBound bound, SpatialAStar<gridNode, object> spatial, SprinklerSectioningArgs args, out IList<Vector2> closestPathNotOnEdge, out IList<Vector2> closestPathOnEdge, out Vector2 closestPointOnEdge)
        {
            closestPathOnEdge = null;
            closestPathNotOnEdge = null;
            closestPointOnEdge = Vector2.Invalid;
            var closestTotalLen = -1d;
            var closestToStartLen = -1d;

            for (var i = 0; i < closestPoints.Count; i++) {
                var closestPoint = closestPoints[i];
                IList<Vector2> pathNotOnEdgeToClosestPoint;
                IList<Vector2> pathToOnEdge;

                pathNotOnEdgeToClosestPoint = findPath(startPoint, closestPoint, args.SprinklerGridDelta, spatial);
                pathToOnEdge = bound.FindPathAlongEdges(closestPoint, onEdge);

                if (pathNotOnEdgeToClosestPoint != null && pathToOnEdge != null) {
                    var pathOnLen = calcPathLen(pathToOnEdge);
                    var pathOutLen = calcPathLen(pathNotOnEdgeToClosestPoint);

                    // With the flag set, a candidate must improve both legs at once. Example: with
                    // a kept start leg of 4 and edge leg of 6, a candidate with 3 and 7 is
                    // rejected, while one with 3 and 5 replaces it.
                    if (ignorePathDistOnEdge) {
                        if ((closestToStartLen < 0 || pathOutLen < closestToStartLen) && (closestTotalLen < 0 || pathOnLen < closestTotalLen)) {
                            closestPathOnEdge = pathToOnEdge;
                            closestPathNotOnEdge = pathNotOnEdgeToClosestPoint;
                            closestPointOnEdge = closestPoint;

                            closestTotalLen = pathOnLen;
                            closestToStartLen = pathOutLen;
                        }
                    }
                    else {
                        if ((closestToStartLen < 0 || closestTotalLen < 0 || (pathOutLen + pathOnLen) < (closestTotalLen + closestToStartLen))) {
                            closestPathOnEdge = pathToOnEdge;
                            closestPathNotOnEdge = pathNotOnEdgeToClosestPoint;
                            closestPointOnEdge = closestPoint;

                            closestTotalLen = pathOnLen;
                            closestToStartLen = pathOutLen;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reroutes, section by section, each connection that is not EdgeDirect and has a sprinkler
        /// on the bound edge. The off-edge sprinkler is joined to a nearby reachable edge point. If
        /// that point lies on the same section, the connection becomes an InnerDirect stub from the
        /// sprinkler to the point. Otherwise it becomes a Path through the point and along the
        /// edges to the on-edge sprinkler. Changes are collected and applied after the scan, so
        /// Connections is not modified while it is being enumerated.
        /// </summary>
        private void optimizeDitchesForBound(SprinklerBound bound, List<SprinklerSection> sections, SpatialAStar<gridNode, object> spatial, SprinklerSectioningArgs args)
        {
            foreach (var section in sections) {
                args.CheckCancellation();

                var toAdd = new List<SprinklerSectionConnection>();
                var toRemove = new List<SprinklerSectionConnection>();

                foreach (var connection in section.Connections) {
                    if (connection.ConnectionType == SprinklerSectionConnectionType.EdgeDirect) {
                        // Direct connections are never optimized further.
                        continue;
                    }

                    var firstOnEdge = bound.ContainsSprinkler(connection.First, true);
                    var secondOnEdge = bound.ContainsSprinkler(connection.Second, true);

                    if (!firstOnEdge && !secondOnEdge) {
                        // Jeg vil ikke se etter de som ikke har en sprinkler på kanten.
                        continue;
                    }

                    // If exactly one end is on the edge, that decides the roles. If both are,
                    // First is treated as the off-edge end when its parent is a Joint, otherwise
                    // Second is. A link between two edge sprinklers is therefore rerouted too.
                    SprinklerPlacing onEdge = null;
                    SprinklerPlacing notOnEdge = null;
                    if (firstOnEdge && !secondOnEdge) {
                        onEdge = connection.First;
                        notOnEdge = connection.Second;
                    }
                    else if (!firstOnEdge && secondOnEdge) {
                        onEdge = connection.Second;
                        notOnEdge = connection.First;
                    }

                    if (firstOnEdge && secondOnEdge) {
                        // Hvis den ene er child av kanten.. så..
                        if (connection.First.Parent != null && connection.First.Parent is Joint) {
                            notOnEdge = connection.First;
                            onEdge = connection.Second;
                        }
                        else {
                            notOnEdge = connection.Second;
                            onEdge = connection.First;
                        }
                    }

                    if (onEdge == null || notOnEdge == null) {
                        continue;
                    }

                    // Candidates are ordered by distance from the off-edge sprinkler, so
                    // getClosestPathAlongEdge keeps the nearest reachable one first.
                    var closestPointsOnEdges = bound.GetClosestPointsOnEdgesTo(notOnEdge.Position);
                    var closestPointsOnEdgesWithoutDirect = closestPointsOnEdges.OrderBy(el => (el - notOnEdge.Position).Length).ToList();

                    IList<Vector2> pathOnEdgeToUse;
                    IList<Vector2> pathNotOnEdgeToUse;
                    Vector2 closestPointOnEdgeToUse;
                    // The first out receives the grid leg from the off-edge sprinkler to the edge
                    // point, and the second receives the walk along the edges to the on-edge
                    // sprinkler. connection.PathDistance is the length that each leg of a later
                    // candidate must beat.
                    getClosestPathAlongEdge(closestPointsOnEdgesWithoutDirect, onEdge, notOnEdge.Position, connection.PathDistance, bound, spatial, args,  out pathOnEdgeToUse, out pathNotOnEdgeToUse, out closestPointOnEdgeToUse);

                    var pathOnLen = calcPathLen(pathOnEdgeToUse);
                    var pathOutLen = calcPathLen(pathNotOnEdgeToUse);
                    // A missing leg (-1) or a zero-length leg on either side leaves the connection
                    // unchanged.
                    if (pathOnLen > 0 && pathOutLen > 0) {
                        var connectionsInPoint = pointOnSections(closestPointOnEdgeToUse, sections);
                        if (connectionsInPoint != null) {
                            // An edge point on this same section only needs the stub from the
                            // sprinkler to it, with Second left null. createFinal later builds
                            // such a one-ended link starting from the stub's last point.
                            var containsSection = connectionsInPoint.Contains(section);
                            if (containsSection) {
                                var pathWithPoint = new List<Vector2>();
                                pathWithPoint.AddRange(pathOnEdgeToUse);

                                toAdd.Add(new SprinklerSectionConnection() {
                                    ConnectionType = SprinklerSectionConnectionType.InnerDirect,
                                    First = notOnEdge,
                                    Path = pathWithPoint,
                                    Second = null
                                });
                            }
                            else {
                                var pathToOtherSectionWithPointOnEdge = new List<Vector2>();
                                pathToOtherSectionWithPointOnEdge.AddRange(pathOnEdgeToUse);
                                pathToOtherSectionWithPointOnEdge.AddRange(pathNotOnEdgeToUse);

                                // Otherwise the path runs from the sprinkler to the edge point and
                                // then along the edges to the on-edge sprinkler. Both ends are
                                // kept, so createFinal builds it as an ordinary two-ended segment.
                                toAdd.Add(new SprinklerSectionConnection() {
                                    ConnectionType = SprinklerSectionConnectionType.Path,
                                    First = notOnEdge,
                                    Path = pathToOtherSectionWithPointOnEdge,
                                    Second = onEdge
                                });
                            }

                            toRemove.Add(connection);
                        }
                    }
                }

                foreach (var conn in toRemove) {
                    section.Connections.Remove(conn);
                }
                foreach (var conn in toAdd) {
                    section.Connections.Add(conn);
                }
            }
        }

        /// <summary>
        /// Finds a route from the valve box to one candidate point of a section. It also reports
        /// pathDistOnEdge: -1 for a plain grid route, 0 for a direct link to an edge point on this
        /// section, otherwise the length walked along the edges. A starting point is routed via the
        /// edges only when it is within 0.5 of the bound outline and also within 0.5 of a section
        /// sprinkler. Any other point gets a plain grid path from the valve box.
        /// </summary>
        private IList<Vector2> findPathFromSectionToValveBox(Vector2 startingPoint, Vector2 valveBoxPosition, SprinklerBound bound, SprinklerSection section, List<SprinklerSection> sections, SpatialAStar<gridNode, object> spatial, SprinklerSectioningArgs args, out double pathDist, out double pathDistOnEdge)
        {
            // Teste holdbarheten på denne:
            // Først regn ut den eksakte ruten som vi skal gå.
            var closestPointOnBound = bound.FindClosestTo(startingPoint);
            var diffPoint = closestPointOnBound - startingPoint;
            // Squared lengths are compared, so 0.5 * 0.5 means within 0.5 units of the nearest
            // point on the bound.
            if (diffPoint.LengthSquare <= (0.5 * 0.5)) {
                var pointIsOnSprinkler = section.GetClosestSprinkler(startingPoint);
                if ((pointIsOnSprinkler.Position - startingPoint).LengthSquare <= (0.5 * 0.5)) {
                    var closestPointsOnEdges = bound.GetClosestPointsOnEdgesTo(valveBoxPosition);
                    var closestPointsOnEdgesOrderedByLength = closestPointsOnEdges.OrderBy(el => (el - valveBoxPosition).Length).ToList();

                    IList<Vector2> pathOnEdgeToUse;
                    IList<Vector2> pathNotOnEdgeToUse;
                    Vector2 closestPointOnEdgeToUse;
                    // Edge candidates are the edge points nearest the valve box, closest first.
                    // The first returned path is the grid leg from the valve box to the chosen
                    // edge point, and the second is the walk along the edges to the sprinkler.
                    getClosestPathAlongEdge(closestPointsOnEdgesOrderedByLength, pointIsOnSprinkler, valveBoxPosition, true, bound, spatial, args, out pathOnEdgeToUse, out pathNotOnEdgeToUse, out closestPointOnEdgeToUse);

                    var pathOnLen = calcPathLen(pathOnEdgeToUse);
                    var pathOutLen = calcPathLen(pathNotOnEdgeToUse);

                    // calcPathLen returns -1 for a missing path, so this only checks that both
                    // legs were found. Unlike in optimizeDitchesForBound, zero-length legs are
                    // accepted here.
                    if (pathOnLen > -1 && pathOutLen > -1) {
                        var connectionsInPoint = pointOnSections(closestPointOnEdgeToUse, sections);
                        var useDirectConnection = false;
                        if (connectionsInPoint != null && connectionsInPoint.Contains(section)) {
                            useDirectConnection = true;
                        }

                        // If the edge point already lies on this section, the grid leg alone
                        // reaches it. Its edge walk is reported as 0, which
                        // connectSectionsWithValveBox ranks as having no edge walk.
                        if (useDirectConnection) {
                            var pathWithPoint = new List<Vector2>();
                            pathWithPoint.AddRange(pathOnEdgeToUse);

                            pathDist = calcPathLen(pathWithPoint);
                            pathDistOnEdge = 0;
                            return pathWithPoint;
                        }

                        // Otherwise the route continues along the edges to the sprinkler. pathDist
                        // gets only the grid leg's length and pathDistOnEdge the length of the
                        // edge walk.
                        var pathOnAndThenNotOnEdge = new List<Vector2>();
                        pathOnAndThenNotOnEdge.AddRange(pathOnEdgeToUse);
                        pathOnAndThenNotOnEdge.AddRange(pathNotOnEdgeToUse);

                        pathDist = pathOnLen;
                        pathDistOnEdge = pathOutLen;
                        return pathOnAndThenNotOnEdge;
                    }
                }

                // Key point er ikke på en sprinkler, men nær nok.
                var lastResortPath = findPath(valveBoxPosition, startingPoint, args.SprinklerGridDelta, spatial);

                pathDist = calcPathLen(lastResortPath);
                pathDistOnEdge = -1;

                return lastResortPath;
            }

            // A point away from the bound outline is routed straight over the grid, from the valve
            // box toward the section.
            var path = findPath(valveBoxPosition, startingPoint, args.SprinklerGridDelta, spatial);
            pathDist = calcPathLen(path);
            pathDistOnEdge = -1;
            return path;
        }

        /// <summary>
        /// Adds at most one ValveBoxConnection to each section, chosen among routes from the
        /// section's candidate points, and none when no route is found. The routing grid covers the
        /// bound, every obstacle and the valve box, padded by two grid steps on each side. With
        /// SprinklerGridDelta 0.5, that is a margin of 1.0.
        /// </summary>
        private void connectSectionsWithValveBox(Vector2 valveBoxPosition, SprinklerBound bound, IList<SprinklerBound> obstacles, List<SprinklerSection> sections, SprinklerSectioningArgs args)
        {
            var topLeft = bound.TopLeft;
            var bottomRight = bound.BottomRight;
            foreach (var obstacle in obstacles) {
                topLeft.x = Math.Min(obstacle.TopLeft.x, topLeft.x);
                topLeft.y = Math.Min(obstacle.TopLeft.y, topLeft.y);

                bottomRight.x = Math.Max(obstacle.BottomRight.x, bottomRight.x);
                bottomRight.y = Math.Max(obstacle.BottomRight.y, bottomRight.y);
            }

            topLeft.x = Math.Min(valveBoxPosition.x, topLeft.x);
            topLeft.y = Math.Min(valveBoxPosition.y, topLeft.y);

            bottomRight.x = Math.Max(valveBoxPosition.x, bottomRight.x);
            bottomRight.y = Math.Max(valveBoxPosition.y, bottomRight.y);

            topLeft.x = topLeft.x - args.SprinklerGridDelta * 2;
            topLeft.y = topLeft.y - args.SprinklerGridDelta * 2;
            bottomRight.x = bottomRight.x + args.SprinklerGridDelta * 2;
            bottomRight.y = bottomRight.y + args.SprinklerGridDelta * 2;
            var spatialFind = createSpatialAStarForObstacles(topLeft, bottomRight, obstacles, args);
            foreach (var section in sections) {
                var closestPoints = section.GetClosestPoints(valveBoxPosition);

                // Imellomtiden ønsker jeg å finne den korteste banen til ventilboks som har minst mulig å gå på kanten til sprinkler-området.
                var currPathLen = -1d;
                var currPathOnEdge = -1d;
                IList<Vector2> currPath = null;

                foreach (var pathTestPoint in closestPoints) {
                    double pathDist;
                    double pathDistOnEdge;
                    var pathToTest = findPathFromSectionToValveBox(pathTestPoint, valveBoxPosition, bound, section, sections, spatialFind, args, out pathDist, out pathDistOnEdge);

                    if (pathToTest != null) {
                        // A route is considered if it is shorter than the kept one or at most 0.01
                        // longer, and the first route found is always taken. A route with no edge
                        // walk (0 or -1) replaces a kept route that also has none. A kept -1 route
                        // is replaced by any considered route. Otherwise the shorter edge walk
                        // wins. Example: kept route 12.0 with edge walk 3, candidate 12.005 with
                        // edge walk 1. The candidate is within 0.01 and has the shorter walk, so
                        // it is taken.
                        var delta = pathDist - currPathLen;

                        if (currPathLen < 0 || delta < 0.01) {
                            if (currPathOnEdge <= 0 && pathDistOnEdge <= 0) {
                                currPathLen = pathDist;
                                currPathOnEdge = pathDistOnEdge;
                                currPath = pathToTest;
                            }
                            else if (currPathOnEdge < 0 || pathDistOnEdge < currPathOnEdge) {
                                currPathLen = pathDist;
                                currPathOnEdge = pathDistOnEdge;
                                currPath = pathToTest;
                            }
                        }
                    }
                }

                if (currPath != null) {
                    section.Connections.Add(new SprinklerSectionConnection() { ConnectionType = SprinklerSectionConnectionType.ValveBoxConnection, Path = currPath });
                }
            }
        }

        /// <summary>
        /// A cell is walkable when it or any of its eight neighbours lies inside the bound. This
        /// lets paths run along the edge instead of only through cell centres strictly inside it.
        /// For example, a bound 10.2 wide with a step of 0.5 gives ceil(20.4) + 1 = 22 columns.
        /// </summary>
        private SpatialAStar<gridNode, object> createSpatialAStar(SprinklerBound bound, SprinklerSectioningArgs args)
        {
            var sprinklerGridDelta = args.SprinklerGridDelta;
            var width = (int)Math.Ceiling((bound.BottomRight.x - bound.TopLeft.x) / sprinklerGridDelta) + 1;
            var height = (int)Math.Ceiling((bound.BottomRight.y - bound.TopLeft.y) / sprinklerGridDelta) + 1;

            var grid = new gridNode[width, height];

            for (var x = 0; x < width; x++) {
                for (var y = 0; y < height; y++) {
                    Vector2 twoDCoords = new Vector2(bound.TopLeft.x + x * sprinklerGridDelta,
                                                     bound.TopLeft.y + y * sprinklerGridDelta);

                    // Each probe passes true to IsPointInside, so the same inside test is used for
                    // the cell and for all eight neighbours one grid step away.
                    var walkable = true;
                    if (!bound.IsPointInside(twoDCoords, true) && 
                        !bound.IsPointInside(twoDCoords + new Vector2(sprinklerGridDelta, 0), true) &&
                        !bound.IsPointInside(twoDCoords - new Vector2(sprinklerGridDelta, 0), true) &&
                        !bound.IsPointInside(twoDCoords + new Vector2(0, sprinklerGridDelta), true) &&
                        !bound.IsPointInside(twoDCoords - new Vector2(0, sprinklerGridDelta), true) &&
                        !bound.IsPointInside(twoDCoords + new Vector2(sprinklerGridDelta, sprinklerGridDelta), true) &&
                        !bound.IsPointInside(twoDCoords + new Vector2(-sprinklerGridDelta, sprinklerGridDelta), true) &&
                        !bound.IsPointInside(twoDCoords + new Vector2(-sprinklerGridDelta, -sprinklerGridDelta), true) &&
                        !bound.IsPointInside(twoDCoords + new Vector2(sprinklerGridDelta, -sprinklerGridDelta), true)) {
                        walkable = false;
                    }

                    var node = new gridNode {
                        Position = twoDCoords,
                        Walkable = walkable,
                    };
                    grid[x, y] = node;
                }
            }

            // SpatialTopLeftCoord records the world position of cell (0,0). findPath subtracts it
            // to turn world coordinates into cell indices.
            var solver = new gridSolver<gridNode, object>(grid) { SpatialTopLeftCoord = bound.TopLeft };
            return solver;
        }

        /// <summary>
        /// Builds a routing grid over the axis-aligned rectangle spanned by from and to. A cell is
        /// blocked only if it and all eight neighbours one step away lie inside one obstacle. Cells
        /// on or near an obstacle's outline stay walkable, and an obstacle strip narrower than two
        /// grid steps blocks nothing. Example: from (0,0) to (7.3,2) with step 0.5 gives ceil(14.6)
        /// + 1 = 16 columns and 4 + 1 = 5 rows.
        /// </summary>
        private SpatialAStar<gridNode, object> createSpatialAStarForObstacles(Vector2 from, Vector2 to, IList<SprinklerBound> obstacles, SprinklerSectioningArgs args)
        {
            var sprinklerGridDelta = args.SprinklerGridDelta;

            var minX = Math.Min(to.x, from.x);
            var minY = Math.Min(to.y, from.y);
            var maxX = Math.Max(to.x, from.x);
            var maxY = Math.Max(to.y, from.y);

            var width = (int)Math.Ceiling(Math.Abs(maxX - minX) / sprinklerGridDelta) + 1;
            var height = (int)Math.Ceiling(Math.Abs(maxY - minY) / sprinklerGridDelta) + 1;

            var grid = new gridNode[width, height];

            for (var x = 0; x < width; x++) {
                for (var y = 0; y < height; y++) {
                    Vector2 twoDCoords = new Vector2(minX + x * sprinklerGridDelta,
                                                     minY + y * sprinklerGridDelta);

                    var walkable = true;

                    // All nine probes must fall inside the same obstacle. Overlapping obstacles
                    // that each cover only part of the neighbourhood leave the cell walkable. The
                    // first blocking obstacle ends the check.
                    foreach (var obstacle in obstacles) {
                        if (obstacle.IsPointInside(twoDCoords, true) &&
                            obstacle.IsPointInside(twoDCoords + new Vector2(sprinklerGridDelta, 0), true) &&
                            obstacle.IsPointInside(twoDCoords - new Vector2(sprinklerGridDelta, 0), true) &&
                            obstacle.IsPointInside(twoDCoords + new Vector2(0, sprinklerGridDelta), true) &&
                            obstacle.IsPointInside(twoDCoords - new Vector2(0, sprinklerGridDelta), true) &&
                            obstacle.IsPointInside(twoDCoords + new Vector2(sprinklerGridDelta, sprinklerGridDelta), true) &&
                            obstacle.IsPointInside(twoDCoords + new Vector2(-sprinklerGridDelta, sprinklerGridDelta), true) &&
                            obstacle.IsPointInside(twoDCoords + new Vector2(-sprinklerGridDelta, -sprinklerGridDelta), true) &&
                            obstacle.IsPointInside(twoDCoords + new Vector2(sprinklerGridDelta, -sprinklerGridDelta), true)) {
                            walkable = false;
                            break;
                        }
                    }

                    var node = new gridNode {
                        Position = twoDCoords,
                        Walkable = walkable,
                    };
                    grid[x, y] = node;
                }
            }

            // As in createSpatialAStar, the grid origin is stored so findPath can map world points
            // to cells; here the origin is the rectangle's minimum corner.
            var solver = new gridSolver<gridNode, object>(grid) { SpatialTopLeftCoord = new Vector2(minX, minY) };
            return solver;
        }

        /// <summary>
        /// A grid cell with its world position. IsWalkable ignores the search context and returns
        /// the flag set when the grid was built.
        /// </summary>
        private class gridNode : IPathNode<object>
        {
            public Vector2 Position { get; set; }
            public bool Walkable { get; set; }

            public bool IsWalkable(object inContext)
            {
                return Walkable;
            }
        }

        /// <summary>
        /// The grid solver.
        /// </summary>
        /// <typeparam name="TPathNode">The type of the path node.</typeparam>
        /// <typeparam name="TUserContext">The type of the user context.</typeparam>
        private class gridSolver<TPathNode, TUserContext> : SpatialAStar<TPathNode, TUserContext>
        where TPathNode : IPathNode<TUserContext>
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="gridSolver&lt;TPathNode, TUserContext&gt;"/> class.
            /// </summary>
            /// <param name="inGrid">The in grid.</param>
            /// <remarks>Does nothing.</remarks>
            public gridSolver(TPathNode[,] inGrid)
            : base(inGrid)
            {

            }
        }

        /// <summary>
        /// One directed candidate link from a sprinkler to another, as built by createGroup. It
        /// holds the route, the connection type, a weighting factor, and whether the greedy
        /// grouping has used the pair.
        /// </summary>
        private class sprinklerNeighbour
        {
            /// <summary>
            /// Polyline length of _path, recomputed only by the Path setter; it stays 0 until Path
            /// is set.
            /// </summary>
            private double _distance;
            private IList<Vector2> _path;

            /// <summary>
            /// Gets or sets the neightbour.
            /// </summary>
            /// <value>The n.</value>
            public SprinklerPlacing Neighbour { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether this <see cref="sprinklerNeighbour"/> is used.
            /// </summary>
            /// <value><c>true</c> if used; otherwise, <c>false</c>.</value>
            public bool IsUsed { get; set; }

            /// <summary>
            /// Gets or sets the connection type between this and its neighbour.
            /// </summary>
            /// <value>The connection type.</value>
            public SprinklerSectionConnectionType ConnectionType { get; set; }

            /// <summary>
            /// Gets or sets the path.
            /// </summary>
            /// <value>The path.</value>
            public IList<Vector2> Path {
                get { return _path; }
                set {
                    _path = value;
                    _distance = 0;
                    // Example: the path (0,0),(3,0),(3,4) gives a distance of 7, and with a
                    // DistanceFactor of 1.5 its WeightedDistance is 10.5, the value that grouping
                    // and rebalancing compare.
                    for (int i = 0; i < _path.Count - 1; i++)
                    {
                        _distance += (_path[i] - _path[i + 1]).Length;
                    }
                }
            }

            /// <summary>
            /// Gets the distance.
            /// </summary>
            /// <value>The distance.</value>
            public double Distance
            {
                get { return _distance; }
            }

            /// <summary>
            /// Gets the weighted distance.
            /// </summary>
            /// <value>The weighted distance.</value>
            public double WeightedDistance
            {
                get { return Distance * DistanceFactor; }
            }

            /// <summary>
            /// Gets or sets the distance factor.
            /// </summary>
            /// <value>The distance factor.</value>
            public double DistanceFactor { get; set; }
        }

        /// <summary>
        /// A sprinkler together with its outgoing neighbour records, one per other sprinkler that
        /// createGroup could reach.
        /// </summary>
        private class sprinklerInGroup
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="sprinklerInGroup"/> class.
            /// </summary>
            public sprinklerInGroup()
            {
                Neighbours = new List<sprinklerNeighbour>();
            }

            /// <summary>
            /// Gets or sets the sprinkler.
            /// </summary>
            /// <value>The sprinkler.</value>
            public SprinklerPlacing Sprinkler { get; set; }

            /// <summary>
            /// Gets the neighbours.
            /// </summary>
            /// <value>The neighbours.</value>
            public IList<sprinklerNeighbour> Neighbours { get; private set; }

            /// <summary>
            /// Gets the closest not used neighbour.
            /// </summary>
            /// <value>The closest not used neighbour.</value>
            public sprinklerNeighbour ClosestNotUsedNeighbour
            {
                get
                {
                    // Returns the unused record with the lowest weighted distance, or null once
                    // every record is used. OrderBy is stable, so on a tie the record that comes
                    // first in the list wins.
                    return Neighbours.Where(el => !el.IsUsed).OrderBy(el => el.WeightedDistance).FirstOrDefault();
                }
            }

            /// <summary>
            /// Gets a value indicating whether [have not used distance].
            /// </summary>
            /// <value><c>true</c> if [have not used distance]; otherwise, <c>false</c>.</value>
            public bool HaveNotUsedDistance
            {
                get
                {
                    return Neighbours.FirstOrDefault(el => !el.IsUsed) != null;
                }
            }
        }


        /// <summary>
        /// Builds the neighbour table: one entry per sprinkler, each holding a record for every
        /// other sprinkler of the group that can be reached. Each ordered pair is evaluated
        /// separately, so n sprinklers give up to n*(n-1) records and may run the grid search for
        /// each direction. A pair whose grid search fails gets no record in that direction.
        /// </summary>
        private List<sprinklerInGroup> createGroup(SprinklerBound bound, SpatialAStar<gridNode, object> spatial, IEnumerable<SprinklerPlacing> sprinklers, SprinklerSectioningArgs args)
        {
            var tempGroup = new List<sprinklerInGroup>();
            var sprinklerGridDelta = args.SprinklerGridDelta;

            // Prepare sprinkler array
            var sprinklerList = sprinklers.ToList();
            // The entry is added before its pairs are checked, so a sprinkler appears in the table
            // even if none of its pairs yields a record.
            foreach (var sprinklerOne in sprinklers)
            {
                var sprinklerInGroup = new sprinklerInGroup();
                sprinklerInGroup.Sprinkler = sprinklerOne;
                tempGroup.Add(sprinklerInGroup);

                args.CheckCancellation();

                foreach (var sprinklerTwo in sprinklers)
                {
                    if (sprinklerOne == sprinklerTwo)
                    {
                        continue;
                    }

                    var path = new List<Vector2>();
                    double normaliedDistance = 1;
                    var type = SprinklerSectionConnectionType.Unknown;
                    // Edge-connected pairs get a straight EdgeDirect link weighted by the edge
                    // factor. All other pairs are weighted by the inner factor, so the starting
                    // value of 1 is always overwritten.
                    if (!bound.AreDirectlyConnected(sprinklerOne, sprinklerTwo, true))
                    {
                        normaliedDistance = args.DistanceInnerConnectionFactor;
                        // Planlegg en rute mellom de 2 punktene.
                        var checkSegment = new Segment(sprinklerOne.Position, sprinklerTwo.Position);
                        var ints = bound.FindIntersectionsWith(checkSegment, true);
                        var hasIntersection = false;
                        // A straight line that crosses the bound outline twice or more leaves the
                        // area and must be routed. A single crossing only counts when it is more
                        // than 0.1 from both sprinklers (squared length above 0.01). A line that
                        // merely starts or ends on the outline therefore stays straight.
                        if (ints.Count > 1)
                        {
                            hasIntersection = true;
                        }
                        else if (ints.Count == 1)
                        {
                            var intPoint = ints[0];
                            // Hvis start og endrepunkt ikke er det samme som snittpunktet..
                            var delta = sprinklerOne.Position - intPoint;
                            if (delta.LengthSquare > 0.01)
                            {
                                delta = sprinklerTwo.Position - intPoint;
                                if (delta.LengthSquare > 0.01)
                                {
                                    hasIntersection = true;
                                }
                            }
                        }

                        // Hvis vi har en intersection, start path finderen.
                        if (hasIntersection)
                        {
                            // Routed pairs take the grid path, whose points are grid cell
                            // positions rather than the exact sprinkler positions.
                            var path2 = findPath(sprinklerOne.Position, sprinklerTwo.Position, sprinklerGridDelta, spatial);
                            if (path2 == null) {
                                // Dette skal igrunn være umulig, fordi den skal være koblet til gjennom kanten.
                                continue;
                            }

                            path.AddRange(path2);
                            type = SprinklerSectionConnectionType.Path;
                        }
                        else
                        {
                            path.Add(sprinklerOne.Position);
                            path.Add(sprinklerTwo.Position);
                            type = SprinklerSectionConnectionType.InnerDirect;
                        }
                    }
                    else
                    {
                        normaliedDistance = args.DistanceEdgeConnectionFactor;
                        path.Add(sprinklerOne.Position);
                        path.Add(sprinklerTwo.Position);
                        type = SprinklerSectionConnectionType.EdgeDirect;
                    }

                    var toAdd = new sprinklerNeighbour();
                    toAdd.Path = path;
                    toAdd.Neighbour = sprinklerTwo;
                    toAdd.IsUsed = false;
                    toAdd.DistanceFactor = normaliedDistance;
                    toAdd.ConnectionType = type;
                    sprinklerInGroup.Neighbours.Add(toAdd);
                }
            }

            return tempGroup;
        }

        /// <summary>
        /// Marks a link used in both directions: the chosen record and, if it exists, the
        /// neighbour's record pointing back. Without the reverse mark, the greedy loop would later
        /// pick the same pair again from the other sprinkler. If the reverse record is missing,
        /// only one direction is marked.
        /// </summary>
        private void markAsUsed(IList<sprinklerInGroup> allSprinklersInGroup, sprinklerInGroup sprinklerInGroup, sprinklerNeighbour neighbour)
        {
            neighbour.IsUsed = true;

            var group = allSprinklersInGroup.FirstOrDefault(el => el.Sprinkler == neighbour.Neighbour);
            if (group != null)
            {
                var neigh = group.Neighbours.FirstOrDefault(el => el.Neighbour == sprinklerInGroup.Sprinkler);
                if (neigh != null)
                {
                    neigh.IsUsed = true;
                }
            }
        }

        /// <summary>
        /// Returns the first section whose ContainsSprinkler is true for the sprinkler, or null
        /// when none contains it.
        /// </summary>
        private SprinklerSection findSectionForSprinkler(List<SprinklerSection> sections, SprinklerPlacing sprinklerToFind)
        {
            foreach (var section in sections)
            {
                if (section.ContainsSprinkler(sprinklerToFind))
                {
                    return section;
                }
            }

            return null;
        }

        /// <summary>
        /// Grows sections greedily, much like Kruskal's algorithm. Each round takes the globally
        /// shortest unused weighted link, applies it to its two sprinklers' sections within the
        /// MaxEfficiencyPerHour limit, and marks it used. The loop ends when no unused link
        /// remains. Every round marks the chosen record, so the loop terminates. If
        /// TryToLevelSprinklersCount is set, sections are then rebalanced by moving single
        /// sprinklers from large sections to small ones.
        /// </summary>
        private IList<SprinklerSection> createSectionsForGroup(SprinklerBound bound, SpatialAStar<gridNode, object> spatial, IEnumerable<SprinklerPlacing> sprinklers, SprinklerSectioningArgs args, Action<SprinklerSectioningResult> updateCallback)
        {
            var optimalEfficiency = args.MaxEfficiencyPerHour;

            var tempGroup = createGroup(bound, spatial, sprinklers, args);
            var sections = new List<SprinklerSection>();

            while (true) {
                // Best distanse mellom denne om en nabo
                sprinklerInGroup bestSprinkler = null;
                sprinklerNeighbour bestSprinklerNeighbour = null;
                double bestDistance = -1;

                args.CheckCancellation();
                // Finn den nærmeste unvante sprinkleren i alle sprinkler som har nabo
                foreach (var sIG in tempGroup)
                {
                    var closestNotUsedNeighbour = sIG.ClosestNotUsedNeighbour;
                    if (closestNotUsedNeighbour != null)
                    {
                        // The strict < keeps the first entry in tempGroup order when two weighted
                        // distances tie.
                        if (closestNotUsedNeighbour.WeightedDistance < bestDistance || bestDistance < 0)
                        {
                            bestDistance = closestNotUsedNeighbour.WeightedDistance;
                            bestSprinkler = sIG;
                            bestSprinklerNeighbour = closestNotUsedNeighbour;
                        }
                    }
                }

                // Gjør aksjon på den nærmeste naboen som vi har funnet
                if (bestSprinkler == null || bestSprinklerNeighbour == null)
                {
                    break;
                }

                // Se omn en av dem tilhører en seksjon
                // 0. Hvis ikke så lag en ny.
                // 1. Finn kilden som tilhører en seksjon, hvis det er bare en av dem som tilhører
                //    i så tilleggs vi nabo til den
                // 2. Hvis de begge tilhører i en seksjon, først sjekk om vi kan merge dem
                //    gjennom kanten. Hvis vi er begge på en kant så gjør ingeling.
                //    Istedenfor sjekk om vi kan merge dem i samme seksjon. Før dem over hvis
                //    resultatet er bedre
                // 3. Hvis de begge har seksjoner men de ikke er de samme ser vi på størrelsen/effektiviteten
                //    til hver og knytt den naboen til den større.

                // Alle sprinklere i denne seksjonen.
                var allNodesInSection = sections;

                // Finn sprinkleren i alle sprinklere som har samme indeks som best sprinkleren
                // i setIndex.
                var sectionForBestSprinkler = findSectionForSprinkler(allNodesInSection, bestSprinkler.Sprinkler);
                var sectionForNeighbour = findSectionForSprinkler(allNodesInSection, bestSprinklerNeighbour.Neighbour);

                // If both sprinklers are already in the same section, nothing is added and the
                // link is only marked used.
                if (!(sectionForBestSprinkler != null && sectionForNeighbour != null && sectionForBestSprinkler == sectionForNeighbour)) {
                    // Hvis vi har en seksjon der og sprinkleren tilhører den seksjonen, så MERGE vi dem.
                    if (sectionForBestSprinkler != null && sectionForNeighbour == null) {
                        // Only the best sprinkler has a section. The neighbour joins it if the
                        // section's efficiency allows. Otherwise the neighbour starts a new
                        // single-sprinkler section with an Unknown, path-less connection, which
                        // later links can grow.
                        if (sectionForBestSprinkler.CanAddSprinkler(bestSprinklerNeighbour.Neighbour, optimalEfficiency)) {
                            sectionForBestSprinkler.AddConnection(bestSprinkler.Sprinkler, bestSprinklerNeighbour.Neighbour, bestSprinklerNeighbour.ConnectionType, bestSprinklerNeighbour.Path);
                        }
                        else {
                            var toAdd = new SprinklerSection();
                            toAdd.AddConnection(bestSprinklerNeighbour.Neighbour, null, SprinklerSectionConnectionType.Unknown, null);
                            sections.Add(toAdd);
                            doUpdateState(sections, updateCallback);
                        }
                    }
                    else if (sectionForBestSprinkler == null && sectionForNeighbour != null) {
                        // Mirror case: the connection is stored from the sectioned neighbour to
                        // the new sprinkler, so the sprinkler already in the section stays First.
                        if (sectionForNeighbour.CanAddSprinkler(bestSprinkler.Sprinkler, optimalEfficiency)) {
                            sectionForNeighbour.AddConnection(bestSprinklerNeighbour.Neighbour, bestSprinkler.Sprinkler, bestSprinklerNeighbour.ConnectionType, bestSprinklerNeighbour.Path);
                        }
                        else {
                            var toAdd = new SprinklerSection();
                            toAdd.AddConnection(bestSprinkler.Sprinkler, null, SprinklerSectionConnectionType.Unknown, null);
                            sections.Add(toAdd);
                            doUpdateState(sections, updateCallback);
                        }
                    }
                    else if (sectionForBestSprinkler != null && sectionForNeighbour != null) {
                        // The sprinklers are in different sections. They merge through this link
                        // only if the union stays within the efficiency limit; otherwise both
                        // sections stay as they are.
                        if (sectionForBestSprinkler.CanUnionWith(sectionForNeighbour, optimalEfficiency)) {
                            var mergedSection = sectionForBestSprinkler.Union(sectionForNeighbour, bestSprinkler.Sprinkler, bestSprinklerNeighbour.Neighbour, bestSprinklerNeighbour.ConnectionType, bestSprinklerNeighbour.Path);
                            sections.Remove(sectionForBestSprinkler);
                            sections.Remove(sectionForNeighbour);
                            sections.Add(mergedSection);
                            doUpdateState(sections, updateCallback);
                        }
                    }
                    else if (sectionForBestSprinkler == null && sectionForNeighbour == null) {
                        // Create new section and add it.
                        var newSection = new SprinklerSection();

                        // Neither sprinkler is placed yet, so the link seeds a new two-sprinkler
                        // section without any efficiency check.
                        newSection.AddConnection(bestSprinkler.Sprinkler, bestSprinklerNeighbour.Neighbour, bestSprinklerNeighbour.ConnectionType, bestSprinklerNeighbour.Path);
                        sections.Add(newSection);
                        doUpdateState(sections, updateCallback);
                    }
                }

                // The link is marked used in every case, including when nothing was added, so it
                // is never tried again.
                markAsUsed(tempGroup, bestSprinkler, bestSprinklerNeighbour);
            }

            if (!args.TryToLevelSprinklersCount) {
                return sections;
            }

            // Balansere seksjonene.
            IList<SprinklerSection> toFewSprinklers;
            IList<SprinklerSection> toManySprinklers;
            int lastSectionCount = -1;
            // Rebalancing stops when no section is out of range or none is underfull. It also
            // stops when a pass over the underfull sections moved nothing and their count is
            // unchanged. A successful move resets lastSectionCount to -1 to force another pass.
            while (needToLevelSections(sections, out toFewSprinklers, out toManySprinklers)) {
                args.CheckCancellation();

                if (toFewSprinklers == null || toFewSprinklers.Count <= 0 || lastSectionCount == toFewSprinklers.Count) {
                    break;
                }

                lastSectionCount = toFewSprinklers.Count;

                foreach (var sectionWithSprinklersLessThenMedian in toFewSprinklers) {
                    SprinklerPlacing closestFixSprinkler = null;
                    SprinklerPlacing closestSprinkler = null;

                    SprinklerSection theLongestSectionPath = null;

                    // Donors come from overfull sections first. If none of them has a sprinkler
                    // linked into this section, any other section may donate.
                    if (toManySprinklers != null && toManySprinklers.Count > 0) {
                        closestSprinkler = findClosestSprinklerToSection(sectionWithSprinklersLessThenMedian, optimalEfficiency, toManySprinklers, tempGroup, out theLongestSectionPath, out closestFixSprinkler);
                    }

                    if (closestSprinkler == null) {
                        closestSprinkler = findClosestSprinklerToSection(sectionWithSprinklersLessThenMedian, optimalEfficiency, sections, tempGroup, out theLongestSectionPath, out closestFixSprinkler);
                    }

                    if (closestSprinkler != null && theLongestSectionPath != null) {
                        // Removing the donor must leave its old section joined. With two
                        // connections the donor sits inside a chain, and its two neighbours are
                        // joined directly through their own stored link. With three, a neighbour
                        // that has only its link to the donor is reinserted between the other two.
                        // With one connection the donor is a chain end and is simply detached. A
                        // missing record skips this section's move.
                        var connectionsOnSprinkler = theLongestSectionPath.GetConnectionsWithEnd(closestSprinkler, true);
                        if (connectionsOnSprinkler.Count == 2)
                        {
                            var other1 = connectionsOnSprinkler[0].GetOtherThan(closestSprinkler);
                            var other2 = connectionsOnSprinkler[1].GetOtherThan(closestSprinkler);

                            var sprinInGroup = tempGroup.FirstOrDefault(el => el.Sprinkler == other1);
                            if (sprinInGroup == null)
                            {
                                continue;
                            }

                            var neighbour = sprinInGroup.Neighbours.FirstOrDefault(el => el.Neighbour == other2);
                            if (neighbour == null)
                            {
                                continue;
                            }

                            theLongestSectionPath.AddConnection(other1, other2, neighbour.ConnectionType, neighbour.Path);
                        }
                        else if (connectionsOnSprinkler.Count == 3) {
                            var other1 = connectionsOnSprinkler[0].GetOtherThan(closestSprinkler);
                            var other2 = connectionsOnSprinkler[1].GetOtherThan(closestSprinkler);
                            var other3 = connectionsOnSprinkler[2].GetOtherThan(closestSprinkler);

                            var conn12 = theLongestSectionPath.GetConnectionsWithEnd(other1);
                            var conn23 = theLongestSectionPath.GetConnectionsWithEnd(other2);
                            var conn31 = theLongestSectionPath.GetConnectionsWithEnd(other3);

                            SprinklerPlacing inTheMiddle = null;
                            SprinklerPlacing newOther1 = null;
                            SprinklerPlacing newOther2 = null;
                            if (conn12.Count <= 1) {
                                inTheMiddle = other1;
                                newOther1 = other2;
                                newOther2 = other3;
                            }
                            else if (conn23.Count <= 1) {
                                inTheMiddle = other2;
                                newOther1 = other1;
                                newOther2 = other3;
                            }
                            else if (conn31.Count <= 1) {
                                inTheMiddle = other3;
                                newOther1 = other1;
                                newOther2 = other2;
                            }

                            if (inTheMiddle == null) {
                                continue;
                            }

                            var sprinInGroup = tempGroup.FirstOrDefault(el => el.Sprinkler == inTheMiddle);
                            if (sprinInGroup == null) {
                                continue;
                            }

                            var neighbour1 = sprinInGroup.Neighbours.FirstOrDefault(el => el.Neighbour == newOther1);
                            var neighbour2 = sprinInGroup.Neighbours.FirstOrDefault(el => el.Neighbour == newOther2);
                            if (neighbour1 == null || neighbour2 == null) {
                                continue;
                            }

                            theLongestSectionPath.AddConnection(newOther1, inTheMiddle, neighbour1.ConnectionType, neighbour1.Path);
                            theLongestSectionPath.AddConnection(inTheMiddle, newOther2, neighbour2.ConnectionType, neighbour2.Path);
                        }

                        // The donor's old connections are removed only after the bridging links
                        // are in place.
                        foreach (var conn in connectionsOnSprinkler) {
                            theLongestSectionPath.RemoveConnection(conn);
                        }

                        // The donor is then linked to the receiving section's sprinkler it was
                        // closest to, using that sprinkler's stored record.
                        var disconnectedSprinkler = tempGroup.FirstOrDefault(el => el.Sprinkler == closestFixSprinkler);
                        if (disconnectedSprinkler != null) {
                            var connectionBetweenTheTwo = disconnectedSprinkler.Neighbours.FirstOrDefault(el => el.Neighbour == closestSprinkler);
                            if (connectionBetweenTheTwo != null) {
                                sectionWithSprinklersLessThenMedian.AddConnection(closestFixSprinkler, closestSprinkler, connectionBetweenTheTwo.ConnectionType, connectionBetweenTheTwo.Path);

                                lastSectionCount = -1;
                            }
                        }
                    }
                }
            }

            return sections;
        }

        /// <summary>
        /// Finds the sprinkler in another section that is closest, by weighted distance, to any
        /// sprinkler of section, using the neighbour records in group. It returns that donor, and
        /// sets closestSection to the donor's section and closestFixSprinkler to the sprinkler it
        /// would attach to. The best candidate is kept per connection type and the overall minimum
        /// wins; ties go to EdgeDirect, then InnerDirect, then Path. Null means no checked section
        /// has a link into section.
        /// </summary>
        private SprinklerPlacing findClosestSprinklerToSection(SprinklerSection section, double maxEfficiency, IList<SprinklerSection> sectionsToCheck, IList<sprinklerInGroup> group, out SprinklerSection closestSection, out SprinklerPlacing closestFixSprinkler)
        {
            SprinklerPlacing closestSprinkler = null;
            var closestDist = -1d;
            closestSection = null;
            closestFixSprinkler = null;

            SprinklerPlacing closestSprinklerOnEdge = null;
            SprinklerSection closestSectionOnEdge = null;
            SprinklerPlacing closestFixSprinklerOnEdge = null;

            SprinklerPlacing closestSprinklerOnInnerEdge = null;
            SprinklerSection closestSectionOnInnerEdge = null;
            SprinklerPlacing closestFixSprinklerOnInnerEdge = null;

            SprinklerPlacing closestSprinklerOnNotOnEdge = null;
            SprinklerSection closestSectionOnNotOnEdge = null;
            SprinklerPlacing closestFixSprinklerOnNotOnEdge = null;

            var edgeDist = -1d;
            var innerEdgeDist = -1d;
            var notOnEdgeDist = -1d;

            foreach (var otherSection in sectionsToCheck) {
                if (section == otherSection) {
                    continue;
                }

                var sprsInOtherSection = otherSection.UniqueSprinklers;

                foreach (var sprToCheck in sprsInOtherSection) {
                    var neighboursOfSprToCheck = group.FirstOrDefault(el => el.Sprinkler == sprToCheck).Neighbours;
                    var neighbourForCurrentSection = neighboursOfSprToCheck.Where(el => section.ContainsSprinkler(el.Neighbour));

                    var byType = neighbourForCurrentSection.GroupBy(el => el.ConnectionType);

                    foreach (var neighboursOfType in byType) {
                        // find shortest distance
                        var currentTypeCurrClosestDist = -1d;
                        // Sprinkler som skal kobles til source sections closest sprinkler.
                        SprinklerPlacing currentTypeClosestSprinkler = null;
                        // Sprinkler som vi skal bytte med.
                        SprinklerPlacing currentTypeClosestFixSprinkler = null;
                        
                        foreach (var firstNeightbourOfK in neighboursOfType) {
                            // Within one type, the strict < keeps the first record on a tie.
                            if (currentTypeCurrClosestDist < 0 || firstNeightbourOfK.WeightedDistance < currentTypeCurrClosestDist) {
                                currentTypeClosestSprinkler = sprToCheck;
                                currentTypeCurrClosestDist = firstNeightbourOfK.WeightedDistance;
                                currentTypeClosestFixSprinkler = firstNeightbourOfK.Neighbour;
                            }
                        }

                        if (currentTypeClosestSprinkler != null) {
                            if (neighboursOfType.Key == SprinklerSectionConnectionType.EdgeDirect) {
                                if (edgeDist < 0 || currentTypeCurrClosestDist < edgeDist) {
                                    closestSprinklerOnEdge = currentTypeClosestSprinkler;
                                    edgeDist = currentTypeCurrClosestDist;
                                    closestSectionOnEdge = otherSection;
                                    closestFixSprinklerOnEdge = currentTypeClosestFixSprinkler;
                                }
                            }
                            else if (neighboursOfType.Key == SprinklerSectionConnectionType.InnerDirect) {
                                if (innerEdgeDist < 0 || currentTypeCurrClosestDist < innerEdgeDist) {
                                    closestSprinklerOnInnerEdge = currentTypeClosestSprinkler;
                                    innerEdgeDist = currentTypeCurrClosestDist;
                                    closestSectionOnInnerEdge = otherSection;
                                    closestFixSprinklerOnInnerEdge = currentTypeClosestFixSprinkler;
                                }
                            }
                            else if (neighboursOfType.Key == SprinklerSectionConnectionType.Path) {
                                if (notOnEdgeDist < 0 || currentTypeCurrClosestDist < notOnEdgeDist) {
                                    closestSprinklerOnNotOnEdge = currentTypeClosestSprinkler;
                                    notOnEdgeDist = currentTypeCurrClosestDist;
                                    closestSectionOnNotOnEdge = otherSection;
                                    closestFixSprinklerOnNotOnEdge = currentTypeClosestFixSprinkler;
                                }
                            }
                        }
                    }
                }
            }

            closestDist = edgeDist;
            closestSprinkler = closestSprinklerOnEdge;
            closestSection = closestSectionOnEdge;
            closestFixSprinkler = closestFixSprinklerOnEdge;

            if (innerEdgeDist >= 0 && (closestDist < 0 || innerEdgeDist < closestDist)) {
                closestDist = innerEdgeDist;
                closestSprinkler = closestSprinklerOnInnerEdge;
                closestSection = closestSectionOnInnerEdge;
                closestFixSprinkler = closestFixSprinklerOnInnerEdge;
            }

            if (notOnEdgeDist >= 0 && (closestDist < 0 || notOnEdgeDist < closestDist)) {
                closestDist = notOnEdgeDist;
                closestSprinkler = closestSprinklerOnNotOnEdge;
                closestSection = closestSectionOnNotOnEdge;
                closestFixSprinkler = closestFixSprinklerOnNotOnEdge;
            }

            return closestSprinkler;
        }

        /// <summary>
        /// Median of the sections' unique sprinkler counts. For 5 sections, the index is (5 + 1) /
        /// 2 - 1 = 2, the middle one. For an even number, counts 3, 4, 6, 9 give indices 2 and 1
        /// and (6 + 4) / 2 = 5. The 2f divisor keeps the half when the middle counts differ by an
        /// odd number. needToLevelSections returns before calling this with no sections.
        /// </summary>
        private double calcSprinklerCountMedian(IList<SprinklerSection> sections)
        {
            // Stort sett kan din median verdi korrelere med antall for denne.
            var sortedByCount = sections.OrderBy(el => el.UniqueSprinklers.Count()).ToList();

            if (sortedByCount.Count % 2 > 0) {
                // Odde antall, velg den midterste.
                var indx = ((sortedByCount.Count + 1) / 2) - 1;
                return sortedByCount[indx].UniqueSprinklers.Count();
            }

            // Partall, bruk avg av de midterste.
            var indx2 = (sortedByCount.Count / 2);
            return (sortedByCount[indx2].UniqueSprinklers.Count() + sortedByCount[indx2 - 1].UniqueSprinklers.Count()) / 2f;
        }

        /// <summary>
        /// Marks sections with a unique sprinkler count at or below median - std as too few, and
        /// those above median + std as too many, where std is the population standard deviation.
        /// Example: counts 2, 6, 7 have mean 5, std sqrt(14 / 3) ≈ 2.16 and median 6, so the
        /// cutoffs are 3.84 and 8.16. The 2-sprinkler section is too few and none is too many. The
        /// out lists are filled even when false is returned.
        /// </summary>
        private bool needToLevelSections(IList<SprinklerSection> sections, out IList<SprinklerSection> toFewSprinklers, out IList<SprinklerSection> toManySprinklers)
        {
            toManySprinklers = null;
            toFewSprinklers = null;

            if (sections == null || sections.Count == 0) {
                return false;
            }
            // Først regn ut gjennomsnitt,
            double avg = 0;
            double stdSum = 0;
            foreach (var section in sections) {
                avg += section.UniqueSprinklers.Count();
            }

            avg /= sections.Count;

            // Velg ut de som er -x% unna
            foreach (var section in sections) {
                stdSum += (section.UniqueSprinklers.Count() - avg) * (section.UniqueSprinklers.Count() - avg);
            }

            var std = Math.Sqrt(stdSum / sections.Count);
            
            // Unngå å bruk avg, bruk median istedenfor.
            var median = calcSprinklerCountMedian(sections);

            var highCutoff = median + std;
            var lowCutoff = median - std;

            toFewSprinklers = sections.Where(el => el.UniqueSprinklers.Count() <= lowCutoff).ToList();
            toManySprinklers = sections.Where(el => el.UniqueSprinklers.Count() > highCutoff).ToList();

            // Hvis std kun gir 0, er alt like lange uansett.
            if ((int)Math.Round(std) == 0) {
                // A std below 0.5 rounds to 0 and counts as level. For example, counts 4, 4, 5
                // give std ≈ 0.47, so no rebalancing is requested.
                return false;
            }
            
            return toFewSprinklers.Count > 0 || toManySprinklers.Count > 0;
        }

        /// <summary>
        /// Runs the A* search between the grid cells nearest start and end and returns those cells'
        /// world positions, or null when no path exists. The path snaps to the grid, so its ends
        /// can sit up to half a step per axis from the given points. Indices round the offset from
        /// SpatialTopLeftCoord and are capped at the last column and row. Example: top-left (10,5),
        /// step 0.5, point (11.3,5.1) gives round(2.6), round(0.2), which is cell (3,0).
        /// </summary>
        private IList<Vector2> findPath(Vector2 start, Vector2 end, double gridDelta, SpatialAStar<gridNode, object> spatial)
        {
            var iBeginX = Math.Min((int)Math.Round((start.x - spatial.SpatialTopLeftCoord.x) / gridDelta), spatial.Width - 1);
            var iBeginY = Math.Min((int)Math.Round((start.y - spatial.SpatialTopLeftCoord.y) / gridDelta), spatial.Height - 1);
            var iEndX = Math.Min((int)Math.Round((end.x - spatial.SpatialTopLeftCoord.x) / gridDelta), spatial.Width - 1);
            var iEndY = Math.Min((int)Math.Round((end.y - spatial.SpatialTopLeftCoord.y) / gridDelta), spatial.Height - 1);

            var distancePath = spatial.Search(iBeginX, iBeginY, iEndX, iEndY, null);
            if (distancePath != null)
            {
                var newPath = new List<Vector2>();
                newPath.AddRange(distancePath.Select(p => p.Position));
                return newPath;
            }

            return null;
        }

        /// <summary>
        /// Sections one drop-dose group: it forwards to createSectionsForGroup and copies the
        /// result into a new list.
        /// </summary>
        private IList<SprinklerSection> createSectionsForType(SprinklerBound bound, SpatialAStar<gridNode, object> spatial, IEnumerable<SprinklerPlacing> sprinklers, SprinklerSectioningArgs args, Action<SprinklerSectioningResult> updateCallback)
        {
            var sections = new List<SprinklerSection>();

            var sectionsForGroup = createSectionsForGroup(bound, spatial, sprinklers, args, updateCallback);
            sections.AddRange(sectionsForGroup);

            return sections;
        }

        private void doUpdateState(IList<SprinklerSection> sections, Action<SprinklerSectioningResult> updateCallback)
        {
        }
    }
}
