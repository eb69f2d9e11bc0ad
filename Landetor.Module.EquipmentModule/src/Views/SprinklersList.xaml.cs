/*
 * Code-behind for a user control exported by type; MEF sets the imported SprinklersListVM after
 * construction, and the write-only property stores it as DataContext.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Landetor.Module.EquipmentModule.ViewModels;

namespace Landetor.Module.EquipmentModule.Views
{
    /// <summary>
    /// Interaction logic for SprinklersList.xaml
    /// </summary>
    [Export]
    public partial class SprinklersList : UserControl
    {
        public SprinklersList()
        {
            InitializeComponent();
        }

        [Import]
        public SprinklersListVM ViewModel { set { DataContext = value; } }
    }
}
