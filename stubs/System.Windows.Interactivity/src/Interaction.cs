// Stand-in for System.Windows.Interactivity (Blend SDK): triggers and actions, written for this project from its callers.

namespace System.Windows.Interactivity
{
    /// <summary>
    /// The attached Triggers collection. XAML reaches it through <see cref="GetTriggers"/>, which
    /// creates the collection on first access and attaches it to the element; the collection is
    /// stored under another property name, so that XAML goes through GetTriggers instead of reading
    /// a property value that is still null.
    /// </summary>
    public static class Interaction
    {
        private static readonly DependencyProperty TriggersStoreProperty = DependencyProperty.RegisterAttached(
            "TriggersStore", typeof(TriggerCollection), typeof(Interaction), new PropertyMetadata(null));

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            TriggerCollection triggers = (TriggerCollection)obj.GetValue(TriggersStoreProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection();
                // Stored as the element's property value, the collection (a Freezable) and the
                // triggers and actions in it take the element as inheritance context, so their
                // bindings see the element's DataContext.
                obj.SetValue(TriggersStoreProperty, triggers);
                triggers.Attach(obj);
            }
            return triggers;
        }
    }
}
