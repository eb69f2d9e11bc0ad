/*
 * Settings panel registered for section objects. The imported SectionSettingsVM becomes its
 * DataContext, and SceneObject passes through to it, so assigning a new section updates the bound
 * length and outlet count.
 */
using System.Windows;
using System.Windows.Controls;
using Landetor.Common.Designer.Scene;
using System.ComponentModel.Composition;
using Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings;

namespace Landetor.Module.DesignerModule.Views.SceneObjectSettings
{
	/// <summary>
	/// Interaction logic for SectionSettings.xaml
	/// </summary>
	[SceneObjectSettingExport(typeof(ISection))]
	public partial class SectionSettings : UserControl, ISceneObjectSettingView
	{
		public SectionSettings()
		{
			InitializeComponent();
		}

		public ISceneObject SceneObject
		{
			get
			{
				return ViewModel.SceneObject;
			}
			set
			{
				ViewModel.SceneObject = value;
			}
		}

		[Import]
        public SectionSettingsVM ViewModel
		{
			get
			{
				return (SectionSettingsVM)DataContext;
			}
			// The view model lives only in DataContext, so replacing the DataContext elsewhere
			// also changes what ViewModel returns.
			set
			{
				DataContext = value;
			}
		}
	}
}
