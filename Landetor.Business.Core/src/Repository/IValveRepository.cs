/*
 * Valve storage keyed by Guid; create and update take a name, price and producer, and search
 * filters on name and producer.
 */
using System;
using System.Collections.Generic;
using Landetor.Model.DTO.Core;

namespace Landetor.Business.Core.Repository
{
	public interface IValveRepository : IBaseRepository<Valve, Guid>
	{
		Valve AddValve(string name, double price, Guid producerId);

	    Valve UpdateValve(Guid id, string name, double price, Guid producerId);

        IList<Valve> GetByCriteria(string name, Guid producerId);
    }
}
