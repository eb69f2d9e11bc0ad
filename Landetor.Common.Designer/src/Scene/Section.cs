/*
 * Holds one route graph: root nodes, nodes that list their attached segments, and segments that
 * point back to a start and an end node. Because the links run both ways and can form loops, every
 * traversal carries a visited set, and the search methods walk from each root in collection order.
 * On top of the walks sit lookup by position or number, renumbering, splitting a segment to insert
 * a node, and pruning roots that are already reachable from another root.
 */
namespace Landetor.Common.Designer.Scene
{
    using Microsoft.Practices.Prism.ViewModel;
    using CommonServiceLocator;

    using System.Linq;
    using Landetor.Common.Math;

    using ISPrism.ViewModel.Common.Collections;

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Runtime.Serialization;
    using System.Windows;

    /// <summary>
    /// MEF exports this as ISection with NonShared creation, so each import gets its own instance.
    /// KnownType lets the serializer read SectionNode objects behind ISectionNode references.
    /// </summary>
    [Export(typeof(ISection))]
    [DataContract(Name = nameof(Section), Namespace = "Landetor.Common.Designer.Scene")]
    [KnownType(typeof(SectionNode))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class Section : NotificationObject, ISection
    {
        #region Serialized props

        /// <summary>
        /// Serialized through the field because RootNodes has no setter, and the property exposes
        /// this same instance for callers to change.
        /// </summary>
        [DataMember(Name = nameof(RootNodes))]
        private ObservableCollectionEx<ISectionNode> _rootNodes;

        public ObservableCollection<ISectionNode> RootNodes { get { return _rootNodes; } }

        private bool _isSegmentsDescriptionVisible;

        [DataMember]
        public bool IsSegmentsDescriptionVisible
        {
            get
            {
                return _isSegmentsDescriptionVisible;
            }

            set
            {
                _isSegmentsDescriptionVisible = value;
                RaisePropertyChanged(() => IsSegmentsDescriptionVisible);
            }
        }

        private bool _isNodesDescriptionVisible;

        [DataMember]
        public bool IsNodesDescriptionVisible
        {
            get
            {
                return _isNodesDescriptionVisible;
            }

            set
            {
                _isNodesDescriptionVisible = value;
                RaisePropertyChanged(() => IsNodesDescriptionVisible);
            }
        }

        private bool _isNodesPressuresVisible;

        [DataMember]
        public bool IsNodesPressuresVisible
        {
            get
            {
                return _isNodesPressuresVisible;
            }

            set
            {
                _isNodesPressuresVisible = value;
                RaisePropertyChanged(() => IsNodesPressuresVisible);
            }
        }

        /// <summary>
        /// The data member is the field under an explicit name, so the SectionPressure property is
        /// not itself a data member.
        /// </summary>
        [DataMember(Name="SectionPressure")]
        private double _sectionPressure;

        public double SectionPressure
        {
            get
            {
                return _sectionPressure;
            }
            set
            {
                _sectionPressure = value;
                RaisePropertyChanged(() => SectionPressure);
            }
        }


        private string _name;

        [DataMember]
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        private bool _isVisible;

        [DataMember]
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                RaisePropertyChanged(() => IsVisible);
            }
        }


        #endregion

        #region Not serialized props

        public Point TopLeft
        {
            get { return new Point(); }
        }

        public Point BottomRight
        {
            get { return new Point(); }
        }

        public bool IsInside(Rect boundRect)
        {
            return false;
        }

        #endregion

        #region Constructors

        public Section()
        {
            // IsVisible goes through its setter, so a change notification fires during
            // construction.
            _rootNodes = new ObservableCollectionEx<ISectionNode>();
            IsVisible = true;
        }

        #endregion

        #region Route graph methods

        /// <summary>
        /// Depth-first search that first tests the node itself, then follows each unvisited segment
        /// to its EndNode, so it only moves in the start-to-end direction. A node matches when its
        /// Euclidean distance to pt is at most 0.001; for example (1.0005, 1) matches pt (1, 1).
        /// </summary>
        private ISectionNode findNode(ISectionNode node, Point pt, HashSet<ISectionSegment> visitedSegments)
        {
            if ((node.Position - pt).Length <= 0.001)
            {
                return node;
            }
            else
            {
                foreach (var sg in node.Segments)
                {
                    if (!visitedSegments.Contains(sg))
                    {
                        visitedSegments.Add(sg);
                        var next = findNode(sg.EndNode, pt, visitedSegments);
                        if (next != null)
                        {
                            return next;
                        }
                    }
                }

                return null;
            }
        }

        public ISectionNode FindNodeByPosition(Point pt)
        {
            // One visited set is shared by all roots, so segments already walked from an earlier
            // root are not walked again from a later one.
            var visitedSegments = new HashSet<ISectionSegment>();
            foreach (var startNode in _rootNodes)
            {
                var node = findNode(startNode, pt, visitedSegments);
                if (node != null)
                {
                    return node;
                }
            }
            
            return null;
        }

        /// <summary>
        /// Adds all of the node's segments to the result first, then recurses into both ends of
        /// each unvisited segment. Segments of one node therefore sit together in traversal order,
        /// and that order drives RenumerateSegments. Duplicates are kept out by a linear
        /// List.Contains check.
        /// </summary>
        private void addSegments(ISectionNode node, IList<ISectionSegment> resultList, HashSet<ISectionSegment> visitedSegments)
        {
            foreach (var sg in node.Segments)
            {
                if (!resultList.Contains(sg))
                {
                    resultList.Add(sg);
                }
            }
           
            foreach (var sg in node.Segments)
            {
                if (!visitedSegments.Contains(sg))
                {
                    visitedSegments.Add(sg);

                    addSegments(sg.StartNode, resultList, visitedSegments);
                    addSegments(sg.EndNode, resultList, visitedSegments);
                }
            }
        }
       
        public IList<ISectionSegment> GetAllSegments()
        {
            var visitedSegments = new HashSet<ISectionSegment>();

            var resultList = new List<ISectionSegment>();
            foreach (var startNode in _rootNodes)
            {
                addSegments(startNode, resultList, visitedSegments);
            }

            return resultList;
        }

        /// <summary>
        /// Walks over nodes rather than segments and follows both ends of every segment, so each
        /// node reachable in any direction is collected exactly once.
        /// </summary>
        private void addNode(ISectionNode n, HashSet<ISectionNode> visitedNodes)
        {
            if (visitedNodes.Contains(n))
            {
                return;
            }

            visitedNodes.Add(n);
            foreach (var child in n.Segments)
            {
                addNode(child.StartNode, visitedNodes);
                addNode(child.EndNode, visitedNodes);
            }
        }

        public IList<ISectionNode> GetAllNodes()
        {
            HashSet<ISectionNode> visitedNodes = new HashSet<ISectionNode>();

            foreach (var startNode in _rootNodes)
            {
                addNode(startNode, visitedNodes);
            }
            // The order of the list comes from enumerating the set, and RenumerateNodes numbers
            // nodes in this order.
            return visitedNodes.ToList();
        }

        /// <summary>
        /// The number is tested before the visited check, so a segment already walked can still
        /// match. Otherwise the search recurses into EndNode, then StartNode, and returns the first
        /// match; with duplicate numbers, the first one met wins.
        /// </summary>
        private ISectionSegment findSegment(ISectionNode node, int nb, HashSet<ISectionSegment> visitedSegments)
        {
            foreach (var sg in node.Segments)
            {
                if (sg.SegmentNumber == nb)
                {
                    return sg;
                }

                if (!visitedSegments.Contains(sg))
                {
                    visitedSegments.Add(sg);

                    var res = findSegment(sg.EndNode, nb, visitedSegments);
                    if (res != null)
                    {
                        return res;
                    }

                    res = findSegment(sg.StartNode, nb, visitedSegments);
                    if (res != null)
                    {
                        return res;
                    }
                }
            }

            return null;
        }

        public ISectionSegment FindSegmentByNumber(int number)
        {
            var visitedSegments = new HashSet<ISectionSegment>();

            foreach (var startNode in _rootNodes)
            {
                var segment = findSegment(startNode, number, visitedSegments);
                if (segment != null)
                {
                    return segment;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the full node list on every call and returns null when no node has that number.
        /// </summary>
        public ISectionNode FindNodeByNumber(int nodeNumber)
        {
            var allNodes = GetAllNodes();
            return allNodes.FirstOrDefault(el => el.NodeNumber == nodeNumber);
        }

        #endregion

        #region Add methods

        /// <summary>
        /// Scans every straight piece of every segment's polyline for the point nearest the new
        /// node. If that point is closer than precision, the segment is split there and the node is
        /// linked between the two halves. The node is not added to RootNodes; it is reached through
        /// the graph.
        /// </summary>
        public void AddNodeSplitSegment(ISectionNode nodeToAdd, double precision)
        {
            var segments = GetAllSegments();

            var pt = new Vector2(nodeToAdd.Position.X, nodeToAdd.Position.Y);

            ISectionSegment closestSegment = null;
            int closestSegmentIndex = -1;
            double minDist = -1;
            var closestPoint = new Vector2();

            foreach (var sg in segments)
            {
                for (int i = 0; i < sg.Points.Count - 1; i++)
                {
                    var s1 = sg.Points[i];
                    var s2 = sg.Points[i + 1];

                    var segment = new Landetor.Common.Math.Segment(s1.X, s1.Y, s2.X, s2.Y);
                    var closest = segment.ClosestTo(pt);

                    var dist = (closest - pt).Length;

                    // The first piece always sets the minimum. After that the comparison is
                    // strict, so on a tie the piece found first is kept.
                    if ((minDist < 0) || (dist < minDist))
                    {
                        minDist = dist;
                        closestSegmentIndex = i;
                        closestSegment = sg;
                        closestPoint = closest;
                    }
                }
            }

            // Reached when there are no segments or every segment has fewer than two points.
            if (minDist < 0)
            {
                return;
            }

            // When the distance is at least precision, nothing changes. The split point is the
            // nearest point on the polyline, not the node's own Position, so the two can differ by
            // up to precision.
            if (minDist < precision)
            {
                // Example: points P0,P1,P2,P3 with the nearest point C on piece 1 (P1 to P2) give
                // ptsBefore P0,P1,C and ptsAfter C,P2,P3.
                var ptsBefore = closestSegment.Points.Take(closestSegmentIndex + 1).ToList();
                ptsBefore.Add(new Point(closestPoint.x, closestPoint.y));

                var ptsAfter = closestSegment.Points.Skip(closestSegmentIndex + 1).ToList();
                ptsAfter.Insert(0, new Point(closestPoint.x, closestPoint.y));

                closestSegment.SetPoints(ptsBefore);

                //tworzymy nowy segment przyleglu do nowonalezionego punktu
                var newSg = ServiceLocator.Current.GetInstance<ISectionSegment>();
                // Tube id and diameter are copied; SegmentNumber is not, so renumber afterwards if
                // numbers matter.
                newSg.TubeId = closestSegment.TubeId;
                newSg.TubeDiameter = closestSegment.TubeDiameter;
                newSg.SetPoints(ptsAfter);

                //ustawiamy odpowiednie polaczenia
                newSg.StartNode = nodeToAdd;
                // This reads the old end node before the assignment below overwrites
                // closestSegment.EndNode, so the order of these steps must be kept.
                newSg.EndNode = closestSegment.EndNode;

                // The old end node swaps the original segment for the new one, which now reaches
                // it.
                newSg.EndNode.Segments.Remove(closestSegment);
                newSg.EndNode.Segments.Add(newSg);

                closestSegment.EndNode = nodeToAdd;

                // Any segments the node already had are kept next to the two new links.
                nodeToAdd.Segments.Add(closestSegment);
                nodeToAdd.Segments.Add(newSg);
            }
        }

        #endregion

        /// <summary>
        /// Raises a change for RootNodes even though the collection instance is the same, so
        /// bindings re-read the graph; nodes and segments raise no notifications of their own.
        /// </summary>
        public void SectionChanged()
        {
            RaisePropertyChanged(() => RootNodes);
        }
        /// <summary>
        /// Numbers follow the GetAllSegments order, and the return value is the next free number,
        /// so calls can be chained. Example: start 10 with three segments assigns 10, 11, 12 and
        /// returns 13.
        /// </summary>
        public int RenumerateSegments(int startNumber)
        {
            var segments = GetAllSegments();
            foreach (var sg in segments)
            {
                sg.SegmentNumber = startNumber++;
            }
            SectionChanged();
            return startNumber;
        }

        /// <summary>
        /// Nodes of any other type are reset to 0. Example: start 1 with two matching nodes assigns
        /// 1 and 2 and returns 3.
        /// </summary>
        public int RenumerateNodes(int startNumber, SectionNodeType typeToRenumerate)
        {
            var nodes = GetAllNodes();
            foreach (var node in nodes)
            {
                if (node.SectionNodeType == typeToRenumerate)
                {
                    node.NodeNumber = startNumber++;
                }
                else
                {
                    node.NodeNumber = 0;
                }
            }
            SectionChanged();
            return startNumber;
        }

        /// <summary>
        /// Returns true when end lies at either end of a segment reachable from start, following
        /// segments in both directions. The visited set marks segments already tried, so each query
        /// needs a fresh set.
        /// </summary>
        private bool findConnection(ISectionNode start, ISectionNode end, HashSet<ISectionSegment> visitedSegments)
        {
            foreach (var next in start.Segments)
            {
                if (!visitedSegments.Contains(next))
                {
                    visitedSegments.Add(next);
                    if ((next.EndNode == end) || (next.StartNode == end))
                    {
                        return true;
                    }
                    if (findConnection(next.EndNode, end, visitedSegments) || (findConnection(next.StartNode, end, visitedSegments)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Removes root nodes that are already reachable from another root. A root connected to a
        /// kept Compressor root is always dropped, including a later Compressor. Otherwise, of two
        /// connected roots the later non-compressor one is dropped.
        /// </summary>
        public void FixRootNodes()
        {
            // Bad roots are stored as indices and removed only at the end, so the indices stay
            // valid during both passes.
            var badRootNodes = new HashSet<int>();

            for (int i = 0; i < _rootNodes.Count; i++)
            {
                var root1 = _rootNodes[i];

                // A Compressor root already marked bad marks no others.
                if (root1.SectionNodeType == SectionNodeType.Compressor && !badRootNodes.Contains(i))
                {

                    for (int j = 0; j < _rootNodes.Count; j++)
                    {
                        if (i != j)
                        {
                            // A fresh visited set for each pair keeps one query's walk from hiding
                            // segments needed by the next.
                            var visitedSegments = new HashSet<ISectionSegment>();

                            var root2 = _rootNodes[j];
                            if (findConnection(root1, root2, visitedSegments))
                            {
                                if(!badRootNodes.Contains(j))
                                badRootNodes.Add(j);
                            }
                        }
                    }

                }
            }
            // This pass also runs for roots already marked bad, and it never drops a Compressor.
            // So a later Compressor connected to an earlier plain root survives this pass.
            for (int i = 0; i < _rootNodes.Count; i++)
            {
                var root1 = _rootNodes[i];
                for (int j = i + 1; j < _rootNodes.Count; j++)
                {
                    var visitedSegments = new HashSet<ISectionSegment>();
                    var root2 = _rootNodes[j];
                    if (root2.SectionNodeType != SectionNodeType.Compressor)
                    {
                        if (findConnection(root1, root2, visitedSegments))
                        {
                            if (!badRootNodes.Contains(j))
                                badRootNodes.Add(j);
                        }
                    }
                }
            }
            // Removing in descending order keeps earlier removals from shifting the indices still
            // to come. Example: bad {1, 3} removes index 3 first, then 1.
            var filterd = badRootNodes.OrderByDescending(el => el);
            foreach (var badRoot in filterd)
            {
                _rootNodes.RemoveAt(badRoot);
            }
        }
    }
}
