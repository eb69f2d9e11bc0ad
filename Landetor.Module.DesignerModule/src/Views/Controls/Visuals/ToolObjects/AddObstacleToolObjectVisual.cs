/*
 * Draws the obstacle being built by the add-obstacle tool as a closed, filled outline, using
 * ObstacleVisual's brush and pen. The drawing is rebuilt whenever the source point collection
 * changes or the scene scale changes. The last edge is labelled with its length in meters. The
 * parameterless constructor passes nulls, so it neither subscribes nor draws.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using Landetor.Common.Designer.Tool;
using Landetor.Module.DesignerModule.Views.Controls.Visuals.SceneObjects;
using Landetor.Common.Designer.Scene.Interfaces;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
namespace Landetor.Module.DesignerModule.Views.Controls.Visuals.ToolObjects
{
	[ToolObjectVisualInfoExport(typeof(IAddObstacleToolObject))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class AddObstacleToolObjectVisual : ToolObjectVisualBase<IAddObstacleToolObject>
	{
		public AddObstacleToolObjectVisual()
			: this(null, null)
		{

		}
		public AddObstacleToolObjectVisual(IDesignerTransformProvider transformProvider, IAddObstacleToolObject src)
			: base(transformProvider, src)
		{
			if (src != null)
			{
				src.Points.CollectionChanged += new NotifyCollectionChangedEventHandler(Points_CollectionChanged);
				recreate();

			}
		}


		public override void Dispose()
		{
			base.Dispose();

			if (_src != null)
			{
				_src.Points.CollectionChanged -= new NotifyCollectionChangedEventHandler(Points_CollectionChanged);
			}

		}

		void Points_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			recreate();
		}

		protected override void onScenceScaleChanged()
		{
			base.onScenceScaleChanged();

			recreate();
		}

		void recreate()
		{
			using (DrawingContext ctx = this.RenderOpen())
			{
				PathGeometry pgeom = new PathGeometry();
				PathFigure pfig = new PathFigure();
				pgeom.Figures.Add(pfig);
				pfig.IsClosed = true;
				// Zero or one point leaves the figure without segments, so the drawn geometry
				// shows no outline.
				if (_src.Points.Count > 1)
				{
					pfig.StartPoint = transformProvider.MeterToVisual(_src.Points[0]);

                    // IsClosed joins the last point back to the first, so three points draw a
                    // triangle.
                    for (int i = 1; i < _src.Points.Count; i++)
					{
						pfig.Segments.Add(new LineSegment(transformProvider.MeterToVisual(_src.Points[i])
															, isStroked: true));
					}


				}
				ctx.DrawGeometry(ObstacleVisual.fillBrush, ObstacleVisual.outlinePen,
								pgeom);
				if (_src.Points.Count > 0)
				{
					if (_src.Points.Count > 1)
					{
						// The label measures the most recently added edge, between the last two
						// points.
						Point CurrentPt = _src.Points[_src.Points.Count - 1];
						Point LastPt = _src.Points[_src.Points.Count - 2];

						drawTextDistanceMeters(ctx, LastPt, CurrentPt);
					}
				}

			}

			// Points are converted with MeterToVisual; the scene translation is then applied to
			// the whole visual.
			this.Transform = transformProvider.SceneToVisualTranslation;
		}



	}
}
