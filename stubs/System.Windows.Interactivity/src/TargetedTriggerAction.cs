// Stand-in for System.Windows.Interactivity (Blend SDK): triggers and actions, written for this project from its callers.

namespace System.Windows.Interactivity
{
    /// <summary>
    /// An action that works on a target: the associated object.
    /// </summary>
    public abstract class TargetedTriggerAction<T> : TriggerAction where T : class
    {
        protected T Target
        {
            get { return AssociatedObject as T; }
        }
    }
}
