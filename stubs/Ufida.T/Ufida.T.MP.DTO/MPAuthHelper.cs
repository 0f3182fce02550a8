// Stand-in for Ufida.T.MP.DTO.MPAuthHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class MPAuthHelper
    {
        private static readonly System.Collections.Generic.HashSet<string> denied = new System.Collections.Generic.HashSet<string>();

        /// <summary>Withholds the field ("PurchaseOrderDetails.TaxPrice") of the voucher type's lines from the user.</summary>
        public static void Deny(string field)
        {
            lock (denied) denied.Add(field);
        }

        /// <summary>The price fields of the voucher type's lines that the user may see: those that no Deny withholds.</summary>
        public static string[] GetFieldAuth(string voucherType)
        {
            string table = voucherType == "PU02" ? "PurchaseOrderDetails." : voucherType == "PU01" ? "PurchaseRequisitionDetails." : voucherType == "OM05" ? "OutSourceOrderDetails." : "";
            lock (denied)
            {
                return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Where(new[] { table + "DiscountPrice", table + "TaxPrice" }, f => !denied.Contains(f)));
            }
        }

        /// <summary>The OQL condition of the rows that the user may see: no row rights are kept here, so every row.</summary>
        public static string DataAuth(string p0, string p1)
        {
            return "1=1";
        }

        public static string GetRowAuthByArchiveName(string p0)
        {
            throw new NotImplementedException();
        }

        /// <summary>The OQL condition of the vouchers of the type that the user may see: no row rights are kept here, so every voucher.</summary>
        public static string GetVoucherAuthString(object voucherTypeCode)
        {
            return "1=1";
        }
    }
}
