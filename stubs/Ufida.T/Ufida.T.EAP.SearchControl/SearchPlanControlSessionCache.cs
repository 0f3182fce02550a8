// Stand-in for Ufida.T.EAP.SearchControl.SearchPlanControlSessionCache: the search controls' values, kept in the user's session.
using Ufida.T.EAP.DataStruct.Context;

namespace Ufida.T.EAP.SearchControl
{
    public class SearchPlanControlSessionCache : ICacheUtil
    {
        public string GetCacheKey(string planId)
        {
            return "SearchPlanControl_" + planId;
        }

        public object GetFromCache(string key)
        {
            return TPContext.Current.Session[key];
        }

        public void SetToCache(string key, object value)
        {
            TPContext.Current.Session[key] = value;
        }
    }
}
