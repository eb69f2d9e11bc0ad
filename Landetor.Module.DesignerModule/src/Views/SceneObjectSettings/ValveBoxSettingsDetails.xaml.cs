/*
 * Settings view for valve boxes, exported under the contract name ValveBoxSettingsDetails; the
 * imported view model is only written, straight into DataContext, for the XAML bindings.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings;
using Landetor.Common;

namespace Landetor.Module.DesignerModule.Views.SceneObjectSettings
{
    [Export("ValveBoxSettingsDetails")]
    public partial class ValveBoxSettingsDetails : UserControl
    {
        public ValveBoxSettingsDetails()
        {
            InitializeComponent();
        }

        [Import]
        public ValveBoxSettingsDetailsVM ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }

    }
}
