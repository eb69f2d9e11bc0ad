using System;
using System.ComponentModel.DataAnnotations;

namespace Landetor.Common
{
    public class TimeZone
    {
        #region Properties
        /// <summary>
        /// Get And Set The Unique Key.
        /// </summary>
        [Key]
        public string Name { get; set; }
        #region Methods
        public override string ToString()
        {
            // Name is returned as is, so this is null until Name is set.
            return Name;
        }
        #endregion
        #endregion
    }
}
