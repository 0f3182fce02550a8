// Stand-in for Ufida.T.UA.SA.UpdateBackUtils, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.SA
{
    public class UpdateBackUtils
    {
        public static System.Collections.IList SetSourceRelation(Ufida.T.SA.DTO.SaleInvoiceDetailDTO currentVoucherDetail, Ufida.T.SA.DTO.SaleDeliveryDetailDTO sourceVoucherDetail, Type p2)
        {
            throw new NotImplementedException();
        }

        public static bool ExecuteExceedValidate(Ufida.T.SA.DTO.SaleDeliveryDetailDTO sourceVoucherDetail, int[] flag, string[] executeExceedValidatePropertiess)
        {
            throw new NotImplementedException();
        }

        public static decimal RoundQuantityPrecision(decimal? p0)
        {
            throw new NotImplementedException();
        }
    }
}
