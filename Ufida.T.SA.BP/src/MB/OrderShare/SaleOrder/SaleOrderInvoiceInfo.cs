/*
 * Builds the invoicing status entry for a sale order's execution-state view. FindInfo returns null
 * when the template list lacks "InvoiceInfo", when the order is in the 暂存 state, or when no line
 * is a non-gift line. Otherwise it sums invoiced quantities per order line from
 * SA_SaleInvoiceSourceRelation, writes them onto each line as dynamic fields, and passes the lines
 * to SaleOrderInfo.GetOrderExternExecuteInfo to get the two line counts that choose 已开票, 未开票 or
 * 部分开票. Invoice codes and numbers are added as content only when IsGetFollowState was set to true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.SA.DTO;
using Ufida.T.EAP.Dal;
using Ufida.T.SA.DTO.MB;

namespace Ufida.T.SA.BP.MB.OrderShare.SaleOrder
{
    /// <summary>
    /// 销售订单单据执行状态开票信息
    /// </summary>
    public class SaleOrderInvoiceInfo : SaleOrderContex, IOrderShareVoucherInfo
    {
        /// <summary>
        /// Set only through IsGetFollowState and false by default; while false, FindInfo returns
        /// the status without running the second query for invoice codes.
        /// </summary>
        private bool getFollowState;

        public bool IsGetFollowState
        {
            set { getFollowState = value; }
        }

        public MBState FindInfo(SaleOrderDTO saleOrderDTO)
        {
            #region 按钮权限控制
            if (!this.templateInfo.Contains("InvoiceInfo"))
            {
                return null;
            }
            #endregion

            #region 暂存状态下不返回
            //暂存
            if (saleOrderDTO.VoucherState != null && saleOrderDTO.VoucherState.Id == "181")
            {
                return null;
            }
            #endregion

            #region 全部为赠品的不返回
            // Counts lines with IsPresent false; the count is also zero when the order has no
            // lines, so an empty order returns null too.
            if (saleOrderDTO.SaleOrderDetails.Where(a => a.IsPresent == false).Count() == 0)
            {
                return null;
            }
            #endregion

            MBState mbState = new MBState();
            mbState.StateTitle = this.ShowTitle;//开票情况

            //已开票行数，未开票行数
            int totalLineCount = 0, noInvalidLineCount = 0;
            //劳务数量
            decimal invoiceLaborAmount = 0;

            DBSession session = DBSessionFactory.getDBSession();
            // Grouping by sourceVoucherDetailId gives one row per order line, so the dictionary
            // Add below never meets a duplicate key.
            string sql = @"select sum(quantity) as quantity,sum(quantity2) as quantity2,sourceVoucherDetailId 
            from SA_SaleInvoiceSourceRelation where sourceVoucherId = {0}
            and idsourcevouchertype = 43 group by sourceVoucherDetailId";
            sql = string.Format(sql, saleOrderDTO.ID.ToString());
            DataTable dtDetail = session.findDataTable(sql);

            Dictionary<string, InvoiceQuanlitity> allInvoiceQuantity = new Dictionary<string, InvoiceQuanlitity>();
            foreach (DataRow dr in dtDetail.Rows)
            {
                InvoiceQuanlitity quanlitity = new InvoiceQuanlitity();

                if (dr["quantity"] != DBNull.Value)
                {
                    quanlitity.Quanlitity = Convert.ToDecimal(dr["quantity"]);
                }
                else
                {
                    quanlitity.Quanlitity = 0;
                }

                if (dr["quantity2"] != DBNull.Value)
                {
                    quanlitity.Quanlitity2 = Convert.ToDecimal(dr["quantity2"]);
                }
                else
                {
                    quanlitity.Quanlitity2 = 0;
                }

                // Summed over every grouped row whatever the line type; a later check uses this
                // total to tell whether anything was invoiced at all.
                invoiceLaborAmount += quanlitity.Quanlitity.GetValueOrDefault();
                allInvoiceQuantity.Add(dr["sourceVoucherDetailId"].ToString(), quanlitity);
            }

            foreach (SaleOrderDetailDTO detail in saleOrderDTO.SaleOrderDetails)
            {
                // Cleared first so that a hasCount left from an earlier call cannot count in the
                // final check; lines without relation rows keep null and get 0 quantities.
                detail.SetFieldValue("hasCount", null);
                if (allInvoiceQuantity.ContainsKey(detail.ID.ToString()))
                {
                    detail.SetFieldValue("invoicequantity", allInvoiceQuantity[detail.ID.ToString()].Quanlitity);
                    detail.SetFieldValue("invoicequantity2", allInvoiceQuantity[detail.ID.ToString()].Quanlitity2);
                    detail.SetFieldValue("hasCount", true);
                }
                else
                {
                    detail.SetFieldValue("invoicequantity", 0);
                    detail.SetFieldValue("invoicequantity2", 0);
                }
            }

            // Both selectors read the invoicequantity field written just above, so the loop must
            // run first; the call fills the two counts compared next.
            SaleOrderInfo.GetOrderExternExecuteInfo(saleOrderDTO,
                out totalLineCount,
                out noInvalidLineCount,
                a => { return System.Convert.ToDecimal(a.GetFieldValue("invoicequantity")); },
                a => { return System.Convert.ToDecimal(a.GetFieldValue("invoicequantity")); },
                "InvoiceInfo"
                );

            // With 3 lines, totalLineCount 3 gives 已开票; otherwise noInvalidLineCount 3 gives 未开票;
            // any other pair, such as 1 and 2, gives 部分开票.
            if (totalLineCount == saleOrderDTO.SaleOrderDetails.Count)
            {
                mbState.StateValue = "已开票";
            }
            else if (noInvalidLineCount == saleOrderDTO.SaleOrderDetails.Count)
            {
                mbState.StateValue = "未开票";
            }
            else
            {
                mbState.StateValue = "部分开票";
            }

            //所有是非劳务的物料数量都是0，表示开票数量为0
            if (saleOrderDTO.SaleOrderDetails.Where(a => a.Inventory.IsLaborCost).Count() == 0 && invoiceLaborAmount == 0)
            {
                mbState.StateValue = "未开票";
            }

            //不查询到关联表 hasCount为null或者false 
            if (saleOrderDTO.SaleOrderDetails.Where(a => a.GetFieldValue("hasCount") != null && (bool)a.GetFieldValue("hasCount")).Count() == 0)
            {
                mbState.StateValue = "未开票";
            }

            if (!getFollowState)
            {
                return mbState;
            }

            string invoiceSql = @"select b.code as Code,c.Name as VoucherName,b.SaleInvoiceNo from 
        SA_SaleInvoiceSourceRelation a
        left join SA_SaleInvoice b ON a.voucherId = b.id
        left join eap_EnumItem c ON c.id = b.voucherState
        where a.idsourcevouchertype = 43 and a.sourceVoucherId = " + saleOrderDTO.ID.ToString();

            MBStateContent codeContent = new MBStateContent();
            codeContent.Title = "发票单号";
            MBStateContent voucheryContent = new MBStateContent();
            voucheryContent.Title = "发票号";
            // SetInvoiceVoucherCode fills both contents from this query; they are added with the
            // code first and the number second.
            SaleOrderInfo.SetInvoiceVoucherCode(invoiceSql, codeContent, voucheryContent);
            mbState.StateContent.Add(codeContent);
            mbState.StateContent.Add(voucheryContent);

            return mbState;
        }

        /// <summary>
        /// Holds the summed quantity and quantity2 of one order line; both are always set, with 0
        /// in place of a database null.
        /// </summary>
        class InvoiceQuanlitity
        {
            public decimal? Quanlitity;
            public decimal? Quanlitity2;
        }
    }
}
