// Stand-in for Ufida.T.SCM.Base.DecimalExtensions, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public static class DecimalExtensions
    {
        public static decimal ToDecimal(this decimal? source, object zero)
        {
            throw new NotImplementedException();
        }

        public static decimal ToDecimal(this decimal? source)
        {
            throw new NotImplementedException();
        }
    }
}
