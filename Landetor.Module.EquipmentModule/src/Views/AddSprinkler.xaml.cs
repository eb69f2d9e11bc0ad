/*
 * Pairs the view exported under the contract name "AddSprinkler" with its view model.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Landetor.Module.EquipmentModule.ViewModels;

namespace Landetor.Module.EquipmentModule.Views
{
    /// <summary>
    /// Interaction logic for AddSprinkler.xaml
    /// </summary>
    [Export("AddSprinkler")]
    public partial class AddSprinkler : UserControl
    {
        public AddSprinkler()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after the constructor, and as DataContext it feeds the XAML bindings.
        /// </summary>
        [Import]
        public AddSprinklerVM ViewModel { set { DataContext = value; } }
    }
}
