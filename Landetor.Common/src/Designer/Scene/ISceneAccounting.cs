/*
 * Holds the per-meter ditch price used for costing, with change notification.
 */
namespace Landetor.Common.Designer.Scene
{
    using System.ComponentModel;

    public interface ISceneAccounting : INotifyPropertyChanged
    {
        double DitchPricePerMeter { get; set; }
    }
}
