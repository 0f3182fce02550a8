/*
 * Builds the approval status block for a sale delivery voucher on the mobile view. FindInfo
 * returns null when "AuditInfo" is not in the template list or when voucher type SA04 needs no
 * approval. Otherwise it returns the shared title with either the not-effective text alone, or the
 * effective text plus approver and approval time rows. TemplateInfo and DicShowTilte from the base
 * class must be set before FindInfo runs.
 */
using System;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Interface;
using Ufida.T.SA.BP;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.MB;
using Ufida.T.SM.Interface;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.EAP.Aop;
namespace Ufida.T.SA.BP.MB.OrderShare.SaleDelivery
{
    /// <summary>
    ///生效信息
    /// </summary>
    public class SaleDeliveryAuditInfo : SaleDeliveryContex, IDeliveryVoucherInfo
    {
        bool getFollowState;
        /// <summary>
        /// 取已处理状态时是否读取跟进状态
        /// </summary>
        public bool IsGetFollowState { set { getFollowState = value; } }
        /// <summary>
        /// 取单据已处理状态
        /// </summary>
        /// <param name="saleDeliveryDTO">发货单DTO（包含详细信息）</param>
        /// <returns></returns>
        public MBState FindInfo(SaleDeliveryDTO saleDeliveryDTO)
        {
            if (!templateInfo.Contains("AuditInfo"))
                return null;

            IVoucherTypeService voucherTypeService = ServiceFactory.getService() as IVoucherTypeService;

            if (!voucherTypeService.IsNeedAudit("SA04"))
            {
                return null;
            }
            // An unaudited voucher gets only the title and the "未生效" text, with no approver or
            // time rows.
            if (saleDeliveryDTO.VoucherState.Code == VoucherState.Unaudit.Code)
            {
                return new MBState { StateTitle = ShowTitle, StateValue = "未生效" };
            }
            MBState result = new MBState { StateTitle = ShowTitle, StateValue = "已生效" };
            MBStateContent content1 = new MBStateContent();
            content1.Title = "审批人";
            content1.Value = saleDeliveryDTO.Auditor;
            result.StateContent.Add(content1);

            MBStateContent content2 = new MBStateContent();
            content2.Title = "审批时间";
            // An unset audit date (DateTime.MinValue) still adds the approval time row, but leaves
            // its value unassigned instead of printing the minimum date.
            if (saleDeliveryDTO.AuditedDate != DateTime.MinValue)
            {
                content2.Value = TPDateTime.ToString(saleDeliveryDTO.AuditedDate, TPDateTime.ToStringStyle.Date);
            }
            result.StateContent.Add(content2);

            return result;
        }
    }
}
