/*
 * Producer storage keyed by Guid; create and update take a name and a website.
 */
using System;
using Landetor.Model.DTO.Core;

namespace Landetor.Business.Core.Repository
{
	public interface IProducerRepository : IBaseRepository<Producer, Guid>
	{
	    Producer AddProducer(string producerName, string producerWebsite);

        Producer UpdateProducer(Guid id, string producerName, string producerWebsite);
	}
}
