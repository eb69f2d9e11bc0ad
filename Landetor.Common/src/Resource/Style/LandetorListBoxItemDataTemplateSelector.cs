/*
 * Picks SelectedTemplate for an item whose ListBoxItem is selected, and NormalTemplate otherwise.
 */
namespace Landetor.Common.Resource.Style
{
    using System.Windows;
    using System.Windows.Controls;

    public class LandetorListBoxItemDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NormalTemplate { get; set; }
        public DataTemplate SelectedTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Looks up the item container holding the element; if that container is not a
            // ListBoxItem, the cast yields null and NormalTemplate is chosen.
            var listBoxItem = ItemsControl.ContainerFromElement(null, container) as ListBoxItem;
            return listBoxItem != null && listBoxItem.IsSelected ? SelectedTemplate : NormalTemplate;
        }
    }
}
