/*
 * Plain data holder for a provider file, keyed by Name, carrying its path plus optional stream and
 * byte contents.
 */
using System.ComponentModel.DataAnnotations;
using System.IO;

namespace Landetor.Common
{
    public class ProviderFile : IProviderFile
    {
        #region Properties
        [Key]
        public string Name { get; set; }
        public string Path { get; set; }
        public Stream Stream { get; set; }
        public byte[] Bytes { get; set; }
        #endregion
    }
}
