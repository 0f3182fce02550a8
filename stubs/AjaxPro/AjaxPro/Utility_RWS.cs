// Stand-in for AjaxPro.Utility_RWS: registers a class's client proxy script with the page.
using System;
using System.Web;
using System.Web.UI;

namespace AjaxPro
{
    public static class Utility_RWS
    {
        public static void RegisterTypeForAjax(Type type)
        {
            // AjaxPro's RegisterTypeForAjax also registers its common scripts. This stub registers
            // only the type's proxy, the same as the non-default-script call.
            RegisterTypeForAjaxNonDefaultScript(type);
        }

        public static void RegisterTypeForAjaxNonDefaultScript(Type type)
        {
            Page page = HttpContext.Current != null ? HttpContext.Current.Handler as Page : null;
            string name = AjaxHandlerFactory.GetClientNamespace(type);
            if (page != null && name != null)
            {
                string src = VirtualPathUtility.ToAbsolute("~/ajaxpro/" + name + ".ashx");
                page.ClientScript.RegisterClientScriptInclude(type, name, src);
            }
        }
    }
}
