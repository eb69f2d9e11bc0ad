/*
 * Exposes the obstacle outline points collected by the add-obstacle tool, with change
 * notification.
 */
namespace Landetor.Common.Designer.Tool
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;

    public interface IAddObstacleToolObject : INotifyPropertyChanged, IToolObject
    {
        ObservableCollection<Point> Points { get; }
    }
}
