/*
 * Settings view for flower beds, exported for IFlowerBed scene objects. Its imported view model is
 * the DataContext, and SceneObject reads and writes that view model's SceneObject.
 */
using System.Windows.Controls;
using Landetor.Common.Designer.Scene;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings;


namespace Landetor.Module.DesignerModule.Views.SceneObjectSettings
{
    [SceneObjectSettingExport(typeof(IFlowerBed))]
    public partial class FlowerBedSettings : UserControl, ISceneObjectSettingView
    {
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
        public FlowerBedSettingsVM ViewModel
        {
            get
            {
                // The cast throws if the DataContext holds another type. Before the import sets
                // it, this returns null, so SceneObject access fails.
                return (FlowerBedSettingsVM)this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public FlowerBedSettings()
        {
            InitializeComponent();
        }
    }
}
