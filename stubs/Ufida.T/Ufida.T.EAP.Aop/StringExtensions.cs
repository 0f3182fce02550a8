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

        public static object RWSURLToAxpUrl(this string source)
        {
            throw new NotImplementedException();
        }
    }
}
