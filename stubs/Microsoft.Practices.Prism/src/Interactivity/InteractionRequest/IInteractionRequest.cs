// Stand-in for Prism 4 (Microsoft.Practices.Prism): interaction requests, written for this project from its callers.
using System;

namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest
{
    /// <summary>
    /// A request a view can listen to (see <see cref="InteractionRequestTrigger"/>).
    /// </summary>
    public interface IInteractionRequest
    {
        event EventHandler<InteractionRequestedEventArgs> Raised;
    }
}
