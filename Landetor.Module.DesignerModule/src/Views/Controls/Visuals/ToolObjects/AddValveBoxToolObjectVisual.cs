/*
 * Visual for the add-valve-box tool object, created per use by MEF. When given a source, it
 * listens to that source's property changes and redraws on each one. recreate converts the source
 * position from meters to visual units and draws a valve box there, using ValveBoxVisual's size
 * and drawing routine. It then applies the scene-to-visual translation. Dispose detaches the
 * listener.
 */
using System.Windows;
using System.Windows.Media;
using Landetor.Common.Designer;
using Landetor.Common.Designer.Tool;
using Landetor.Module.DesignerModule.Views.Controls.Visuals.SceneObjects;
using System.ComponentModel.Composition;
using System.ComponentModel;

namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.ToolObjects
{
    [ToolObjectVisualInfoExport(typeof(IAddValveBoxToolObject))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddValveBoxToolObjectVisual : ToolObjectVisualBase<IAddValveBoxToolObject>
    {
        /// <summary>
        /// The parameterless form passes nulls, so nothing is subscribed or drawn.
        /// </summary>
        public AddValveBoxToolObjectVisual() : this(null, null) { }

        public AddValveBoxToolObjectVisual(IDesignerTransformProvider transformProvider, IAddValveBoxToolObject src) :
            base(transformProvider, src)
        {
            if (src != null)
            {
                src.PropertyChanged += src_PropertyChanged;
                recreate();
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            if (_src != null)
                _src.PropertyChanged -= src_PropertyChanged;
        }

        void src_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            recreate();
        }

        private void recreate()
        {
            using (DrawingContext dc = RenderOpen())
            {
                // Both the centre and the box size go through MeterToVisual, so the drawn box
                // scales with the view.
                Point center = transformProvider.MeterToVisual(_src.Position);
                Point visSize = new Point(ValveBoxVisual.boxWidth, ValveBoxVisual.boxHeight);
                visSize = transformProvider.MeterToVisual(visSize);

                ValveBoxVisual.draw(dc, center, visSize, 0.0);
            }

            this.Transform = transformProvider.SceneToVisualTranslation;
        }
    }
}
