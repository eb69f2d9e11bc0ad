/*
 * Exposes the line points collected by the add-dripping-line tool, with change notification.
 */
namespace Landetor.Common.Designer.Tool
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;

    public interface IAddDrippingLineToolObject : INotifyPropertyChanged, IToolObject
    {
        ObservableCollection<Point> LinePoints { get; }
    }
}
