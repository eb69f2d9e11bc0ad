/*
 * Settings panel for obstacle scene objects, registered through an export keyed by IObstacle. MEF
 * imports the view model into ViewModel, which stores it as the DataContext. SceneObject is passed
 * straight through to that view model.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings;
using Landetor.Common.Designer.Scene;
using Landetor.Module.DesignerModule.ViewModels;

namespace Landetor.Module.DesignerModule.Views.SceneObjectSettings
{
    /// <summary>
    /// Interaction logic for ObstacleSettings.xaml
    /// </summary>
    [SceneObjectSettingExport(typeof(IObstacle))]
    public partial class ObstacleSettings : UserControl, ISceneObjectSettingView
    {
        public ObstacleSettings()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Works only after the import has set ViewModel, because both accessors go through the
        /// DataContext cast.
        /// </summary>
        public ISceneObject SceneObject
        {
            get { return ViewModel.SceneObject; }
            set { ViewModel.SceneObject = value; }
        }

        [Import]
        public ObstacleSettingsVM ViewModel
        {
            get { return (ObstacleSettingsVM)this.DataContext; }
            set { this.DataContext = value; }
        }
    }
}
