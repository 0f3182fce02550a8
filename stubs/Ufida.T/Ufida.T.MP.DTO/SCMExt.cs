// Stand-in for Ufida.T.MP.DTO.SCMExt, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class SCMExt
    {
        public static dynamic ToInt(object p0, int p1)
        {
            throw new NotImplementedException();
        }

        public static dynamic ToStr(object p0, string empty)
        {
            throw new NotImplementedException();
        }

        public static DateTime ToDate(object startTime, DateTime minValue)
        {
            throw new NotImplementedException();
        }

        public static decimal? ToDecimal(decimal substituteQuantity, int p1)
        {
            throw new NotImplementedException();
        }
    }
}
