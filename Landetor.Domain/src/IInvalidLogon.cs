/*
 * Describes failed logons for one user name: the attempt count and the first and last attempt
 * times.
 */
using System;

namespace Landetor.Domain
{
    /// <summary>
    /// Defines an invalid logon.
    /// </summary>
    public interface IInvalidLogon
    {
        string UserName { get; set; }

        int AttemptCount { get; set; }

        DateTime FirstAttemptTimestamp { get; set; }

        DateTime LastAttemptTimestamp { get; set; }
    }
}
