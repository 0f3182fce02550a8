// Stand-in for Ufida.T.EAP.Aop.Util.ObjectExtensions, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop.Util
{
    public static class ObjectExtensions
    {
        public static bool IsNullOrEmpty(this object source)
        {
            throw new NotImplementedException();
        }

        public static decimal? FormatQuantity(this decimal? source)
        {
            throw new NotImplementedException();
        }

        public static decimal? FormatUnitExchangeRate(this decimal? source)
        {
            throw new NotImplementedException();
        }
    }
}
