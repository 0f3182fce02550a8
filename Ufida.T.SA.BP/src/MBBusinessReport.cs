/*
 * Computes mobile business-report figures with SQL run through DBSession. These cover stock on
 * hand, sales and retail income over a date range, and the top item by amount or quantity. They
 * also cover the item and cost figures from the gross-profit query that BusinessGrossProfitMax
 * builds. The constructor reads the sales-accounting option once, and PreResolveBussinessSql uses
 * it to switch sales table and DTO names between delivery and invoice forms. Date arguments are
 * inserted into the SQL text as given, so callers pass them as SQL literals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Dal;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.CS.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.AA.FI.DTO;
using Ufida.T.SCM.Base;
using System.Data;
using Ufida.T.SM.Interface;

namespace Ufida.T.SA.BP
{
    public class MBBusinessReport
    {
        protected bool IsAccountBySaleDelivery;

        public MBBusinessReport()
        {
            // Read once per instance; a change to the option later is not seen by an existing
            // instance.
            IsAccountBySaleDelivery = SCMOption.IsAccountBySaleDelivery();
        }

        /// <summary>
        /// "0.00", null and empty pass through unchanged, and other text must parse as decimal or
        /// Parse throws. A positive fractional part selects N2, e.g. "1234.50" becomes "1,234.50"
        /// with current-culture separators. Whole numbers use N0, e.g. "1234.00" becomes "1,234". A
        /// negative value with a fraction has a negative remainder, so it takes the N0 branch and
        /// is rounded to a whole number.
        /// </summary>
        public static string FormatDecimal(string number)
        {
            if (number == "0.00")
            {
                return number;
            }
            if (string.IsNullOrEmpty(number))
            {
                return number;
            }
            string str = string.Empty;
            decimal result = decimal.Parse(number);
            if (result % decimal.One > 0)
            {
                str = string.Format("{0:N2}", result);
            }
            else
            {
                str = result.ToString("N0");
            }
            return str;
        }

        /// <summary>
        /// Sums basequantity over every ST_CurrentStock row for the item and appends the name of
        /// the first unit found for that item. For example, 12.5 in units named U gives "12.50U",
        /// and 12 gives "12U".
        /// </summary>
        public string BusinessStock(string idInventory)
        {  
            DBSession dbsession = DBSessionFactory.getDBSession();
            decimal result;
            result = default(decimal);
            // Single quotes are doubled inside the literal, and a null id becomes an empty string
            // literal.
            string idLiteral = "'" + (idInventory ?? string.Empty).Replace("'", "''") + "'";
            string sql = "select sum(basequantity) as basequantity from ST_CurrentStock where idinventory=" + idLiteral;

            object ob = dbsession.findValue(sql);

            // SUM over no matching rows returns NULL, so result stays 0 and the "0.00" branch
            // below is taken.
            if (ob != null && ob != DBNull.Value)
            {
                result = decimal.Parse(ob.ToString());
            }

            string unit = string.Empty;
            IUnitService srv = ServiceFactory.getService<IUnitService>();
            IList units = srv.FindList(" id in (select idunit from AA_Inventory where id=" + idLiteral + ")");
            if (units != null && units.Count > 0)
            {
                unit = ((UnitDTO)units[0]).Name;
            }

            if (result == 0)
            {
                return "0.00" + unit;
            }
            else
            {
                return FormatDecimal(result.ToString("0.00")) + unit ;
            }
        }

        private string GetWhereSql(string beginDate, string endDate, string sqlField)
        {
            // Always keeps audited rows only and builds a half-open range. For example, beginDate
            // 'D1' and endDate 'D2' on voucherDate add ">= 'D1'" and "< 'D2'", and an empty bound
            // is omitted.
            string sql = " 1=1 and auditorid IS NOT NULL ";
            if (!string.IsNullOrEmpty(beginDate))
            {
                sql = sql + "  and " + sqlField + " >= " + beginDate;
            }

            if (!string.IsNullOrEmpty(endDate))
            {
                sql = sql + "  and " + sqlField + " < " + endDate;
            } 

            return sql;
        }

        /// <summary>
        /// When the option is off, PreResolveBussinessSql switches this query to SA_SaleInvoice, so
        /// the total comes from invoices rather than deliveries.
        /// </summary>
        public decimal BusinessSaleIncome(string beginDate, string endDate)
        {

            DBSession dbsession = DBSessionFactory.getDBSession();
            string sql = "select sum(origTaxAmount) from SA_SaleDelivery where " + GetWhereSql(beginDate, endDate, "voucherDate");
            PreResolveBussinessSql(ref sql);
            object ob = dbsession.findValue(sql);

            // SUM over no rows yields DBNull, which returns 0.
            if (ob != DBNull.Value)
            {
                return decimal.Parse(ob.ToString());
            }
            return 0;
        }

        /// <summary>
        /// 零售收入
        /// </summary>
        public decimal BusinessRetailIncome(string beginDate, string endDate)
        {

            // PreResolveBussinessSql is not applied here, so retail income always reads
            // RE_RetailSettle whatever the sales-accounting option.
            DBSession dbsession = DBSessionFactory.getDBSession();
            string sql = "select sum(totaltaxamount) from RE_RetailSettle where " + GetWhereSql(beginDate, endDate, "voucherDate");
            object ob = dbsession.findValue(sql);

            if (ob != DBNull.Value)
            {
                return decimal.Parse(ob.ToString());
            }
            return 0;
        }

        /// <summary>
        /// 业绩排行榜
        /// </summary>
        public IList<object> BusinessSaleAmountN1(string beginDate, string endDate)
        {

            // Combines sales lines and retail lines, sums taxAmount per item and keeps the single
            // largest. The result list holds the item id followed by its name, or is empty when no
            // rows match.
            string sql = @"select top 1 a.idinventory,sum(a.taxAmount) as Amount  from(
            select SA_SaleDelivery_b.taxAmount, idinventory from SA_SaleDelivery_b
             left JOIN SA_SaleDelivery ON SA_SaleDelivery_b.idSaleDeliveryDTO = SA_SaleDelivery.id
             where {0}
            UNION ALL
            select detail.taxamount,idinventory from RE_Retail_b as detail
            left join RE_Retail as head ON head.id= detail.idRetailDTO
             where {1}
            ) a group by a.idinventory order by Amount desc";

            sql = string.Format(sql, GetWhereSql(beginDate, endDate, "SA_SaleDelivery.voucherdate"), GetWhereSql(beginDate, endDate, "head.voucherdate"));
            sql = SCMSQL.BCNewRetailTableNameReplace(sql);
            DBSession dbsession = DBSessionFactory.getDBSession();
            // Runs after the retail table-name rewrite and changes only the sales table names
            // inside the union.
            PreResolveBussinessSql(ref sql);
            DataTable dt = dbsession.findDataTable(sql);
            IList<object> result = new List<object>();
            if (dt != null && dt.Rows.Count > 0)
            {
                string inv = dt.Rows[0]["idinventory"].ToString();
                InventoryDTO invDto = FindInventoryByID(inv);
                result.Add(inv);
                result.Add(invDto.Name);
            }
            return result;
        }

        /// <summary>
        /// 毛利率最高商品
        /// </summary>
        /// <returns></returns>
        public string InventoryGrossprofitN1()
        {
            // Returns InventoryName from the first row of the gross-profit query with no extra
            // filter, or an empty string when it yields nothing.
            BusinessGrossProfitMax MaxGrossProfit = new BusinessGrossProfitMax();
            string sql = MaxGrossProfit.GetGrossProfitSql();

            DataTable dt = DBSessionFactory.getDBSession().findDataTable(sql);
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0]["InventoryName"].ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// 毛利率最高商品
        /// </summary>
        /// <returns></returns>
        public string InventoryGrossprofitN1(string beginDate, string endDate)
        {
            BusinessGrossProfitMax MaxGrossProfit = new BusinessGrossProfitMax();
            // The range uses SaleDeliveryDTO.voucherDate, and this query is not passed through
            // PreResolveBussinessSql.
            MaxGrossProfit.SetWhereSql(" SaleDeliveryDTO.voucherDate >=" + beginDate + " and SaleDeliveryDTO.voucherDate < " + endDate);
            string sql = MaxGrossProfit.GetGrossProfitSql();

            DataTable dt = DBSessionFactory.getDBSession().findDataTable(sql);
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0]["InventoryName"].ToString();
            }
            return string.Empty;
        }



        /// <summary>
        /// 销售成本
        /// </summary>
        /// <returns></returns>
        public decimal InventoryCostPirce(string idinventory, ref decimal taxAmount)
        {
            // Filters the gross-profit query to one item. taxAmount is overwritten only when
            // TaxAmount is non-null, so otherwise the caller's value is kept. The return is
            // CostAmount, or 0 when it is null or no row exists.
            BusinessGrossProfitMax MaxGrossProfit = new BusinessGrossProfitMax();
            MaxGrossProfit.SetWhereSql("Inventory.id = " + idinventory);
            string sql = MaxGrossProfit.GetGrossProfitSql();

            DataTable dt = DBSessionFactory.getDBSession().findDataTable(sql);
            if (dt != null && dt.Rows.Count > 0)
            {
                string inventory = dt.Rows[0]["idinventory"].ToString();
                decimal amount;
                amount = default(decimal);
                if (dt.Rows[0]["TaxAmount"] != DBNull.Value)
                {
                    taxAmount = decimal.Parse(dt.Rows[0]["TaxAmount"].ToString());
                }
                if (dt.Rows[0]["CostAmount"] != DBNull.Value)
                {
                    amount = decimal.Parse(dt.Rows[0]["CostAmount"].ToString());
                }
                else
                {
                    amount = default(decimal);
                }
                return amount;
            }
            return 0;
        }

      

        /// <summary>
        /// Same lookup as the overload above, further limited to a half-open voucherDate range on
        /// SaleDeliveryDTO.
        /// </summary>
        public decimal InventoryCostPirce(string idinventory, ref decimal taxAmount, string beginDate, string endDate)
        {
            BusinessGrossProfitMax MaxGrossProfit = new BusinessGrossProfitMax();
            MaxGrossProfit.SetWhereSql("Inventory.id = " + idinventory + " and SaleDeliveryDTO.voucherDate >=" + beginDate + " and SaleDeliveryDTO.voucherDate < " + endDate);
            string sql = MaxGrossProfit.GetGrossProfitSql();

            DataTable dt = DBSessionFactory.getDBSession().findDataTable(sql);
            if (dt != null && dt.Rows.Count > 0)
            {
                string inventory = dt.Rows[0]["idinventory"].ToString();
                decimal amount;
                amount = default(decimal);
                if (dt.Rows[0]["TaxAmount"] != DBNull.Value)
                {
                    taxAmount = decimal.Parse(dt.Rows[0]["TaxAmount"].ToString());
                }
                if (dt.Rows[0]["CostAmount"] != DBNull.Value)
                {
                    amount = decimal.Parse(dt.Rows[0]["CostAmount"].ToString());
                }
                else
                {
                    amount = default(decimal);
                }
                return amount;
            }
            return 0;
        }



        /// <summary>
        /// Looks up ID, Code and Name through an OQL search and returns the first match, or null
        /// for a null id or no match.
        /// </summary>
        private InventoryDTO FindInventoryByID(object id)
        {


            if (id != null)
            {
                NewDTOPersister persister = new NewDTOPersister();
                OqlCommand command = new OqlCommand();
                command.SelectOql = "ID,Code,Name";
                command.WhereOql = "ID=" + id.ToString();
                IList l = persister.Search(new InventoryDTO(), command);
                if (l != null && l.Count > 0)
                {
                    return l[0] as InventoryDTO;
                }


            }
            return null;
        }


        /// <summary>
        /// Same union and grouping as BusinessSaleAmountN1, but ranks items by total quantity
        /// instead of tax amount.
        /// </summary>
        public IList<object> BusinessSaleQuantityN1(string beginDate, string endDate)
        {
            string sql = @"select top 1 a.idinventory,sum(a.quantity) as quantity  from(
            select SA_SaleDelivery_b.quantity, idinventory from SA_SaleDelivery_b
             left JOIN SA_SaleDelivery ON SA_SaleDelivery_b.idSaleDeliveryDTO = SA_SaleDelivery.id
             where {0}
            UNION ALL
            select detail.quantity,idinventory from RE_Retail_b as detail
            left join RE_Retail as head ON head.id= detail.idRetailDTO
             where {1}
            ) a group by a.idinventory order by quantity desc";

            sql = string.Format(sql, GetWhereSql(beginDate, endDate, "SA_SaleDelivery.voucherdate"), GetWhereSql(beginDate, endDate, "head.voucherdate"));
            sql = SCMSQL.BCNewRetailTableNameReplace(sql);
            DBSession dbsession = DBSessionFactory.getDBSession();
            PreResolveBussinessSql(ref sql);
            DataTable dt = dbsession.findDataTable(sql);
            IList<object> result = new List<object>();
            if (dt != null && dt.Rows.Count > 0)
            {
                string inv = dt.Rows[0]["idinventory"].ToString();
                InventoryDTO invDto = FindInventoryByID(inv);
                result.Add(inv);
                result.Add(invDto.Name);
            }
            return result;
        }
        /// <summary>
        /// Rewrites the query in place through ref and uses the option read in the constructor.
        /// </summary>
        private void PreResolveBussinessSql(ref string strSql)
        {
            if (IsAccountBySaleDelivery)
            {
                // Replacing the shorter name first also converts the _b table, since it shares the
                // prefix, so the following line finds nothing left to change.
                strSql = strSql.Replace("SA_SaleInvoice", "SA_SaleDelivery");
                strSql = strSql.Replace("SA_SaleInvoice_b", "SA_SaleDelivery_b");
                strSql = strSql.Replace("SaleInvoiceDTO", "SaleDeliveryDTO");
                strSql = strSql.Replace("SaleInvoiceDetails", "SaleDeliveryDetails");
            }
            else
            {
                // Likewise, SA_SaleDelivery_b is already turned into SA_SaleInvoice_b here,
                // because the shorter name is its prefix.
                strSql = strSql.Replace("SA_SaleDelivery", "SA_SaleInvoice");
                strSql = strSql.Replace("SA_SaleDelivery_b", "SA_SaleInvoice_b");
                strSql = strSql.Replace("SaleDeliveryDTO", "SaleInvoiceDTO");
                strSql = strSql.Replace("SaleDeliveryDetails", "SaleInvoiceDetails");
            }
        }
    }
}
