/*
 * Carries a mouse event to designer tools: the snapped and unsnapped positions, the grid size and
 * snapping flag, the button states and the selected scene object.
 */
namespace Landetor.Common.Designer.Input
{
    using System.Windows;
    using Landetor.Common.Designer.Scene;

    public interface IDesignerMouseEventArgs
    {
        Point Position { get; set; }
        Point UnsnappedPosition { get; set; }

        double GridSize { get; set; }
        bool IsSnapToGrid { get; set; }

        ISceneObject SelectedSceneObject { get; set; }

        bool LeftButtonPressed { get; set; }
        bool RightButtonPressed { get; set; }
        Point GetPointSnappedToHalfGrid(Point srcPoint);

    }
}
