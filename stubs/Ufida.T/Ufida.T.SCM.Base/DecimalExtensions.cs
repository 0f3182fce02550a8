// Stand-in for Ufida.T.SCM.Base.DecimalExtensions, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public static class DecimalExtensions
    {
        public static decimal ToDecimal(this decimal? source, object zero)
        {
            return source ?? Convert.ToDecimal(zero);
        }

        /// <summary>The value, 0 where there is none.</summary>
        public static decimal ToDecimal(this decimal? source)
        {
            return source ?? 0m;
        }

        public static decimal ToDecimal(this decimal source)
        {
            return source;
        }
    }
}
