/*
 * Exposes the move tool's settable center point and the indicator shape it shows.
 */
namespace Landetor.Common.Designer.Tool
{
    using System.ComponentModel;
    using System.Windows;

    public interface IMoveToolObject : INotifyPropertyChanged, IToolObject
    {
        Point CenterPoint { get; set; }
        MoveToolObjectIndicator Indicator { get; set; }
    }
}
