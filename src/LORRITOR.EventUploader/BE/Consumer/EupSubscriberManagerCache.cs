/*
 * Keeps one subscriber manager per subscriber id for the whole process. A manager is created on
 * first request through the subscriber factory, and later callers get the same instance. The
 * public singleton delegates to a private container that wraps a concurrent dictionary keyed by a
 * small class around the id. Lookup and creation run under the outer lock, so two callers asking
 * for the same new id cannot both build a manager. OnServiceStop disposes every cached manager and
 * empties the cache, so a later Get builds a fresh one.
 */
using System.Collections.Concurrent;
using LORRITOR.EventUploader.Infrastructure.Interfaces;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace LORRITOR.EventUploader.BE.Consumer
{
    public class EupSubscriberManagerCache : IEupSubscriberManagerCache
    {
        private class EupSubscriberManagerCacheContainer
        {
            /// <summary>
            /// The key type compares and hashes by Id alone, so two key objects with the same Id
            /// find the same entry.
            /// </summary>
            private readonly ConcurrentDictionary<EupSubscriberManagerCacheKey, ISubscriberManager> _subscribers = new ConcurrentDictionary<EupSubscriberManagerCacheKey, ISubscriberManager>();
            /// <summary>
            /// This lock is static, so every container instance serializes on it, not only this
            /// one.
            /// </summary>
            private static readonly object Lock = new object();

            public void Add(EupSubscriberManagerCacheKey key, ISubscriberManager value)
            {
                lock (Lock)
                {
                    // The update delegate returns the value already stored, so adding an id that
                    // is present keeps the existing manager and drops the new one.
                    _subscribers.AddOrUpdate(key, value, (k, v) => v);
                }
            }

            public ISubscriberManager Get(EupSubscriberManagerCacheKey key)
            {
                lock (Lock)
                {
                    if (!_subscribers.ContainsKey(key))
                    {
                        return null;
                    }

                    return _subscribers[key];
                }
            }

            public void Remove(EupSubscriberManagerCacheKey key)
            {
                lock (Lock)
                {
                    if (_subscribers.ContainsKey(key))
                    {
                        ISubscriberManager subscriberManager;

                        _subscribers.TryRemove(key, out subscriberManager);
                    }
                }
            }

            public void OnStop()
            {
                lock (Lock)
                {
                    foreach (var subscriber in _subscribers)
                    {
                        // Each manager is disposed while the lock is held, before the dictionary
                        // is cleared.
                        subscriber.Value.Dispose();
                    }

                    _subscribers.Clear();
                }
            }
        }

        #region Fields

        private readonly ISubscriberFactory _subscriberFactory;
        private readonly EupSubscriberManagerCacheContainer _cacheContainer = new EupSubscriberManagerCacheContainer();

        private static readonly object LockCache = new object();
        /// <summary>
        /// The static initializer runs the constructor, so ISubscriberFactory must be resolvable
        /// from the IoC container at that point.
        /// </summary>
        private static readonly EupSubscriberManagerCache _cacheInstace = new EupSubscriberManagerCache();

        #endregion

        #region Ctor

        public EupSubscriberManagerCache()
        {
            _subscriberFactory = IocManager.Instance.Resolve<ISubscriberFactory>();
        }

        public static IEupSubscriberManagerCache Instance
        {
            get
            {
                return _cacheInstace;
            }
        }

        #endregion

        #region IEupSubscriberManagerCache

        public ISubscriberManager Get(int id)
        {
            return GetInternal(new EupSubscriberManagerCacheKey { Id = id });
        }

        #endregion

        #region Public

        public void Remove(int id)
        {
            // Removing an id that is not cached does nothing, and a removed manager is not
            // disposed here.
            lock (LockCache)
            {
                var key = new EupSubscriberManagerCacheKey { Id = id };

                if (_cacheContainer.Get(key) != null)
                {
                    _cacheContainer.Remove(key);
                }
            }
        }

        public void OnServiceStop()
        {
            _cacheContainer.OnStop();
        }

        #endregion

        #region Private

        /// <summary>
        /// Check, create and add happen under one lock. If id 7 is missing, the first caller runs
        /// the factory and stores the result, and a concurrent caller for id 7 waits and then gets
        /// that stored instance. If the factory throws, the exception propagates and nothing is
        /// cached.
        /// </summary>
        private ISubscriberManager GetInternal(EupSubscriberManagerCacheKey key)
        {
            lock (LockCache)
            {
                ISubscriberManager subscriberManager = _cacheContainer.Get(key);

                if (subscriberManager != null)
                {
                    return subscriberManager;
                }

                ISubscriberManager newSubscriberManager = GetNewInstance(key);

                Add(key, newSubscriberManager);
                return newSubscriberManager;
            }
        }

        private ISubscriberManager GetNewInstance(EupSubscriberManagerCacheKey key)
        {
            return _subscriberFactory.Factory(key.Id);
        }

        private void Add(EupSubscriberManagerCacheKey key, ISubscriberManager subscriberManager)
        {
            _cacheContainer.Add(key, subscriberManager);
        }

        #endregion

        private class EupSubscriberManagerCacheKey
        {
            private bool Equals(EupSubscriberManagerCacheKey other)
            {
                return Id == other.Id;
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                if (ReferenceEquals(this, obj)) return true;
                if (obj.GetType() != this.GetType()) return false;
                return Equals((EupSubscriberManagerCacheKey)obj);
            }

            public override int GetHashCode()
            {
                // Using Id as the hash stays consistent with Equals, which also compares only Id.
                return Id;
            }

            public int Id { get; set; }
        }
    }
}
