/*
 * Details view exported under the contract name "SprinklerConnectionSetDetails". Its only logic is
 * using the imported view model as its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Landetor.Module.DesignerModule.ViewModels.SceneObjectSettings;

namespace Landetor.Module.DesignerModule.Views.SceneObjectSettings
{
    /// <summary>
    /// Interaction logic for SprinklerConnectionSetDetails.xaml
    /// </summary>
    [Export("SprinklerConnectionSetDetails")]
    public partial class SprinklerConnectionSetDetails : UserControl
    {
        public SprinklerConnectionSetDetails()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set-only, so the view model can be reached afterwards only through DataContext.
        /// </summary>
        [Import]
        public SprinklerConnectionSetDetailsVM ViewModel
        {
            set
            {
                this.DataContext = value;
            }
        }
    }
}
