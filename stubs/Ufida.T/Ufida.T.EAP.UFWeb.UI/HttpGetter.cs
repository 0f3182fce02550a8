// Stand-in for Ufida.T.EAP.UFWeb.UI.HttpGetter: reads the current request's parameters.
using System;

namespace Ufida.T.EAP.UFWeb.UI
{
    public class HttpGetter
    {
        /// <summary>The request's parameter of the name (query string, form, cookies, server variables); "" where it has none.</summary>
        public static string GetString(string p0)
        {
            System.Web.HttpContext http = System.Web.HttpContext.Current;
            return (http == null ? null : http.Request[p0]) ?? string.Empty;
        }

        public static dynamic HttpMethod { get; set; }

        /// <summary>The request's parameter of the name as a number; 0 where it has none or it is not one.</summary>
        public static int GetInt(string p0)
        {
            int value;
            return int.TryParse(GetString(p0), out value) ? value : 0;
        }

        public static string GetString(string p0, object form)
        {
            throw new NotImplementedException();
        }
    }
}
