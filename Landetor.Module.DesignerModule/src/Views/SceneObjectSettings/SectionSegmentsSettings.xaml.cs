/*
 * Code-behind for the section-segments settings view, exported under the contract name
 * "SectionSegmentsSettings". The imported view model is set as the DataContext and cannot be read
 * back through the property.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows;
using Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings;
using Landetor.Common.Designer.Scene;

namespace Landetor.Module.DesignerModule.Views.SceneObjectSettings
{
    /// <summary>
    /// Interaction logic for SectionSegmentsSettings.xaml
    /// </summary>
    [Export("SectionSegmentsSettings")]
    public partial class SectionSegmentsSettings : UserControl
    {
        public SectionSegmentsSettings()
        {
            InitializeComponent();
        }

        [Import]
        public SectionSegmentsSettingsVM ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
