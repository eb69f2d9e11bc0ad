/*
 * Code-behind whose constructor only loads the XAML markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Landetor.Common.Resource.Style
{
    public partial class ListBoxTest
    {
        public ListBoxTest()
        {
            InitializeComponent();
        }
    }
}
