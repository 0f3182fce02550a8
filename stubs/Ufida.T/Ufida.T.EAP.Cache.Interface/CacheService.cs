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

        public object GetBigCache(string p0, DataType userInfo, Ufida.T.EAP.VCache.CacheLevel session)
        {
            throw new NotImplementedException();
        }

        public void SetBigCache(string p0, Dictionary<string, Ufida.T.AA.DTO.PromotionSchemesDTO> dicPromotionSchemes, Ufida.T.EAP.VCache.CacheLevel session, DataType userInfo)
        {
            throw new NotImplementedException();
        }

        public dynamic Get(string cacheKeyIdPersons, DataType userDefine, object session_Level)
        {
            throw new NotImplementedException();
        }

        public void Delete(string cacheKeyIdPersons, DataType userDefine, object session_Level)
        {
            throw new NotImplementedException();
        }

        public void Set(string keywords, object p1, DataType @object, object l2CacheAndL1Cache)
        {
            throw new NotImplementedException();
        }

        public object Get(string reserveDechAccountsKey, DataType dataTable)
        {
            throw new NotImplementedException();
        }
    }
}
