/*
 * Declares the storage contract for calendars, with the same insert, update, delete and two fetch
 * overloads as the other repositories.
 */
using System.Collections.Generic;

namespace Landetor.Domain.Configuration
{
    /// <summary>
    /// Defines a calendar repository.
    /// </summary>
    public interface ICalendarRepository : Common.IRepository
    {
        void Insert(Calendar calendar);

        void Update(Calendar calendar);

        void Delete(Calendar calendar);

        List<Calendar> Fetch();

        Calendar Fetch(System.Guid id);
    }
}
