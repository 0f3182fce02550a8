/*
 * Validates an imported opening sale delivery on top of the shared SACheckBase checks. Check
 * starts from the base result and returns early when the base sets BreakCheck, when SettleCustomer
 * is empty but a customer is set, or when the business type is not accepted. Otherwise it gathers
 * errors from the voucher date, user-defined items and each line's inventory and expiry. It runs
 * the credit check only when nothing has failed by then. The two overrides tell the base whether
 * any detail line names a warehouse or a project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.DTO;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SCM.Base;
using Ufida.T.SA.BE;
using Ufida.T.SCM.DTO;

namespace Ufida.T.SA.BP
{
    public class OrigSaleDeliveryCheck : SACheckBase
    {
        public OrigSaleDeliveryCheck(SaleDeliveryDTO dto, string voucherTypeCode)
            : base(dto, voucherTypeCode)
        {
        }

        #region 检查通用属性

        /// <summary>
        /// 当前DTO
        /// </summary>
        private SaleDeliveryDTO CurrentDTO
        {
            get { return (SaleDeliveryDTO)this.DTO; }
        }

        /// <summary>
        /// This fixed voucher type id goes to the base class and to the per-line inventory checker.
        /// </summary>
        protected override string IdVoucherType { get { return "6"; } }

        #endregion

        /// <summary>
        /// 检查
        /// </summary>
        public override IList<Exception> Check()
        {
            IList<Exception> resultExceptions = base.Check();
            if (BreakCheck) return resultExceptions;

            //判断计价主体是否为空
            if (this.DTO.GetFieldValue("SettleCustomer") == null && this.DTO.Customer != null)
                return resultExceptions;

            // Only business type codes "15" and "16" are accepted, and a missing type also fails.
            // On failure the method returns at once, without checking the date or the lines.
            if (CurrentDTO.BusinessType == null || (CurrentDTO.BusinessType.Code != "15" && CurrentDTO.BusinessType.Code != "16"))
            {
                resultExceptions.Add(new BusinessException("SA_Ext_026"));
                return resultExceptions;
            }

            // The voucher must be dated strictly before the system in-use date. A later date adds
            // an error, but the remaining checks still run.
            if (CurrentDTO.VoucherDate >= Ufida.T.SA.BE.SaleOption.SystemInuseDate)
            {
                resultExceptions.Add(new BusinessException("ClientTip_Common_VoucherDateError"));
            }

            //检查自定义项
            SCMCheckVchUserDefItem checkheadDefItem = new SCMCheckVchUserDefItem();
            // Concat followed by ToList builds a new list each time, so resultExceptions is
            // replaced rather than added to.
            resultExceptions = resultExceptions.Concat(checkheadDefItem.CheckVchUserDefItem(CurrentDTO, this.VoucherInfo)).ToList();

            //检查
            foreach (SaleDeliveryDetailDTO deliveryDetailDTO in CurrentDTO.SaleDeliveryDetails)
            {
                //检查存货是否能出现在当前单据中
                SCMCheckInventory checkInventory = new SCMCheckInventory(deliveryDetailDTO, this.IdVoucherType, "Inventory");
                resultExceptions = resultExceptions.Concat(checkInventory.CheckInventory()).ToList();

                //检查有效期
                SCMCheckInventoryExpiry checkinventoryexpiry = new SCMCheckInventoryExpiry(CurrentDTO, deliveryDetailDTO);
                // The expiry checker may return null, and that result is skipped.
                var exceptions = checkinventoryexpiry.Check();
                if (exceptions != null)
                    resultExceptions = resultExceptions.Concat(exceptions).ToList();
            }
            //信用控制
            if (resultExceptions.Count > 0) return resultExceptions;
            // Any exception thrown by the credit validation is collected rather than passed up.
            // Whether SA04 needs auditing is passed to the validation as its second argument.
            try
            {
                SCMCredit.CredditValidate(CurrentDTO, SCMOption.IsNeedAudit("SA04"));
            }
            catch (Exception ex)
            {
                resultExceptions.Add(ex);
            }
            return resultExceptions;
        }

        protected override bool IsExistWarehouseInDetail()
        {
            // Returns true when at least one line has a warehouse id whose string form is not
            // empty. A null detail collection counts as no warehouse.
            if (CurrentDTO != null && CurrentDTO.SaleDeliveryDetails != null)
                return CurrentDTO.SaleDeliveryDetails.ToList().Exists(item => item.Idwarehouse != null && !string.IsNullOrEmpty(item.Idwarehouse.ToString()));
            return false;
        }

        protected override bool IsExistProjectInDetail()
        {
            if (CurrentDTO != null && CurrentDTO.SaleDeliveryDetails != null)
                return CurrentDTO.SaleDeliveryDetails.ToList().Exists(item => item.Idproject != null && !string.IsNullOrEmpty(item.Idproject.ToString()));
            return false;
        }
    }
}
