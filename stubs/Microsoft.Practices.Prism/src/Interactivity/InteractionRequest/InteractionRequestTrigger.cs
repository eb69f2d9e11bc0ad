// Stand-in for Prism 4 (Microsoft.Practices.Prism): interaction requests, written for this project from its callers.
using System.Windows.Interactivity;

namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest
{
    /// <summary>
    /// An event trigger on an interaction request's Raised event; bind SourceObject to the request.
    /// Its actions receive the <see cref="InteractionRequestedEventArgs"/> (Context and Callback).
    /// </summary>
    public class InteractionRequestTrigger : EventTrigger
    {
        protected override string GetEventName()
        {
            return "Raised";
        }
    }
}
