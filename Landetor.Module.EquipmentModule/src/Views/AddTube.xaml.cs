/*
 * Pairs the view exported under the contract name "AddTube" with its view model.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Landetor.Module.EquipmentModule.ViewModels;

namespace Landetor.Module.EquipmentModule.Views
{
    /// <summary>
    /// Interaction logic for AddTube.xaml
    /// </summary>
    [Export("AddTube")]
    public partial class AddTube : UserControl
    {
        public AddTube()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after the constructor, and as DataContext it feeds the XAML bindings.
        /// </summary>
        [Import]
        public AddTubeVM ViewModel { set { DataContext = value; } }
    }
}
