// Stand-in for the outsourcing expense voucher service (IOutSourceExpenseVoucher), which no part holds: the outsourcing
// module's vouchers are not here and no job of this program makes one, so the price history holds no lines; it answers
// the table of the fields asked for, with the lines that it holds.
using System.Data;

namespace Ufida.T.EAP.Privilege.Interface
{
    public class OutSourceExpenseVoucherService : IOutSourceExpenseVoucher
    {
        /// <summary>The history price lines that match: a table with a column for each selected field (its last name part).</summary>
        public Ufida.T.EAP.Data.UFTable FindHistoryPrice(string filter, string selectField, bool isMergeByTaxPrice, bool isUseSubUnit)
        {
            var table = new DataTable();
            foreach (string field in (selectField ?? string.Empty).Split(','))
            {
                string name = field.Trim();
                name = name.Substring(name.LastIndexOf('.') + 1);
                if (name.Length > 0 && !table.Columns.Contains(name))
                {
                    table.Columns.Add(name);
                }
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }
    }
}
