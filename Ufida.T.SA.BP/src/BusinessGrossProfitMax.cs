/*
 * Builds one SQL statement that picks the single inventory item with the highest gross profit
 * across sale and retail rows. GetGrossProfitSql joins a sale query and a retail query with Union
 * all, each grouped by inventory, and wraps them in an outer query that sums each item and keeps
 * the top row. Filter text set through SetWhereSql is added to both parts, so it must be set
 * before GetGrossProfitSql is called. The PreResolveBussinessSql overloads swap sale delivery
 * table and alias names for sale invoice ones, or back, depending on whether the account is
 * invoice based.
 */
using System;
using System.Linq;
using System.Text;
using Lanmeria.T.MiniProgram.Model.Response.Api;
using Ufida.T.BAP.BusinessApplication.SM;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.SA.BE;
using Ufida.T.SA.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.UA.SA;

namespace Ufida.T.SA.BP
{
    /// <summary>
    /// 业务毛利最大明细
    /// </summary>
    public class BusinessGrossProfitMax
    {
        #region 属性

        /// <summary>
        /// 运行调用查询sql替换类
        /// </summary>
        private bool IsDeliveryInvoice = SASqlHelper.IsInvoiceAccount();
        /// <summary>
        /// Join condition between detail and header. In an invoice account the rewrite later turns
        /// it into SaleInvoiceDetailDTO.idSaleInvoiceDTO=SaleInvoiceDTO.id. IsDeliveryInvoice above
        /// is read once, when the object is created.
        /// </summary>
        private string saleOnWhereSQL = "SaleDeliveryDetailDTO.idSaleDeliveryDTO=SaleDeliveryDTO.id";

		/// <summary>
		/// 追加的条件
		/// </summary>
		private string appendStrWhereSql = string.Empty;
        #endregion

        #region 方法

        #region 根据条件对业务毛利明细进行查询
        /// <summary>
        /// 增加业务毛利最大明细查询条件
        /// </summary>
        /// <param name="whereSql">查询条件</param>
        public void SetWhereSql(string whereSql)
        {
			// Replaces any earlier value. GetGrossProfitSql adds it after " and " in both parts,
			// and a null or empty value adds no condition.
			appendStrWhereSql = whereSql;
        }
        /// <summary>
        /// 获取业务毛利最大明细查询的毛利情况
        /// </summary>
        public string GetGrossProfitSql()
        {
            StringBuilder sql = new StringBuilder();

            // 查询字段
			string saleProFilterCondition = string.Empty;

			//增加配置判断是否启用分支机构G5
			bool IsMultiMarketingOrgan = AlterMetaData.MetaDataProcessor.GetProperty("APP", "IsMultiMarketing") == "1" ||
				AlterMetaData.MetaDataProcessor.GetProperty("APP", "APP_Lanmeria_Franchise") == "1";

            // The flag above is true when either APP property equals "1", and then both parts also
            // join st_marketingorganinvprice. With both data flags true, the sale part and the
            // retail part are both built and joined by Union all.
            bool hasSaleData = true;
            bool hasRetailData = true;

            //销售数据
            saleProFilterCondition += " and SaleDeliveryDTO.voucherState ='" + VoucherState.Effective.Id + "'";

            // The effective voucher state filter is always present, so the condition string starts
            // with " and " and can follow " where 1=1 " in either part.
            if (!string.IsNullOrEmpty(appendStrWhereSql))
            {
                saleProFilterCondition += " and " + appendStrWhereSql;
            }

            // The same helper supplies the extra select fields and joins for both the sale and the
            // retail part.
            GrossProfitBase grossProfitBase = new GrossProfitBase((SearchPlanInfo)null);
            if (hasSaleData)
            {
                //包含销售数据
                sql.Append("Select SaleDeliveryDetailDTO.idinventory,Inventory.Name as InventoryName ,sum(SaleDeliveryDetailDTO.discountAmount) as TaxAmount ");

                //拼查询字段
                sql.Append(grossProfitBase.GetSaleSelectField());
                #region

                // In an invoice account the detail table is SA_SaleInvoice_b under the alias
                // SaleInvoiceDetailDTO, while the joins that follow still name
                // SaleDeliveryDetailDTO until the rewrite below makes them match.
                if (IsDeliveryInvoice)
                {
                    sql.Append(" from SA_SaleInvoice_b  SaleInvoiceDetailDTO ");
                }
                else
                {
                    sql.Append(" from SA_SaleDelivery_b  SaleDeliveryDetailDTO ");
                }

                if (IsDeliveryInvoice)
                {
                    sql.Append(" Inner join SA_SaleDelivery as SaleDeliveryDTO on  " + saleOnWhereSQL + " ");
                }
                else
                {
                    sql.Append(" Inner join SA_SaleDelivery as SaleDeliveryDTO on  " + saleOnWhereSQL);
                }
                sql.Append("  left join AA_Unit BaseUnit on BaseUnit.id = SaleDeliveryDetailDTO.idbaseunit ");
                #endregion

                // 加判断单据类型 运营管理-》单据查询-》销售报表分析的销售毛利分析的业务毛利最大明细查询结果有误（启用了新零售）
				PreResolveBussinessSql(sql);
                // The call just above rewrites the names already in the builder in place, and each
                // later sale fragment goes through the string overload, so the whole sale part
                // uses one naming. For example, SaleDeliveryDTO.voucherState becomes
                // SaleInvoiceDTO.voucherState in an invoice account.
                sql.Append(PreResolveBussinessSql(grossProfitBase.GetSaleJoinSql(" from SA_SaleDelivery_b  SaleDeliveryDetailDTO")));		
                if (IsMultiMarketingOrgan)
                {
                    sql.Append(PreResolveBussinessSql("LEFT JOIN st_marketingorganinvprice on st_marketingorganinvprice.idMarketingOrgan = SaleDeliveryDTO.idMarketingOrgan and st_marketingorganinvprice.idinventory = SaleDeliveryDetailDTO.idinventory"));
                }
                // where 1=1 lets the filter string, which begins with " and ", follow directly.
                sql.Append(" where 1=1 ");
                sql.Append(PreResolveBussinessSql(saleProFilterCondition));
                sql.Append(PreResolveBussinessSql(" group by SaleDeliveryDetailDTO.idinventory,Inventory.Name "));
            }

            if (hasSaleData & hasRetailData)
            {
                sql.Append(" Union all ");
            }
            if (hasRetailData)
            {
                // The retail part is appended without the name rewrite, so its SaleDeliveryDTO
                // aliases stay and refer to RE_Retail_b and RE_Retail. It sums amount where the
                // sale part sums discountAmount, and both results are named TaxAmount for the
                // outer query.
                sql.Append("Select SaleDeliveryDetailDTO.idinventory,Inventory.Name as InventoryName,sum(SaleDeliveryDetailDTO.amount) as TaxAmount ");
                sql.Append(grossProfitBase.GetRetailSelectFieldForWechat());
                sql.Append(" from RE_Retail_b SaleDeliveryDetailDTO");
                sql.Append(" left join AA_Inventory Inventory ON Inventory.id=SaleDeliveryDetailDTO.idinventory");

                sql.Append(grossProfitBase.GetRetailJoinSqlForWechat(" from RE_Retail_b SaleDeliveryDetailDTO "));
                sql.Append(" Inner join RE_Retail as SaleDeliveryDTO on SaleDeliveryDetailDTO.idRetailDTO=SaleDeliveryDTO.id ");
                if (IsMultiMarketingOrgan)
                {
                    sql.Append("LEFT JOIN st_marketingorganinvprice on st_marketingorganinvprice.idMarketingOrgan = SaleDeliveryDTO.idMarketingOrgan and st_marketingorganinvprice.idinventory = SaleDeliveryDetailDTO.idinventory");
                }
                sql.Append(" where 1=1 and SaleDeliveryDTO.issaleout=15 ");
                // This is the same filter text as the sale part but not rewritten, so appended
                // conditions written with the SaleDeliveryDTO aliases apply to retail rows in
                // every account.
                sql.Append(saleProFilterCondition);
                sql.Append(" group by SaleDeliveryDetailDTO.idinventory,Inventory.Name");
            }

			// The outer query orders by TaxAmount minus CostAmount; for example 500 - 320 = 180
			// wins over 400 - 300 = 100. The union gives one row per inventory per source, so the
			// outer query sums the rows of each item before ordering.
			return SCMSQL.BCNewRetailTableNameReplace("select top 1 a.idinventory,sum(a.CostAmount) as CostAmount,sum(a.TaxAmount) as TaxAmount, a.InventoryName,(sum(a.TaxAmount)-sum(a.CostAmount)) as grossprofit from (" + sql + ") a group by a.idinventory,a.InventoryName order by grossprofit desc");
        }

		/// <summary>
		/// Returns null or empty input unchanged and checks the account again on each call. Outside
		/// an invoice account invoice names become delivery names, and inside one delivery names
		/// become invoice names. Since SA_SaleDelivery is a prefix of SA_SaleDelivery_b, the first
		/// Replace already turns SA_SaleDelivery_b into SA_SaleInvoice_b.
		/// </summary>
		private String PreResolveBussinessSql(String strSql)
		{
			if (string.IsNullOrEmpty(strSql))
			{
				return strSql;
			}
			if (!SASqlHelper.IsInvoiceAccount())
			{
				strSql = strSql.Replace("SA_SaleInvoice", "SA_SaleDelivery");
				strSql = strSql.Replace("SA_SaleInvoice_b", "SA_SaleDelivery_b");
				strSql = strSql.Replace("SaleInvoiceDTO", "SaleDeliveryDTO");
				strSql = strSql.Replace("SaleInvoiceDetailDTO", "SaleDeliveryDetailDTO");
			}
			else
			{
				strSql = strSql.Replace("SA_SaleDelivery", "SA_SaleInvoice");
				strSql = strSql.Replace("SA_SaleDelivery_b", "SA_SaleInvoice_b");
				strSql = strSql.Replace("SaleDeliveryDTO", "SaleInvoiceDTO");
				strSql = strSql.Replace("SaleDeliveryDetailDTO", "SaleInvoiceDetailDTO");
			}
			return strSql;
		}

		/// <summary>
		/// Does the same rewrite on a StringBuilder. StringBuilder.Replace changes the builder
		/// itself and returns it, so the caller's builder is rewritten even though this method
		/// returns nothing. A null or empty builder is left alone.
		/// </summary>
		private void PreResolveBussinessSql(StringBuilder strSql)
		{
			if (strSql == null || strSql.Length == 0)
			{
				return;
			}
			if (!SASqlHelper.IsInvoiceAccount())
			{
				strSql = strSql.Replace("SA_SaleInvoice", "SA_SaleDelivery");
				strSql = strSql.Replace("SA_SaleInvoice_b", "SA_SaleDelivery_b");
				strSql = strSql.Replace("SaleInvoiceDTO", "SaleDeliveryDTO");
				strSql = strSql.Replace("SaleInvoiceDetailDTO", "SaleDeliveryDetailDTO");
			}
			else
			{
				strSql = strSql.Replace("SA_SaleDelivery", "SA_SaleInvoice");
				strSql = strSql.Replace("SA_SaleDelivery_b", "SA_SaleInvoice_b");
				strSql = strSql.Replace("SaleDeliveryDTO", "SaleInvoiceDTO");
				strSql = strSql.Replace("SaleDeliveryDetailDTO", "SaleInvoiceDetailDTO");
			}
		}
        #endregion 
       
        #endregion
    }
}
