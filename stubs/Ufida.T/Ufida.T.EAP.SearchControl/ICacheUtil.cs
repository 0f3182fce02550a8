// Stand-in for Ufida.T.EAP.SearchControl.ICacheUtil: where the search controls keep plans and choices between windows.
namespace Ufida.T.EAP.SearchControl
{
    public interface ICacheUtil
    {
        /// <summary>The key under which the plan of the ID is kept.</summary>
        string GetCacheKey(string planId);

        object GetFromCache(string key);

        void SetToCache(string key, object value);
    }
}
