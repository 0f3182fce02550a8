// Stand-in for Ufida.T.SA.DTO.MBCommon, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class MBCommon
    {
        /// <summary>Whether the mobile voucher's table column (its name) is selected to show, in the mobile designer's
        /// settings of the voucher's table (none until they are saved).</summary>
        public static bool MBVoucherTableColumnIsShow(string p0, string p1, string p2)
        {
            System.Data.DataTable columns = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IMBVoucherDesignService>().GetMBVouTableCols(p0, p1, false);
            foreach (System.Data.DataRow column in columns.Rows)
            {
                if (string.Equals(Convert.ToString(column["Name"]), p2, StringComparison.OrdinalIgnoreCase)) return Convert.ToString(column["IsSelected"]) == "1";
            }
            return false;
        }
    }
}
