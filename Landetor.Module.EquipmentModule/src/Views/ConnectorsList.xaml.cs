/*
 * A user control that MEF exports by its type. The imported ConnectorsListVM becomes the
 * DataContext, through a property that can only be set, so the XAML bindings resolve against it.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Landetor.Module.EquipmentModule.ViewModels;

namespace Landetor.Module.EquipmentModule.Views
{
    [Export]
    public partial class ConnectorsList : UserControl
    {
        public ConnectorsList()
        {
            InitializeComponent();
        }

        [Import]
        public ConnectorsListVM ViewModel { set { this.DataContext = value; } }
    }
}
