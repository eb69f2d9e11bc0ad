// Stand-in for Prism 4 (Microsoft.Practices.Prism): interaction requests, written for this project from its callers.
using System;

namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest
{
    /// <summary>
    /// Lets a view model ask its view for an interaction (a message, a file dialog): Raise fires
    /// <see cref="Raised"/>, and the view calls the args' Callback when done, which hands the
    /// notification, as the view left it, to the raiser's callback.
    /// </summary>
    public class InteractionRequest<T> : IInteractionRequest where T : Notification
    {
        public event EventHandler<InteractionRequestedEventArgs> Raised;

        public void Raise(T context)
        {
            Raise(context, c => { });
        }

        public void Raise(T context, Action<T> callback)
        {
            EventHandler<InteractionRequestedEventArgs> handler = Raised;
            if (handler != null)
            {
                handler(this, new InteractionRequestedEventArgs(context, () => callback(context)));
            }
        }
    }
}
