// Stand-in for System.Windows.Interactivity (Blend SDK): triggers and actions, written for this project from its callers.

namespace System.Windows.Interactivity
{
    /// <summary>
    /// A trigger or action that works on the object it is attached to.
    /// </summary>
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject { get; }

        void Attach(DependencyObject dependencyObject);

        void Detach();
    }
}
