/*
 * Code-behind for the sprinkler generation options control; it only loads its XAML layout.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace Landetor.Module.GeneratorModule.Views.Controls
{
    public partial class GenerateSprinklersOptions : UserControl
    {
        public GenerateSprinklersOptions()
        {
            this.InitializeComponent();
        }
    } 
}
