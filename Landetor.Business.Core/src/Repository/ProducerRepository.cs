/*
 * Adds and renames producers and guards their deletion. DeleteById from RepositoryBase calls
 * IsReferenced here, which counts rows of the five referring types whose Producer column holds the
 * id. A producer that any of them still uses is kept without an error.
 */
using System;
using System.ComponentModel.Composition;
using Landetor.Model.DTO.Core;
using NHibernate;

namespace Landetor.Business.Core.Repository
{
    /// <summary>
    /// Producers, stored in the catalogue database. A producer that a sprinkler, head, connector,
    /// tube or valve refers to is not deleted.
    /// </summary>
    [Export(typeof(IProducerRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProducerRepository : RepositoryBase<Producer, Guid>, IProducerRepository
    {
        public Producer AddProducer(string producerName, string producerWebsite)
        {
            return Execute(session =>
            {
                Producer producer = new Producer { Name = producerName, Website = producerWebsite };
                session.Save(producer);
                return producer;
            });
        }

        public Producer UpdateProducer(Guid id, string producerName, string producerWebsite)
        {
            return Execute(session =>
            {
                // An unknown id gives null with nothing written. A found producer is changed in
                // place and stored when the unit of work commits.
                Producer producer = session.Get<Producer>(id);
                if (producer == null)
                {
                    return null;
                }
                producer.Name = producerName;
                producer.Website = producerWebsite;
                return producer;
            });
        }

        protected override bool IsReferenced(ISession session, Guid id)
        {
            // Stops at the first type with a match, so a producer used by a sprinkler is kept
            // without the other four types being queried.
            return IsReferencedBy(session, "Producer", id,
                typeof(Sprinkler), typeof(SprinklerHead), typeof(Connector), typeof(Tube), typeof(Valve));
        }
    }
}
