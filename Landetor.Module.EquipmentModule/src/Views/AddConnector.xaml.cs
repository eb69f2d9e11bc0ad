/*
 * Code-behind for a user control that MEF exports under the contract name "AddConnector"; its
 * property import hands it an AddConnectorVM, which becomes its DataContext.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Landetor.Module.EquipmentModule.ViewModels;

namespace Landetor.Module.EquipmentModule.Views
{
    /// <summary>
    /// Interaction logic for AddConnector.xaml
    /// </summary>
    [Export("AddConnector")]
    public partial class AddConnector : UserControl
    {
        public AddConnector()
        {
            InitializeComponent();
        }

        [Import]
        public AddConnectorVM ViewModel { set { DataContext = value; } }
    }
}
