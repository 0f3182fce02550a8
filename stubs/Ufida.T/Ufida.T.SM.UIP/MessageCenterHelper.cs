// Stand-in for Ufida.T.SM.UIP.MessageCenterHelper, which no part holds: the message center pages' helpers.
using System;

namespace Ufida.T.SM.UIP
{
    public class MessageCenterHelper
    {
        /// <summary>The current page's answer is not kept by the browser or a proxy.</summary>
        public static void SetNoCachePage()
        {
            System.Web.HttpResponse response = System.Web.HttpContext.Current.Response;
            response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);
            response.Cache.SetNoStore();
            response.Expires = -1;
        }
    }
}
