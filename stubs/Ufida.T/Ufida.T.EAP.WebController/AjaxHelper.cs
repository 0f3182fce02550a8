// Stand-in for Ufida.T.EAP.WebController.AjaxHelper: registers a page's class for AjaxPro (the pages import both AjaxPro and this namespace, and name it here in full).
using System;

namespace Ufida.T.EAP.WebController
{
    public class AjaxHelper
    {
        /// <summary>Registers the page's class for AjaxPro, as Utility_RWS does.</summary>
        public static void Register(System.Web.UI.Page p0)
        {
            AjaxPro.Utility_RWS.RegisterTypeForAjax(p0.GetType());
        }

        /// <summary>Registers the class of the page that handles the request.</summary>
        public static void Register()
        {
            var page = System.Web.HttpContext.Current == null ? null : System.Web.HttpContext.Current.Handler as System.Web.UI.Page;
            if (page != null)
            {
                Register(page);
            }
        }
    }
}
