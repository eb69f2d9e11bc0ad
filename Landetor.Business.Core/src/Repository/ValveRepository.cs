/*
 * Adds, changes and searches valves in the catalogue through RepositoryBase.Execute. AddValve and
 * UpdateValve share set, which resolves the producer id before it touches the valve. An unknown
 * producer therefore makes them return null, and nothing is stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Landetor.Model.DTO.Core;
using NHibernate;
using NHibernate.Criterion;

namespace Landetor.Business.Core.Repository
{
    /// <summary>
    /// Valves, stored in the catalogue database.
    /// </summary>
    [Export(typeof(IValveRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ValveRepository : RepositoryBase<Valve, Guid>, IValveRepository
    {
        public Valve AddValve(string name, double price, Guid producerId)
        {
            return Execute(session =>
            {
                Valve valve = new Valve();
                // A false from set returns before Save, so the new valve is never stored, and the
                // unit of work is not marked failed.
                if (!set(session, valve, name, price, producerId))
                {
                    return null;
                }
                session.Save(valve);
                return valve;
            });
        }

        public Valve UpdateValve(Guid id, string name, double price, Guid producerId)
        {
            return Execute(session =>
            {
                // An unknown id or producer gives null. Otherwise the changes to the tracked valve
                // are written when the unit of work commits.
                Valve valve = session.Get<Valve>(id);
                if (valve == null || !set(session, valve, name, price, producerId))
                {
                    return null;
                }
                return valve;
            });
        }

        /// <summary>
        /// An empty name and Guid.Empty filter nothing; the name matches any part of the valve's
        /// name, in any case.
        /// </summary>
        public IList<Valve> GetByCriteria(string name, Guid producerId)
        {
            return Execute(session =>
            {
                IQueryOver<Valve, Valve> query = session.QueryOver<Valve>();
                if (!string.IsNullOrEmpty(name))
                {
                    // Example: "ball" matches "Ball valve 1" and "MINIBALL" alike, anywhere in the
                    // name.
                    query.WhereRestrictionOn(x => x.Name).IsInsensitiveLike(name, MatchMode.Anywhere);
                }
                // Both filters combine with AND. With an empty name and Guid.Empty, every valve is
                // listed, sorted by name.
                if (producerId != Guid.Empty)
                {
                    query.Where(x => x.Producer.Id == producerId);
                }
                return query.OrderBy(x => x.Name).Asc.List();
            });
        }

        /// <summary>
        /// False, leaving the valve unchanged, when the producer id names no producer.
        /// </summary>
        private static bool set(ISession session, Valve valve, string name, double price, Guid producerId)
        {
            Producer producer;
            // Guid.Empty counts as no producer and clears it; any other unknown id returns false.
            if (!TryGetReference(session, producerId, out producer))
            {
                return false;
            }
            valve.Name = name;
            valve.Price = price;
            valve.Producer = producer;
            return true;
        }
    }
}
