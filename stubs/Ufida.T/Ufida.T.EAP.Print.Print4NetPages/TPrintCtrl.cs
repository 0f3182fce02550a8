// Stand-in for Ufida.T.EAP.Print.Print4NetPages.TPrintCtrl, which no part holds: keeps print data between requests.
using System.Web;

namespace Ufida.T.EAP.Print.Print4NetPages
{
    public class TPrintCtrl
    {
        /// <summary>Keeps the value under the key; null forgets it.</summary>
        public static void SetByCache(string key, object value)
        {
            if (value == null)
            {
                HttpRuntime.Cache.Remove(key);
            }
            else
            {
                HttpRuntime.Cache.Insert(key, value);
            }
        }
    }
}
