/*
 * Exported under its own type with no contract name, and given its view model as DataContext.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Landetor.Module.EquipmentModule.ViewModels;

namespace Landetor.Module.EquipmentModule.Views
{
    /// <summary>
    /// Interaction logic for ProducersList.xaml
    /// </summary>
    [Export]
    public partial class ProducersList : UserControl
    {
        public ProducersList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF calls this write-only setter after InitializeComponent, and the bindings resolve
        /// against the new DataContext.
        /// </summary>
        [Import]
        public ProducersListVM ViewModel { set { DataContext = value; } }
    }
}
