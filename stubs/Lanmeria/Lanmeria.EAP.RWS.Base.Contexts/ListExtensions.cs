// Stand-in for Lanmeria.EAP.RWS.Base.Contexts.ListExtensions, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Lanmeria.EAP.RWS.Base.Contexts
{
    public static class ListExtensions
    {
        public static dynamic FromColumnName(this List<dynamic> source, string p0)
        {
            throw new NotImplementedException();
        }
    }
}
