/*
 * Settings view for ISprinkler scene objects, registered through SceneObjectSettingExport. It
 * keeps its imported SprinklerSettingsVM as the DataContext and passes SceneObject reads and
 * writes to it.
 */
using System.Windows;
using System.Windows.Controls;
using Landetor.Common.Designer.Scene;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings;
using CommonServiceLocator;
using Landetor.Business.Core.Repository;
using Landetor.Model.DTO.Core;
using ISPrism.ViewModel.Common.Wrappers;
using Landetor.Common.ViewModel;

namespace Landetor.Module.DesignerModule.Views.SceneObjectSettings
{
    /// <summary>
    /// Interaction logic for SprinklerSettings.xaml
    /// </summary>
    [SceneObjectSettingExport(typeof(ISprinkler))]
    public partial class SprinklerSettings : UserControl, ISceneObjectSettingView
    {
        public SprinklerSettings()
        {
            InitializeComponent();
        }

        #region ISceneObjectSettingView Members

        /// <summary>
        /// Has no state of its own: it works only once ViewModel has been imported, and a null view
        /// model makes both accessors throw.
        /// </summary>
        public ISceneObject SceneObject
        {
            get
            {
                return this.ViewModel.SceneObject;
            }
            set
            {
                this.ViewModel.SceneObject = value;
            }
        }

        #endregion

        /// <summary>
        /// Stored as the DataContext, so bindings in the view resolve against this view model. The
        /// getter casts DataContext back to SprinklerSettingsVM.
        /// </summary>
        [Import]
        public SprinklerSettingsVM ViewModel
        {
            get
            {
                return (SprinklerSettingsVM)this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }

    }
}
