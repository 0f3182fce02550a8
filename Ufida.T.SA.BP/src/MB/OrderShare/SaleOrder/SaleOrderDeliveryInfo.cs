/*
 * Works out how far a sale order has been delivered and returns it as a titled state for the
 * order-share view. It reads the summed delivered quantities per order line from the delivery
 * source relation table (source type 43) and writes them onto each order line as dynamic fields.
 * SaleOrderInfo then uses those fields to count delivered and undelivered lines. When
 * IsGetFollowState is set before FindInfo, the result also carries the ordered, delivered and
 * not-delivered totals and the related delivery voucher codes. Nothing is returned when the
 * template lacks "DeliveryInfo" or the order state id is "181".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.MB;
using Ufida.T.EAP.Dal;
using System.Data;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Core;
using Ufida.T.SA.BE.BP;

namespace Ufida.T.SA.BP.MB.OrderShare.SaleOrder
{
    /// <summary>
    /// R5-SA1-申请单协同-销货单信息
    /// </summary>
    public class SaleOrderDeliveryInfo : SaleOrderContex, IOrderShareVoucherInfo
    {
        /// <summary>
        /// Defaults to false, so only the state title and value are produced unless the setter is
        /// called first.
        /// </summary>
        private bool getFollowState = false;

        /// <summary>
        /// 是否获取销货状态
        /// </summary>
        public bool IsGetFollowState { set => getFollowState = value; }

        /// <summary>
        /// templateInfo comes from the base context and must be set before this call.
        /// </summary>
        public MBState FindInfo(SaleOrderDTO saleOrderDTO)
        {
            if (!templateInfo.Contains("DeliveryInfo"))
            {
                return null;
            }
            return GetSaleOrderDeliveryInfo(saleOrderDTO);
        }

        /// <summary>
        /// Has a side effect on the DTO: it sets the hasCount, deliveryQuantity and
        /// deliveryQuantity2 fields on every order line.
        /// </summary>
        private MBState GetSaleOrderDeliveryInfo(SaleOrderDTO saleOrderDTO)
        {
            if (saleOrderDTO.VoucherState != null && saleOrderDTO.VoucherState.Id == "181")
            {
                return null;
            }
            int unDeliverySKU = 0; //订货单已销货产品数
            int deliverySKU = 0;   //订货单未销货产品数
            var informationControl = new MBState();
            informationControl.StateTitle = ShowTitle;

            decimal totalDeliveryQuantity = 0;
            DBSession dbSession = DBSessionFactory.getDBSession();
            // Produces one row per order line that has deliveries, with quantity and quantity2
            // summed over all linked delivery rows. Because of the grouping, the dictionary keys
            // below are unique.
            string sql = @"select sum(quantity) as quantity,sum(quantity2) as quantity2,sourceVoucherDetailId 
            from SA_SaleDeliverySourceRelation where sourceVoucherId = {0}
            and idsourcevouchertype = 43 group by sourceVoucherDetailId";

            sql = string.Format(sql, saleOrderDTO.ID.ToString());
            var dt = dbSession.findDataTable(sql);
            var dic = new Dictionary<string, ExecuteQuantity>();
            // Null sums become 0.
            foreach (DataRow row in dt.Rows)
            {
                var quantity = new ExecuteQuantity();
                if (row["quantity"] != DBNull.Value)
                {
                    quantity.Quanlitity = Convert.ToDecimal(row["quantity"]);
                }
                else
                {
                    quantity.Quanlitity = 0;
                }
                if (row["quantity2"] != DBNull.Value)
                {
                    quantity.Quanlitity2 = Convert.ToDecimal(row["quantity2"]);
                }
                else
                {
                    quantity.Quanlitity2 = 0;
                }
                totalDeliveryQuantity += quantity.Quanlitity.GetValueOrDefault();
                dic.Add(row["sourceVoucherDetailId"].ToString(), quantity);
            }
            foreach (var detail in saleOrderDTO.SaleOrderDetails)
            {
                // Clears hasCount first so that a value left from an earlier call on the same DTO
                // is not counted.
                detail.SetFieldValue("hasCount", null);
                if (dic.ContainsKey(detail.ID.ToString()))
                {
                    detail.SetFieldValue("deliveryQuantity", dic[detail.ID.ToString()].Quanlitity);
                    detail.SetFieldValue("deliveryQuantity2", dic[detail.ID.ToString()].Quanlitity2);
                    detail.SetFieldValue("hasCount", true);
                }
                else
                {
                    // Lines with no delivery rows get 0, so the later Convert.ToDecimal on
                    // deliveryQuantity always finds a value.
                    detail.SetFieldValue("deliveryQuantity", 0);
                    detail.SetFieldValue("deliveryQuantity2", 0);
                }
            }
            // Reads the fields set above through the two selectors and returns the two line counts
            // through out parameters.
            SaleOrderInfo.GetOrderExternExecuteInfo(saleOrderDTO, out unDeliverySKU, out deliverySKU,
                a => a.DeliveryQuantity, a => a.DeliveryQuantity2, "SaleDeliveryInfo");
            // When the first count covers every line, the order shows as delivered. When the
            // second covers every line it shows as not delivered, and any other mix shows as
            // partly delivered.
            if (unDeliverySKU == saleOrderDTO.SaleOrderDetails.Count)
            {
                informationControl.StateValue = "已销货";
            }
            else if (deliverySKU == saleOrderDTO.SaleOrderDetails.Count)
            {
                informationControl.StateValue = "未销货";
            }
            else
            {
                informationControl.StateValue = "部分销货";
            }
            // Overrides the state to not delivered when no line matched any delivery row, whatever
            // the counts gave.
            if (saleOrderDTO.SaleOrderDetails.Where(a => a.GetFieldValue("hasCount") != null && (bool)a.GetFieldValue("hasCount")).Count() == 0)
            {
                informationControl.StateValue = "未销货";
            }
            if (!getFollowState)
            {
                return informationControl;
            }
            var orderQuantity = new MBStateContent();
            orderQuantity.Title = "订货数量";
            orderQuantity.Value = SCMFormat.FormatQuantityIsControlQuantityValidDecimal(saleOrderDTO.SaleOrderDetails.Sum(a => a.Quantity));
            informationControl.StateContent.Add(orderQuantity);
            var deliveryQuantity = new MBStateContent();
            deliveryQuantity.Title = "销货数量";
            deliveryQuantity.Value = SCMFormat.FormatQuantityIsControlQuantityValidDecimal(saleOrderDTO.SaleOrderDetails.Sum(a => a.DeliveryQuantity));
            informationControl.StateContent.Add(deliveryQuantity);
            var notDeliveryQuantity = new MBStateContent();
            notDeliveryQuantity.Title = "未销货数量";
            decimal notDelQuantity = 0;
            // Sums what is still to deliver line by line. For example, an open line with quantity
            // 10 and 4 delivered adds 6, and a line with quantity -5 and -2 delivered adds -3.
            foreach (var item in saleOrderDTO.SaleOrderDetails)
            {
                //订货本表体行关闭后，行关闭的验量应该为已销货数量不大于订货数量
                if (item.IsClose)
                {
                    // For a closed line, only the executed quantity minus the delivered quantity
                    // counts, e.g. quantity 10, executed 7 and delivered 4 adds 3.
                    if (item.Quantity > 0 && (item.ExecutedQuantity - Convert.ToDecimal(item.GetFieldValue("deliveryQuantity").ToString())) > 0)
                    {
                        notDelQuantity += (item.ExecutedQuantity - Convert.ToDecimal(item.GetFieldValue("deliveryQuantity").ToString())).GetValueOrDefault();
                    }
                    continue;
                }
                if (item.Quantity > 0)
                {
                    if ((item.Quantity - Convert.ToDecimal(item.GetFieldValue("deliveryQuantity").ToString())) > 0)
                    {
                        notDelQuantity += (item.Quantity - Convert.ToDecimal(item.GetFieldValue("deliveryQuantity").ToString())).GetValueOrDefault();
                    }
                }
                else if ((item.Quantity - Convert.ToDecimal(item.GetFieldValue("deliveryQuantity").ToString())) < 0)
                {
                    notDelQuantity += (item.Quantity - Convert.ToDecimal(item.GetFieldValue("deliveryQuantity").ToString())).GetValueOrDefault();
                }
            }
            notDeliveryQuantity.Value = SCMFormat.FormatQuantityIsControlQuantityValidDecimal(notDelQuantity);
            informationControl.StateContent.Add(notDeliveryQuantity);

            var deliveryCode = new MBStateContent();
            sql = @"select SA_SaleDelivery.Code as Code,eap_EnumItem.Name as VoucherName  from SA_SaleDelivery
                left join eap_EnumItem ON SA_SaleDelivery.voucherState = eap_EnumItem.ID
                 where SA_SaleDelivery.id in 
                (select voucherId from SA_SaleDeliverySourceRelation 
                where idsourcevouchertype='43'
                and sourceVoucherId=" + saleOrderDTO.ID.ToString() + ")";
            dbSession.findDataTable(sql);
            deliveryCode.Title = "销货单号";
            // SaleOrderInfo.SetVoucherCode receives the query text and fills the delivery code
            // entry.
            SaleOrderInfo.SetVoucherCode(sql, deliveryCode);
            informationControl.StateContent.Add(deliveryCode);
            return informationControl;
        }
    }
}
