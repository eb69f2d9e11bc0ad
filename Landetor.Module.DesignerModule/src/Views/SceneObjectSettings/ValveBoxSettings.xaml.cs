/*
 * A settings view exported for IValveBox scene objects. It stores its imported ValveBoxSettingsVM
 * as its DataContext and forwards SceneObject reads and writes to that view model.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Landetor.Common.Designer.Scene;
using Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings;

namespace Landetor.Module.DesignerModule.Views.SceneObjectSettings
{
    [SceneObjectSettingExport(typeof(IValveBox))]
    public partial class ValveBoxSettings : UserControl, ISceneObjectSettingView
    {
        public ValveBoxSettings()
        {
            InitializeComponent();
        }

        public ISceneObject SceneObject
        {
            get
            {
                // ViewModel must have been imported first; before that, DataContext is not a
                // ValveBoxSettingsVM and ViewModel returns null.
                return ViewModel.SceneObject;
            }
            set
            {
                ViewModel.SceneObject = value;
            }
        }


        [Import]
        public ValveBoxSettingsVM ViewModel
        {
            get
            {
                return this.DataContext as ValveBoxSettingsVM;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
