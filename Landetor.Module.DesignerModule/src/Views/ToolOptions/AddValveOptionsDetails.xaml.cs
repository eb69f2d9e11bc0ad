using System.ComponentModel.Composition;
using System.Windows.Controls;
using Landetor.Module.DesignerModule.ViewModels.ToolOptions;

namespace Landetor.Module.DesignerModule.Views.ToolOptions
{
    /// <summary>
    /// Chooses the valve of the add valve box tool. Navigating here makes the shared view model
    /// load its valves.
    /// </summary>
    [Export("AddValveOptionsDetails")]
    public partial class AddValveOptionsDetails : UserControl
    {
        public AddValveOptionsDetails()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set only, through the import; the view model is held just as the DataContext.
        /// </summary>
        [Import]
        public AddValveBoxOptionsVM ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
