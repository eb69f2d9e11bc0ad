using System.Windows;
using System.Windows.Controls;

namespace Landetor.Module.GeneratorModule.Views.Controls
{
    /// <summary>
    /// Logika interakcji dla klasy GenerateSectionsOptions.xaml
    /// </summary>
    public partial class GenerateSectionsOptions : UserControl
    {
        /// <summary>
        /// No code-behind logic; behaviour lives in the XAML bindings.
        /// </summary>
        public GenerateSectionsOptions()
        {
            InitializeComponent();
        }
    }
}
