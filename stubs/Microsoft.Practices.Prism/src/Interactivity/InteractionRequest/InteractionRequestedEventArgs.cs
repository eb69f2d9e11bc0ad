// Stand-in for Prism 4 (Microsoft.Practices.Prism): interaction requests, written for this project from its callers.
using System;

namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest
{
    /// <summary>
    /// Carries a raised request's notification and the callback the view calls when the
    /// interaction is over.
    /// </summary>
    public class InteractionRequestedEventArgs : EventArgs
    {
        public InteractionRequestedEventArgs(Notification context, Action callback)
        {
            Context = context;
            Callback = callback;
        }

        public Notification Context { get; private set; }

        public Action Callback { get; private set; }
    }
}
