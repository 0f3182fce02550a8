/*
 * Builds the outbound status block for a sale delivery voucher. It returns null when the template
 * lacks "SaleOutInfo", SCMOption.HasSAProcessMerge() is true, the voucher state is 181, no line is
 * both normal and non-labor-cost, or the voucher is a counteract delivery.
 * SaleDeliveryInfo.GetSaleDeliveryExecuteInfo counts outbound and not-outbound lines from the
 * SaleOutQuantity selectors. An IsSaleOut code of "01" takes precedence over those counts. If
 * IsGetFollowState is true, quantity totals and the related outbound voucher codes are added.
 */
using Ufida.T.EAP.Dal;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.MB;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.BusinessApplication;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System;

namespace Ufida.T.SA.BP.MB.OrderShare.SaleDelivery
{
    /// <summary>
    /// 销货单销售出库信息
    /// </summary>
    public class SaleDeliverySaleOutInfo : SaleDeliveryContex, IDeliveryVoucherInfo
    {
        /// <summary>
        /// Written only through IsGetFollowState and false unless set, so the quantity rows and the
        /// outbound voucher query are skipped by default.
        /// </summary>
        private bool getFollowState;

        /// <summary>
        /// 是否获取后续单信息
        /// </summary>
        public bool IsGetFollowState { set { getFollowState = value; } }

        /// <summary>
        /// 查询销售出库信息
        /// </summary>
        /// <param name="saleDeliveryDTO"></param>
        /// <returns></returns>
        public MBState FindInfo(SaleDeliveryDTO saleDeliveryDTO)
        {
            if (!templateInfo.Contains("SaleOutInfo"))
                return null;
            if (SCMOption.HasSAProcessMerge())//有零售或礼包用餐时不取值
                return null;
            if (saleDeliveryDTO.VoucherState != null && saleDeliveryDTO.VoucherState.Id == "181")
                return null;
            // Only lines flagged RefundDifferenceFlag.Normal whose inventory is not a labor cost
            // take part. With none, no block is shown.
            if (saleDeliveryDTO.SaleDeliveryDetails.Where(a => a.RefundDifferenceFlag.Id == RefundDifferenceFlag.Normal.Id).Where(a => a.Inventory.IsLaborCost == false).Count() == 0)
                return null;

            //选单了零售退货销货单的不可见
            if (saleDeliveryDTO.IsCounteractDelivery)
                return null;

            MBState mbSaleOut = new MBState();
            mbSaleOut.StateTitle = ShowTitle;
            int haveOutCount;
            int unOutCount;

            SaleDeliveryInfo.GetSaleDeliveryExecuteInfo(saleDeliveryDTO, out haveOutCount, out unOutCount, a => a.SaleOutQuantity, a => a.SaleOutQuantity2);

            if (saleDeliveryDTO.IsSaleOut.Code == "01")
            {
                mbSaleOut.StateValue = "已出库";
            }
            else
            {
                // unOutCount is compared with the count of those same eligible lines. With 4
                // eligible lines, 4 gives not outbound and anything else gives partly outbound.
                if (unOutCount == saleDeliveryDTO.SaleDeliveryDetails.Where(a => a.Inventory.IsLaborCost == false).Where(a => a.RefundDifferenceFlag.Id == RefundDifferenceFlag.Normal.Id).Count())
                {
                    mbSaleOut.StateValue = "未出库";
                }
                else
                {
                    mbSaleOut.StateValue = "部分出库";
                }
                // The absolute outbound quantity is summed over all lines, so +5 and -5 do not
                // cancel. Only a true zero forces not outbound.
                if (saleDeliveryDTO.SaleDeliveryDetails.Sum(a => Math.Abs(a.SaleOutQuantity.GetValueOrDefault())) == 0)
                {
                    mbSaleOut.StateValue = "未出库";
                }
            }

            #region 后续单

            if (getFollowState)
            {

                MBStateContent content = new MBStateContent();
                content.Title = "销货数量";
                // Sums run over all lines. Sum over nullable decimals skips nulls.
                content.Value = SCMFormat.FormatQuantityIsControlQuantityValidDecimal(saleDeliveryDTO.SaleDeliveryDetails.Sum(a => a.Quantity)).ToString();
                mbSaleOut.StateContent.Add(content);

                MBStateContent content2 = new MBStateContent();
                content2.Title = "出库数量";
                content2.Value = SCMFormat.FormatQuantityIsControlQuantityValidDecimal(saleDeliveryDTO.SaleDeliveryDetails.Sum(a => a.SaleOutQuantity)).ToString();
                mbSaleOut.StateContent.Add(content2);

                MBStateContent content3 = new MBStateContent();
                content3.Title = "待出库数量";
                // Pending is quantity plus counteracted minus outbound over eligible lines, with
                // nulls taken as 0. For example, 10 + 0 - 4 gives 6.
                content3.Value = SCMFormat.FormatQuantityIsControlQuantityValidDecimal(saleDeliveryDTO.SaleDeliveryDetails.Where(a => a.Inventory.IsLaborCost == false).Where(a => a.RefundDifferenceFlag.Id == RefundDifferenceFlag.Normal.Id).Sum(a => a.Quantity.GetValueOrDefault() + a.CounteractQuntity.GetValueOrDefault() - a.SaleOutQuantity.GetValueOrDefault())).ToString();   //在途销货
                mbSaleOut.StateContent.Add(content3);



                // The first part lists inventory records linked to this delivery through source
                // relation type 104. The union adds source voucher codes of this delivery's lines
                // with source type 19, each labeled with enum item 189's name.
                string strSql = @"select b.code as Code,c.Name as VoucherName from ST_RDRecordSourceRelation a
            left join ST_RDRecord b ON a.voucherId = b.id
            left join eap_EnumItem c ON c.id = b.voucherState
            where a.idsourcevouchertype = 104 and a.sourceVoucherId = " + saleDeliveryDTO.ID + @" union select sourceVoucherCode as Code,
(select Name from eap_EnumItem where id = 189) as VoucherName from SA_SaleDelivery_b
  where idsourcevouchertype = 19 and idSaleDeliveryDTO =" + saleDeliveryDTO.ID + "";
                MBStateContent content4 = new MBStateContent();
                content4.Title = "出库单号";
                // Only this row carries the "DocNo" type.
                content4.Type = "DocNo";
                SaleOrderInfo.SetVoucherCode(strSql, content4);
                mbSaleOut.StateContent.Add(content4);
            }
            #endregion

            return mbSaleOut;
        }
    }
}
