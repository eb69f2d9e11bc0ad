/*
 * Holds print settings (contractor name, description and assembly cost) with change notification.
 */
namespace Landetor.Common.Designer.Scene
{
    using System.ComponentModel;

    public interface IScenePrintSetup : INotifyPropertyChanged
    {
        string ContractorName { get; set; }
        string PrintDescription { get; set; }
        double AssemblyCost { get; set; }
    }
}
