/*
 * Printing ribbon group view, exported to MEF with the sort hint "500" for its region; the
 * imported view model becomes its DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Landetor.Module.DesignerModule.ViewModels;
using Microsoft.Practices.Prism.Regions;

namespace Landetor.Module.DesignerModule.Views
{
    [ViewSortHint("500")]
    [Export]
    public partial class PrintingRibbonGroup
    {
        public PrintingRibbonGroup()
        {
            InitializeComponent();
        }

        [Import]
        public PrintingRibbonGroupVM ViewModel { set { DataContext = value; } }
    }
}
