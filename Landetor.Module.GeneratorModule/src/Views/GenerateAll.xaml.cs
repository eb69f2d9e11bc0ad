/*
 * View exported under the contract name "GenerateAll"; MEF injects its view model through the
 * setter, which becomes the data context.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Landetor.Module.GeneratorModule.ViewModels;

namespace Landetor.Module.GeneratorModule.Views
{
	[Export("GenerateAll")]
	public partial class GenerateAll : UserControl
	{
		public GenerateAll()
		{
			this.InitializeComponent();
		}

        [Import]
        public GenerateAllVM ViewModel
        {
            set
            {
				this.DataContext = value;
            }
        }
	}
}
