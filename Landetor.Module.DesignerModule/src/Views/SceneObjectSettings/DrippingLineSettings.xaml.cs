/*
 * Settings panel used for dripping-line scene objects. MEF injects its view model as the
 * DataContext, and the SceneObject property reads and writes straight through to that view model.
 */
using System.Windows;
using System.Windows.Controls;
using Landetor.Common.Designer.Scene;
using System.ComponentModel.Composition;
using Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings;

namespace Landetor.Module.DesignerModule.Views.SceneObjectSettings
{
	/// <summary>
	/// Interaction logic for DrippingLineSettings.xaml
	/// </summary>
	[SceneObjectSettingExport(typeof(IDrippingLine))]
	public partial class DrippingLineSettings : UserControl, ISceneObjectSettingView
	{
		public DrippingLineSettings()
		{
			InitializeComponent();
		}

		public ISceneObject SceneObject
		{
			get
			{
				// The view model must already be imported, because the cast reads it back from
				// DataContext.
				return ViewModel.SceneObject;
			}
			set
			{
				ViewModel.SceneObject = value;
			}
		}

		[Import]
        public DrippingLineSettingsVM ViewModel
		{
			get
			{
				return (DrippingLineSettingsVM)DataContext;
			}
			set
			{
				DataContext = value;
			}
		}
	}
}
