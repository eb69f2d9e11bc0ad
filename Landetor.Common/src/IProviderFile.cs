using System.IO;

namespace Landetor.Common
{
    /// <summary>
    /// A provider file, given as a stream or as bytes.
    /// </summary>
    public interface IProviderFile
    {
        string Name { get; set; }
        string Path { get; set; }
        Stream Stream { get; set; }
        byte[] Bytes { get; set; }
    }
}
