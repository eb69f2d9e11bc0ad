/*
 * Code-behind for the valves list view. MEF constructs it and passes the imported ValvesListVM
 * through the write-only ViewModel property, making it the DataContext the XAML bindings resolve
 * against.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Landetor.Module.EquipmentModule.ViewModels;


namespace Landetor.Module.EquipmentModule.Views
{
    /// <summary>
    /// Interaction logic for ValvesList.xaml
    /// </summary>
    [Export]
    public partial class ValvesList : UserControl
    {
        public ValvesList()
        {           
            InitializeComponent();
        }

        [Import]
        public ValvesListVM ViewModel
        {
            set
            {
                 DataContext = value;
            }
        }
    }
}
