// Stand-in for ISPrism (the maker's framework): the unit of work factory, written for this project from its callers.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using NHibernate;

namespace ISPrism.ViewModel.Common
{
    /// <summary>
    /// A registry of named NHibernate session factories and the unit of work open on each
    /// thread for each of them.
    /// </summary>
    public class UnitOfWorkFactory
    {
        private readonly ConcurrentDictionary<string, ISessionFactory> _sessionFactories = new ConcurrentDictionary<string, ISessionFactory>();

        // The outermost unit of work open on this thread, by session factory name.
        [ThreadStatic]
        private static Dictionary<string, UnitOfWork> _current;

        /// <summary>
        /// Registers the session factory under the name; a factory already registered under it is
        /// replaced.
        /// </summary>
        public void RegisterSessionFactory(string sessionFactoryName, ISessionFactory sessionFactory)
        {
            _sessionFactories[sessionFactoryName] = sessionFactory;
        }

        /// <summary>
        /// Opens a unit of work over the named session factory: a new session with a transaction
        /// that is committed when the unit of work is disposed. When this thread already has one
        /// open over that factory, the new unit of work joins it and only the outermost one ends
        /// the transaction.
        /// </summary>
        /// <exception cref="KeyNotFoundException">No session factory is registered under the name.</exception>
        public UnitOfWork GetUnitOfWork(string sessionFactoryName)
        {
            UnitOfWork current;
            if (_current != null && _current.TryGetValue(sessionFactoryName, out current))
            {
                return new UnitOfWork(current);
            }
            ISessionFactory sessionFactory = _sessionFactories[sessionFactoryName];
            if (_current == null)
            {
                _current = new Dictionary<string, UnitOfWork>();
            }
            current = new UnitOfWork(this, sessionFactoryName, sessionFactory.OpenSession());
            _current[sessionFactoryName] = current;
            return current;
        }

        internal void Ended(string sessionFactoryName)
        {
            _current.Remove(sessionFactoryName);
        }
    }
}
