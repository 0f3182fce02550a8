// Stand-in for Ufida.T.SA.DTO.SqlWhereBuilder, which no part holds: the SQL of the sales vouchers' price histories
// (written from its callers).
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SqlWhereBuilder
    {
        /// <summary>
        /// The SQL of a voucher's price history (p2: SaleDelivery, SaleInvoice) over its tables (SA_{p2}, SA_{p2}_b): one
        /// row per price of its lines that meet the OQL where (the voucher's fields as {p2}.X, its line's as {p2}DetailDTO.X;
        /// an enumeration item written as its SCMEnum Id, Enum.Code, stands for the Id that the tables hold), the price
        /// without tax (p4) or with it (p5, where isMergeByTaxPrice), with the number of lines at it (Tracenumber), the
        /// latest first, at most p6.
        /// </summary>
        public string GetPriceQuerySql(string orgwhereOql, bool isMergeByTaxPrice, string p2, bool p3, string p4, string p5, int p6)
        {
            string where = System.Text.RegularExpressions.Regex.Replace(orgwhereOql ?? "1=1", @"\b([A-Za-z]+)\.(\d+)\b", m =>
                Ufida.T.EAP.Domains.VoucherStore.EnumId(new Ufida.T.EAP.Domains.EnumItem { EnumId = m.Groups[1].Value, Code = m.Groups[2].Value }));
            where = System.Text.RegularExpressions.Regex.Replace(where.Replace("[", string.Empty).Replace("]", string.Empty), @"\b" + p2 + @"DetailDTO\.", "d.");
            where = System.Text.RegularExpressions.Regex.Replace(where, @"\b" + p2 + @"\.", "h.");
            // A field compared with quoted text compares as text (an id column with a key that is no number matches none).
            where = System.Text.RegularExpressions.Regex.Replace(where, @"\b([hd]\.\w+)\s*=\s*'", "$1::text = '");
            string price = isMergeByTaxPrice ? p5 : p4;
            return "select max(d." + p4 + ") as " + p4 + ", max(d." + p5 + ") as " + p5 + ", count(*)::int as Tracenumber from SA_" + p2 + "_b d join SA_" + p2
                + " h on h.id = d.id" + p2 + "DTO where " + where + " group by d." + price + " order by max(h.voucherdate) desc, max(d.id) desc limit " + p6;
        }

        public string BuildSql(IList<SeachItemDTO> queryParam)
        {
            throw new NotImplementedException();
        }
    }
}
