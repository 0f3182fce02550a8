// Stand-in for Ufida.T.BAP.Web.ExceptionHandler.Utility, which no part holds: written from its callers. Registers a page's
// [AjaxMethod]s as AjaxPro's Utility_RWS does.
using System;

namespace Ufida.T.BAP.Web.ExceptionHandler
{
    public class Utility
    {
        public static void RegisterTypeForAjax(Type p0)
        {
            AjaxPro.Utility_RWS.RegisterTypeForAjax(p0);
        }

        public static void RegisterTypeForAjaxNonDefaultScript(Type p0)
        {
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(p0);
        }
    }
}
