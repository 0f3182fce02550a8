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

        /// <summary>Where a parameter is read from: the query string (Get) or the posted form (Post, Form).</summary>
        public enum HttpMethod
        {
            Get,
            Post,
            Form
        }

        /// <summary>The request's parameter of the name as a number; 0 where it has none or it is not one.</summary>
        public static int GetInt(string p0)
        {
            return GetInt(p0, 0);
        }

        /// <summary>The request's parameter of the name as a number; the default where it has none or it is not one.</summary>
        public static int GetInt(string p0, int defaultValue)
        {
            int value;
            return int.TryParse(GetString(p0), out value) ? value : defaultValue;
        }

        /// <summary>The request's parameter of the name, from the query string or the posted form; "" where it has none.</summary>
        public static string GetString(string p0, HttpMethod form)
        {
            System.Web.HttpContext http = System.Web.HttpContext.Current;
            if (http == null)
            {
                return string.Empty;
            }
            return (form == HttpMethod.Get ? http.Request.QueryString[p0] : http.Request.Form[p0]) ?? string.Empty;
        }
    }
}
