/*
 * Code-behind for the equipment ribbon tab. MEF creates it and injects EquipmentRibbonTabVM
 * through the write-only ViewModel property, which becomes the DataContext for the XAML command
 * bindings. ViewSortHint "200" sets where Prism places this tab among the region's other views.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using System.Windows.Controls.Ribbon;
using Landetor.Module.EquipmentModule.ViewModels;

namespace Landetor.Module.EquipmentModule.Views
{
    /// <summary>
    /// Interaction logic for EquipmentRibbonTab.xaml
    /// </summary>
    [Export]
    [ViewSortHint("200")]
    public partial class EquipmentRibbonTab : RibbonTab
    {
        public EquipmentRibbonTab()
        {
            InitializeComponent();
        }
        [Import]
        public EquipmentRibbonTabVM ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
