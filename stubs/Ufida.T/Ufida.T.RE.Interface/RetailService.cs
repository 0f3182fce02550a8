// Stand-in for the retail module's service (IRetail), which no part holds: the retail vouchers are the rows of RE_Retail
// (their lines RE_Retail_b) and the retail settlements those of RE_RetailSettle, which the shops' retail (not here) uploads.
using System;
using System.Collections.Generic;

namespace Ufida.T.RE.Interface
{
    public class RetailService : IRetail
    {
        /// <summary>Whether any retail voucher or settlement is kept.</summary>
        public bool HasVoucherData()
        {
            return Convert.ToBoolean(Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findValue(
                "select exists (select 1 from RE_Retail) or exists (select 1 from RE_RetailSettle)"));
        }

        /// <summary>Deletes the retail vouchers (with their lines) and the retail settlements dated up to the closing date (its
        /// whole day); the message says how many of each.</summary>
        public string ClearRetailData(DateTime closingDate)
        {
            var table = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(
                "with v as (select id from RE_Retail where voucherdate < @end),"
                + " l as (delete from RE_Retail_b where idRetailDTO in (select id from v) returning 1),"
                + " r as (delete from RE_Retail where id in (select id from v) returning 1),"
                + " s as (delete from RE_RetailSettle where voucherDate < @end returning 1)"
                + " select (select count(*) from r) as vouchers, (select count(*) from s) as settlements, (select count(*) from l) as lines",
                new Dictionary<string, object> { { "@end", closingDate.Date.AddDays(1) } }).DataTable;
            return string.Format("Cleared {0} retail vouchers and {1} retail settlements dated up to {2:yyyy-MM-dd}.",
                table.Rows[0]["vouchers"], table.Rows[0]["settlements"], closingDate);
        }
    }
}
