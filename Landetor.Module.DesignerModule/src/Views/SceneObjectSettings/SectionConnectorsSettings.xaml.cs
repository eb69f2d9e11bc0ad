/*
 * Settings view exported under the contract name SectionConnectorsSettings. MEF injects its view
 * model through a set-only property that becomes the DataContext, so the XAML bindings resolve
 * against it.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Landetor.Module.DesignerModule.ViewModels;
using Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings;

namespace Landetor.Module.DesignerModule.Views.SceneObjectSettings
{
    /// <summary>
    /// Interaction logic for SectionConnectorsSettings.xaml
    /// </summary>
    [Export("SectionConnectorsSettings")]
    public partial class SectionConnectorsSettings : UserControl
    {
        public SectionConnectorsSettings()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Set-only; the view model can be read back only through DataContext.
        /// </summary>
        [Import]
        public SectionConnectorsSettingsVM ViewModel
        {
            set { DataContext = value; }
        }
    }
}
