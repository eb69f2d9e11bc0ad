/*
 * Exposes the selection rectangle as two settable corners, with change notification.
 */
namespace Landetor.Common.Designer.Tool
{
    using System.ComponentModel;
    using System.Windows;

    public interface ISelectionToolObject : INotifyPropertyChanged, IToolObject
    {
        Point TopLeft { get; set; }
        Point BottomRight { get; set; }
    }
}
