/*
 * Declares the storage contract for invalid logon records, keyed by Guid for single fetches,
 * alongside insert, update, delete and fetch-all.
 */
using System.Collections.Generic;

namespace Landetor.Domain
{
    /// <summary>
    /// Defines an invalid logon repository.
    /// </summary>
    public interface IInvalidLogonRepository : Common.IRepository
    {
        void Insert(InvalidLogon invalidLogon);

        void Update(InvalidLogon invalidLogon);

        void Delete(InvalidLogon invalidLogon);

        List<InvalidLogon> Fetch();

        InvalidLogon Fetch(System.Guid id);
    }
}
