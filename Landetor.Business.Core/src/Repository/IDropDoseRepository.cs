/*
 * Drop dose storage keyed by int, plus an ordered listing.
 */
using System.Collections.Generic;
using Landetor.Model.DTO.Core;

namespace Landetor.Business.Core.Repository
{
	public interface IDropDoseRepository : IBaseRepository<DropDose, int>
	{
        IList<DropDose> GetAllOrdered();
	}
}
