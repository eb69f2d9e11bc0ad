/*
 * Scene-wide settings control, exported to MEF, that the settings service returns when nothing is
 * selected. The imported SceneSettingsVM becomes its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Landetor.Common.Designer.Scene;
using Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Markup;
using CommonServiceLocator;
namespace Landetor.Module.DesignerModule.Views.SceneObjectSettings
{
	/// <summary>
	/// Interaction logic for SceneSettings.xaml
	/// </summary>
	[Export]
	public partial class SceneSettings : UserControl, ISceneObjectSettingView
	{
		public SceneSettings()
		{
			InitializeComponent();
		}

		[Import]
		public SceneSettingsVM ViewModel
		{
			set
			{

				DataContext = value;
			}
		}

		/// <summary>
		/// Always reads null and ignores writes, so the service's attach and detach calls change
		/// nothing here.
		/// </summary>
		public ISceneObject SceneObject
		{
			get
			{
				return null;

			}
			set
			{


			}
		}
	}
}
