/*
 * Print preview control exported to MEF under the contract name PrintPreview. The imported
 * PrintPreviewVM becomes its DataContext.
 */
using System.Windows;
using System.Windows.Controls;

using System.ComponentModel.Composition;
using Landetor.Module.DesignerModule.ViewModels.Printing;
namespace Landetor.Module.DesignerModule.Views.Printing
{
	/// <summary>
	/// Interaction logic for PrintPreview.xaml
	/// </summary>
	[Export("PrintPreview")]
	public partial class PrintPreview : UserControl
	{
		public PrintPreview()
		{
			InitializeComponent();
		}

		[Import]
		public PrintPreviewVM ViewModel
		{
			set
			{
				DataContext = value;
			}
		}
	}
}
