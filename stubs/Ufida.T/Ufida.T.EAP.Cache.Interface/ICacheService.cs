// Stand-in for Ufida.T.EAP.Cache.Interface.ICacheService: the platform's cache.
using System;

namespace Ufida.T.EAP.Cache.Interface
{
    public interface ICacheService
    {
        T GetCache<T>(string key, DataType type, Ufida.T.EAP.VCache.CacheLevel level);

        void SetCache(string key, object value, Ufida.T.EAP.VCache.CacheLevel level, DataType type, DateTime expires);

        object GetBigCache(string p0, DataType userInfo, Ufida.T.EAP.VCache.CacheLevel session);

        void SetBigCache(string p0, System.Collections.Generic.Dictionary<string, Ufida.T.AA.DTO.PromotionSchemesDTO> dicPromotionSchemes, Ufida.T.EAP.VCache.CacheLevel session, DataType userInfo);

        dynamic Get(string cacheKeyIdPersons, DataType userDefine, object session_Level);

        void Delete(string cacheKeyIdPersons, DataType userDefine, object session_Level);

        void Set(string keywords, object p1, DataType @object, object l2CacheAndL1Cache);

        object Get(string reserveDechAccountsKey, DataType dataTable);
    }
}
