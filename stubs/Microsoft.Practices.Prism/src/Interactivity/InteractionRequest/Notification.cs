// Stand-in for Prism 4 (Microsoft.Practices.Prism): interaction requests, written for this project from its callers.

namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest
{
    /// <summary>
    /// What a view model asks the view to show: a title and a content.
    /// </summary>
    public class Notification
    {
        public string Title { get; set; }

        public object Content { get; set; }
    }
}
