/*
 * Code-behind for the settings view of IDitch scene objects. The imported view model becomes the
 * DataContext, and SceneObject passes straight through to it.
 */
using System.Windows;
using System.Windows.Controls;
using Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings;
using System.ComponentModel.Composition;
using Landetor.Common.Designer.Scene;

namespace Landetor.Module.DesignerModule.Views.SceneObjectSettings
{
    /// <summary>
    /// Interaction logic for DitchSettings.xaml
    /// </summary>
    [SceneObjectSettingExport(typeof(IDitch))]
    public partial class DitchSettings : UserControl, ISceneObjectSettingView
    {
        public DitchSettings()
        {
            InitializeComponent();
        }

        [Import]
        public DitchSettingsVM ViewModel
        {
            get
            {
                // Throws InvalidCastException if DataContext holds another type. SceneObject needs
                // this to be set first.
                return (DitchSettingsVM)DataContext;
            }
            set
            {
                DataContext = value;
            }
        }


        public ISceneObject SceneObject
        {
            get
            {
                return ViewModel.SceneObject;
            }
            set
            {
                // Any object that is not an IDitch reaches the view model as null.
                ViewModel.SceneObject = value as IDitch;
            }
        }
    }
}
