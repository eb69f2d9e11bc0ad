/*
 * View exported under the contract name "GenerateDitches"; MEF injects a GenerateDitchesVM through
 * the setter, which becomes the data context.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Landetor.Module.GeneratorModule.ViewModels;

namespace Landetor.Module.GeneratorModule.Views
{
	[Export("GenerateDitches")]
	public partial class GenerateDitches : UserControl
	{
		public GenerateDitches()
		{
			this.InitializeComponent();
		}

        [Import]
        public GenerateDitchesVM ViewModel
        {
            set
            {
				this.DataContext = value;
            }
        }
	}
}
