// Stand-in for System.Windows.Interactivity (Blend SDK): triggers and actions, written for this project from its callers.

namespace System.Windows.Interactivity
{
    internal static class NameScopeHelper
    {
        /// <summary>
        /// The element of that name in the name scope the given element belongs to.
        /// </summary>
        public static object FindName(DependencyObject scopeElement, string name)
        {
            FrameworkElement element = scopeElement as FrameworkElement;
            if (element != null)
            {
                return element.FindName(name);
            }
            FrameworkContentElement contentElement = scopeElement as FrameworkContentElement;
            return contentElement != null ? contentElement.FindName(name) : null;
        }
    }
}
