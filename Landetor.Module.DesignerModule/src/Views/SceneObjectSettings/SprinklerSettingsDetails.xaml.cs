using System.ComponentModel.Composition;
using System.Windows.Controls;
using Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings;

namespace Landetor.Module.DesignerModule.Views.SceneObjectSettings
{
    /// <summary>
    /// Chooses another sprinkler and head for the selected sprinkler; navigated into the scene
    /// object settings details region.
    /// </summary>
    [Export("SprinklerSettingsDetails")]
    public partial class SprinklerSettingsDetails : UserControl
    {
        public SprinklerSettingsDetails()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set only, through the import; the view model is held just as the DataContext.
        /// </summary>
        [Import]
        public SprinklerSettingsDetailsVM ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
