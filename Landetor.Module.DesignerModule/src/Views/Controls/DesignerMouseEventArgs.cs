/*
 * Carries a designer mouse event to tools. It holds snapped and unsnapped positions, button
 * states, the selected scene object and the grid settings used for snapping.
 */
using System;
using System.Windows;
using Landetor.Common.Designer.Input;
using Landetor.Common.Designer.Scene;


namespace Landetor.Module.DesignerModule.Views.Controls
{
    public class DesignerMouseEventArgs : EventArgs, IDesignerMouseEventArgs
    {
        #region IDesignerMouseEventArgs Members

        public Point Position { get; set; }

        public Point UnsnappedPosition { get; set; }

        public bool LeftButtonPressed { get; set; }

        public bool RightButtonPressed { get; set; }

        public ISceneObject SelectedSceneObject { get; set; }

        public bool IsSnapToGrid { get; set; }

        public double GridSize { get; set; }

        #endregion

        /// <summary>
        /// Rounds each coordinate to the nearest multiple of half the grid size; with GridSize 10,
        /// (12, 18) becomes (10, 20) and (13, 0) becomes (15, 0). Math.Round rounds halves to even,
        /// so 12.5 gives 2.5 steps, which rounds to 2 and yields 10. A GridSize of 0 produces NaN
        /// coordinates.
        /// </summary>
        public Point GetPointSnappedToHalfGrid(Point srcPoint)
        {
            double halfGridSize = GridSize / 2;

            var roundedPoint = new Point(Math.Round(srcPoint.X / halfGridSize),
                                          Math.Round(srcPoint.Y / halfGridSize));

            Point snappedPoint = new Point(roundedPoint.X * halfGridSize,
                                           roundedPoint.Y * halfGridSize);

            return snappedPoint;
        }
    }
}
