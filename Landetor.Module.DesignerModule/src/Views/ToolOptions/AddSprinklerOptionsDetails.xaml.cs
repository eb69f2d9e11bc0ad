/*
 * A detail view for sprinkler tool options, exported under the contract name
 * "AddSprinklerOptionsDetails". A set-only property puts its imported AddSprinklerOptionsVM into
 * DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Landetor.Module.DesignerModule.ViewModels.ToolOptions;

namespace Landetor.Module.DesignerModule.Views.ToolOptions
{
    [Export("AddSprinklerOptionsDetails")]
    public partial class AddSprinklerOptionsDetails : UserControl
    {
        public AddSprinklerOptionsDetails()
        {
            InitializeComponent();
        }

        [Import]
        public AddSprinklerOptionsVM ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
