// Stand-in for Ufida.T.EAP.Cache.Interface.ICacheService: the platform's cache.
using System;

namespace Ufida.T.EAP.Cache.Interface
{
    public interface ICacheService
    {
        T GetCache<T>(string key, DataType type, CacheLevel level);

        void SetCache(string key, object value, CacheLevel level, DataType type, DateTime expires);
    }
}
