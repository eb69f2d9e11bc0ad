using System.ComponentModel.Composition;
using System.Windows.Controls;
using Landetor.Module.DesignerModule.ViewModels;

namespace Landetor.Module.DesignerModule.Views
{
    /// <summary>
    /// The project's settings, shown in the main region in place of the designer.
    /// </summary>
    [Export]
    public partial class ProjectSettings : UserControl
    {
        public ProjectSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets the view model, which only becomes the DataContext.
        /// </summary>
        [Import]
        public ProjectSettingsVM ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
