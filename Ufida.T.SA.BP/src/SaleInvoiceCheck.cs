/*
 * Validates a sale invoice before it is saved, adding settlement-project, business-type,
 * permission, person, user-defined-item, date, inventory and refund-difference rules to the base
 * voucher check. Errors are collected into one list rather than thrown. The method returns early
 * at several gates, so the later, costlier checks for credit, minimum price and project management
 * run only when nothing failed before them. Check also changes the DTO: it clears warehouse data
 * from refund-difference rows, and from the header when every row is one. VoucherInfo and
 * OrigVoucherInfo must be set before calling Check, because the person and user-defined-item
 * checks read them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.SA.BE;
using Ufida.T.SA.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SA.DTO.Utils;
using Ufida.T.AA.DTO;
using Ufida.T.GL.DTO;
using Ufida.T.PR.DTO;
using Ufida.T.EAP.Cache;
using Ufida.T.BE;
using Ufida.T.SCM.DTO;

namespace Ufida.T.SA.BP
{
    public class SaleInvoiceCheck : SACheckBase
    {
        public SaleInvoiceCheck(SaleInvoiceDTO dto, string voucherTypeCode)
            : base(dto, voucherTypeCode) { }

        /// <summary>
        /// Identifier passed to the project and inventory checks as the voucher type.
        /// </summary>
        protected override string IdVoucherType { get { return "20"; } }

        /// <summary>
        /// Typed view of the base DTO; the constructor takes a SaleInvoiceDTO, so the cast matches
        /// what was passed in.
        /// </summary>
        private SaleInvoiceDTO CurrentDTO
        {
            get { return (SaleInvoiceDTO)DTO; }
        }

        public override IList<Exception> Check()
        {
            // Starts from the base class's findings, and every later step adds to or replaces this
            // list.
            IList<Exception> exceptions = base.Check();

            foreach (SaleInvoiceSettlementDTO item in CurrentDTO.SaleInvoiceSettlements)
            {
                //检查项目
                if (SCMOption.ARAPProjectManagement)
                {
                    SCMCheckProject checkProject = new SCMCheckProject(item, this.IdVoucherType, "Project");
                    // A null-or-empty project error replaces the disable check, so each settlement
                    // line reports at most one of the two.
                    BusinessException isnullOrEmpty = checkProject.CheckIsnullOrEmpty();
                    if (isnullOrEmpty != null)
                    {
                        exceptions.Add(isnullOrEmpty);
                    }
                    else
                    {
                        Add(exceptions, checkProject.CheckDisable());
                    }
                }                
            }
            // BreakCheck comes from the base check; when it is set, only the base and settlement
            // errors are returned.
            if (BreakCheck)
            {
                return exceptions;
            }
            // An invoice with a customer but no settlement customer field stops here and skips
            // every remaining check.
            if (DTO.GetFieldValue("SettleCustomer") == null && DTO.Customer != null)
            {
                return exceptions;
            }

            #region
            // Only business types "15" and "16" are accepted; any other code, or a missing type,
            // yields SA_Ext_026 and ends the check.
            if (CurrentDTO.BusinessType == null || (CurrentDTO.BusinessType.Code != "15" && CurrentDTO.BusinessType.Code != "16"))
            {
                exceptions.Add(new BusinessException("SA_Ext_026"));
                return exceptions;
            }

            // For type "15", a user who is not an account admin must hold the "Import" function
            // right on SA05; without it the check stops with this single error.
            if (CurrentDTO.BusinessType !=null && !SCMSystem.GetUserInfo().IsAccountAdmin && CurrentDTO.BusinessType.Code=="15")
            {
                if (!SCMAuth.HaveFucAuth("SA05", "Import"))
                {
                    exceptions.Add(new BusinessException("SA_SaleDelivery_Err_0001"));
                    return exceptions;
                }
            }

            //检查经手人是否停用
            SCMCheckSendPerson cspa = new SCMCheckSendPerson(CurrentDTO, CurrentDTO, OrigVoucherInfo);
            // Concat builds a new list, so exceptions is reassigned here rather than appended to.
            exceptions = exceptions.Concat(cspa.CheckPersonAll()).ToList();

            //检查自定义项、冻结
            SCMCheckVchUserDefItem sch = new SCMCheckVchUserDefItem();
            exceptions = exceptions.Concat(sch.CheckVchUserDefItem(CurrentDTO, VoucherInfo)).ToList();

            //检查日期
            if (CurrentDTO.VoucherDate < SaleOption.SystemInuseDate)
            {
                exceptions.Add(new BusinessException("ClientTip_Common_VoucherDateError2"));
            }

            int refundDifferenceNum = 0;
            foreach (SaleInvoiceDetailDTO item in CurrentDTO.SaleInvoiceDetails)
            {
                SCMCheckInventory ci = new SCMCheckInventory(item, IdVoucherType, "Inventory");
                if (VoucherTypeCode == "SA05")
                {
                    // Expiry checks run only for voucher type code SA05, and a null result is
                    // ignored.
                    IList<Exception> listEx = new SCMCheckInventoryExpiry(CurrentDTO, item).Check();
                    if (listEx != null)
                    {
                        exceptions = exceptions.Concat(listEx).ToList();
                    }
                }

                IList<Exception> exce = ci.CheckInventory();
                foreach (Exception e in exce)
                {
                    exceptions.Add(e);
                }

                // Gift rows must carry no tax amount. The error reports Code + 1, so a row with
                // Code "0" is reported as "1"; this relies on Code being numeric.
                if (item.IsPresent && item.TaxAmount != null && item.TaxAmount != 0)
                {
                    BusinessException e = new BusinessException("SA_Error_00001");
                    e.OperatingValue = (Convert.ToInt32(item.Code) + 1).ToString();
                    exceptions.Add(e);
                }

                // For a refund-difference row, the warehouse is removed, and batch, production
                // date, expiry date and gift flag must all be empty; each breach adds its own
                // error tagged with this row number.
                string rowLinNo = SCMCheckPub.TransCodeToIndex(item.Code);
                //退差标记校验
                if (item.RefundDifferenceFlag != null && item.RefundDifferenceFlag.Code == RefundDifferenceFlag.RefundDifference.Code)
                {
                    //用于记录本单退差标记为是的行数
                    refundDifferenceNum++;
                    //删除退差的行的仓库信息
                    if (item.Warehouse != null)
                    {
                        item.Warehouse = null;
                        item.Idwarehouse = null;
                    }
                    //检查批号
                    if (!String.IsNullOrEmpty(item.Batch))
                    {
                        var businessException = new BusinessException("SCM_RefundDifferenceFlagValidateBatch");
                        businessException.OperatingValue = rowLinNo;
                        exceptions.Add(businessException);
                    }
                    //生产日期
                    if (item.ProductionDate != DateTime.MinValue)
                    {
                        var businessException = new BusinessException("SCM_RefundDifferenceFlagValidateProductionDate");
                        businessException.OperatingValue = rowLinNo;
                        exceptions.Add(businessException);
                    }
                    //失效日期
                    if (item.ExpiryDate != DateTime.MinValue)
                    {
                        var businessException = new BusinessException("SCM_RefundDifferenceFlagValidateExpiryDate");
                        businessException.OperatingValue = rowLinNo;
                        exceptions.Add(businessException);
                    }
                    //赠品
                    if (item.IsPresent)
                    {
                        var businessException = new BusinessException("SCM_RefundDifferenceFlagValidateIsPresent");
                        businessException.OperatingValue = rowLinNo;
                        exceptions.Add(businessException);
                    }
                }
            }
            // When every row is a refund-difference row, the header warehouse is cleared too: 3 of
            // 3 rows clears it, 2 of 3 leaves it. With no detail rows both counts are 0, so the
            // header warehouse is also cleared.
            if (refundDifferenceNum == CurrentDTO.SaleInvoiceDetails.Count)
            {
                CurrentDTO.Warehouse = null;
                CurrentDTO.Idwarehouse = null;
            }
            #region 上游校验
            // Any error so far returns here, so the credit, price, project and installment checks
            // only run on an invoice that is otherwise valid.
            if (exceptions.Count > 0)
            {
                return exceptions;
            }
            #endregion
            #endregion

            #region 最低价控制检查
            // Credit validation and low-price control report failure by throwing. Only the first
            // exception thrown is recorded, so a credit failure means the price check never runs.
            try
            {
                SCMPirceControl pc = new SCMPirceControl();
                SCMCredit.CredditValidate(CurrentDTO, SCMOption.IsNeedAudit("SA05"));
                pc.LowPriceControl(CurrentDTO);
            }
            catch (Exception e)
            {
                exceptions.Add(e);
            }
            #endregion

            #region 项目管理检查
            if (SCMOption.ARAPProjectManagement)
            {
                var businessBP = new SaleInvoiceBP();
                // VerifyPM returns an error code, and an empty or null string means no problem.
                var result = businessBP.VerifyPM(CurrentDTO);
                if (!string.IsNullOrEmpty(result))
                {
                    exceptions.Add(new BusinessException(result));
                }
            }
            #endregion
            //SA84 合同分期付款
            if (!Ufida.T.SCM.Base.AccInformation.AccInformation.GetBoolSaleOrderInstallmentPlan)
            {
                // With the installment-plan feature off, an installment receive type is rejected;
                // the null-conditional chain treats a missing ReciveType as not installment.
                if (CurrentDTO?.ReciveType?.Code == SaleReciveType.Installment.Code)
                {
                    exceptions.Add(new BusinessException("SA_Check_SaleOrderInstallImentPlan_NotEnable"));
                }
            }

            return exceptions;
        }

        /// <summary>
        /// True when any detail row has a non-empty warehouse id; false when the detail list is
        /// null or has no such row.
        /// </summary>
        protected override bool IsExistWarehouseInDetail()
        {
            if (CurrentDTO is SaleInvoiceDTO && CurrentDTO.SaleInvoiceDetails != null)
            {
                return (CurrentDTO.SaleInvoiceDetails.ToList()).Exists((item) => { return item.Idwarehouse != null && !string.IsNullOrEmpty(item.Idwarehouse.ToString()); });

            }
            return false;
        }
        /// <summary>
        /// Same test as the warehouse one, applied to the detail rows' project ids.
        /// </summary>
        protected override bool IsExistProjectInDetail()
        {
            if (CurrentDTO is SaleInvoiceDTO && CurrentDTO.SaleInvoiceDetails != null)
            {
                return (CurrentDTO.SaleInvoiceDetails.ToList()).Exists((item) => { return item.Idproject != null && !string.IsNullOrEmpty(item.Idproject.ToString()); });
            }
            return false;
        }
    }
}
