// Stand-in for Ufida.T.EAP.VCache.CacheManager: the process's named caches, kept in memory.
using System.Collections;
using System.Collections.Generic;

namespace Ufida.T.EAP.VCache
{
    public static class CacheManager
    {
        private static readonly Dictionary<string, ICache> caches = new Dictionary<string, ICache>();

        public static bool HasCache(string name)
        {
            lock (caches)
            {
                return caches.ContainsKey(name);
            }
        }

        /// <summary>The cache of the name; a new empty one, kept from now on, where there is none.</summary>
        public static ICache getMemoryCache(string name, CacheType type = CacheType.Memory)
        {
            ICache cache;
            lock (caches)
            {
                if (!caches.TryGetValue(name, out cache))
                {
                    // Kept from now on: the pages add to the cache that they are given, without setting it back.
                    caches[name] = cache = new Cache();
                }
                return cache;
            }
        }

        public static void SetMemoryCache(string name, ICache cache)
        {
            lock (caches)
            {
                caches[name] = cache;
            }
        }

        public static void RemoveCache(string name)
        {
            lock (caches)
            {
                caches.Remove(name);
            }
        }

        private class Cache : ICache
        {
            private readonly Hashtable values = Hashtable.Synchronized(new Hashtable());

            public object this[object key]
            {
                get { return values[key]; }
                set { values[key] = value; }
            }

            public ICollection Keys
            {
                get { return values.Keys; }
            }

            public bool Contains(object key)
            {
                return values.ContainsKey(key);
            }

            /// <summary>Keeps the value under the key, in place of one kept before (the pages add again to save anew).</summary>
            public void Add(object key, object value)
            {
                values[key] = value;
            }

            public void Remove(object key)
            {
                values.Remove(key);
            }

            public void Clear()
            {
                values.Clear();
            }
        }

        /// <summary>Drops every cache.</summary>
        public static void ClearAll()
        {
            lock (caches)
            {
                caches.Clear();
            }
        }

        /// <summary>Drops the caches whose names begin with the prefix (a prefix's region).</summary>
        public static void RemoveRegionCache(string cacheKey)
        {
            lock (caches)
            {
                foreach (string name in new List<string>(caches.Keys))
                {
                    if (name.StartsWith(cacheKey ?? string.Empty, System.StringComparison.Ordinal))
                    {
                        caches.Remove(name);
                    }
                }
            }
        }

        /// <summary>Each cache's name and the number of items it holds, in the order of the names.</summary>
        public static List<KeyValuePair<string, int>> Statistic()
        {
            lock (caches)
            {
                var counts = new List<KeyValuePair<string, int>>();
                foreach (KeyValuePair<string, ICache> cache in caches)
                {
                    counts.Add(new KeyValuePair<string, int>(cache.Key, cache.Value.Keys.Count));
                }
                counts.Sort((a, b) => string.CompareOrdinal(a.Key, b.Key));
                return counts;
            }
        }
    }
}
