/*
 * Draws a ditch as straight saddle-brown lines, 6 wide with round caps, between consecutive source
 * points. Each point is scaled by PixelScaleMatrix and then mapped through SceneTransform.
 */
using System.Windows.Media;
using Landetor.Common.Designer.Scene;
using System.Windows;
namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.SceneObjects
{
	class DitchVisual : PathObjectVisual<IDitch>
	{
		internal static Pen ditchPen;

		static DitchVisual()
		{
			ditchPen = new Pen(Brushes.SaddleBrown, 6);
			ditchPen.StartLineCap = PenLineCap.Round;
			ditchPen.EndLineCap = PenLineCap.Round;
		}

		public DitchVisual(IDitch src)
			: base(src)
		{
			
		}
		public override void Dispose()
		{

			base.Dispose();

		}

		protected override void recreate()
		{

			using (DrawingContext dctx = RenderOpen())
			{
				// Runs Count - 1 times: three points give two lines, and fewer than two points
				// give an empty drawing.
				for (int i = 0; i < _src.Points.Count - 1; i++)
				{
					dctx.DrawLine(ditchPen, SceneTransform.Transform(_src.Points[i] * PixelScaleMatrix), SceneTransform.Transform(_src.Points[i + 1] * PixelScaleMatrix));
				}
			}

		}
	}
}
