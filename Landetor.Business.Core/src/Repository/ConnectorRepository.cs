/*
 * Adds, changes and searches connectors in the catalogue, and each call runs through
 * RepositoryBase.Execute in the thread's unit of work. Add and Update share the private set, which
 * resolves the producer id before it writes any property. A bad producer id therefore leaves the
 * connector as it was, and the call returns null. GetByCriteria builds one query whose filters
 * apply only for non-default arguments and combine with AND.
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
    /// Connectors, stored in the catalogue database.
    /// </summary>
    [Export(typeof(IConnectorRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ConnectorRepository : RepositoryBase<Connector, Guid>, IConnectorRepository
    {
        public Connector AddConnector(string name, double price, Guid producerId, double tubeInDiameter, double tubeOutDiameter, ConnectorType connectorType, ConnectorSize connectorSize)
        {
            // Returning null is a normal result, not a throw, so the unit of work is not marked
            // failed. The connector was never saved, so nothing is stored.
            return Execute(session =>
            {
                Connector connector = new Connector();
                if (!set(session, connector, name, price, producerId, tubeInDiameter, tubeOutDiameter, connectorType, connectorSize))
                {
                    return null;
                }
                session.Save(connector);
                return connector;
            });
        }

        public Connector UpdateConnector(Guid id, string name, double price, Guid producerId, double tubeInDiameter, double tubeOutDiameter, ConnectorType connectorType, ConnectorSize connectorSize)
        {
            return Execute(session =>
            {
                // An update needs no Save: the loaded connector belongs to the session, which
                // writes the changed properties when the unit of work commits. A missing id or an
                // unknown producer gives null with nothing changed.
                Connector connector = session.Get<Connector>(id);
                if (connector == null || !set(session, connector, name, price, producerId, tubeInDiameter, tubeOutDiameter, connectorType, connectorSize))
                {
                    return null;
                }
                return connector;
            });
        }

        /// <summary>
        /// An empty name, Guid.Empty, diameter 0 and Unknown type or size filter nothing; the name
        /// matches any part of the connector's name, in any case, the diameters match exactly.
        /// </summary>
        public IList<Connector> GetByCriteria(string name = null, Guid producerId = default(Guid), double tubeInDiameter = 0, double tubeOutDiameter = 0,
            ConnectorType connectorType = ConnectorType.Unknown, ConnectorSize connectorSize = ConnectorSize.Unknown)
        {
            return Execute(session =>
            {
                IQueryOver<Connector, Connector> query = session.QueryOver<Connector>();
                if (!string.IsNullOrEmpty(name))
                {
                    // Example: name "elb" becomes a case-insensitive match of %elb%, so both
                    // "Elbow 20" and "Tee ELBOW" pass.
                    query.WhereRestrictionOn(x => x.Name).IsInsensitiveLike(name, MatchMode.Anywhere);
                }
                if (producerId != Guid.Empty)
                {
                    // Each Where adds a restriction to the same query, so every filter that
                    // applies must hold.
                    query.Where(x => x.Producer.Id == producerId);
                }
                if (tubeInDiameter != 0)
                {
                    // The diameter must equal the stored value exactly: 16 matches 16.0 but not
                    // 16.01.
                    query.Where(x => x.TubeInDiameter == tubeInDiameter);
                }
                if (tubeOutDiameter != 0)
                {
                    query.Where(x => x.TubeOutDiameter == tubeOutDiameter);
                }
                if (connectorType != ConnectorType.Unknown)
                {
                    query.Where(x => x.ConnectorType == connectorType);
                }
                if (connectorSize != ConnectorSize.Unknown)
                {
                    query.Where(x => x.ConnectorSize == connectorSize);
                }
                // Rows come back sorted by name in ascending order, whatever filters applied. With
                // every argument at its default, this lists all connectors.
                return query.OrderBy(x => x.Name).Asc.List();
            });
        }

        /// <summary>
        /// False, leaving the connector unchanged, when the producer id names no producer.
        /// </summary>
        private static bool set(ISession session, Connector connector, string name, double price, Guid producerId, double tubeInDiameter, double tubeOutDiameter, ConnectorType connectorType, ConnectorSize connectorSize)
        {
            Producer producer;
            // Guid.Empty is accepted and clears the producer. Any other id that names no producer
            // stops here, before any property changes.
            if (!TryGetReference(session, producerId, out producer))
            {
                return false;
            }
            connector.Name = name;
            connector.Price = price;
            connector.Producer = producer;
            connector.TubeInDiameter = tubeInDiameter;
            connector.TubeOutDiameter = tubeOutDiameter;
            connector.ConnectorType = connectorType;
            connector.ConnectorSize = connectorSize;
            return true;
        }
    }
}
