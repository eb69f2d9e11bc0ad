using System.Windows;
using System.Windows.Controls;

namespace ThemeTest.Resources.Themes.Wpf
{
    /// <summary>
    /// Interaction logic for StyleTest.xaml
    /// </summary>
    public partial class StyleTest : UserControl
    {
        public StyleTest()
        {
            // Loads StyleTest.xaml, creating listView1; the field is null until this runs.
            InitializeComponent();
        }
    }
}
