/*
 * Draws the preview of a sprinkler being placed by the add-sprinkler tool. A helper sprinkler from
 * the service locator is given the tool object's position, radius and angle. Its UsableArea, when
 * it has points, is drawn as a filled polygon; otherwise a full circle of the head radius is
 * drawn. Every property change on the tool object triggers a full redraw.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Media;
using CommonServiceLocator;
using Landetor.Common.Designer.Tool;
using Landetor.Common.Designer.Scene;
using Landetor.Common;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.ToolObjects
{
    [ToolObjectVisualInfoExport(typeof(IAddSprinklerToolObject))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddSprinklerToolObjectVisual : ToolObjectVisualBase<IAddSprinklerToolObject>
    {
        private ISprinkler _helperSprinkler;

        /// <summary>
        /// The pen and brushes are static and shared by all instances; the area brushes have alpha
        /// 128, so they are about half transparent.
        /// </summary>
        private static Pen strokePen = new Pen(
            new SolidColorBrush(Color.FromRgb(0, 0, 64)), 0.8);

        private static Brush innerRingBrush = Brushes.DarkRed;
        private static Brush areaSprayHeadBrush = new SolidColorBrush(Color.FromArgb(128, 178, 0, 255));
        private static Brush areaRotorBrush = new SolidColorBrush(Color.FromArgb(128, 0, 0,128));

        /// <summary>
        /// Constructs with no source: no helper sprinkler is created, and nothing is subscribed or
        /// drawn.
        /// </summary>
        public AddSprinklerToolObjectVisual() : this(null, null) { }

        public AddSprinklerToolObjectVisual(IDesignerTransformProvider transformProvider, IAddSprinklerToolObject src)
            : base(transformProvider, src)
        {
            if (src != null)
            {
                _helperSprinkler = ServiceLocator.Current.GetInstance<ISprinkler>();

                src.PropertyChanged += new PropertyChangedEventHandler(src_PropertyChanged);
                recreate();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            if (_src != null)
            {
                // A new delegate for the same method on the same instance compares equal, so this
                // detaches the handler added in the constructor.
                _src.PropertyChanged -= new PropertyChangedEventHandler(src_PropertyChanged);
            }
        }

        void src_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            recreate();
        }

        private Brush getAreaBrush()
        {
            // Only the Rotor type gets the rotor brush; every other sprinkler type uses the spray
            // head brush.
            if (_src.SprinklerType == Model.DTO.Core.SprinklerType.Rotor)
                return areaRotorBrush;

            return areaSprayHeadBrush;
        }

        private void recreate()
        {
            // The helper is updated before its UsableArea is read below, so the drawing uses the
            // tool object's current values.
            _helperSprinkler.Position = _src.Position;
            _helperSprinkler.Radius = _src.SprinklerHeadRadius;
            _helperSprinkler.Angle = _src.SprinklerHeadAngle;

            System.Windows.Point center;
            double radiusInPixels;

            using (DrawingContext dc = RenderOpen())
            {
                center = transformProvider.MeterToVisual(_src.Position);
                radiusInPixels = transformProvider.MeterToVisual(_src.SprinklerHeadRadius);

                if (_helperSprinkler.UsableArea != null && _helperSprinkler.UsableArea.Count > 0)
                {
                    StreamGeometry sg = new StreamGeometry();
                    StreamGeometryContext sgc = sg.Open();

                    // The first point opens a filled, closed figure, and each later point adds a
                    // stroked straight segment, so the last point is joined back to the first.
                    sgc.BeginFigure(transformProvider.MeterToVisual(_helperSprinkler.UsableArea[0]), true, true);
                    for (int i = 1; i < _helperSprinkler.UsableArea.Count; i++)
                        sgc.LineTo(transformProvider.MeterToVisual(_helperSprinkler.UsableArea[i]), true, false);

                    sgc.Close();
                    sg.Freeze();

                    dc.DrawGeometry(getAreaBrush(), strokePen, sg);
                }
                else
                {
                    dc.DrawEllipse(getAreaBrush(), strokePen, center, radiusInPixels, radiusInPixels);
                }
                // A dot with a fixed radius of 3 visual units marks the centre, whatever the scene
                // scale.
                dc.DrawEllipse(innerRingBrush, strokePen, center, 3, 3);
            }
            this.Transform = transformProvider.SceneToVisualTranslation;
        }

    }
}
