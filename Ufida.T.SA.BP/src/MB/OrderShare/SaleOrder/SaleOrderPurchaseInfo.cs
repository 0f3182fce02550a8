/*
 * Builds the purchase-transfer status block for a sale order, and FindInfo returns null unless the
 * inherited template names PurchaseInfo. For labor-cost details ordered with quantity zero, it
 * first reads the matching purchase order lines and writes their quantities into each detail's
 * deliveryQuantity, deliveryQuantity2 and hasCount fields. It then passes the details to
 * SaleOrderInfo.GetOrderExternExecuteInfo with the purchase quantity selectors. The state comes
 * from the summed purchase quantities, and purchase order codes are added only when
 * IsGetFollowState was set to true first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.MB;
using Ufida.T.EAP.Dal;
using System.Data;
using Ufida.T.SCM.Base;
using Ufida.T.BAP.Base;
using Ufida.T.WF.BP.WF.Simulator;
using Ufida.T.EAP.Aop;
using Ufida.T.SA.BE.WF;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.Interface;
using Ufida.T.WF.DTO;
using Ufida.T.SA.DTO.MB;

namespace Ufida.T.SA.BP.MB.OrderShare.SaleOrder
{
    public class SaleOrderPurchaseInfo : SaleOrderContex, IOrderShareVoucherInfo
    {
        /// <summary>
        /// Defaults to false; the property can only set it, so the purchase order codes appear only
        /// if a caller sets IsGetFollowState before FindInfo.
        /// </summary>
        private bool getFollowState = false;

        /// <summary>
        /// 是否获取跟踪状态
        /// </summary>
        public bool IsGetFollowState
        {
            set
            {
                this.getFollowState = value;
            }
        }

        public Ufida.T.SA.DTO.MB.MBState FindInfo(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            if (!this.templateInfo.Contains("PurchaseInfo"))
                return null;

            Ufida.T.SA.DTO.MB.MBState result = new Ufida.T.SA.DTO.MB.MBState();
            result.StateTitle = ShowTitle;

            int notExecuteCount = 0;
            int total = 0;

            // The Count guard matters because Aggregate without a seed throws on an empty
            // sequence; with detail IDs 7 and 9 the list becomes "7,9".
            if (saleOrderDTO.SaleOrderDetails.Where(a => a.Inventory.IsLaborCost).Where(a => a.Quantity == 0).Count() > 0)
            {
                string detailIds = saleOrderDTO.SaleOrderDetails.Where(a => a.Inventory.IsLaborCost).Where(a => a.Quantity == 0).Select(a => a.ID.ToString()).Aggregate((a, b) => a + "," + b);
                string strSql = @"select saleOrderDetailId,quantity,quantity2 from PU_PurchaseOrder_b where saleOrderDetailId in("+detailIds+")";

                 System.Data.DataTable dtable = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findDataTable(strSql);

                 Dictionary<string, ExecuteQuantity> purchaseQuantities = new Dictionary<string, ExecuteQuantity>();
                 foreach (System.Data.DataRow dr in dtable.Rows)
                 {
                     // Only the first row met for a detail ID is kept, so later purchase lines for
                     // the same detail are ignored rather than summed; null quantities are stored
                     // as zero.
                     if (!purchaseQuantities.ContainsKey(dr["saleOrderDetailId"].ToString()))
                     {
                         ExecuteQuantity q = new ExecuteQuantity();
                         if(dr["quantity"]!=DBNull.Value)
                             q.Quanlitity = Convert.ToDecimal(dr["quantity"]);
                         else
                             q.Quanlitity = 0;

                         if (dr["quantity2"] != DBNull.Value)
                             q.Quanlitity2 = Convert.ToDecimal(dr["quantity2"]);
                         else
                             q.Quanlitity2 = 0;
 
                         purchaseQuantities.Add(dr["saleOrderDetailId"].ToString(),q);
                     }
                 }
                 foreach (Ufida.T.SA.DTO.SaleOrderDetailDTO item in saleOrderDTO.SaleOrderDetails)
                 {
                     // hasCount is cleared on every detail, not only the zero-quantity labor-cost
                     // ones, so a detail is flagged true only when a purchase line was found for
                     // it in this call.
                     item.SetFieldValue("hasCount", null);
                     if (purchaseQuantities.ContainsKey(item.ID.ToString()))
                     {
                         item.SetFieldValue("deliveryQuantity",  purchaseQuantities[item.ID.ToString()].Quanlitity);
                         item.SetFieldValue("deliveryQuantity2", purchaseQuantities[item.ID.ToString()].Quanlitity2);
                         item.SetFieldValue("hasCount", true);
                     }

                 }
            }

            // Called after the detail fields above are written; the unexecuted and total counts
            // come back through notExecuteCount and total.
            SaleOrderInfo.GetOrderExternExecuteInfo(saleOrderDTO, out notExecuteCount, out total,
                (SaleOrderDetailDTO a) => { return a.PurchaseQuantity; },
                (SaleOrderDetailDTO a) => { return a.PurchaseQuantity2; },
                "PurchaseInfo");

            // Null purchase quantities count as zero; any positive total gives 已转采购 (transferred
            // to purchase), otherwise 未转采购.
            if (saleOrderDTO.SaleOrderDetails.Sum(a => a.PurchaseQuantity.GetValueOrDefault()) > 0)
            {
                result.StateValue = "已转采购";
            }
            else
            {
                result.StateValue = "未转采购";
            }

            // The earlier value is overridden only when both conditions hold, e.g. notExecuteCount
            // 2 plus one zero-quantity labor-cost detail yields 已转采购 even if the purchase total
            // was zero.
            if (notExecuteCount > 0)
            {
                if (saleOrderDTO.SaleOrderDetails.Where(a => a.Inventory.IsLaborCost).Where(a => a.Quantity == 0).Count() > 0)
                {
                    result.StateValue = "已转采购";

                }




            }

            if (!this.getFollowState) return result;

            // Lists purchase orders whose source-relation rows point at this sale order, each with
            // the enum item name of its voucher state; SetVoucherCode writes the result into
            // content2.
            string strSql2 = @"select b.code as Code,c.Name as VoucherName from 
            PU_PurchaseOrder_SourceRelation a
            left join PU_PurchaseOrder b ON a.voucherId = b.id
            left join eap_EnumItem c ON c.id = b.voucherState
            where a.idsourcevouchertype = 43 and a.sourceVoucherId = " + saleOrderDTO.ID.ToString();

            Ufida.T.SA.DTO.MB.MBStateContent content2 = new Ufida.T.SA.DTO.MB.MBStateContent();
            content2.Title = "采购单号";
            SaleOrderInfo.SetVoucherCode(strSql2, content2);

            result.StateContent.Add(content2);

            return result;
        }
    }
}
