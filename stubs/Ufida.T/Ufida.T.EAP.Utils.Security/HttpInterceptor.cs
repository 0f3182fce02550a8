// Stand-in for Ufida.T.EAP.Utils.Security.HttpInterceptor: the encoding of text written into a page.
using System.Web;

namespace Ufida.T.EAP.Utils.Security
{
    public static class HttpInterceptor
    {
        public static string HtmlEncode(string text)
        {
            return HttpUtility.HtmlEncode(text);
        }
    }
}
