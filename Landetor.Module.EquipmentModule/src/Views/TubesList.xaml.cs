/*
 * Code-behind for a user control exported by type; MEF sets the imported TubesListVM after
 * construction, and the write-only property stores it as DataContext.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Landetor.Module.EquipmentModule.ViewModels;

namespace Landetor.Module.EquipmentModule.Views
{
    /// <summary>
    /// Interaction logic for TubesList.xaml
    /// </summary>
    [Export]
    public partial class TubesList : UserControl
    {
        public TubesList()
        {
            InitializeComponent();
        }

        [Import]
        public TubesListVM ViewModel { set { DataContext = value; } }
    }
}
