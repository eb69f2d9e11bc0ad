// Stand-in for ISPrism (the maker's framework): OpenFileContext, written for this project from its callers.
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace ISPrism.ViewModel.Common.Interactivity
{
    /// <summary>
    /// An interaction request's content for an open-file dialog: the view shows the dialog with
    /// <see cref="Filter"/> and <see cref="DefaultExt"/> and puts the chosen path in
    /// <see cref="FileName"/> before the callback runs.
    /// </summary>
    public class OpenFileContext : Notification
    {
        public string Filter { get; set; }

        public string DefaultExt { get; set; }

        public string FileName { get; set; }
    }
}
