// Stand-in for the platform's implementation of IDTODataService: the statistics of the process's caches (CacheManager).
using System.Collections.Generic;

namespace Ufida.T.EAP.Interface
{
    public class DTODataService : IDTODataService
    {
        /// <summary>A line for each cache: its name and the number of items it holds; then the number of caches.</summary>
        public IList<string> GetCacheStatistic()
        {
            var lines = new List<string>();
            List<KeyValuePair<string, int>> caches = Ufida.T.EAP.VCache.CacheManager.Statistic();
            foreach (KeyValuePair<string, int> cache in caches)
            {
                lines.Add(cache.Key + "\t" + cache.Value);
            }
            lines.Add("caches: " + caches.Count);
            return lines;
        }
    }
}
