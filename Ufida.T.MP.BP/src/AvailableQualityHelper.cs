/*
 * Static helpers for the supply-quantity queries. The setting readers query through TDataAccess
 * and return true only when the first row's text is "1", while ExecuteNoneQuery passes a statement
 * straight through. The SQL builders return WHERE fragments as text: one matches the free-item
 * columns of an Sku alias against another alias, and the others keep only rows whose executed
 * quantities have not yet reached the line quantity. GetQuantity reads a nullable decimal column
 * as zero when it holds no value.
 */
namespace Ufida.T.MP.BP
{
    using System;
    using System.Data;
    using System.Data.Common;

    using Ufida.T.MP.DTO;
    using Ufida.T.SM.VoucherSetting.DTO;
    using Ufida.T.EAP.Dal;
    /// <summary>
    /// 供应量查询helper
    /// </summary>
    public class AvailableQualityHelper
    {
        /// <summary>
        /// 单据类型是否是需要审核的
        /// </summary>
        /// <param name="voucherType"></param>
        /// <returns></returns>
        public static bool NeedAudit(VoucherTypeDTO voucherType)
        {
            // The ID is quoted into the text, and a null ID leaves the quotes empty. ISNULL maps a
            // missing flag to 0, so only a stored 1 returns true. A null voucherType throws.
            string commandTextIsNeedAudit = " SELECT ISNULL(isNeedAudit,0) isNeedAudit FROM SM_VoucherType WHERE ID='" + voucherType.ID?.ToString() + "'";
            TDataAccess tda = new TDataAccess();
            DataTable dt = tda.FillTable(commandTextIsNeedAudit);
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["isNeedAudit"].ToString() == "1")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 是否是订单自动生成收货单的
        /// 收货单
        /// </summary>
        /// <returns></returns>
        public static bool IsPurchaseOrderAutoStockOrder()
        {
            TDataAccess tda = new TDataAccess();
            // Returns true only when the PU setting row exists and its Value text is exactly "1".
            // No row, or any other value, gives false.
            DataTable dt = tda.FillTable(" SELECT Value FROM EAP_AccInformation WHERE SysID='PU' AND Name='IsPurchaseOrderAutoStockOrder'");
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["Value"].ToString() == "1")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 是否订单自动生成发货单的
        /// 发货单
        /// </summary>
        /// <returns></returns>
        public static bool IsDeliveryOrderAutoStockOrder()
        {
            TDataAccess tda = new TDataAccess();
            DataTable dt = tda.FillTable(" SELECT Value FROM EAP_AccInformation WHERE SysID='PU' AND Name='IsPurchaseOrderAutoStockOrder'");
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["Value"].ToString() == "1")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 执行非查询
        /// </summary>
        /// <param name="commandText"></param>
        /// <returns></returns>
        public static int ExecuteNoneQuery(string commandText)
        {
            // TDataAccess returns 0 without executing when the text is null or whitespace.
            TDataAccess tda = new TDataAccess();
            return tda.ExecuteNoneQuery(commandText);
        }


		public static string GetFreeItemSqlWhere(string dtoName)
		{
			string sqlStr = string.Empty;
			// This query generates SQL. For each custom-used eap_Enum row named like
			// enumfreeitem%, SUBSTRING(Name,5,13) drops the leading "enum", so enumfreeitem1 gives
			// column freeitem1 and the row becomes " AND (Sku.freeitem1 IS NULL OR
			// (ISNULL(Sku.freeitem1,'IS_NULL')= ISNULL(<dtoName>.freeitem1,'IS_NULL'))) ". An Sku
			// whose item is null matches any value, and the IS_NULL sentinel makes two nulls
			// compare equal. dtoName must be an alias in the caller's query.
			string getSql = "SELECT ' AND (Sku.'+SUBSTRING([Name],5,13)+' IS NULL OR (ISNULL(Sku.'+SUBSTRING([Name],5,13)+',''IS_NULL'')= ISNULL(" + dtoName + ".'+SUBSTRING([Name],5,13)+',''IS_NULL''))) ' FROM dbo.eap_Enum WHERE Name LIKE 'enumfreeitem%' AND Customuse=1";
			TDataAccess tda = new TDataAccess();
			DataTable dt = tda.FillTable(getSql);
			if (dt.Rows.Count > 0)
			{
				for (int i = 0; i < dt.Rows.Count; i++)
				{
					// Fragments are joined with spaces. When no enum rows match, the result is an
					// empty string, which adds no condition.
					sqlStr = sqlStr + " " + dt.Rows[i][0].ToString() + " ";
				}
			}
			return sqlStr;
		}

        /// <summary>
        /// Builds a condition that keeps a line only while its executed quantities have not reached
        /// its quantity. The comparison uses absolute values, in whichever of the two units equals
        /// the base unit. A property containing "-" is negated, and every hyphen is stripped from
        /// its name. With isFormat, each property is a format string taking {0} = alias and {1} =
        /// "" or "2". Example: {"inQty","-outQty"} on alias d gives ABS( ISNULL(d.inQty,0)+
        /// ISNULL(-d.outQty,0)). At least one property is needed, or ABS() is left empty.
        /// </summary>
        public static string GenerateUnExecuteFinishedSql(string[] executedProperties, string aliasTableName, bool isFormat = false)
        {
            string onWayStr=string.Empty;
            System.Text.StringBuilder sbquantity = new System.Text.StringBuilder();
            System.Text.StringBuilder sbquantity2 = new System.Text.StringBuilder();
            string checkPro = null;
            int index = 0;
            var opreatorSymbol = "+";
            foreach (var item in executedProperties)
            {
                if (item.Contains("-"))
                {
                    opreatorSymbol = "-";
                    checkPro = item.Replace("-", string.Empty);
                }
                else
                {
                    opreatorSymbol = string.Empty;
                    checkPro = item;
                }
                if (isFormat)
                {
                    sbquantity.Append(" " + opreatorSymbol +string.Format(checkPro, aliasTableName, ""));
                    sbquantity2.Append(" " + opreatorSymbol +string.Format(checkPro, aliasTableName,"2"));
                }
                else
                {
                    sbquantity.Append(" ISNULL(" + opreatorSymbol + aliasTableName + "." + checkPro + ",0)");
                    sbquantity2.Append(" ISNULL(" + opreatorSymbol + aliasTableName + "." + checkPro + "2,0)");
                }
                if (index < (executedProperties.Length - 1))
                {
                    sbquantity.Append("+");
                    sbquantity2.Append("+");
                }
                index++;
            }
            // When idbaseunit equals neither idunit nor idunit2, both branches are false and the
            // line is excluded.
            onWayStr = onWayStr + " ( ( " + aliasTableName + ".idbaseunit=" + aliasTableName + ".idunit " +
            "AND ISNULL(ABS(" + aliasTableName + ".Quantity),0)" +
            " > ( ABS(" + sbquantity.ToString() + ") ) )OR " +
            "( " + aliasTableName + ".idbaseunit=" + aliasTableName + ".idunit2 " +
            "AND ISNULL(ABS(" + aliasTableName + ".Quantity2),0)" +
         " > ( ABS(" + sbquantity2.ToString() + ") ) ) )";
            return onWayStr;
        }

        /// <summary>
        /// Works the same as GenerateUnExecuteFinishedSql, but compares against the quantityStr and
        /// quantityStr2 columns instead of Quantity and Quantity2.
        /// </summary>
        public static string GenerateUnExecuteFinishedSqlByQuantity(string quantityStr,string quantityStr2,string[] executedProperties, string aliasTableName, bool isFormat = false)
        {
            string onWayStr = string.Empty;
            System.Text.StringBuilder sbquantity = new System.Text.StringBuilder();
            System.Text.StringBuilder sbquantity2 = new System.Text.StringBuilder();
            string checkPro = null;
            int index = 0;
            var opreatorSymbol = "+";
            foreach (var item in executedProperties)
            {

                if (item.Contains("-"))
                {
                    opreatorSymbol = "-";
                    checkPro = item.Replace("-", string.Empty);
                }
                else
                {
                    opreatorSymbol = string.Empty;
                    checkPro = item;
                }
                if (isFormat)
                {
                    sbquantity.Append(" " + opreatorSymbol + string.Format(checkPro, aliasTableName, ""));
                    sbquantity2.Append(" " + opreatorSymbol + string.Format(checkPro, aliasTableName, "2"));
                }
                else
                {
                    sbquantity.Append(" ISNULL(" + opreatorSymbol + aliasTableName + "." + checkPro + ",0)");
                    sbquantity2.Append(" ISNULL(" + opreatorSymbol + aliasTableName + "." + checkPro + "2,0)");
                }
                if (index < (executedProperties.Length - 1))
                {
                    sbquantity.Append("+");
                    sbquantity2.Append("+");
                }
                index++;
            }
            onWayStr = onWayStr + " ( ( " + aliasTableName + ".idbaseunit=" + aliasTableName + ".idunit " +
            "AND ISNULL(ABS(" + aliasTableName + "."+quantityStr+"),0)" +
            " > ( ABS(" + sbquantity.ToString() + ") ) )OR " +
            "( " + aliasTableName + ".idbaseunit=" + aliasTableName + ".idunit2 " +
            "AND ISNULL(ABS(" + aliasTableName + "." + quantityStr2 + "),0)" +
         " > ( ABS(" + sbquantity2.ToString() + ") ) ) )";
            return onWayStr;
        }

        /// <summary>
        /// DBNull reads as 0. Otherwise the value is unboxed with a direct cast, so the column must
        /// hold a decimal; an int or double throws InvalidCastException.
        /// </summary>
        public static decimal GetQuantity(DataRow dr, string name)
        {
            if (dr[name] is DBNull)
            {
                return 0;
            }
            else
            {
                return (decimal)dr[name];
            }
        }
    }
}
