/*
 * Tube storage keyed by Guid, where tubes carry a price per meter and a diameter; search filters
 * on name, producer and diameter.
 */
using System;
using System.Collections.Generic;
using Landetor.Model.DTO.Core;

namespace Landetor.Business.Core.Repository
{
	public interface ITubeRepository : IBaseRepository<Tube, System.Guid>
	{
		Tube AddTube(string tubeName, double tubePricePerMeter, double tubeDiameter, Guid producerId);

        Tube UpdateTube(Guid id, string tubeName, double tubePricePerMeter, double tubeDiameter, Guid producerId);

        IList<Tube> GetByCriteria(string filterTubeName, Guid filterProducerId, double filterTubeDiameter);
    }
}
