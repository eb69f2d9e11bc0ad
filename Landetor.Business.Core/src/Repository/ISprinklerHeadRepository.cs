/*
 * Sprinkler head storage keyed by Guid, with create and update sharing one field list. A head
 * links to a producer and a sprinkler by Guid and to a drop dose by int id, and search filters on
 * name, angle and those links.
 */
using System;
using System.Collections.Generic;
using Landetor.Model.DTO.Core;

namespace Landetor.Business.Core.Repository
{
	public interface ISprinklerHeadRepository : IBaseRepository<SprinklerHead, Guid>
	{
	    SprinklerHead AddSprinklerHead(string headName, double angle, double range, double pressure, double efficiency,
	                                   double price, Guid producerId, Guid sprinklerId, int dropDoseId);

        SprinklerHead UpdateSprinklerHead
            (Guid id, string name, double angle, double range, double pressure, double efficiency, double price, Guid producerId, Guid sprinklerId, int dropDoseId);

	    IList<SprinklerHead> GetByCriteria
            (string filterHeadName, double filterHeadAngle, Guid producerId, Guid sprinklerId, int dropDoseId);
    }
}
