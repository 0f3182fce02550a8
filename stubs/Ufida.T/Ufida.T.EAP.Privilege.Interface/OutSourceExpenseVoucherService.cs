// Stand-in for the outsourcing expense voucher service (IOutSourceExpenseVoucher), which no part holds: the outsourcing
// expense vouchers are the rows of OM_OutSourceExpenseVoucher and their lines those of OM_OutSourceExpenseVoucher_b, which
// the outsourcing module (not here) would write.
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;

namespace Ufida.T.EAP.Privilege.Interface
{
    public class OutSourceExpenseVoucherService : IOutSourceExpenseVoucher
    {
        /// <summary>The price history of the lines with a quantity that meet the filter (on the voucher, OutSourceExpenseVoucher,
        /// and its line, OutSourceExpenseVoucherDetailDTO): one row per price (OrigTaxPrice when merged by the price with tax,
        /// else OrigDiscountPrice), the newest line's fields at it, newest first, with the number of lines at it
        /// (Tracenumber). Each selected field is a column of its last name part. The lines keep one unit (idunit), so the
        /// sub-unit flag changes nothing.</summary>
        public Ufida.T.EAP.Data.UFTable FindHistoryPrice(string filter, string selectField, bool isMergeByTaxPrice, bool isUseSubUnit)
        {
            var select = new List<string>();
            foreach (string field in (selectField ?? string.Empty).Split(','))
            {
                Match m = Regex.Match(field.Trim(), @"^(OutSourceExpenseVoucher|OutSourceExpenseVoucherDetailDTO)\.(\w+)$", RegexOptions.IgnoreCase);
                if (field.Trim().Length > 0 && !m.Success)
                {
                    throw new NotSupportedException("Not a field of the outsourcing expense voucher or its line: " + field);
                }
                if (m.Success)
                {
                    select.Add(m.Value + " as \"" + m.Groups[2].Value + "\"");
                }
            }
            select.Add("OutSourceExpenseVoucherDetailDTO.OrigDiscountPrice as price_OrigDiscountPrice");
            select.Add("OutSourceExpenseVoucherDetailDTO.OrigTaxPrice as price_OrigTaxPrice");
            DataTable lines = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findDataTable("select " + string.Join(", ", select)
                + " from OM_OutSourceExpenseVoucher_b OutSourceExpenseVoucherDetailDTO join OM_OutSourceExpenseVoucher OutSourceExpenseVoucher"
                + " on OutSourceExpenseVoucher.id = OutSourceExpenseVoucherDetailDTO.IdOutSourceExpenseVoucherDTO"
                + " where (" + (string.IsNullOrWhiteSpace(filter) ? "1=1" : filter) + ") and OutSourceExpenseVoucherDetailDTO.quantity > 0"
                + " order by OutSourceExpenseVoucher.voucherdate desc, OutSourceExpenseVoucherDetailDTO.id desc");
            DataTable table = lines.Clone();
            table.Columns.Remove("price_OrigDiscountPrice");
            table.Columns.Remove("price_OrigTaxPrice");
            foreach (string price in new[] { "OrigDiscountPrice", "OrigTaxPrice" })
            {
                if (!table.Columns.Contains(price))
                {
                    table.Columns.Add(price, typeof(decimal));
                }
            }
            table.Columns.Add("Tracenumber", typeof(int));
            var rows = new Dictionary<string, DataRow>();
            foreach (DataRow line in lines.Rows)
            {
                string price = Convert.ToString(line[isMergeByTaxPrice ? "price_OrigTaxPrice" : "price_OrigDiscountPrice"]);
                DataRow row;
                if (!rows.TryGetValue(price, out row))
                {
                    row = table.NewRow();
                    foreach (DataColumn column in table.Columns)
                    {
                        if (lines.Columns.Contains(column.ColumnName))
                        {
                            row[column] = line[column.ColumnName];
                        }
                    }
                    row["OrigDiscountPrice"] = line["price_OrigDiscountPrice"];
                    row["OrigTaxPrice"] = line["price_OrigTaxPrice"];
                    row["Tracenumber"] = 0;
                    table.Rows.Add(row);
                    rows[price] = row;
                }
                row["Tracenumber"] = (int)row["Tracenumber"] + 1;
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }
    }
}
