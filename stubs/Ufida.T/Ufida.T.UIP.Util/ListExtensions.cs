// Stand-in for Ufida.T.UIP.Util.ListExtensions, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.UIP.Util
{
    public static class ListExtensions
    {
        public static void Add(this List<dynamic> source, string p0, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
