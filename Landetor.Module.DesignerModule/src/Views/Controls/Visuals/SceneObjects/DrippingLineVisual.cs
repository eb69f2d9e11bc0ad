/*
 * Draws a dripping line as dark-blue lines, 1.5 wide, between consecutive source points. It also
 * redraws when the source switches to another point variant. On a variant change, the
 * Points_CollectionChanged handler moves from the old collection to the new one, the drawing is
 * rebuilt, and OnVisualShapeChanged is raised. Dispose detaches from the source's variant event.
 */
using System.Windows.Media;
using System.Collections.Specialized;
using Landetor.Common.Designer.Scene;
using System.Collections.ObjectModel;
using System.Windows;
namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.SceneObjects
{
	class DrippingLineVisual : PathObjectVisual<IDrippingLine>
	{
		internal static Pen drippingLinePen = new Pen(Brushes.DarkBlue, 1.5);
		public DrippingLineVisual(IDrippingLine src)
			: base(src)
		{
			if (src != null)
			{
				src.DrippingLineVariantChanged += new DrippingLineVariantChangedHandler(src_DrippingLineVariantChanged);
			}
		}
		void src_DrippingLineVariantChanged(ObservableCollection<Point> oldVariant, ObservableCollection<Point> newVariant)
		{
			if (oldVariant != null)
			{
				// Detaching from the old collection stops edits to an abandoned variant from
				// triggering redraws of this visual.
				oldVariant.CollectionChanged -= new NotifyCollectionChangedEventHandler(Points_CollectionChanged);
			}
			if (newVariant != null)
			{
				newVariant.CollectionChanged += new NotifyCollectionChangedEventHandler(Points_CollectionChanged);
			}

			recreate();
			this.OnVisualShapeChanged();
		}

		public override void Dispose()
		{

			base.Dispose();
			if (_src != null)
			{
				_src.DrippingLineVariantChanged -= new DrippingLineVariantChangedHandler(src_DrippingLineVariantChanged);
			}
		}

		protected override void recreate()
		{

			using (DrawingContext dctx = RenderOpen())
			{
				// With fewer than two points the loop body never runs, leaving an empty drawing.
				for (int i = 0; i < _src.Points.Count - 1; i++)
				{
					dctx.DrawLine(drippingLinePen, SceneTransform.Transform(_src.Points[i] * PixelScaleMatrix), SceneTransform.Transform(_src.Points[i + 1] * PixelScaleMatrix));
				}
			}

		}
	}
}
