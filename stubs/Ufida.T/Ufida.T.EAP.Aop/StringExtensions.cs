// Stand-in for Ufida.T.EAP.Aop.StringExtensions, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public static class StringExtensions
    {
        public static dynamic ToDateTime(this string source)
        {
            throw new NotImplementedException();
        }

        /// <summary>A page's URL in its .aspx form: the path gets ".aspx" where it has no extension; the query stays.</summary>
        public static object RWSURLToAxpUrl(this string source)
        {
            string url = source ?? string.Empty;
            int query = url.IndexOf('?');
            string path = query < 0 ? url : url.Substring(0, query);
            return path.Length == 0 || System.IO.Path.HasExtension(path) ? url : path + ".aspx" + url.Substring(path.Length);
        }
    }
}
