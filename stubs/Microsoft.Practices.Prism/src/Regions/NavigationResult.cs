// Stand-in for Prism 4 (Microsoft.Practices.Prism): regions and navigation, written for this project from its callers.
using System;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// The outcome of a navigation request: Result true on success, false with the Error otherwise.
    /// </summary>
    public class NavigationResult
    {
        public NavigationResult(NavigationContext context, bool? result)
        {
            Context = context;
            Result = result;
        }

        public NavigationResult(NavigationContext context, Exception error)
        {
            Context = context;
            Error = error;
            Result = false;
        }

        public NavigationContext Context { get; private set; }

        public bool? Result { get; private set; }

        public Exception Error { get; private set; }
    }
}
