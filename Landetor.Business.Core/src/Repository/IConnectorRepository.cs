/*
 * Connector storage keyed by Guid, adding create, update and filtered search to the shared
 * operations; update takes the same fields as create, plus the id.
 */
using System;
using System.Collections.Generic;
using Landetor.Model.DTO.Core;

namespace Landetor.Business.Core.Repository
{
	public interface IConnectorRepository : IBaseRepository<Connector, System.Guid>
	{
		Connector AddConnector(
            string name, 
            double price, 
            Guid producerId, 
            double tubeInDiameter, 
            double tubeOutDiameter, 
            ConnectorType connectorType, 
            ConnectorSize connectorSize);

        Connector UpdateConnector(
            Guid id, 
            string name, 
            double price, 
            Guid producerId, 
            double tubeInDiameter, 
            double tubeOutDiameter, 
            ConnectorType connectorType, 
            ConnectorSize connectorSize);

        /// <summary>
        /// Every filter is optional, defaulting to null, default(Guid), zero diameters, or the
        /// Unknown type and size. Callers can therefore name only the filters they set, such as
        /// connectorSize: size.
        /// </summary>
        IList<Connector> GetByCriteria(
            string name = null, 
            Guid producerId = default(Guid), 
            double tubeInDiameter = 0, 
            double tubeOutDiameter = 0, 
            ConnectorType connectorType = ConnectorType.Unknown, 
            ConnectorSize connectorSize = ConnectorSize.Unknown);
	}
}
