// Stand-in for System.Windows.Interactivity (Blend SDK): triggers and actions, written for this project from its callers.

namespace System.Windows.Interactivity
{
    /// <summary>
    /// An action that works on a target: the element named TargetName in the associated object's
    /// name scope, or the associated object itself when no name is given.
    /// </summary>
    public abstract class TargetedTriggerAction<T> : TriggerAction where T : class
    {
        public static readonly DependencyProperty TargetNameProperty = DependencyProperty.Register(
            "TargetName", typeof(string), typeof(TargetedTriggerAction<T>), new PropertyMetadata(null));

        public string TargetName
        {
            get { return (string)GetValue(TargetNameProperty); }
            set { SetValue(TargetNameProperty, value); }
        }

        protected T Target
        {
            get
            {
                if (string.IsNullOrEmpty(TargetName))
                {
                    return AssociatedObject as T;
                }
                return NameScopeHelper.FindName(AssociatedObject, TargetName) as T;
            }
        }
    }
}
