// Stand-in for Ufida.T.EAP.Cache.Interface.CacheService: the platform's cache service: values in memory until they expire.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Cache.Interface
{
    public class CacheService : ICacheService
    {
        private readonly Dictionary<string, KeyValuePair<object, DateTime>> entries = new Dictionary<string, KeyValuePair<object, DateTime>>();

        /// <summary>The value cached under the key until its expiry; default(T) when there is none.</summary>
        public T GetCache<T>(string key, DataType type, Ufida.T.EAP.VCache.CacheLevel level)
        {
            KeyValuePair<object, DateTime> entry;
            lock (entries)
            {
                if (!entries.TryGetValue(level + "/" + type + "/" + key, out entry) || entry.Value <= DateTime.Now)
                {
                    return default(T);
                }
            }
            return entry.Key is T ? (T)entry.Key : default(T);
        }

        public void SetCache(string key, object value, Ufida.T.EAP.VCache.CacheLevel level, DataType type, DateTime expires)
        {
            lock (entries)
            {
                entries[level + "/" + type + "/" + key] = new KeyValuePair<object, DateTime>(value, expires);
            }
        }

        /// <summary>The value set through SetBigCache under the key, level and type; null when there is none.</summary>
        public object GetBigCache(string p0, DataType userInfo, Ufida.T.EAP.VCache.CacheLevel session)
        {
            KeyValuePair<object, DateTime> entry;
            lock (entries)
            {
                return entries.TryGetValue(session + "/" + userInfo + "/" + p0, out entry) ? entry.Key : null;
            }
        }

        public void SetBigCache(string p0, Dictionary<string, Ufida.T.AA.DTO.PromotionSchemesDTO> dicPromotionSchemes, Ufida.T.EAP.VCache.CacheLevel session, DataType userInfo)
        {
            SetCache(p0, dicPromotionSchemes, session, userInfo, DateTime.MaxValue);
        }

        /// <summary>Values set through Set, by their key alone: the callers set a key under one data type and level and
        /// read it under another (a download's url is set as a DataTable in the session and read as a String).</summary>
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>The value set under the key; null when there is none.</summary>
        public dynamic Get(string key, DataType type, object level)
        {
            return Get(key, type);
        }

        public void Delete(string key, DataType type, object level)
        {
            lock (values)
            {
                values.Remove(key);
            }
        }

        public void Set(string key, object value, DataType type, object level)
        {
            lock (values)
            {
                values[key] = value;
            }
        }

        public object Get(string key, DataType type)
        {
            object value;
            lock (values)
            {
                return key != null && values.TryGetValue(key, out value) ? value : null;
            }
        }
    }
}
