// Stand-in for Ufida.T.EAP.VCache.SessionCacheHelper, which no part holds: written from its callers. UserCache is the
// browser session's cache (outside a web request, the process's), kept with the session's values.
namespace Ufida.T.EAP.VCache
{
    public class SessionCacheHelper
    {
        private const string Key = "Ufida.T.EAP.VCache.SessionCacheHelper.UserCache";
        private static readonly SessionCacheBase processCache = new SessionCacheBase();

        public static object UserCache
        {
            get
            {
                System.Web.HttpContext http = System.Web.HttpContext.Current;
                if (http == null || http.Session == null)
                {
                    return processCache;
                }
                SessionCacheBase cache = http.Session[Key] as SessionCacheBase;
                if (cache == null)
                {
                    cache = new SessionCacheBase();
                    http.Session[Key] = cache;
                }
                return cache;
            }
        }
    }
}
