using System;
using System.Collections.Generic;
using ISPrism.ViewModel.Common;
using NHibernate;
using NHibernate.Criterion;

namespace Landetor.Business.Core.Repository
{
    /// <summary>
    /// What the catalogue repositories share. Each call works in the unit of work that this thread
    /// has open over the catalogue's session factory or, when there is none, in a short one of its
    /// own that commits when the call ends; work that throws marks the unit of work failed, so it
    /// rolls back. A row that another row still refers to is not deleted.
    /// </summary>
    public abstract class RepositoryBase<T, IdType> : IBaseRepository<T, IdType> where T : class
    {
        public string SessionFactoryName
        {
            get { return CatalogueStorage.SessionFactoryName; }
        }

        /// <summary>
        /// The property that GetAll orders by.
        /// </summary>
        protected virtual string OrderProperty
        {
            get { return "Name"; }
        }

        public IList<T> GetAll()
        {
            return Execute(session => session.CreateCriteria<T>().AddOrder(Order.Asc(OrderProperty)).List<T>());
        }

        public T GetById(IdType id)
        {
            return Execute(session => session.Get<T>(id));
        }

        public void DeleteById(IdType id)
        {
            Execute(session =>
            {
                T item = session.Get<T>(id);
                if (item != null && !IsReferenced(session, id))
                {
                    Remove(session, item);
                }
                return item;
            });
        }

        public void Delete(T item)
        {
            DeleteById(Execute(session => (IdType)session.SessionFactory.GetClassMetadata(typeof(T)).GetIdentifier(item)));
        }

        /// <summary>
        /// Whether another row refers to the row with this id; such a row is kept.
        /// </summary>
        protected virtual bool IsReferenced(ISession session, IdType id)
        {
            return false;
        }

        protected virtual void Remove(ISession session, T item)
        {
            session.Delete(item);
        }

        protected TResult Execute<TResult>(Func<ISession, TResult> work)
        {
            using (UnitOfWork unitOfWork = SessionHelper.UnitOfWorkFactory.GetUnitOfWork(SessionFactoryName))
            {
                try
                {
                    return work(unitOfWork.Session);
                }
                catch
                {
                    unitOfWork.Fail();
                    throw;
                }
            }
        }

        /// <summary>
        /// Whether a row of one of the types refers through the property to the row with this id.
        /// </summary>
        protected static bool IsReferencedBy(ISession session, string property, object id, params Type[] types)
        {
            foreach (Type type in types)
            {
                if (session.CreateCriteria(type).Add(Restrictions.Eq(property + ".Id", id)).SetProjection(Projections.RowCount()).UniqueResult<int>() > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Loads the row that an Add or Update refers to: the "none" id (Guid.Empty, 0) gives no
        /// reference. False when the id names no row.
        /// </summary>
        protected static bool TryGetReference<TRef, TId>(ISession session, TId id, out TRef reference) where TRef : class
        {
            if (EqualityComparer<TId>.Default.Equals(id, default(TId)))
            {
                reference = null;
                return true;
            }
            reference = session.Get<TRef>(id);
            return reference != null;
        }
    }
}
