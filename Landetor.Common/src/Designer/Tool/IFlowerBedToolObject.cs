/*
 * Exposes the flower bed outline points collected by the tool, with change notification.
 */
namespace Landetor.Common.Designer.Tool
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;

    public interface IFlowerBedToolObject : INotifyPropertyChanged, IToolObject
    {
        ObservableCollection<Point> FlowerBedPoints { get; }
    }
}
