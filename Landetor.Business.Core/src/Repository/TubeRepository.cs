/*
 * Adds, changes and searches tubes in the catalogue, and each call runs in
 * RepositoryBase.Execute's unit of work. AddTube and UpdateTube share set, which checks the
 * producer id before writing anything. An unknown producer therefore makes them return null with
 * nothing stored. GetByCriteria builds one name-ordered query from the filters given.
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
    /// Tubes, stored in the catalogue database.
    /// </summary>
    [Export(typeof(ITubeRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TubeRepository : RepositoryBase<Tube, Guid>, ITubeRepository
    {
        public Tube AddTube(string tubeName, double tubePricePerMeter, double tubeDiameter, Guid producerId)
        {
            return Execute(session =>
            {
                Tube tube = new Tube();
                // On false the tube is never saved; returning null does not mark the unit of work
                // failed.
                if (!set(session, tube, tubeName, tubePricePerMeter, tubeDiameter, producerId))
                {
                    return null;
                }
                session.Save(tube);
                return tube;
            });
        }

        public Tube UpdateTube(Guid id, string tubeName, double tubePricePerMeter, double tubeDiameter, Guid producerId)
        {
            return Execute(session =>
            {
                // The loaded tube is tracked by the session, so set's changes are stored at commit
                // without a Save.
                Tube tube = session.Get<Tube>(id);
                if (tube == null || !set(session, tube, tubeName, tubePricePerMeter, tubeDiameter, producerId))
                {
                    return null;
                }
                return tube;
            });
        }

        /// <summary>
        /// An empty name, Guid.Empty and diameter 0 filter nothing; the name matches any part of
        /// the tube's name, in any case, the diameter matches exactly.
        /// </summary>
        public IList<Tube> GetByCriteria(string filterTubeName, Guid filterProducerId, double filterTubeDiameter)
        {
            return Execute(session =>
            {
                IQueryOver<Tube, Tube> query = session.QueryOver<Tube>();
                if (!string.IsNullOrEmpty(filterTubeName))
                {
                    // Example: "pe" matches "PE 16" and "Pipe" alike, as a case-insensitive match
                    // anywhere in the name.
                    query.WhereRestrictionOn(x => x.Name).IsInsensitiveLike(filterTubeName, MatchMode.Anywhere);
                }
                if (filterProducerId != Guid.Empty)
                {
                    query.Where(x => x.Producer.Id == filterProducerId);
                }
                // Diameter 0 means no filter. Any other value must equal the stored diameter
                // exactly, so 16 finds 16.0 but not 16.5.
                if (filterTubeDiameter != 0)
                {
                    query.Where(x => x.Diameter == filterTubeDiameter);
                }
                // With an empty name, Guid.Empty and diameter 0, this lists every tube, sorted by
                // name.
                return query.OrderBy(x => x.Name).Asc.List();
            });
        }

        /// <summary>
        /// False, leaving the tube unchanged, when the producer id names no producer.
        /// </summary>
        private static bool set(ISession session, Tube tube, string tubeName, double tubePricePerMeter, double tubeDiameter, Guid producerId)
        {
            Producer producer;
            // Guid.Empty passes and clears the producer. An id that names no producer stops set
            // before any property changes.
            if (!TryGetReference(session, producerId, out producer))
            {
                return false;
            }
            tube.Name = tubeName;
            tube.PricePerMeter = tubePricePerMeter;
            tube.Diameter = tubeDiameter;
            tube.Producer = producer;
            return true;
        }
    }
}
