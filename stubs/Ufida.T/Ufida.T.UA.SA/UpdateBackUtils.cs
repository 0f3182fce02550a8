// Stand-in for Ufida.T.UA.SA.UpdateBackUtils, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.SA
{
    public class UpdateBackUtils
    {
        /// <summary>The relation of the line to its source line: one new relation of the type p2.</summary>
        public static System.Collections.IList SetSourceRelation(Ufida.T.SA.DTO.SaleInvoiceDetailDTO currentVoucherDetail, Ufida.T.SA.DTO.SaleDeliveryDetailDTO sourceVoucherDetail, Type p2)
        {
            return new System.Collections.ArrayList { Activator.CreateInstance(p2) };
        }

        /// <summary>Whether the source line's executed quantity (each property times its flag, summed) stays within its quantity.</summary>
        public static bool ExecuteExceedValidate(Ufida.T.SA.DTO.SaleDeliveryDetailDTO sourceVoucherDetail, int[] flag, string[] executeExceedValidatePropertiess)
        {
            decimal executed = 0m;
            for (int i = 0; i < executeExceedValidatePropertiess.Length; i++)
            {
                executed += flag[i] * Convert.ToDecimal(Ufida.T.EAP.Domains.NewDTOPersister.GetValue(sourceVoucherDetail, executeExceedValidatePropertiess[i]) ?? 0m);
            }
            decimal quantity = sourceVoucherDetail.Quantity.GetValueOrDefault();
            return quantity >= 0 ? executed <= quantity : executed >= quantity;
        }

        public static decimal RoundQuantityPrecision(decimal? p0)
        {
            throw new NotImplementedException();
        }
    }
}
