// Stand-in for ISPrism (the maker's framework): the unit of work, written for this project from its callers.
using System;
using NHibernate;

namespace ISPrism.ViewModel.Common
{
    /// <summary>
    /// An NHibernate session and its transaction, open on one thread. Callers never commit:
    /// disposing the outermost unit of work commits the transaction, or rolls it back when the
    /// work was marked failed or the commit fails, and closes the session. A unit of work that
    /// joined an outer one shares its session and leaves the ending to it.
    /// </summary>
    public class UnitOfWork : IDisposable
    {
        private readonly UnitOfWorkFactory _factory;
        private readonly string _sessionFactoryName;
        private readonly UnitOfWork _outer;
        private readonly ISession _session;
        private readonly ITransaction _transaction;
        private bool _failed;
        private bool _disposed;

        internal UnitOfWork(UnitOfWorkFactory factory, string sessionFactoryName, ISession session)
        {
            _factory = factory;
            _sessionFactoryName = sessionFactoryName;
            _session = session;
            _transaction = session.BeginTransaction();
        }

        internal UnitOfWork(UnitOfWork outer)
        {
            _outer = outer;
            _session = outer._session;
        }

        public ISession Session
        {
            get { return _session; }
        }

        /// <summary>
        /// Marks the work failed, so that the outermost unit of work rolls back instead of
        /// committing.
        /// </summary>
        public void Fail()
        {
            if (_outer != null)
            {
                _outer.Fail();
                return;
            }
            _failed = true;
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            if (_outer != null)
            {
                return;
            }
            _factory.Ended(_sessionFactoryName);
            try
            {
                if (_failed)
                {
                    _transaction.Rollback();
                }
                else
                {
                    try
                    {
                        _transaction.Commit();
                    }
                    catch
                    {
                        _transaction.Rollback();
                        throw;
                    }
                }
            }
            finally
            {
                _session.Dispose();
            }
        }
    }
}
