/*
 * Draws a section as a graph: each segment is a thick polyline and each node a small marker,
 * optionally labelled with tube diameters, connector types and pressures. Each instance takes the
 * next colour from a fixed palette shared by all instances. recreate walks the graph depth-first
 * from every root node and marks visited segments and nodes, so each segment is drawn once and
 * loops end. It redraws on any source property change, on selection, and on a new scene transform
 * or pixel matrix. Dispose unhooks the property-change handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using System.Windows;
using Landetor.Common.Designer.Scene;
using Landetor.Common.Designer;
using Landetor.Model.DTO.Core;
namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.SceneObjects{
    class SectionVisual:BaseVisual{
        /// <summary>
        /// Nine colours handed out in turn through the static index, so consecutive sections differ
        /// and the tenth section reuses the first colour.
        /// </summary>
        private static Color[] AvailBrushes ={
                Colors.Brown,
                Colors.DeepPink,
                Colors.GreenYellow,
                Colors.Purple,
                Colors.Magenta,
                Colors.Yellow,
                Colors.Violet,
                Colors.CadetBlue,
                Colors.Orange,
            };

        private static int curBrushIdx = 0;

        private Pen _pen;
        private Pen _markerPen;
        private static double markerRadius = 3;
        private bool _drawDescriptions;

        private ISection _srcSection;

        public override Transform SceneTransform
        {
            get
            {
                return base.SceneTransform;
            }
            set
            {
                base.SceneTransform = value;
                // Redraws only once a scene object is present.
                if (SceneObject != null)
                    recreate();
            }
        }

        public override Matrix PixelScaleMatrix
        {
            get
            {
                return base.PixelScaleMatrix;
            }
            set
            {
                base.PixelScaleMatrix = value;
                if (SceneObject != null)
                    recreate();
            }
        }


        public SectionVisual(ISection src): this(src,false)
        {
        }
        /// <summary>
        /// drawDescriptions forces segment and node labels whether or not the section is selected.
        /// </summary>
        public SectionVisual(ISection src,bool drawDescriptions)
            : base(src)
        {
            // The thick pen draws segment lines and node markers, and the thin pen draws the
            // diameter symbol, both in this instance's colour.
            _pen = new Pen(new SolidColorBrush(AvailBrushes[curBrushIdx]), 4);
            _markerPen = new Pen(new SolidColorBrush(AvailBrushes[curBrushIdx]), 1);

            // The shared index advances on every construction, so a section's colour depends on
            // the order in which sections were created.
            curBrushIdx = (curBrushIdx + 1) % AvailBrushes.Length;

            _srcSection = src;

            _drawDescriptions = drawDescriptions;

            if (src != null)
            {
                // Any property change on the source triggers a full redraw.
                src.PropertyChanged += src_PropertyChanged;
                recreate();
            }
        }

        public override void Dispose()
        {
            // Unsubscribing removes this visual from the section's event, so the section no longer
            // calls into it.
            if (_srcSection != null)
                _srcSection.PropertyChanged -= src_PropertyChanged;
            base.Dispose();
        }

        private void src_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
  
            recreate();
        }


        /// <summary>
        /// Selection matters because labels are drawn only for selected sections unless
        /// descriptions are forced.
        /// </summary>
        public override void Selected(bool isSelected)
        {
            base.Selected(isSelected);
            recreate();
        }

        /// <summary>
        /// Draws every consecutive pair of points as a line and remembers the longest piece in
        /// screen units, which carries the label.
        /// </summary>
        private void drawSegment(DrawingContext dc,ISectionSegment segment)
        {
            // Scene-unit sizes are converted by transforming a point and reading its X, which
            // equals a length only while both transforms scale without offset; 0.2 becomes the
            // symbol radius at the current zoom.
            double diameterSymbolRadius = SceneTransform.Transform(new Point(0.2, 0.2) * PixelScaleMatrix).X;
            double diameterSymbolLineLen = SceneTransform.Transform(new Point(0.4, 0.4) * PixelScaleMatrix).X;
            double diamOffset = SceneTransform.Transform(new Point(0.1, 0.1) * PixelScaleMatrix).X;

            Point segmentPtBegin = new Point();
            Point segmentPtEnd = new Point();
            double segmentLenMax = -1;

            // A segment with fewer than two points draws nothing and leaves segmentLenMax at -1,
            // so no label is drawn.
            for (int i = 0; i < segment.Points.Count - 1; ++i)
            {
                Point pt1 = SceneTransform.Transform(segment.Points[i] * PixelScaleMatrix); 
                Point pt2 = SceneTransform.Transform(segment.Points[(i + 1)] * PixelScaleMatrix);
                dc.DrawLine(_pen, pt1, pt2);

                double len = (pt1 - pt2).Length;
                // Ties keep the earlier piece, since only a strictly longer one replaces it.
                if (segmentLenMax < 0 || len > segmentLenMax)
                {
                    segmentLenMax = len;
                    segmentPtBegin = pt1;
                    segmentPtEnd = pt2;

                }
            
            }
            // && binds tighter than ||, so a label appears when the section is selected with
            // segment descriptions on, or whenever descriptions are forced; a longest piece of
            // zero length still gets none.
            if (_isSelected && _srcSection.IsSegmentsDescriptionVisible||_drawDescriptions)
                if(segmentLenMax>0)
            {
                // The label is the tube diameter, or "?" when it is zero, followed by the segment
                // number in parentheses, for example 32(5).
                drawTextBetweenPoints(dc, string.Format("{0}({1})", segment.TubeDiameter == 0 ? "?" : segment.TubeDiameter.ToString(), segment.SegmentNumber), segmentPtBegin, segmentPtEnd,
                    (objDc, textPt) =>
                    {
                        // A circle offset left and down from the text point by the radius plus
                        // diamOffset marks the diameter.
                        objDc.DrawEllipse(null, _markerPen, textPt + new Vector(-diameterSymbolRadius, diameterSymbolRadius + diamOffset), diameterSymbolRadius, diameterSymbolRadius);
                        TranslateTransform trans = new TranslateTransform(-diameterSymbolRadius, diameterSymbolRadius + diamOffset);
                        RotateTransform rot = new RotateTransform(30);
                        // The group applies its children in order, so the line is first rotated 30
                        // degrees about its midpoint at the origin and then moved by the same
                        // offset as the circle.
                        TransformGroup gr = new TransformGroup();
                        gr.Children.Add(rot);
                        gr.Children.Add(trans);
                        objDc.PushTransform(gr);
                        objDc.DrawLine(_markerPen, new Point(0, -diameterSymbolLineLen), new Point(0, diameterSymbolLineLen));
                        // Pop removes the pushed transform so later drawing is not rotated.
                        objDc.Pop();
                    });
                
            }
        }
        /// <summary>
        /// Each unvisited segment of the node is drawn, then its start and end nodes are entered if
        /// not yet visited; the node's marker is drawn only after the loop, so it sits on top of
        /// the lines drawn for its subtree.
        /// </summary>
        private void drawNode(DrawingContext dc, ISectionNode node, HashSet<ISectionSegment> visitedSegments, HashSet<ISectionNode> visitedNodes)
        {
            foreach (var s in node.Segments)
            {
                if (visitedSegments.Contains(s)) 
                    continue;

                visitedSegments.Add(s);
                drawSegment(dc, s);

                if (!visitedNodes.Contains(s.StartNode))
                {
                    visitedNodes.Add(s.StartNode);
                    drawNode(dc,s.StartNode,visitedSegments,visitedNodes);
                }
                if (!visitedNodes.Contains(s.EndNode))
                {
                    visitedNodes.Add(s.EndNode);
                    drawNode(dc,s.EndNode,visitedSegments,visitedNodes);
                }
            }

            Point pos = node.Position;
            pos = SceneTransform.Transform(pos * PixelScaleMatrix); 

            // Empty nodes get a filled circle and every other type a filled square, both of radius
            // 3 in screen units around the transformed position.
            if (node.SectionNodeType == SectionNodeType.EmptyNode)
                dc.DrawEllipse(_pen.Brush, _pen, pos, markerRadius, markerRadius);
            else
                dc.DrawRectangle(_pen.Brush, _pen, new Rect(pos.X - markerRadius, pos.Y - markerRadius, markerRadius * 2, markerRadius * 2));

            // Text requires either forced descriptions, or a selected section with node
            // descriptions or pressures turned on.
            if (_isSelected && (_srcSection.IsNodesDescriptionVisible || _srcSection.IsNodesPressuresVisible)||_drawDescriptions)
            {
                Typeface tface = new Typeface("Arial");

                // Only filled nodes get a connector label: the short connector name, or "?" for
                // none, then the node number, placed just above the node.
                if (_srcSection.IsNodesDescriptionVisible || _drawDescriptions)
                    if (node.SectionNodeType == SectionNodeType.FilledNode)
                    {
                        string ctype = node.ConnectorType == ConnectorType.None ? "?" : Utils.GetConnectorTypeShortName(node.ConnectorType);
                        string txt = string.Format("{0}({1})", ctype, node.NodeNumber);
                        FormattedText desc = new FormattedText(txt, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, tface, TransformedDescriptionFontSize, Brushes.Black);
                        dc.DrawText(desc, new Point(pos.X, pos.Y - desc.Height));
                    }
                // Pressure needs the section's own flag, since forced descriptions alone do not
                // enable it, and a positive pressure or pressure drop; it is drawn starting at the
                // node's position, below the connector label.
                if (_srcSection.IsNodesPressuresVisible)
                {
                    if (node.NodePressure > 0 || node.NodePressureDropPercent>0)
                    {
                        // Two decimals in the current culture, so 2.5 prints as "2.50 bar".
                        string txt =  string.Format("{0:N2} bar",node.NodePressure);
                        FormattedText desc = new FormattedText(txt, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, tface, TransformedDescriptionFontSize, Brushes.Black);
                        dc.DrawText(desc, new Point(pos.X, pos.Y));
                    }

                }
                
            }

        }
        private void recreate()
        {
            using (DrawingContext dc = RenderOpen())
            {
                // A hidden section still opens and closes the context, which clears the previous
                // drawing and leaves the visual empty.
                if (_srcSection.IsVisible)
                {
                    // New visited sets are made for each redraw and shared across all roots, so a
                    // segment reachable from two roots is drawn only once.
                    HashSet<ISectionSegment> visitedSegments = new HashSet<ISectionSegment>();
                    HashSet<ISectionNode> visitedNodes = new HashSet<ISectionNode>();

                    foreach (var root in _srcSection.RootNodes)
                    {

                        drawNode(dc, root, visitedSegments, visitedNodes);

                       
                    }
                }
            }

            // Runs after the context closes, so the new drawing is already in place when the
            // shape-change notification fires.
            OnVisualShapeChanged();
        }
    }
}
