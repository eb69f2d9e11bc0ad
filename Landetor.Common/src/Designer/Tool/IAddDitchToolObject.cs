/*
 * Exposes the ditch points collected by the add-ditch tool, with change notification.
 */
namespace Landetor.Common.Designer.Tool
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;

    public interface IAddDitchToolObject : INotifyPropertyChanged, IToolObject
    {
        ObservableCollection<Point> DitchPoints { get; }
    }
}
