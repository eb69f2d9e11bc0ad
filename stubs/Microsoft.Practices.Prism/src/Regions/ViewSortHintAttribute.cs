// Stand-in for Prism 4 (Microsoft.Practices.Prism): regions and navigation, written for this project from its callers.
using System;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Orders a view among the views of its region: views without a hint come first, in the order
    /// they were added (so the items a control already held stay in front), then the views with a
    /// hint, in ordinal order of their hints.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class ViewSortHintAttribute : Attribute
    {
        public ViewSortHintAttribute(string hint)
        {
            Hint = hint;
        }

        public string Hint { get; private set; }
    }
}
