/*
 * Shared read and delete operations for typed repositories, keyed by a chosen id type.
 */
using System.Collections.Generic;

namespace Landetor.Business.Core.Repository
{
	public interface IBaseRepository<T, IdType>
	{
		string SessionFactoryName { get; }

		IList<T> GetAll();

		T GetById(IdType id);

		void DeleteById(IdType id);

		void Delete(T item);
	}
}
