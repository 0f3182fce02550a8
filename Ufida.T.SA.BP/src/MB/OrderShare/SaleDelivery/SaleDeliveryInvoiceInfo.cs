/*
 * Builds the invoicing status block for a sale delivery voucher, or returns null when the template
 * has no "InvoiceInfo" section or the voucher is excluded by state, invoice type, counteract flag
 * or having no non-gift lines. SaleDeliveryInfo.GetExternDeliveryExecuteInfo counts fully invoiced
 * and uninvoiced lines, using invoiced minus counteracted quantity, and those counts pick the
 * status text. If IsGetFollowState was set to true before FindInfo runs, related sales invoices
 * are also queried and their voucher codes and invoice numbers are added as two content rows.
 */
using Ufida.T.EAP.Dal;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.MB;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.BusinessApplication;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Ufida.T.SA.BP.MB.OrderShare.SaleDelivery
{
    /// <summary>
    /// 销货单发票信息
    /// </summary>
    public class SaleDeliveryInvoiceInfo : SaleDeliveryContex, IDeliveryVoucherInfo
    {
        /// <summary>
        /// Written only through IsGetFollowState and false unless set, so the follow-up invoice
        /// query is skipped by default.
        /// </summary>
        private bool getFollowState;

        /// <summary>
        /// 是否获取后续单信息
        /// </summary>
        public bool IsGetFollowState { set { getFollowState = value; } }

        /// <summary>
        /// 获取销货单发票信息
        /// </summary>
        /// <param name="saleDeliveryDTO"></param>
        /// <returns></returns>
        public MBState FindInfo(SaleDeliveryDTO saleDeliveryDTO)
        {
            if (!templateInfo.Contains("InvoiceInfo"))
                return null;
            if (saleDeliveryDTO.VoucherState != null && saleDeliveryDTO.VoucherState.Id == "181")
                return null;
            if (saleDeliveryDTO.InvoiceType != null && saleDeliveryDTO.InvoiceType.Id == "203")
                return null;

            //选单了零售退货销货单的不可见
            if (saleDeliveryDTO.IsCounteractDelivery)
                return null;

            // Only non-gift lines (IsPresent false) are used for the emptiness check and the
            // no-invoice override below. A voucher made only of gift lines gets no block.
            List<SaleDeliveryDetailDTO> saleDeliveryDetails = saleDeliveryDTO.SaleDeliveryDetails.Where(a => a.IsPresent == false).ToList();
            if (saleDeliveryDetails.Count() == 0)
                return null;

            MBState mbInvoice = new MBState();
            mbInvoice.StateTitle = ShowTitle;
            int haveInvoiceCount;
            int unInvoiceCount;

            // The two selectors give the net invoiced quantity in the main unit and in the second
            // unit. The counts come back through the out parameters.
            SaleDeliveryInfo.GetExternDeliveryExecuteInfo(saleDeliveryDTO, out haveInvoiceCount, out unInvoiceCount, a => a.InvoiceQuantity.GetValueOrDefault() - a.CounteractQuntity.GetValueOrDefault(),
                                                                                                                                        a => a.InvoiceQuantity2.GetValueOrDefault() - a.CounteractQuntity2.GetValueOrDefault(), "InvoiceInfo");

            // Counts are compared with all detail lines, gift lines included. With 3 lines:
            // haveInvoiceCount 3 gives fully invoiced, unInvoiceCount 3 gives not invoiced, and a
            // split such as 1 and 2 gives partly invoiced.
            if (haveInvoiceCount == saleDeliveryDTO.SaleDeliveryDetails.Count)
            {
                mbInvoice.StateValue = "已开票";
            }
            else if (unInvoiceCount == saleDeliveryDTO.SaleDeliveryDetails.Count)
            {
                mbInvoice.StateValue = "未开票";
            }
            else
            {
                mbInvoice.StateValue = "部分开票";
            }
            // This overrides the result above: if no non-gift line has a nonzero InvoiceQuantity,
            // the status is set to not invoiced whatever the counts said.
            if (saleDeliveryDetails.Where(a => a.InvoiceQuantity.GetValueOrDefault() != 0).Count() == 0)
            {
                mbInvoice.StateValue = "未开票";
            }

            #region 后续单
            if (getFollowState)
            {
                // Related invoices are reached through source relation rows with source voucher
                // type 104 and this delivery's ID. The enum item join supplies each invoice's
                // state name.
                string strSql = @"select b.code as Code,c.Name as VoucherName,b.SaleInvoiceNo from 
        SA_SaleInvoiceSourceRelation a
        left join SA_SaleInvoice b ON a.voucherId = b.id
        left join eap_EnumItem c ON c.id = b.voucherState
        where a.idsourcevouchertype = 104 and a.sourceVoucherId = " + saleDeliveryDTO.ID + "";

                MBStateContent content4 = new MBStateContent();
                content4.Title = "发票单号";
                MBStateContent content5 = new MBStateContent();
                content5.Title = "发票号";
                // SetInvoiceVoucherCode fills both content items from one query. The order they
                // are added fixes the display order: invoice voucher code first, then invoice
                // number.
                SaleOrderInfo.SetInvoiceVoucherCode(strSql, content4, content5);
                mbInvoice.StateContent.Add(content4);
                mbInvoice.StateContent.Add(content5);
            }
            #endregion

            return mbInvoice;
        }
    }
}
