/*
 * Keeps a process-wide, two-level cache of objects. The outer Hashtable maps a runtime Type to an
 * inner Hashtable, which maps an identifier to the cached object. Add files each value under its
 * own runtime type, so Get, Remove and ObjectExists must be given that exact type, not a base
 * type. Add and Remove read and change the tables while holding the outer table's SyncRoot.
 */
using System.Collections;

namespace Vallalor.Babel.Droid
{
    public class CacheManager
    {
        /// <summary>
        /// This is the only instance, because the private constructor stops any other from being
        /// made.
        /// </summary>
        public static readonly CacheManager instance = new CacheManager();
        private CacheManager()
        {

        }

        #region members

        /// <summary>
        /// Hashtable for caching
        /// </summary>
        private Hashtable caches = new Hashtable();

        #endregion

        public object Get(Type type, object identifier)
        {
            Hashtable typeCache = null;
            lock (this.caches.SyncRoot)
            {
                typeCache = this.caches[type] as Hashtable;
            }

            // A missing or empty type table gives null, the same result as an unknown identifier,
            // so a cached null cannot be told apart from a miss.
            if (typeCache == null || typeCache.Count == 0)
            {
                return null;
            }
            else
            {
                return typeCache[identifier];
            }
        }

        public Hashtable Get(Type type)
        {
            lock (this.caches.SyncRoot)
            {
                return this.caches[type] as Hashtable;
            }
        }

        /// <summary>
        /// Returns true when an entry with the same identifier already existed for the value's type
        /// and was replaced, and false when the entry is new. A null value throws when GetType is
        /// called.
        /// </summary>
        public bool Add(object value, object identifier)
        {
            Type type = value.GetType();
            Hashtable typeCache = null;
            bool wasCached = false;

            lock (this.caches.SyncRoot)
            {
                typeCache = this.caches[type] as Hashtable;
                if (typeCache == null)
                {
                    typeCache = new Hashtable();
                    this.caches.Add(type, typeCache);
                }
                else if (typeCache.Contains(identifier))
                {
                    // object already in cache
                    typeCache.Remove(identifier);
                    wasCached = true;
                }

                typeCache.Add(identifier, value);
                return wasCached;
            }
        }

        public bool Remove(Type type, object identifier)
        {
            Hashtable typeCache = null;
            lock (this.caches.SyncRoot)
            {
                typeCache = this.caches[type] as Hashtable;
                if (typeCache != null)
                {
                    if (identifier != null && typeCache.Contains(identifier))
                    {
                        typeCache.Remove(identifier);
                        return true;
                    }
                }
            }

            return false;
        }

        internal void ClearCache()
        {
            this.caches = new Hashtable();
        }

        internal void ClearCache(Type type)
        {
            if (this.caches.Contains(type))
            {
                this.caches.Remove(type);
            }
        }

        internal bool ObjectExists(Type type, object identifier)
        {
            object obj = Get(type, identifier);
            return (obj != null);
        }
    }
}
