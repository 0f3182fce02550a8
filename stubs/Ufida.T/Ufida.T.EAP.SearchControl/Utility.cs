// Stand-in for Ufida.T.EAP.SearchControl.Utility: the URL of one of the web controls' scripts.
using System.Web;

namespace Ufida.T.EAP.SearchControl
{
    public static class Utility
    {
        public static string getHtcJSurl(string fileName)
        {
            string path = "~/UFControls/Ufida/js/" + fileName;
            return HttpRuntime.AppDomainAppVirtualPath != null ? VirtualPathUtility.ToAbsolute(path) : path.Substring(1);
        }
    }
}
