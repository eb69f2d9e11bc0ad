/*
 * User control exported to MEF under the contract name "GenerateSprinklers"; once it is created,
 * MEF sets the set-only ViewModel import, which makes the injected GenerateSprinklersVM the
 * DataContext for the XAML bindings.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using System.ComponentModel.Composition;
using ISPrism.ViewModel.Common.Commands;
using Landetor.Module.GeneratorModule.ViewModels;


namespace Landetor.Module.GeneratorModule.Views
{
    /// <summary>
    /// Logika interakcji dla klasy GenerateSprinklers.xaml
    /// </summary>
    [Export("GenerateSprinklers")]
    public partial class GenerateSprinklers : UserControl
    {
        public GenerateSprinklers()
        {
            InitializeComponent();
        }

        [Import]
        public GenerateSprinklersVM ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
