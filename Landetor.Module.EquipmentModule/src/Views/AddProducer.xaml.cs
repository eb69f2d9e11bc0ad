/*
 * Pairs the view exported under the contract name "AddProducer" with its view model.
 */
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Landetor.Module.EquipmentModule.ViewModels;

namespace Landetor.Module.EquipmentModule.Views
{
    /// <summary>
    /// Interaction logic for AddProducer.xaml
    /// </summary>
    [Export("AddProducer")]
    public partial class AddProducer : UserControl
    {
        public AddProducer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after the constructor, and as DataContext it feeds the XAML bindings.
        /// </summary>
        [Import]
        public AddProducerVM ViewModel { set { DataContext = value; } }
    }
}
