/*
 * Code-behind for the designer view, exported to MEF. The imported DesignerVM is set as the
 * DataContext through the write-only ViewModel property.
 */
using System.Windows;
using System.Windows.Controls;
using Landetor.Module.DesignerModule.Views.Controls;
using Landetor.Module.DesignerModule.ViewModels;
using System.ComponentModel.Composition;


namespace Landetor.Module.DesignerModule.Views
{
    [Export]
    public partial class Designer : UserControl
    {
        public Designer()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, so bindings see the view model only once composition
        /// finishes.
        /// </summary>
        [Import]
        public DesignerVM ViewModel { set { this.DataContext = value; } }

        private void scrollView_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
