/*
 * Exported under its own type with no contract name, and given its view model as DataContext.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Landetor.Module.EquipmentModule.ViewModels;

namespace Landetor.Module.EquipmentModule.Views
{
    /// <summary>
    /// Interaction logic for SprinklersHeadsList.xaml
    /// </summary>
    [Export]
    public partial class SprinklersHeadsList : UserControl
    {
        public SprinklersHeadsList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF calls this write-only setter after InitializeComponent, and the bindings resolve
        /// against the new DataContext.
        /// </summary>
        [Import]
        public SprinklersHeadsListVM ViewModel { set { DataContext = value; } }
    }
}
