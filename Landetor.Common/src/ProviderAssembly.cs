using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;

namespace Landetor.Common
{
    /// <summary>
    /// Represents a provider assembly.
    /// </summary>
    public class ProviderAssembly : IProviderAssembly
    {
        #region Properties
        /// <summary>
        /// Gets or sets the name of the assembly.
        /// </summary>
        [Key]
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the path of the assembly.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Types is not initialized here, so it stays null until a caller assigns a list.
        /// </summary>
        public List<string> Types { get; set; }
        #endregion
    }
}
