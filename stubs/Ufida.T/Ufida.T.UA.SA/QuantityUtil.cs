// Stand-in for Ufida.T.UA.SA.QuantityUtil, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.SA
{
    public class QuantityUtil
    {
        public static string GenerateUnExecuteFinishedSql(Type p0, object p1, object p2)
        {
            throw new NotImplementedException();
        }

        public static dynamic GenerateCommonUnExecuteFinishedSql(Type p0, string quantityF, string quantity2)
        {
            throw new NotImplementedException();
        }
    }
}
