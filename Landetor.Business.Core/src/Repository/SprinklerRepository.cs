/*
 * Adds, changes and searches sprinklers and guards their deletion; each call runs in
 * RepositoryBase.Execute's unit of work. The shared set resolves the producer id first, so an
 * unknown producer leaves the sprinkler untouched and makes Add or Update return null. A
 * sprinkler's heads are not managed here: AvailableHeads is filled through
 * SprinklerHeadRepository, and IsReferenced keeps any sprinkler that a head still names.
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
    /// Sprinklers, stored in the catalogue database with the heads that fit them. A sprinkler
    /// that a head refers to is not deleted.
    /// </summary>
    [Export(typeof(ISprinklerRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SprinklerRepository : RepositoryBase<Sprinkler, Guid>, ISprinklerRepository
    {
        public IList<Sprinkler> GetByType(SprinklerType sprinklerType)
        {
            // Only the type filter can apply. Passing type 0 filters nothing and returns every
            // sprinkler, ordered by name.
            return GetByCriteria(null, sprinklerType, Guid.Empty, ConnectorSize.Unknown);
        }

        public Sprinkler AddSprinkler(string sprinklerName, string comments, SprinklerType sprinklerType, double price, Guid producerId, ConnectorSize connectorSize)
        {
            return Execute(session =>
            {
                Sprinkler sprinkler = new Sprinkler();
                // On false the new sprinkler is never saved, and the null result does not fail the
                // unit of work.
                if (!set(session, sprinkler, sprinklerName, comments, sprinklerType, price, producerId, connectorSize))
                {
                    return null;
                }
                session.Save(sprinkler);
                return sprinkler;
            });
        }

        public Sprinkler UpdateSprinkler(Guid id, string sprinklerName, string comments, SprinklerType sprinklerType, double price, Guid producerId, ConnectorSize connectorSize)
        {
            return Execute(session =>
            {
                // An update needs no Save: the session tracks the loaded sprinkler and writes its
                // changes when the unit of work commits.
                Sprinkler sprinkler = session.Get<Sprinkler>(id);
                if (sprinkler == null || !set(session, sprinkler, sprinklerName, comments, sprinklerType, price, producerId, connectorSize))
                {
                    return null;
                }
                return sprinkler;
            });
        }

        /// <summary>
        /// An empty name, type 0, Guid.Empty and ConnectorSize.Unknown filter nothing; the name
        /// matches any part of the sprinkler's name, in any case.
        /// </summary>
        public IList<Sprinkler> GetByCriteria(string filterSprinklerName, SprinklerType filterSprinklerType, Guid filterProducerId, ConnectorSize connectorSize)
        {
            return Execute(session =>
            {
                IQueryOver<Sprinkler, Sprinkler> query = session.QueryOver<Sprinkler>();
                if (!string.IsNullOrEmpty(filterSprinklerName))
                {
                    query.WhereRestrictionOn(x => x.Name).IsInsensitiveLike(filterSprinklerName, MatchMode.Anywhere);
                }
                // The enum is compared with the literal 0, so the SprinklerType member whose value
                // is 0 cannot be searched for on its own.
                if (filterSprinklerType != 0)
                {
                    query.Where(x => x.SprinklerType == filterSprinklerType);
                }
                if (filterProducerId != Guid.Empty)
                {
                    query.Where(x => x.Producer.Id == filterProducerId);
                }
                if (connectorSize != ConnectorSize.Unknown)
                {
                    query.Where(x => x.ConnectorSize == connectorSize);
                }
                // The filters that apply combine with AND on the one query, and the result is
                // sorted by name in ascending order.
                return query.OrderBy(x => x.Name).Asc.List();
            });
        }

        protected override bool IsReferenced(ISession session, Guid id)
        {
            // Counts heads whose Sprinkler column holds this id; a single head is enough to keep
            // the sprinkler on DeleteById.
            return IsReferencedBy(session, "Sprinkler", id, typeof(SprinklerHead));
        }

        /// <summary>
        /// False, leaving the sprinkler unchanged, when the producer id names no producer.
        /// </summary>
        private static bool set(ISession session, Sprinkler sprinkler, string sprinklerName, string comments, SprinklerType sprinklerType, double price, Guid producerId, ConnectorSize connectorSize)
        {
            Producer producer;
            // Guid.Empty passes with no producer, which clears it. An id that names no producer
            // returns false before any property is written.
            if (!TryGetReference(session, producerId, out producer))
            {
                return false;
            }
            sprinkler.Name = sprinklerName;
            sprinkler.Comments = comments;
            sprinkler.SprinklerType = sprinklerType;
            sprinkler.Price = price;
            sprinkler.Producer = producer;
            sprinkler.ConnectorSize = connectorSize;
            return true;
        }
    }
}
