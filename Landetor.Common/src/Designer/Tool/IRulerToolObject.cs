/*
 * Exposes the ruler's points as an observable collection, with change notification.
 */
namespace Landetor.Common.Designer.Tool
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;

    public interface IRulerToolObject : INotifyPropertyChanged, IToolObject
    {
        ObservableCollection<Point> RulerPoints { get; }
    }
}
