/*
 * Exposes the parcel outline points collected by the parcel tool, with change notification.
 */
namespace Landetor.Common.Designer.Tool
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;

    public interface IParcelToolObject : INotifyPropertyChanged, IToolObject
    {
        ObservableCollection<Point> ParcelPoints { get; }

    }
}
