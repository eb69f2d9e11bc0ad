/*
 * Sprinkler storage keyed by Guid, with lookup by type. Create and update share one field list,
 * and search filters on name, type, producer and connector size.
 */
using System;
using System.Collections.Generic;
using Landetor.Model.DTO.Core;

namespace Landetor.Business.Core.Repository
{
	public interface ISprinklerRepository : IBaseRepository<Sprinkler, Guid>
	{
        IList<Sprinkler> GetByType(SprinklerType sprinklerType);

        Sprinkler AddSprinkler
            (string sprinklerName, string comments, SprinklerType sprinklerType, double price, Guid producerId, ConnectorSize connectorSize);

	    Sprinkler UpdateSprinkler
            (Guid id, string sprinklerName, string comments, SprinklerType sprinklerType, double price, Guid producerId, ConnectorSize connectorSize);

	    IList<Sprinkler> GetByCriteria(string filterSprinklerName, SprinklerType filterSprinklerType, Guid filterProducerId, ConnectorSize connectorSize);
    }
}
