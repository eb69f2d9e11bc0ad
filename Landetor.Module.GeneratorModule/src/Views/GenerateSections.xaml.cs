/*
 * View exported under the contract name "GenerateSections"; MEF injects its view model through the
 * setter, which becomes the data context.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Landetor.Module.GeneratorModule.ViewModels;

namespace Landetor.Module.GeneratorModule.Views
{
	[Export("GenerateSections")]
	public partial class GenerateSections : UserControl
	{
		public GenerateSections()
		{
			this.InitializeComponent();
		}

        [Import]
        public GenerateSectionsVM ViewModel
        {
            set
            {
				this.DataContext = value;
            }
        }
	}
}
