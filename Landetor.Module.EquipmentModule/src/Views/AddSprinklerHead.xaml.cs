/*
 * A user control that MEF exports under the contract name "AddSprinklerHead". The imported
 * AddSprinklerHeadVM is assigned to DataContext, so the XAML bindings resolve against it.
 */
using Microsoft.Practices.Prism.Events;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Landetor.Common.Resource.Control;
using Landetor.Module.EquipmentModule.ViewModels;

namespace Landetor.Module.EquipmentModule.Views
{
    [Export("AddSprinklerHead")]
    public partial class AddSprinklerHead : UserControl
    {
        public AddSprinklerHead()
        {
            InitializeComponent();
        }

        [Import]
        public AddSprinklerHeadVM ViewModel { set { this.DataContext = value; } }
    }
}
