// Stand-in for Ufida.T.EAP.Aop.ResourceHelper_RWS: what registers a page's script resources.
using System.Web.UI;

namespace Ufida.T.EAP.Aop
{
    public static class ResourceHelper_RWS
    {
        /// <summary>Declares the named resource classes as script objects of the page.</summary>
        public static void RegisterJSResource(Page page, string[] classKeys)
        {
            foreach (string classKey in classKeys)
            {
                page.ClientScript.RegisterClientScriptBlock(typeof(ResourceHelper_RWS), "Resources." + classKey,
                    "window.Resources = window.Resources || {}; Resources." + classKey + " = Resources." + classKey + " || {};", true);
            }
        }

        /// <summary>Declares the named resource class as a script object of the page.</summary>
        public static void RegisterJSResource(Ufida.T.EAP.UIP.Base.BasePage p0, string p1)
        {
            RegisterJSResource(p0, new[] { p1 });
        }
    }
}
