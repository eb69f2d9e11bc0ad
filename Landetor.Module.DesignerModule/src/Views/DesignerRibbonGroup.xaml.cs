/*
 * A ribbon group view, exported through MEF, whose imported DesignerRibbonGroupVM becomes its
 * DataContext through a set-only property. The ViewSortHint orders it among the views in its
 * region.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Landetor.Module.DesignerModule.ViewModels;
using Microsoft.Practices.Prism.Regions;
using System.Windows.Controls.Ribbon;

namespace Landetor.Module.DesignerModule.Views
{
    [Export]
    [ViewSortHint("100")]
    public partial class DesignerRibbonGroup : RibbonGroup
    {
        public DesignerRibbonGroup()
        {
            InitializeComponent();
        }

        [Import]
        public DesignerRibbonGroupVM ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }

    }
}
