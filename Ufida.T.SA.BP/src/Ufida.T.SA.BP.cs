/*
 * Validates sales delivery and sales order vouchers and gathers every problem as a list of
 * exceptions instead of throwing. SACheckBase.Check runs the shared steps in order: amount-edit
 * permission, the voucher service data check, currency, customers, department, clerk, delivery
 * mode, and per-line project, warehouse and quantity checks. Each subclass calls base.Check first,
 * stops early when BreakCheck is set or when a customer has no settlement customer, and then adds
 * its own header, line, credit, low-price and settlement-project checks. Callers set VoucherInfo
 * and OrigVoucherInfo before calling Check, because both are read during validation. Some checks
 * also change the DTO, for example by clearing line locations and warehouses.
 */
#region using
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.AA.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.BusinessApplication;
using Ufida.T.EAP.DBLayer;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.Utils;
using Ufida.T.EAP.VoucherDesign;
using Ufida.T.SA.BE;
using Ufida.T.SA.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.SCM.DTO;
using Ufida.T.UA.SA;
using SCMCheckDepartment = Ufida.T.SCM.Base.SCMCheckDepartment;
#endregion
namespace Ufida.T.SA.BP
{
    using VoucherInfo = Ufida.T.EAP.SystemObject.VoucherInfo;


    #region 基类
    /// <summary>
    /// 销售类单据基类
    /// </summary>
    public class SACheckBase
    {
        /// <summary>
        /// 单据操作中止标志
        /// </summary>
        protected bool BreakCheck { set; get; }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="voucherTypeCode"></param>
        public SACheckBase(SADTO dto, string voucherTypeCode)
        {
            // Neither argument is null-checked here, and Check dereferences both DTO and
            // VoucherTypeCode.
            DTO = dto;
            VoucherTypeCode = voucherTypeCode;
            // Only the base Check sets BreakCheck to true, when the permission check or the
            // service data check fails. Subclasses read it after base.Check so they can return
            // without running their own checks.
            BreakCheck = false;
        }

        /// <summary>
        /// 单据类型编码
        /// </summary>
        protected string VoucherTypeCode { get; set; }

        /// <summary>
        /// 单据基类
        /// </summary>
        protected SADTO DTO { set; get; }
        /// <summary>
        /// 单据信息
        /// </summary>
        public VoucherInfo VoucherInfo { set; get; }

        /// <summary>
        /// 原始的VoucherInfo，校验的时候使用
        /// </summary>
        public VoucherInfo OrigVoucherInfo { set; get; }
        /// <summary>
        /// IdVoucherType
        /// </summary>
        protected virtual string IdVoucherType
        {
            get
            {
                // The base returns an empty string. Each subclass overrides it with its own
                // identifier, which is then passed to every field checker it creates.
                return string.Empty;
            }
        }

        /// <summary>
        /// 判断是否可以添加错误信息到List。
        /// </summary>
        /// <param name="errList"></param>
        /// <param name="ex"></param>
        protected void Add(IList<Exception> errList, Exception ex)
        {
            // Checker methods return null when a field passes, so only real failures are appended.
            // errList itself must not be null.
            if ((ex != null))
            {
                errList.Add(ex);
            }
        }

        /// <summary>
        /// 当表头不存在仓库维度时，验证表体是否存在有仓库。
        /// </summary>
        /// <returns></returns>
        protected virtual bool IsExistWarehouseInDetail()
        {
            // The default false means no header-level warehouse hint is sent to the service data
            // check.
            return false;
        }

        /// <summary>
        /// 当表头不存在项目维度时，验证表体是否存在有项目。
        /// </summary>
        /// <returns></returns>
        protected virtual bool IsExistProjectInDetail()
        {
            return false;
        }

        /// <summary>
        /// 单据检查
        /// </summary>
        public virtual IList<System.Exception> Check()
        {


            // Errors and warnings are collected separately. Warnings are merged into errList for
            // each detail line, so the caller receives both in one list.
            IList<Exception> errList = new List<Exception>();
            IList<Exception> warnList = new List<Exception>();
            // Without edit permission on the Amount field, every later check is skipped.
            // BreakCheck is set so that subclasses also return at once.
            if (!SCMAuth.IsHasEditFieldAuth(VoucherTypeCode, "Amount"))
            {//无金额字段编辑权限
                var bex = new BusinessException("SA_Error_ImportNoAmout");
                errList.Add(bex);
                BreakCheck = true;
                return errList;
            }
            try
            {
                // The data check runs against OrigVoucherInfo, not VoucherInfo. Any exception it
                // throws ends the whole check and is reported below.
                IVoucherService ser = ServiceFactory.getService() as IVoucherService;

                // The dictionary maps "head" to fields the data check must validate on the header
                // because the lines carry them. If lines have both a warehouse and a project, it
                // becomes {"head": ["Warehouse", "Project"]}; if they have neither, it stays
                // empty.
                var dic = new Dictionary<string, List<string>>();
                var isExistWarehouseInDetail = IsExistWarehouseInDetail();//表体是否存在仓库。
                var isExistProjectInDetail = IsExistProjectInDetail();//表体是否存在项目。
                if (isExistWarehouseInDetail)//表体存在仓库时，需要设置表头中对仓库验证
                {
                    dic.Add("head", new List<string>() { "Warehouse" });
                }
                if (isExistProjectInDetail)
                {
                    // This guard is needed because calling Add again on an existing "head" key
                    // would throw ArgumentException when both a warehouse and a project are
                    // present.
                    if (dic.ContainsKey("head"))
                    {
                        dic["head"].Add("Project");
                    }
                    else
                    {
                        dic.Add("head", new List<string>() { "Project" });
                    }
                }
                ser.DataCheck(OrigVoucherInfo, DTO, 0, dic, true);

            }
            catch (Exception ex)
            {
                // A data-check failure is fatal: its exception is the only error returned, and
                // BreakCheck stops the subclass checks.
                BreakCheck = true;
                errList.Add(ex);
                return errList;
            }

            #region 基本数据检查

            #region 币种
            // A missing currency is an error only when the multi-currency option is enabled.
            if (DTO.GetFieldValue("Currency") == null && SCMOption.HasMultiCurrency())
            {//币种不存在时
                errList.Add(new BusinessException("SA_Ext_042"));
            }

            var currence = SCMAA.GetNative();//核算币
            // When the voucher currency has the same ID as the native currency, the exchange rate
            // must be exactly 1. For example, the native currency with a rate of 6.5 adds
            // ClientTip_Common_IsNative.
            if (DTO.GetFieldValue("Currency") != null && ((DTO.GetFieldValue("Currency") as CurrencyDTO).ID).ToString() == (currence.ID).ToString() && (decimal)DTO.GetFieldValue("ExchangeRate") != 1M)
            {
                errList.Add(new BusinessException("ClientTip_Common_IsNative"));
            }
            #endregion

            ///关联表头和单据体的检查
            CheckComposite.Check(DTO, errList);

            #region 客户
            SCMCheckPartner customerCheck = null;
            // SA05 uses the subclass voucher type identifier for the customer check; every other
            // voucher type code passes the fixed value "6".
            if (VoucherTypeCode == "SA05")
            {
                customerCheck = new SCMCheckPartner(DTO, IdVoucherType, "Customer");
            }
            else//其他单据类型，重置检查类型
            {
                customerCheck = new SCMCheckPartner(DTO, "6", "Customer");
            }

            // The null/empty result is always added, but the customer-type and disabled checks run
            // only when a customer is present.
            Add(errList, customerCheck.CheckIsnullOrEmpty());
            if (DTO.Customer != null)
            {
                //检查客户是否可用
                Add(errList, customerCheck.CheckIsCustomer());
                Add(errList, customerCheck.CheckDisable());
            }

            //非tpluspop版本，校验结算客户
            if (!SCMSystem.GetVersonInfo().ToLower().Equals("tpluspop"))
            {
                // The settlement customer is validated only when the lower-cased version string is
                // not "tpluspop". It follows the same null-then-detail pattern as the customer.
                var settleCustomerCheck = new SCMCheckPartner(DTO, IdVoucherType, "SettleCustomer");
                Add(errList, settleCustomerCheck.CheckIsnullOrEmpty());
                if (DTO.GetFieldValue("SettleCustomer") != null)
                {
                    Add(errList, settleCustomerCheck.CheckIsCustomer());
                    Add(errList, settleCustomerCheck.CheckDisable());
                }
            }

            #endregion

            #region 部门 人员
            var departCheck = new SCMCheckDepartment(DTO, IdVoucherType, "Department");
            // The disabled and end-node checks run only when the department passed the null/empty
            // check, so a missing department yields a single error rather than several.
            var depart = departCheck.CheckIsnullOrEmpty();
            if (depart != null)
            {
                errList.Add(depart);
            }
            else
            {
                Add(errList, departCheck.CheckDisable());
                Add(errList, departCheck.CheckIsEndNode());
            }

            var personCheck = new SCMCheckPerson(DTO, IdVoucherType, "Clerk");
            // The clerk follows the same rule: the disabled check runs only if the clerk is
            // present.
            var person = personCheck.CheckIsnullOrEmpty();
            if (person != null)
            {
                errList.Add(person);
            }
            else
            {
                Add(errList, personCheck.CheckDisable());
            }

            //枚举型不是必录字段,一定要检查下是否存在
            var enumCheck = new SCMCheckEnumField(DTO, IdVoucherType, "DeliveryMode");
            // Concat followed by ToList replaces errList with a new list that has every enum-field
            // error appended.
            errList = errList.Concat(enumCheck.CheckEnumFieldAll()).ToList();
            #endregion
            #endregion

            #region 单据体检查
            // Every detail returned by GetDetails is treated as a SaDetailDTO, and each one gets
            // its own project, warehouse and quantity checks.
            foreach (SaDetailDTO voucherDetailDto in ((SCMVoucherBaseDTO)DTO).GetDetails())
            {
                var proCheck = new SCMCheckProject(voucherDetailDto, IdVoucherType, "Project");
                var warCheck = new SCMCheckWareHouse(voucherDetailDto, IdVoucherType, "WareHouse", "InventoryLocation");
                // The disabled check runs only when the project passed the null/empty check,
                // giving one error per line at most from this step.
                var proBe = proCheck.CheckIsnullOrEmpty();
                if (proBe != null)
                {
                    errList.Add(proBe);
                }
                else
                {
                    //检查项目是否存在
                    Add(errList, proCheck.CheckDisable());
                }
                // With process merge or automatic stock orders on, a disabled warehouse only
                // produces warnings. Otherwise the line's location is cleared and warnList is
                // replaced by the result of the warehouse-without-location check.
                if (SCMOption.HasSAProcessMerge() || SCMOption.IsDeliveryOrderAutoStockOrder)
                {
                    Add(warnList, warCheck.CheckDisable());
                }
                else
                {
                    //清空表体货位
                    voucherDetailDto.SetFieldValue("InventoryLocation", string.Empty);
                    // The location name and its id are cleared together, so the line keeps no
                    // leftover id after the name is emptied.
                    voucherDetailDto.SetFieldValue("IdInventoryLocation", null);

                    //检查仓库是否存在对应货位信息
                    warnList = warCheck.CheckWareHouseNoHasposition();
                }
                // This merge runs once per line. In the first branch warnList keeps growing across
                // lines, while the second branch replaces it for each line.
                errList = SCMCheckPub.MergeErrorList(errList, warnList);
                // 销售出库单：退款补差行数量不必填，正常行（非劳务费）数量必填
                if (voucherDetailDto is SaleDeliveryDetailDTO)
                {
                    var flag = voucherDetailDto.GetFieldValue("RefundDifferenceFlag") as EnumItem;
                    bool isNormal = false;
                    // A missing flag counts as a normal line. Only normal lines whose inventory is
                    // not a labor cost must have a nonzero quantity; for example, a
                    // refund-difference line with quantity 0 passes.
                    if (flag == null || (flag != null && flag.Code == RefundDifferenceFlag.Normal.Code))
                    {
                        isNormal = true;
                    }
                    if (isNormal && voucherDetailDto.Inventory != null && !voucherDetailDto.Inventory.IsLaborCost)//劳务费不能录入数量,所以劳务费类不必填写
                    {
                        if (!voucherDetailDto.Quantity.HasValue || voucherDetailDto.Quantity.Value == 0)
                        {
                            // TransCodeToIndex turns the line Code into the line index used in the
                            // error message.
                            errList.Add(new BusinessException("SCM_Common_InventoryUnitQuantity", SCMCheckPub.TransCodeToIndex(voucherDetailDto.Code)));
                        }
                    }
                }

                var detailUnit2 = voucherDetailDto.GetFieldValue("Unit2") as UnitDTO;
                // When the secondary unit is the main unit, quantity2 must be present on the line.
                if (detailUnit2 != null && detailUnit2.IsMainUnit && voucherDetailDto.GetFieldValue("quantity2") == null)
                {
                    errList.Add(new BusinessException("SCM_Common_InventoryMainUnitQuantity", SCMCheckPub.TransCodeToIndex(voucherDetailDto.Code)));
                }
            }
            #endregion
            // Errors and merged warnings are returned together; an empty list means every check
            // passed.
            return errList;
        }
    }
    #endregion

    #region 类-->销售发货
    /// <summary>
    /// 销售发货检查
    /// </summary>
    public class SaleDeliveryCheck : SACheckBase
    {
        /// <summary>
        /// The DTO is stored in the base as an SADTO and cast back through CurrentDTO.
        /// </summary>
        public SaleDeliveryCheck(SaleDeliveryDTO dto, string voucherTypeCode) : base(dto, voucherTypeCode)
        {

        }
        /// <summary>
        /// 当前DTO
        /// </summary>
        private SaleDeliveryDTO CurrentDTO
        {
            get
            {
                return (SaleDeliveryDTO)DTO;
            }
        }

        /// <summary>
        /// IdVoucherType
        /// </summary>
        protected override string IdVoucherType
        {
            get
            {
                // This value is passed as the voucher type identifier to every field checker in
                // the base and in this class.
                return "104";
            }
        }
        /// <summary>
        /// 单据检查
        /// </summary>
        public override System.Collections.Generic.IList<System.Exception> Check()
        {
            // The shared checks run first. The settlement-line project checks below run even when
            // the base set BreakCheck.
            var resultBaseCheck = base.Check();

            foreach (var item in CurrentDTO.SaleDeliverySettlements)
            {
                // 需要结算项目才要检查单据体项目
                if (!SCMOption.ARAPProjectManagement)
                {
                    // The option is the same on every pass, so when project management is off no
                    // settlement line is checked at all.
                    continue;
                }
                var proCheck = new SCMCheckProject(item, IdVoucherType, "Project");
                var proBe = proCheck.CheckIsnullOrEmpty();
                if (proBe != null)
                {
                    resultBaseCheck.Add(proBe);
                }
                else
                {
                    //检查项目是否存在
                    Add(resultBaseCheck, proCheck.CheckDisable());
                }
            }


            // After a permission or data-check failure, only the base errors and the settlement
            // project errors are returned.
            if (BreakCheck)
            {
                return resultBaseCheck;
            }

            //未录入结算客户而存在客户时，不再继续检查
            if (DTO.GetFieldValue("SettleCustomer") == null && DTO.Customer != null)
            {
                // Returning here keeps the errors collected so far and skips every
                // delivery-specific check below.
                return resultBaseCheck;
            }
            // Only business type codes "15" and "16" are accepted. Any other code, or a null type,
            // adds SA_Ext_026 and ends the check.
            if (CurrentDTO.BusinessType == null || (CurrentDTO.BusinessType.Code != "15"
                && CurrentDTO.BusinessType.Code != "16"))
            {
                resultBaseCheck.Add(new BusinessException("SA_Ext_026"));
                return resultBaseCheck;
            }
            // Account administrators skip this step. Other users need SA04 Import for code "15"
            // and SA17 Import for code "16"; missing either adds one error and returns.
            if (CurrentDTO.BusinessType != null && !SCMSystem.GetUserInfo().IsAccountAdmin)
            {
                //SA04 Import 不是账套管理员时要判断是否有访问权限
                if (CurrentDTO.BusinessType.Code == "15")
                {
                    if (!SCMAuth.HaveFucAuth("SA04", "Import"))
                    {
                        resultBaseCheck.Add(new BusinessException("SA_SaleDelivery_Err_0001"));
                        return resultBaseCheck;
                    }
                }
                else
                {
                    //SA17 Import
                    if (!SCMAuth.HaveFucAuth("SA17", "Import"))
                    {
                        resultBaseCheck.Add(new BusinessException("SA_SaleDelivery_Err_0001"));
                        return resultBaseCheck;
                    }
                }
            }


            /*start 发运员*/
            var personCheckSend = new SCMCheckSendPerson(CurrentDTO,CurrentDTO, OrigVoucherInfo);
            // Shipping-person checks use both the current DTO and OrigVoucherInfo, and all their
            // results are appended.
            resultBaseCheck = resultBaseCheck.Concat(personCheckSend.CheckPersonAll()).ToList();
            /*end 发运员*/

            /*start 自定义项*/
            var vchUserDefCheck = new SCMCheckVchUserDefItem();
            // User-defined items are checked against VoucherInfo, not OrigVoucherInfo.
            resultBaseCheck = resultBaseCheck.Concat(vchUserDefCheck.CheckVchUserDefItem(CurrentDTO, VoucherInfo)).ToList();
            /*end 自定义项*/

            if (CurrentDTO.VoucherDate < SaleOption.SystemInuseDate)
            {
                // A voucher dated before the system in-use date is rejected, but the line checks
                // still run.
                resultBaseCheck.Add(new BusinessException("ClientTip_Common_VoucherDateError2"));
            }
            // This counts refund-difference lines so the header warehouse can be cleared when
            // every line is one.
            var detailCount = 0;
            foreach (var item in CurrentDTO.SaleDeliveryDetails)
            {
                //存货check 存货不能为空
                var inteCheck = new SCMCheckInventory(item, IdVoucherType, "Inventory");
                //校验有效期
                if (VoucherTypeCode == "SA04")
                {
                    // The expiry check runs only for SA04, and its results are appended only when
                    // it returns a non-null list.
                    var resultExpiry = new SCMCheckInventoryExpiry(CurrentDTO, item).Check();
                    if (resultExpiry != null)
                    {
                        resultBaseCheck = Enumerable.ToList(System.Linq.Enumerable.Concat(resultBaseCheck, resultExpiry));
                    }
                }
                foreach (Exception be in inteCheck.CheckInventory())
                {
                    resultBaseCheck.Add(be);
                }
                if (item.IsPresent)
                {
                    if (item.TaxAmount != null && item.TaxAmount != 0)
                    {
                        var exption = new BusinessException("SA_Error_00001");
                        // The message position is Code plus one, so a line with Code "0" is
                        // reported as line "1".
                        exption.OperatingValue = (Convert.ToInt32(item.Code) + 1).ToString();
                        resultBaseCheck.Add(exption);
                    }
                }
                var detailCode = SCMCheckPub.TransCodeToIndex(item.Code);
                #region 退补按钮
                if (item.RefundDifferenceFlag != null && item.RefundDifferenceFlag.Code == RefundDifferenceFlag.RefundDifference.Code)
                {
                    detailCount++;
                    if (item.Warehouse!=null)
                    {
                        // A refund-difference line loses its warehouse on the DTO itself. Batch,
                        // production date, expiry date and the present flag must all be empty, and
                        // each violation adds its own error tagged with the line index.
                        item.Warehouse = null;
                        item.Idwarehouse = null;
                    }
                    if (!string.IsNullOrEmpty(item.Batch))
                    {
                        var exption = new BusinessException("SCM_RefundDifferenceFlagValidateBatch");
                        exption.OperatingValue = detailCode;
                        resultBaseCheck.Add(exption);
                    }
                    // default(DateTime) marks an unset date, so any other value on a
                    // refund-difference line is an error.
                    if (item.ProductionDate != default(DateTime))
                    {
                        var exption = new BusinessException("SCM_RefundDifferenceFlagValidateProductionDate");
                        exption.OperatingValue = detailCode;
                        resultBaseCheck.Add(exption);
                    }
                    if (item.ExpiryDate != default(DateTime))
                    {
                        var exption = new BusinessException("SCM_RefundDifferenceFlagValidateExpiryDate");
                        exption.OperatingValue = detailCode;
                        resultBaseCheck.Add(exption);
                    }
                    if (item.IsPresent)
                    {
                        var exption = new BusinessException("SCM_RefundDifferenceFlagValidateIsPresent");
                        exption.OperatingValue = detailCode;
                        resultBaseCheck.Add(exption);
                    }
                }
                #endregion
            }
            // With no detail lines, both counts are 0, so the header warehouse is also cleared for
            // an empty voucher.
            if (detailCount == CurrentDTO.SaleDeliveryDetails.Count)
            {
                CurrentDTO.Warehouse = null;
                CurrentDTO.Idwarehouse = null;
            }

            // Any earlier error skips the credit, low-price, settlement-project and installment
            // checks.
            if (resultBaseCheck.Count > 0)
            {
                return resultBaseCheck;
            }

            // 以上的校验不通过，后面的校验无需做校验
            try
            {
                var ctrl = new SCMPirceControl();
                // Credit and low-price checks report problems by throwing. They share one try
                // block, so a credit failure means LowPriceControl does not run.
                Ufida.T.SCM.Base.SCMCredit.CredditValidate(CurrentDTO, SCMOption.IsNeedAudit("SA04"));
                ctrl.LowPriceControl(CurrentDTO);
            }
            catch (Exception exp)
            {
                resultBaseCheck.Add(exp);
            }
            // 结算项目校验
            if (SCMOption.ARAPProjectManagement)
            {
                var bizCon = new SaleDeliveryBP();
                // VerifyPM returns a message key; an empty or null result means the settlement
                // projects are valid.
                String verifyResult = bizCon.VerifyPM(CurrentDTO);
                if (!string.IsNullOrEmpty(verifyResult))
                {
                    resultBaseCheck.Add(new BusinessException(verifyResult));
                }
            }

            // 参数不允许分期售卖时，收款方式为分期售卖则报错提示。
            if (!Ufida.T.SCM.Base.AccInformation.AccInformation.GetBoolSaleOrderInstallmentPlan)
            {
                // The null-conditional operators make a null DTO or receive type compare unequal
                // to the installment code, so no error is added.
                if (CurrentDTO?.ReciveType?.Code == SaleReciveType.Installment.Code)
                {
                    resultBaseCheck.Add(new BusinessException("SA_Check_SaleOrderInstallImentPlan_NotEnable"));
                }
            }

            return resultBaseCheck;
        }

        /// <summary>
        /// 当表头不存在仓库维度时，验证表体是否存在有仓库。
        /// </summary>
        /// <returns></returns>
        protected override bool IsExistWarehouseInDetail()
        {
            if (CurrentDTO != null && CurrentDTO.SaleDeliveryDetails != null)
            {
                // This returns true when any delivery line has a non-empty warehouse id, which
                // adds "Warehouse" to the header hints for the base data check.
                return CurrentDTO.SaleDeliveryDetails.ToList().Exists(item => (item.Idwarehouse != null && !string.IsNullOrEmpty(item.Idwarehouse.ToString())));
            }
            return false;
        }

        /// <summary>
        /// 当表头不存在项目维度时，验证表体是否存在有项目。
        /// </summary>
        /// <returns></returns>
        protected override bool IsExistProjectInDetail()
        {
            if (CurrentDTO != null && CurrentDTO.SaleDeliveryDetails != null)
            {
                // This returns true when any delivery line has a non-empty project id, which adds
                // "Project" to the header hints.
                return CurrentDTO.SaleDeliveryDetails.ToList().Exists(item => (item.Idproject != null && !string.IsNullOrEmpty(item.Idproject.ToString())));
            }
            return false;
        }
    }
    #endregion

    #region 类-->销售订单
    /// <summary>
    /// 销售订单检查
    /// </summary>
    public class SaleOrderCheck : SACheckBase
    {
        /// <summary>
        /// The order DTO is stored in the base and recovered through CurrentDTO.
        /// </summary>
        public SaleOrderCheck(SaleOrderDTO dto, string voucherTypeCode) : base(dto, voucherTypeCode)
        {

        }
        /// <summary>
        /// 当前DTO
        /// </summary>
        private SaleOrderDTO CurrentDTO
        {
            get
            {
                return (SaleOrderDTO)DTO;
            }
        }

        /// <summary>
        /// IdVoucherType
        /// </summary>
        protected override string IdVoucherType
        {
            get
            {
                // This value is passed as the voucher type identifier to every field checker for
                // orders.
                return "43";
            }
        }
        /// <summary>
        /// 单据检查
        /// </summary>
        public override System.Collections.Generic.IList<System.Exception> Check()
        {
            // Unlike delivery, settlement lines are not checked here. A base failure returns at
            // once.
            var resultBaseCheck = base.Check();

            if (BreakCheck)
            {
                return resultBaseCheck;
            }

            //未录入结算客户而存在客户时，不再继续检查
            if (DTO.GetFieldValue("SettleCustomer") == null && DTO.Customer != null)
            {
                return resultBaseCheck;
            }
            /*start 自定义项*/
            var vchUserDefCheck = new SCMCheckVchUserDefItem();
            // User-defined items are validated against VoucherInfo.
            resultBaseCheck = resultBaseCheck.Concat(vchUserDefCheck.CheckVchUserDefItem(CurrentDTO, VoucherInfo)).ToList();
            /*end 自定义项*/
            foreach (var voucherDetailDto in CurrentDTO.SaleOrderDetails)
            {
                // Inventory checks run for every order line, and all their results are appended.
                var ass = new SCMCheckInventory(voucherDetailDto, IdVoucherType, "Inventory");
                var resultInve = ass.CheckInventory();
                foreach (var be in resultInve)
                {
                    resultBaseCheck.Add(be);
                }
                if (voucherDetailDto.IsPresent)
                {
                    if (voucherDetailDto.TaxAmount != null && voucherDetailDto.TaxAmount != 0)
                    {
                        var exption = new BusinessException("SA_Error_00001");
                        // A present line with a nonzero tax amount reports its position as Code
                        // plus one, for example Code "2" becomes "3".
                        exption.OperatingValue = (Convert.ToInt32(voucherDetailDto.Code) + 1).ToString();
                        resultBaseCheck.Add(exption);
                    }
                }
            }
            try
            {
                // Unlike delivery, credit and low-price checks run even when earlier errors exist.
                // Each has its own try block, so one failure does not skip the other. The audit
                // option is looked up with the passed VoucherTypeCode.
                SCMCredit.CredditValidate(CurrentDTO, SCMOption.IsNeedAudit(VoucherTypeCode));
            }
            catch (Exception exp)
            {
                resultBaseCheck.Add(exp);
            }

            // 低价控制-公共的检查
            try
            {
                var ctrl1 = new SCMPirceControl();

                ctrl1.LowPriceControl(CurrentDTO);
            }
            catch (Exception exp)
            {
                resultBaseCheck.Add(exp);
            }

            //结算项目校验
            if (SCMOption.ARAPProjectManagement)
            {
                // A non-empty result from VerifyPM is used as the error message key.
                var bizCon = new SaleOrderBP();
                String verifyResult = bizCon.VerifyPM(CurrentDTO);
                if (!string.IsNullOrEmpty(verifyResult))
                {
                    resultBaseCheck.Add(new BusinessException(verifyResult));
                }
            }

            return resultBaseCheck;
        }

        /// <summary>
        /// 当表头不存在仓库维度时，验证表体是否存在有仓库。
        /// </summary>
        /// <returns></returns>
        protected override bool IsExistWarehouseInDetail()
        {
            if (CurrentDTO != null && CurrentDTO.SaleOrderDetails != null)
            {
                // This returns true when any order line has a non-empty warehouse id, which feeds
                // the base data-check header hints.
                return CurrentDTO.SaleOrderDetails.ToList().Exists(item => (item.Idwarehouse != null && !string.IsNullOrEmpty(item.Idwarehouse.ToString())));
            }
            return false;
        }

        /// <summary>
        /// 当表头不存在项目维度时，验证表体是否存在有项目。
        /// </summary>
        /// <returns></returns>
        protected override bool IsExistProjectInDetail()
        {
            if (CurrentDTO != null && CurrentDTO.SaleOrderDetails != null)
            {
                // This returns true when any order line has a non-empty project id; a null DTO or
                // null detail list gives false.
                return CurrentDTO.SaleOrderDetails.ToList().Exists(item => (item.Idproject != null && !string.IsNullOrEmpty(item.Idproject.ToString())));
            }
            return false;
        }
    }
    #endregion
}
