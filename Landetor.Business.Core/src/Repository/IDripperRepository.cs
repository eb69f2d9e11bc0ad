using Landetor.Model.DTO.Core;

namespace Landetor.Business.Core.Repository
{
	/// <summary>
	/// Catalogue storage for drippers. Drippers are keyed by int, like drop doses.
	/// </summary>
	public interface IDripperRepository : IBaseRepository<Dripper, int>
	{
	}
}
