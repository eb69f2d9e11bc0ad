// Stand-in for GongSolutions.Wpf.DragDrop: IDropTarget, written for this project from its callers.

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// Decides what a drop target does with dragged data: <see cref="DragOver"/> sets the effect
    /// (and the adorner) while the mouse moves over the target, <see cref="Drop"/> does the drop.
    /// </summary>
    public interface IDropTarget
    {
        void DragOver(DropInfo dropInfo);

        void Drop(DropInfo dropInfo);
    }
}
