using System.Collections.Generic;

namespace Landetor.Common
{
    /// <summary>
    /// A provider assembly: its name, path and the names of its types.
    /// </summary>
    public interface IProviderAssembly
    {
        string Name { get; set; }
        string Path { get; set; }
        List<string> Types { get; set; }
    }
}
