/*
 * Declares the storage contract for administrator accounts: insert, update and delete take the
 * concrete AdministratorAccount class, and reads return either every account or one by Guid.
 */
using System;
using System.Collections.Generic;

namespace Landetor.Domain.Configuration
{
    /// <summary>
    /// Defines an administrator account repository.
    /// </summary>
    public interface IAdministratorAccountRepository : Common.IRepository
    {
        void Insert(AdministratorAccount administratorAccount);

        void Update(AdministratorAccount administratorAccount);

        void Delete(AdministratorAccount administratorAccount);

        List<AdministratorAccount> Fetch();

        AdministratorAccount Fetch(Guid id);
    }
}
