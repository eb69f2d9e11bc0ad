/*
 * Code-behind for the view exported as AddValve; MEF imports an AddValveVM, and the setter makes
 * it the DataContext.
 */
using System.ComponentModel.Composition;
using Landetor.Module.EquipmentModule.ViewModels;

namespace Landetor.Module.EquipmentModule.Views
{
    [Export("AddValve")]
    public partial class AddValve
    {
        public AddValve()
        {
            InitializeComponent();
        }

        [Import]
        public AddValveVM ViewModel { 
            set { DataContext = value; }
        }
    }
}
