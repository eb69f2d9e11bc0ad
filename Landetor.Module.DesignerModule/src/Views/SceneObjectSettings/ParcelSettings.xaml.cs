/*
 * Settings view for IParcel scene objects. Its imported ParcelSettingsVM becomes the DataContext,
 * and SceneObject reads and writes straight through to that view model.
 */
using System.Windows;
using System.Windows.Controls;
using Landetor.Common.Designer.Scene;
using Microsoft.Practices.Prism.Regions;
using System.ComponentModel.Composition;
using Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings;

namespace Landetor.Module.DesignerModule.Views.SceneObjectSettings
{
    /// <summary>
    /// Interaction logic for ParcelSettings.xaml
    /// </summary>
    [SceneObjectSettingExport(typeof(IParcel))]
    public partial class ParcelSettings : UserControl, ISceneObjectSettingView
    {
        public ParcelSettings()
        {
            InitializeComponent();
        }

        #region ISceneObjectSettingView Members

        /// <summary>
        /// Forwards to the view model, so the ViewModel import must have been set before
        /// SceneObject is used, or the access throws NullReferenceException.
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
        /// Stored only as the DataContext. The getter casts it back, so a DataContext of another
        /// type makes the getter throw InvalidCastException.
        /// </summary>
        [Import]
        public ParcelSettingsVM ViewModel
        {
            get
            {
                return (ParcelSettingsVM)this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }

    }
}
