/*
 * Ribbon group view exported by MEF, whose imported view model becomes its data context. The sort
 * hint lets Prism order it among other views in the same region.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using Landetor.Module.GeneratorModule.ViewModels;

namespace Landetor.Module.GeneratorModule.Views
{
    [ViewSortHint("200")]
	[Export]
	public partial class GeneratorRibbonGroup : System.Windows.Controls.Ribbon.RibbonGroup
	{
        public GeneratorRibbonGroup()
		{
			this.InitializeComponent();
		}

        [Import]
        public GeneratorRibbonGroupVM ViewModel
        {
            set
            {
				this.DataContext = value;
            }
        }
	}
}
