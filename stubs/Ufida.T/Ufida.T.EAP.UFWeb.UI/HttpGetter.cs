// Stand-in for Ufida.T.EAP.UFWeb.UI.HttpGetter, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.UFWeb.UI
{
    public class HttpGetter
    {
        public static string GetString(string p0)
        {
            throw new NotImplementedException();
        }

        public static dynamic HttpMethod { get; set; }

        public static int GetInt(string p0)
        {
            throw new NotImplementedException();
        }

        public static string GetString(string p0, object form)
        {
            throw new NotImplementedException();
        }
    }
}
