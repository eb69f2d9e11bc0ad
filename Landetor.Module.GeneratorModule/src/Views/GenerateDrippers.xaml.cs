/*
 * Binds the dialog's XAML to the view model that MEF creates and injects.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Landetor.Module.GeneratorModule.ViewModels;

namespace Landetor.Module.GeneratorModule.Views
{
    /// <summary>
    /// The dialog that GeneratorRibbonGroupVM navigates to as "GenerateDrippers".
    /// </summary>
    [Export("GenerateDrippers")]
    public partial class GenerateDrippers : UserControl
    {
        public GenerateDrippers()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The setter is write-only. MEF calls it after InitializeComponent has run, and the XAML
        /// bindings pick up the new DataContext then.
        /// </summary>
        [Import]
        public GenerateDrippersVM ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
