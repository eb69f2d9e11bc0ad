/*
 * Options panel exported for IAddSprinklerToolOptions. It forwards ToolOptions to the view model
 * held in DataContext. Using ToolOptions before MEF sets ViewModel finds a null DataContext.
 */
using Landetor.Common.Designer.Tool;
using Landetor.Module.DesignerModule.ViewModels.ToolOptions;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
namespace Landetor.Module.DesignerModule.Views.ToolOptions
{
	/// <summary>
	/// Interaction logic for AddSprinklerOptions.xaml
	/// </summary>
	[ToolOptionsViewExport(typeof(IAddSprinklerToolOptions))]
	public partial class AddSprinklerOptions : UserControl, IToolOptionsView
	{
		public AddSprinklerOptions()
		{
			InitializeComponent();
		}

		public IToolOptions ToolOptions
		{
			get
			{
				return ViewModel.ToolOptions;

			}
			set
			{

				ViewModel.ToolOptions = value;
			}
		}

		[Import]
		public AddSprinklerOptionsVM ViewModel
		{
			get
			{
				// The cast throws InvalidCastException if DataContext holds another type.
				return (AddSprinklerOptionsVM)this.DataContext;
			}

			set
			{

				this.DataContext = value;
			}
		}
	}
}
