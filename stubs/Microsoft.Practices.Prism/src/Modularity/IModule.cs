// Stand-in for Prism 4 (Microsoft.Practices.Prism): modules, written for this project from its callers.

namespace Microsoft.Practices.Prism.Modularity
{
    /// <summary>
    /// A module the bootstrapper initialises once at start.
    /// </summary>
    public interface IModule
    {
        void Initialize();
    }
}
