// Stand-in for Ufida.T.SCM.Base.LM.SCMLMDelivery, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base.LM
{
    public class SCMLMDelivery
    {
        public static string GetSelectVoucherAuthSql(string p0)
        {
            throw new NotImplementedException();
        }

        public static bool IsVoucherInfoDiffFromDeliveryInfo(object saleDeliveryDTO)
        {
            throw new NotImplementedException();
        }
    }
}
