using System;

namespace Landetor.Common
{
    /// <summary>
    /// A script or application configured to run on the server.
    /// </summary>
    public interface IProviderInfo
    {
        Guid Id { get; set; }
        string Name { get; set; }
        string Path { get; set; }
        byte[] Bytes { get; set; }
    }
}
