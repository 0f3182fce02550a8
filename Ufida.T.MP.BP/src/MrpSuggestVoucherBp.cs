/*
 * Manages MRP suggestion records through four kinds of work: lifecycle operations, quick batch
 * edits, turning suggestions into manufacture or outsource orders, and spreading order detail
 * quantities back over their source suggestions. Each lifecycle operation first refreshes the
 * stored timestamp, then checks the VoucherState code ("00" saved, "01" audited, "02" closed),
 * calls the base class and copies the new progress onto the current user's generated copies.
 * Callers can skip steps through dynamic fields such as IsNotCheck, IsNotSynsTS and
 * IsNotSysUserSuggestion. Order generation reloads the suggestions, maps copies to their
 * originals, splits and merges them by rule, and saves one order per group, keeping any group that
 * fails as a draft.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ufida.T.BAP.BusinessApplication.BusinessVoucher;
using Ufida.T.BAP.BusinessApplication.Util;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Util;
using Ufida.T.EAP.Domains;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.SM.MessageCenter.DTO;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.SystemObject;
using Ufida.T.SCM.Base.PriceStrategy;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.OM.DTO;
using Ufida.T.OM.Interface;
using Ufida.T.MP.DTO;
using Ufida.T.UA.MP.MrpPra.FindByRelation;
using Ufida.T.EAP.Interface;
using Ufida.T.Process.Base;
using Ufida.T.Process.Base.Service;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.Base.SCMBaseData;
using Ufida.T.EAP.Manager;
using Ufida.T.SCM.DTO;
using Ufida.T.SCM.Help.Impl;
using Ufida.T.SCM.Interface;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.AA.DTO;
using Ufida.T.MP.Interface;
using Ufida.T.MP.BE;
using Ufida.T.UA.OM.OutSourceOrder.SourceAndTraceRelation;
using Ufida.T.SCM.Base.TypeEnum;
using System.Data;
using Ufida.T.MP.BP.Helper;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.DTOPersister;
using Ufida.T.EAP.Data;
using System.Runtime.CompilerServices;
using Ufida.T.UA.MP.MrpPra.UpdateBackMrpPra;
using Ufida.T.SCM.BusinessApplication.Util;
using Ufida.T.SCM.Base.ErpMessageCenter;

namespace Ufida.T.MP.BP
{
    using DTO = Ufida.T.EAP.Domains.DTO;

    /// <summary>
    /// MRP建议跟踪单 处理类
    /// </summary>
    public partial class MrpSuggestVoucherBp : BusinessVoucherBpBase<MrpSuggestVoucherBe, MRPSuggestionDTO>, IMrpSuggestVoucherService
    {

        /// <summary>
        /// Enum lookup service used by every state and type check; it is created on first use and
        /// reused for the life of this instance.
        /// </summary>
        Ufida.T.EAP.Interface.IEnumService _IEnumService;
        protected IEnumService IEnumService
        {
            get
            {
                if (_IEnumService == null)
                {
                    _IEnumService = ServiceFactory.getService<IEnumService>();
                }
                return _IEnumService;
            }
        }

        #region 单据类型服务
        /// <summary>
        /// Voucher type service. In this class only IsNeedAudit reads it, to ask whether a
        /// suggestion type requires audit.
        /// </summary>
        private IVoucherTypeService _IVoucherTypeService;

        /// <summary>
        /// 单据类型服务
        /// </summary>
        protected IVoucherTypeService IVoucherTypeService
        {
            get
            {
                if (_IVoucherTypeService == null)
                {
                    _IVoucherTypeService = ServiceFactory.getService<IVoucherTypeService>();
                }
                return _IVoucherTypeService;
            }
        }
        #endregion
        /// <summary>
        /// Row permission service. It backs the two cached permission flags below, and CheckDelete
        /// also calls it directly.
        /// </summary>
        private Ufida.T.EAP.Privilege.Interface.IHoldRowAuthService _holdRowAuthService;
        protected Ufida.T.EAP.Privilege.Interface.IHoldRowAuthService IHoldRowAuthService
        {
            get
            {
                if (_holdRowAuthService == null)
                {
                    _holdRowAuthService = ServiceFactory.getService<Ufida.T.EAP.Privilege.Interface.IHoldRowAuthService>();
                }
                return _holdRowAuthService;
            }
        }
        /// <summary>
        /// Resolved once per instance, on first read, for the user in TPContext at that moment.
        /// Later reads reuse the stored answer even if the context user changes.
        /// </summary>
        private bool? _IsHasVoucherUnAuditByMaker = null;      

        /// <summary>
        /// 是否有制单人审核权限
        /// </summary>
        public bool IsHasVoucherUnAuditByMaker
        {
            get
            {
                if (!_IsHasVoucherUnAuditByMaker.HasValue)
                {
                    _IsHasVoucherUnAuditByMaker = IHoldRowAuthService.IsHasVoucherUnAuditByMaker(TPContext.Current.User.UserID);
                }
                return _IsHasVoucherUnAuditByMaker.Value;
            }
        }

        /// <summary>
        /// Cached the same way as the flag above. CheckDelete asks the service directly, so that
        /// check does not go through this cache.
        /// </summary>
        private bool? _IsHasVoucherByMaker = null;
        /// <summary>
        /// 是否只能操作自己单据的权限
        /// </summary>
        public bool IsHasVoucherByMaker
        {
            get
            {
                if (!_IsHasVoucherByMaker.HasValue)
                {
                    _IsHasVoucherByMaker = IHoldRowAuthService.IsHasVoucherByMaker(TPContext.Current.User.UserID);
                }
                return _IsHasVoucherByMaker.Value;
            }
        }

        #region 上次采购价格及税率
        /// <summary>
        /// One default-tax process instance is reused for every SetTaxRate call made through this
        /// object.
        /// </summary>
        Ufida.T.Process.Base.GetDefaultTaxProcess _GetDefaultTaxProcess = null;

        protected Ufida.T.Process.Base.GetDefaultTaxProcess GetDefaultTaxProcess
        {
            get
            {
                if (_GetDefaultTaxProcess == null)
                {
                    _GetDefaultTaxProcess = new GetDefaultTaxProcess();
                }
                return _GetDefaultTaxProcess;
            }
        }
        #endregion

        /// <summary>
        /// Maps the suggestion type (PU, MP or OM enum item) to a voucher type code and asks the
        /// voucher type service whether that type requires audit. A null dto or a null type returns
        /// false, which sends CheckDeleteBasePrivilege down its not-audited branch.
        /// </summary>
        private bool IsNeedAudit(MRPSuggestionDTO dto)
        {
            string voucherTypeCode = string.Empty;
            if (dto == null || dto.SuggestionType == null)
            { return false; }
            // PU uses the fixed code "MRP10". MP and OM use the same constants that order
            // generation later passes to InsertTempDataForGenerateOrder.
            if (IEnumService.getEnumValue("MRPSuggestionType", "PU").Id.Equals(dto.SuggestionType.Id, StringComparison.OrdinalIgnoreCase))
            {
                voucherTypeCode = "MRP10";
            }
            else if (IEnumService.getEnumValue("MRPSuggestionType", "MP").Id.Equals(dto.SuggestionType.Id, StringComparison.OrdinalIgnoreCase))
            {
                voucherTypeCode = Constant.MRPVoucherSuggestionMP;
            }
            else if (IEnumService.getEnumValue("MRPSuggestionType", "OM").Id.Equals(dto.SuggestionType.Id, StringComparison.OrdinalIgnoreCase))
            {
                voucherTypeCode = Constant.MRPVoucherSuggestionOM;
            }

            return IVoucherTypeService.IsNeedAudit(voucherTypeCode);
        }

        /// <summary>
        /// 根据关系获取建议
        /// </summary>
        /// <param name="sourceVoucherId"></param>
        /// <param name="sourceVoucherType"></param>
        /// <param name="selectedFields"></param>
        /// <returns></returns>
        public UFTable FindByRelation(object sourceVoucherId, VoucherTypeDTO sourceVoucherType, string selectedFields, string orderFields, int relationPosition, string suggestionEnumType)
        {
            MRPSuggestionDTO dto = new MRPSuggestionDTO();
            // The where clause is built from the source voucher id, its type and the suggestion
            // enum type. The caller's field list becomes the select part of the query.
            string sFindCondition = new MRPVoucherFindMrpSuggestVoucher().GetFindCondition(sourceVoucherId, sourceVoucherType, suggestionEnumType);
            NewDTOPersister persister = new NewDTOPersister();
            OqlCommand command = new OqlCommand();
            command.SelectOql = selectedFields;
            command.WhereOql = sFindCondition;
            // The empty dto only tells the persister which entity to search. The result is a raw
            // table, not a list of DTOs.
            return persister.SearchTable(dto, command);
        }
        /// <summary>
        /// A suggestion without a VoucherCode is not created and no error is raised. Otherwise Code
        /// is replaced with the next nine-digit sequence number before the base insert, overwriting
        /// any code the caller set.
        /// </summary>
        public override void Create(MRPSuggestionDTO dto)
        {
            if (string.IsNullOrEmpty(dto.VoucherCode))
            { return; }
            dto.Code = GetMaxCode();
            base.Create(dto);
        }

        /// <summary>
        /// 返回最大单号
        /// </summary>
        private string GetMaxCode()
        {
            // Reads the row whose Code equals the largest integer value of Code, then adds one. If
            // the largest code is "000000041", the result is "000000042". In an empty table, MAX
            // gives NULL, ISNULL turns it into 0, no row matches, codeResult stays -1 and the
            // result is "000000000". If the matched Code does not parse, TryParse sets 0 and the
            // result is "000000001".
            IList list = FindListWithLevel("ID,Code", "code in (select ISNULL(MAX(CAST(Code AS INT)),0) from MP_MRP_Suggestion )", 0);
            int codeResult = -1;
            if (list != null && list.Count > 0)
            {
                int.TryParse(Convert.ToString((list[0] as MRPSuggestionDTO).Code), out codeResult);
            }
            // PadLeft only adds zeros. A number of ten or more digits is returned with all its
            // digits.
            return (codeResult + 1).ToString().PadLeft(9, '0');
        }

        public override void Audit(MRPSuggestionDTO dto)
        {
            // IsNotCheck counts as set only when its text parses as boolean true, in any letter
            // case, such as "True" or "true". Null, empty or other text leaves the state check on.
            string isNotCheck = Convert.ToString(dto.GetDynamicFieldValue("IsNotCheck"));
            bool isnotCheck = false;
            if (!bool.TryParse(isNotCheck, out isnotCheck)
                 && bool.TrueString.Equals(isNotCheck, StringComparison.OrdinalIgnoreCase))
            {
                isnotCheck = true;
            }
            // The timestamp refresh runs before the state check, and it runs even when the check
            // is skipped.
            SynsTS(dto);
            // When the check is skipped, a suggestion that is not in the saved state ("00") is
            // left untouched without any error. After a successful audit, the user's generated
            // copies receive the new state.
            if (!isnotCheck)
            { CheckAudit(dto); }

            //如果是已保存状态则审核
            if (this.IEnumService.getEnumValue("VoucherState", "00").Id.Equals(dto.VoucherState.Id))
            {
                base.Audit(dto);
                SysUserSuggestion(dto);
            }
        }

        public override void Unaudit(MRPSuggestionDTO dto)
        {
            // Unlike Audit, no dynamic flag can skip the checks here. The copy sync runs after the
            // base call because its SQL copies voucherstate from the stored original row.
            SynsTS(dto);
            CheckUnaudit(dto);
            base.Unaudit(dto);

            SysUserSuggestion(dto);
        }

        /// <summary>
        /// Only manually entered suggestions get past CheckDelete. Their generated copies, and in
        /// some cases a hidden plan, are removed by SQL before the base delete of the record
        /// itself.
        /// </summary>
        public override void Delete(MRPSuggestionDTO dto)
        {
            SynsTS(dto);
            if (dto == null)
            { return; }
            CheckDelete(dto);

            //删除
            dto.Status = Ufida.T.EAP.Domains.DTOStatus.Deleted;
            // Runs before base.Delete because the plan clean-up reads the plan id from this
            // suggestion's own stored row.
            DeleteUserSuggestion(dto);
            base.Delete(dto);
        }
        /// <summary>
        /// Marks the suggestion modified and saves it with its detail layers straight through the
        /// persister. It skips the timestamp refresh that Update does and the copy sync that the
        /// state operations do.
        /// </summary>
        public void UpdateBackDetail(MRPSuggestionDTO dto)
        {
            dto.Status = Ufida.T.EAP.Domains.DTOStatus.Modified;
            new Ufida.T.EAP.Domains.NewDTOPersister().SaveMultilayer(dto);

        }

        /// <summary>
        /// Reopens a closed suggestion. CheckOpen throws unless the state is "02". Closer name and
        /// close time are cleared on the object before the base open saves it, and the user's
        /// copies are synced afterwards.
        /// </summary>
        public override void Open(MRPSuggestionDTO dto)
        {
            SynsTS(dto);
            CheckOpen(dto);

            //如果是关闭单据才开启
            if (this.IEnumService.getEnumValue("VoucherState", "02").Id.Equals(dto.VoucherState.Id))
            {
                //先将关闭人，关闭时间清空然后提交==>业务跟踪单可以提交到服务端
                dto.ClosedBy = null;
                dto.ClosedTime = null;
                base.Open(dto);
                //关闭时，会将子表中的close更新到物料信息表，所以先更新好需求信息单据，然后对象关闭更新物料信息
                SysUserSuggestion(dto);
            }
        }

        public override void Close(MRPSuggestionDTO dto)
        {
            SynsTS(dto);
            // Only an audited suggestion ("01") can be closed. The closer is the logged-in user's
            // name and the close time comes from SCMDate.GetLoginDate.
            CheckClose(dto);

            //如果已审核状态下可以关闭
            if (this.IEnumService.getEnumValue("VoucherState", "01").Id.Equals(dto.VoucherState.Id))
            {

                //先修改字段信息，然后提交
                DateTime date = SCMDate.GetLoginDate();
                dto.ClosedBy = SCMSystem.GetUserName();
                dto.ClosedTime = date;
                base.Close(dto);
                SysUserSuggestion(dto);
            }
        }

        /// <summary>
        /// Refreshes Ts from the stored row first, so the base update carries the current stored
        /// stamp, unless IsNotSynsTS is set, as QuickSetting does. Update does not sync the
        /// generated copies.
        /// </summary>
        public override void Update(MRPSuggestionDTO dto)
        {
            SynsTS(dto);
            base.Update(dto);
        }

        public virtual IList FindByPage(DTO detailDTO, int beginIndex, int endIndex, string selectField, string whereOql)
        {
            // The end index is raised by one before the paged query, so a request for rows 0 to 19
            // reaches the helper as 0 to 20. Rows are ordered by Code and turned into DTOs at
            // level 2.
            endIndex = endIndex + 1;
            string oqlString = whereOql;
            return DTOPersisterHelper.FindTableByIndexForPRA(detailDTO, selectField, oqlString, beginIndex, endIndex, "Code").getDTOs(detailDTO, 2);
        }

        /// <summary>
        /// 获取查询条件
        /// </summary>
        /// <param name="dictParam"></param>
        /// <returns></returns>
        public string GetFindCondition(VoucherTypeDTO voucherType, Dictionary<string, object> dictParam)
        {
            // The factory picks a condition builder by voucher type. The parameter dictionary is
            // passed through unchanged.
            return Ufida.T.UA.MP.MrpPra.FindForSelection.MRP.FindSelectionFactory.GetInstance(voucherType).GetFindCondition(dictParam);
        }

        /// <summary>
        /// Gate before a suggestion is turned into an order. It must be audited ("01"), otherwise
        /// MP_MrpSuggestion_00001 is thrown. Then the exceed-plan validation must pass unless the
        /// MRP option for its type allows exceeding the plan.
        /// </summary>
        public void CheckToVoucher(MRPSuggestionDTO dto)
        {
            //是否已审核
            if (!this.IEnumService.getEnumValue("VoucherState", "01").Id.Equals(dto.VoucherState.Id))
            {
                throw new BusinessException("MP_MrpSuggestion_00001");
            }
            //允许超计划量生单则不检查
            if (this.IEnumService.GetEnumItembyCode("MRPSuggestionType", "PU").Id.Equals(dto.SuggestionType.Id)
                && SCMOption.GetBoolAccValue("MRP", "AllowExceedPurchasePlan"))
            {
                return;
            }
            if (this.IEnumService.GetEnumItembyCode("MRPSuggestionType", "MP").Id.Equals(dto.SuggestionType.Id)
                && SCMOption.GetBoolAccValue("MRP", "AllowExceedManufacturePlan"))
            {
                return;
            }
            if (this.IEnumService.GetEnumItembyCode("MRPSuggestionType", "OM").Id.Equals(dto.SuggestionType.Id)
                && SCMOption.GetBoolAccValue("MRP", "AllowExceedOutSourcePlan"))
            {
                return;
            }

            // Each of PU, MP and OM has its own allow-exceed option. A suggestion whose type
            // matches none of the three always goes through this validation, which uses its
            // default column set.
            if (!UpdateBackMrpPraUtil.ExecuteExceedValidate(dto))
            {
                throw new BusinessException("MP_MrpSuggestion_00002");
            }

        }

        /// <summary>
        /// 修改和提交时校验 不一致抛错误
        /// </summary>
        /// <param name="dto"></param>
        private void SynsTS(MRPSuggestionDTO dto)
        {
            // Copies the stored timestamp onto the passed object, so a later base save carries the
            // latest Ts. When IsNotSynsTS parses as boolean true, the database read is skipped
            // entirely.
            string isNotSyncTs = Convert.ToString(dto.GetDynamicFieldValue("IsNotSynsTS"));
            bool isnotSynsTs = false;
            if (!bool.TryParse(isNotSyncTs, out isnotSynsTs)
                 && bool.TrueString.Equals(isNotSyncTs, StringComparison.OrdinalIgnoreCase))
            {
                isnotSynsTs = true;
            }

            if (isnotSynsTs)
            { return; }

            //检查时间戳是否一致 一致则通过
            IList list = FindListWithLevel("ID,Ts", "id =" + dto.ID?.ToString(), 0);
            // When no row has this id, the passed object keeps its own Ts. Assigning null to the
            // parameter does not reach the caller.
            if (list != null && list.Count > 0)
            {
                MRPSuggestionDTO tempDto = list[0] as MRPSuggestionDTO;
                dto.Ts = tempDto.Ts;
            }
            else
            { dto = null; }
        }
        /// <summary>
        /// Loads one suggestion by id at standard level 2 with header data only; its detail rows
        /// are not read.
        /// </summary>
        public MRPSuggestionDTO FindByIdTithOutDetail(object id)
        {
            MRPSuggestionDTO suggestion = new MRPSuggestionDTO();
            OqlCommand oqlCommand = new OqlCommand();
            oqlCommand.StandardLevel = 2;
            oqlCommand.WithDetailData = false;
            return new NewDTOPersister().SearchByID(suggestion, id, oqlCommand, false) as MRPSuggestionDTO;
        }

        /// <summary>
        /// Applies the highest-price control to outsource (OM) suggestions only. Without isCheck,
        /// it runs only for calls marked IsFromList or IsFromToDoList and not marked IsHaveWFAudit,
        /// and only when the outsource control option is "AUDIT". With isCheck, both of these
        /// conditions are bypassed.
        /// </summary>
        protected void IsHighestPPriceControlPass(DTO dto, bool isCheck = false)
        {
            IEnumService service = ServiceFactory.getService<IEnumService>();
            EnumItem item = dto.GetFieldValue("SuggestionType") as EnumItem;
            if (!service.GetEnumItembyCode("MRPSuggestionType", "OM").Id.Equals(item.Id, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            if (!isCheck)
            {
                //非审批流 审核非UI调用 不执行
                if (((dto.GetDynamicFieldValue("IsFromList") == null)
                      && (dto.GetDynamicFieldValue("IsFromToDoList") == null))
                     || dto.GetDynamicFieldValue("IsHaveWFAudit") != null)
                    return;
            }
            if (isCheck || SCMOption.GetHPPriceControlOccasionOutSource() == "AUDIT")
            {
                IOutSourcePriceControl priceControl = ServiceFactory.getService<IOutSourcePriceControl>();
                // With a workflow audit process, the workflow variant decides the outcome on its
                // own. Without one, an error text of exactly "NULL" means the price passed, and
                // anything else throws the price-control error.
                if (this.HasWFAuditProcess)
                {
                    priceControl.HighestPriceControlForGZQ(dto);
                }
                else
                {
                    UFTable errTable;
                    string errMsg;
                    priceControl.HighestPriceControl(dto, out errTable, out errMsg);
                    if (errMsg != "NULL")
                    {
                        throw new BusinessException("OM_ClientTip_Common_PriceControl_AUDIT");
                    }
                }
            }

        }
        /// <summary>
        /// Throws MP_Mrp_00029 unless the suggestion is audited ("01"). Close calls this before it
        /// reads the state again.
        /// </summary>
        private void CheckClose(MRPSuggestionDTO dto)
        {
            if (!this.IEnumService.getEnumValue("VoucherState", "01").Id.Equals(dto.VoucherState.Id))
            {
                throw new BusinessException("MP_Mrp_00029");
            }
        }

        /// <summary>
        /// Throws MP_Mrp_00028 unless the suggestion is closed ("02").
        /// </summary>
        private void CheckOpen(MRPSuggestionDTO dto)
        {
            if (!this.IEnumService.getEnumValue("VoucherState", "02").Id.Equals(dto.VoucherState.Id))
            {
                throw new BusinessException("MP_Mrp_00028");
            }
        }
        /// <summary>
        /// Only a saved ("00") suggestion may be audited; any other state throws MP_Mrp_00027.
        /// </summary>
        private void CheckAudit(MRPSuggestionDTO dto)
        {
            if (!this.IEnumService.getEnumValue("VoucherState", "00").Id.Equals(dto.VoucherState.Id))
            {
                throw new BusinessException("MP_Mrp_00027");
            }
        }
        /// <summary>
        /// Three rules are checked in this order. The state must be audited. Nothing may be
        /// executed yet, unless IsNotExecuting is set. A user limited by the unaudit-by-maker
        /// permission must have a user id equal to the suggestion's AuditorId as text.
        /// </summary>
        private void CheckUnaudit(MRPSuggestionDTO dto)
        {
            if (!this.IEnumService.getEnumValue("VoucherState", "01").Id.Equals(dto.VoucherState.Id))
            {
                throw new BusinessException("MP_Mrp_00026");
            }

            if (this.IsExecuting(dto))
            {
                throw new BusinessException("MP_UA_00015");
            }

            if (this.IsHasVoucherUnAuditByMaker && !TPContext.Current.User.UserID.Equals(Convert.ToString(dto.AuditorId)))
            {
                throw new BusinessException("MP_MrpPra_00018");
            }
        }
        /// <summary>
        /// The order of the rules decides which message the user sees. Record origin comes first
        /// (MP_Mrp_00030), then the state and execution rules, and last the maker-only permission,
        /// which compares MakerId as text with the current user id.
        /// </summary>
        private void CheckDelete(MRPSuggestionDTO dto)
        {
            if (!IsManualInput(dto))
            {
                //非手工录入的建议跟踪单 不能删除
                throw new BusinessException("MP_Mrp_00030");
            }
            //删除规则
            CheckDeleteBasePrivilege(dto);

            //用户角色权限
            if (this.IHoldRowAuthService.IsHasVoucherByMaker(TPContext.Current.User.UserID) &&
                !Convert.ToString(dto.MakerId).Equals(TPContext.Current.User.UserID))
            {
                throw new BusinessException("MP_MrpPra_00017");
            }
        }
        /// <summary>
        /// When the type needs audit, an audited ("01") record cannot be deleted. When it does not
        /// need audit, a record with executed quantity cannot be deleted. A closed ("02") record is
        /// refused in both cases. This method is shared with the delete check used by the plan.
        /// </summary>
        private void CheckDeleteBasePrivilege(MRPSuggestionDTO dto)
        {
            // 验证单据是否需要审核
            if (this.IsNeedAudit(dto))
            {
                // 验证单据状态
                if (dto.VoucherState.Code == "01")
                {
                    throw new Ufida.T.EAP.ErrorInfo.BusinessException("MP_UA_00009");
                }
            }
            else
            {
                if (this.IsExecuting(dto))
                {
                    throw new Ufida.T.EAP.ErrorInfo.BusinessException("MP_UA_00010");
                }
            }
            // 验证单据状态
            if (dto.VoucherState.Code == "02")
            {
                throw new Ufida.T.EAP.ErrorInfo.BusinessException("MP_UA_00035");
            }
        }
        /// <summary>
        /// A suggestion counts as manual only when its VoucherCode equals the manual-entry literal
        /// and the Code of its linked MRP plan parses as a GUID. If no plan row is found, or the
        /// plan code is not a GUID, the result is false.
        /// </summary>
        public bool IsManualInput(MRPSuggestionDTO dto)
        {
            if ("手工录入".Equals(dto.VoucherCode))
            {
                IList list = new MrpVoucherBp().FindListWithLevel("ID,Code", " id =" + dto.IdMRPDTO?.ToString(), 0);
                if (list != null && list.Count > 0)
                {
                    MRPDTO tempdto = list[0] as MRPDTO;
                    Guid guid = new Guid();
                    if (Guid.TryParse(tempdto.Code, out guid))
                    { return true; }
                }
            }
            return false;
        }
        /// <summary>
        /// IsNotExecuting parsed as true forces the result to false. Otherwise any positive
        /// ExecutedQuantity counts as executing, and null is read as 0: a value of 0.5 counts as
        /// executing, while null or 0 does not. ExecutedQuantity2 is not consulted.
        /// </summary>
        private bool IsExecuting(MRPSuggestionDTO dto)
        {
            var isNotExecuting = false;
            object isNotExecutingObj = dto.GetDynamicFieldValue("IsNotExecuting");
            if (isNotExecutingObj != null)
            {
                bool.TryParse(Convert.ToString(isNotExecutingObj), out isNotExecuting);
            }
            if (isNotExecuting)
            { return false; }
            if (dto.ExecutedQuantity.GetValueOrDefault() > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 单据日期不能小于来源单据最大日期
        /// </summary>
        /// <param name="listSourceRelation"></param>
        /// <param name="voucherTypeDTO"></param>
        /// <param name="errorMessage"></param>
        public void CheckDownVoucherDate(DateTime voucherDate, List<DTO> listSourceRelation,
            VoucherTypeDTO voucherTypeDTO, string errorMessage)
        {
            // Makes sure the new voucher date is not earlier than the latest date among its source
            // suggestions. Distinct source detail ids are gathered from relations whose source
            // type matches voucherTypeDTO. MAX(voucherdate) is queried for each batch of ids, and
            // errorMessage is thrown when voucherDate is earlier.
            IMPComm bpComm = ServiceFactory.getService<IMPComm>();
            List<object> lstVoucher = new List<object>();
            // The placeholder keeps the id list from ever being empty, so each IN clause gets at
            // least one value even when no relation qualifies.
            lstVoucher.Add("-9999");
            foreach (DTO dto in listSourceRelation)
            {
                string sourceVoucherDetailId = Convert.ToString(dto.GetFieldValue("sourceVoucherDetailId"));
                VoucherTypeDTO sourceVoucherType = dto.GetFieldValue("SourceVoucherType") as VoucherTypeDTO;

                // Relations of another source type, or without a detail id, are ignored. A detail
                // id that appears twice is added once.
                if (sourceVoucherType != null && Convert.ToString(voucherTypeDTO.ID).Equals(Convert.ToString(sourceVoucherType.ID)) && !string.IsNullOrEmpty(sourceVoucherDetailId))
                {
                    if (!lstVoucher.Contains(sourceVoucherDetailId))
                    {
                        lstVoucher.Add(sourceVoucherDetailId);
                    }
                }
            }
            //获取最新单据日期
            IList<string> lstSqlTemp = bpComm.GetIdSqlList(lstVoucher, 900);
            DateTime maxVoucherDate = DateTime.MinValue;
            string maxDate = @"SELECT
                                 MAX(Suggestion.voucherdate) AS voucherdate
                            FROM
                                dbo.MP_MRP_Suggestion Suggestion
                           WHERE
                                Suggestion.id IN
                                ({0})";
            foreach (string t in lstSqlTemp)
            {
                // Each batch returns one MAX. An all-NULL batch gives an empty string that fails
                // TryParse, which leaves DateTime.MinValue, and that value never beats the running
                // maximum.
                DataTable view = DBSessionFactory.getDBSession().findDataTable(string.Format(maxDate, t));
                if (view != null && view.Rows.Count > 0)
                {
                    string strSourceDate = Convert.ToString(view.Rows[0]["voucherdate"]);
                    DateTime tempdate = new DateTime();
                    DateTime.TryParse(strSourceDate, out tempdate);
                    if (maxVoucherDate < tempdate)
                    {
                        maxVoucherDate = tempdate;
                    }
                }
            }

            //单据日期不能小于来源单据日期
            if (maxVoucherDate > new DateTime(1900, 1, 1))
            {
                // The comparison runs only when a real date after the year-1900 floor was found.
                // With source dates D and D+4, the maximum is D+4: a voucher dated D+3 throws, and
                // one dated D+4 passes.
                if (voucherDate < maxVoucherDate)
                {
                    throw new BusinessException(errorMessage);
                }
            }




        }
        /// <summary>
        /// 物料需求计划记录 快捷设置

        /// </summary>
        public void QuickSetting(MrpMutiInputDTO mutiInputDTO, List<MRPSuggestionDTO> suggestionDTOs)
        {
            // Applies the header values of the multi-input form to every selected suggestion and
            // saves each suggestion one by one.
            var getService = new GetServiceAdapter();
            // For each reference pair, the object wins. If the form carries an object, its id is
            // copied. The id is then used to reload the full object from its service, so a partial
            // object from the client is replaced by the stored one.
            if (mutiInputDTO.Department != null)
            {
                mutiInputDTO.Iddepartment = mutiInputDTO.Department.ID;
            }
            if (!string.IsNullOrEmpty(Convert.ToString(mutiInputDTO.Iddepartment)))
            {
                mutiInputDTO.Department = getService.IDepartmentService.FindById(mutiInputDTO.Iddepartment);
            }
            if (mutiInputDTO.Person != null)
            {
                mutiInputDTO.Idperson = mutiInputDTO.Person.ID;
            }
            if (!string.IsNullOrEmpty(Convert.ToString(mutiInputDTO.Idperson)))
            {
                mutiInputDTO.Person = getService.IPersonService.FindById(mutiInputDTO.Idperson);
            }
            if (mutiInputDTO.Partner != null)
            {
                mutiInputDTO.IdPartner = mutiInputDTO.Partner.ID;
            }
            if (!string.IsNullOrEmpty(Convert.ToString(mutiInputDTO.IdPartner)))
            {
                mutiInputDTO.Partner = getService.IPartnerService.FindById(mutiInputDTO.IdPartner);
            }
            if (mutiInputDTO.Warehouse != null)
            {
                mutiInputDTO.Idwarehouse = mutiInputDTO.Warehouse.ID;
            }
            if (!string.IsNullOrEmpty(Convert.ToString(mutiInputDTO.Idwarehouse)))
            {
                mutiInputDTO.Warehouse = getService.IWarehouseService.FindById(mutiInputDTO.Idwarehouse);
            }

            // Suggestions are reloaded from the database, so the edits start from stored values
            // and not from the client's copies.
            List<string> lstUpdateFields = getUpdateFields();
            IList<DTO> lstupdateSuggestion = GetSuggestionDTOList(suggestionDTOs);
            MrpRuleDTO mrpRuleDTO = null;
            // The rule is chosen once from the type of the first reloaded suggestion: MP reads
            // rule "MP05" and OM reads "OM05". That one rule then applies to every suggestion in
            // the batch, whatever its own type.
            if (lstupdateSuggestion.Count > 0)
            {
                EnumItem itemMP = IEnumService.GetEnumItembyCode("MRPSuggestionType", "MP");
                EnumItem itemOM = IEnumService.GetEnumItembyCode("MRPSuggestionType", "OM");

                IMrpSuggestVoucherService service = ServiceFactory.getService<IMrpSuggestVoucherService>();
                string typeCode = "";
                MRPSuggestionDTO temp = lstupdateSuggestion[0] as MRPSuggestionDTO;
                if (temp != null && temp.SuggestionType != null && temp.SuggestionType.Id == itemMP.Id)
                {
                    typeCode = "MP05";
                }
                else if (temp != null && temp.SuggestionType != null && temp.SuggestionType.Id == itemOM.Id)
                {
                    typeCode = "OM05";
                }
                mrpRuleDTO = service.FindRule(TPContext.Current.User.UserID, typeCode);
            }
            foreach (MRPSuggestionDTO suggestionDTO in lstupdateSuggestion)
            {
                // Records without an id are skipped. Within this class, Update reads only
                // IsNotSynsTS, so each save skips the per-record Ts read. IsNotCheck and
                // IsNotSysUserSuggestion are read by Audit and SysUserSuggestion.
                if (suggestionDTO != null && !string.IsNullOrEmpty(Convert.ToString(suggestionDTO.ID)))
                {
                    BuildUpdateSuggest(mutiInputDTO, suggestionDTO, lstUpdateFields, mrpRuleDTO);
                    // 物料需求计划相关校验
                    suggestionDTO.SetDynamicFieldValue("IsNotCheck", true);
                    // 物料需求计划相关校验-ts校验
                    suggestionDTO.SetDynamicFieldValue("IsNotSynsTS", true);
                    // 物料需求计划记录快捷设置不需要根据物料需求计划生成更新建议箱
                    suggestionDTO.SetDynamicFieldValue("IsNotSysUserSuggestion", true);

                    Update(suggestionDTO);
                }
            }
        }

        /// <summary>
        /// 获取需求建议记录DTO
        /// </summary>
        private IList<DTO> GetSuggestionDTOList(List<MRPSuggestionDTO> suggestionDTOs)
        {
            // Returns the stored versions of the given suggestions, read with all fields in
            // batches of ids, then has SyncReferenceProperty fill their reference properties. Null
            // entries and empty ids are dropped. Null or empty input returns an empty list.
            IList<DTO> inventorySupplierList = new List<DTO>();
            if (suggestionDTOs == null || suggestionDTOs.Count < 1)
            {
                return inventorySupplierList;
            }

            List<object> listIds = new List<object>();
            for (int i = 0; i < suggestionDTOs.Count; i++)
            {
                if (suggestionDTOs[i] != null && !string.IsNullOrEmpty(Convert.ToString(suggestionDTOs[i].ID)))
                {
                    listIds.Add(suggestionDTOs[i].ID);
                }
            }

            IMPComm mipService = ServiceFactory.getService<IMPComm>();

            IMrpSuggestVoucherService service = ServiceFactory.getService<IMrpSuggestVoucherService>();
            // Each string from GetIdSqlList is used as the contents of an IN clause. Empty strings
            // are skipped.
            IList<string> lstSqlTemp = mipService.GetIdSqlList(listIds, 900);
            foreach (string t in lstSqlTemp)
            {
                if (!string.IsNullOrEmpty(t))
                {
                    string where = " ID in(" + t + ")";
                    IList tempList = service.FindListWithLevel("*", where, 0);
                    if (tempList != null && tempList.Count > 0)
                    {
                        foreach (DTO row in tempList)
                        {
                            inventorySupplierList.Add(row);
                        }
                    }
                }
            }
            service.SyncReferenceProperty(inventorySupplierList.Cast<MRPSuggestionDTO>().ToList());
            return inventorySupplierList;
        }
        /// <summary>
        /// 设置税率
        /// </summary>
        /// <param name="suggestionDTO"></param>
        private void SetTaxRate(MRPSuggestionDTO suggestionDTO)
        {
            // Asks the default-tax process for the rate of the current partner and inventory, so
            // Partner must already hold its new value. Null on either side is read as 0: an old
            // null with a new 13 triggers an update, while an old 0 with a new null does not.
            Ufida.T.Process.Base.Request request = new Ufida.T.Process.Base.Request();
            request.Param["Partner"] = suggestionDTO.Partner;
            request.Param["Inventory"] = suggestionDTO.Inventory;
            decimal? taxRate = GetDefaultTaxProcess.Execute(request).Result as decimal?;
            if (!suggestionDTO.TaxRate.GetValueOrDefault().Equals(taxRate.GetValueOrDefault()))
            {
                // Only a real change is written. TaxRateChangeProcessor then receives the whole
                // DTO and recomputes the fields that depend on the rate.
                suggestionDTO.TaxRate = taxRate;
                //税率改变计算其它三个税率字段
                Ufida.T.Process.Base.Request request2 = new Ufida.T.Process.Base.Request();
                request2.Param["dto"] = suggestionDTO;
                new Ufida.T.Process.Base.TaxRateChangeProcessor().Execute(request2);
            }
        }
        /// <summary>
        /// 设置价格策略
        /// </summary>
        /// <param name="suggestionDTO"></param>
        protected void SetPriceStrategy(MRPSuggestionDTO suggestionDTO, bool isPurchaseDateChange = false)
        {
            // isPurchaseDateChange travels in the request to both price blocks and tells them
            // whether a purchase date edit started the repricing.
            SetPriceFromPurchasePriceProcessorBlock setPriceFromPurchasePriceProcessorBlock = new SetPriceFromPurchasePriceProcessorBlock();
            Ufida.T.Process.Base.Request request = new Ufida.T.Process.Base.Request();
            request.Param["dto"] = suggestionDTO;
            request.Param["isPurchaseDateChange"] = isPurchaseDateChange;
            setPriceFromPurchasePriceProcessorBlock.Execute(request);


            //如果是委外的话，策略匹配出真正要用的价格
            SetPriceFromOutSourcePriceProcessorBlock setPriceFromOutSourcePriceProcessorBlock = new SetPriceFromOutSourcePriceProcessorBlock();
            // The outsource block gets the same request after the purchase block has run, so it
            // works on the DTO as the purchase block left it.
            setPriceFromOutSourcePriceProcessorBlock.Execute(request);
        }
        /// <summary>
        /// 获取更新的字段集合
        /// </summary>
        /// <returns></returns>
        private List<string> getUpdateFields()
        {
            // Only these fields can be changed through QuickSetting. BuildUpdateSuggest visits
            // them in this order and reads each one by name from the multi-input DTO.
            return new List<string>() { "BomExpandType", "IdProcess", "Process", "IdRouting", "Routing", "idwarehouse"
                                    ,"Warehouse","PreStartDate","PreFinishDate","idPartner","Partner","iddepartment"
                                    ,"idperson","Person","PurchaseDate","EstimatedDeliveryDate","idCurrency","Currency"
                                    ,"ExchangeRate", "IsGetSubstituteResults"};
        }
        /// <summary>
        /// 组装更新字段
        /// </summary>
        /// <param name="mutiInputDTO"></param>
        /// <param name="suggestionDTO"></param>
        /// <param name="updateFields"></param>
        private void BuildUpdateSuggest(MrpMutiInputDTO mutiInputDTO, MRPSuggestionDTO suggestionDTO, List<string> updateFields, MrpRuleDTO rule)
        {
            // Copies each non-empty form value onto the suggestion. With IsNullItem set, a field
            // that already holds a value is kept, so only blank fields are filled: a suggestion
            // that has a warehouse keeps it, and one without a warehouse receives the form's
            // warehouse.
            bool isNullItem = mutiInputDTO.IsNullItem; //是否不覆盖表头
            DateTime defaultTime = new DateTime(1900, 1, 1);
            bool partnerIsChange = false;
            bool purchaseIsChange = false;
            foreach (var field in updateFields)
            {
                object value = mutiInputDTO.GetFieldValue(field);

                // Emptiness follows isNull: null, dates up to the 1900 floor, and references
                // without an id are all skipped. The form therefore cannot clear a field.
                if (!isNull(value))
                {
                    if (isNullItem)
                    {//不覆盖，则覆盖空的时候以前的值不是空，则值不进行覆盖
                        object curValue = suggestionDTO.GetFieldValue(field);
                        if (!isNull(curValue))
                        { continue; }
                    }
                    // Start and finish dates are each compared with the effective value of the
                    // other date, worked out by GetPreStartDate and GetPreFinishDate.
                    if ("PreStartDate".Equals(field, StringComparison.OrdinalIgnoreCase))
                    {
                        DateTime preStartDate = GetPreStartDate(suggestionDTO, mutiInputDTO);
                        DateTime preFinishDate = GetPreFinishDate(suggestionDTO, mutiInputDTO);
                        if (preStartDate > defaultTime)
                        {
                            if (preFinishDate <= defaultTime)
                            {
                                suggestionDTO.PreStartDate = preStartDate;
                            }
                            if (preStartDate < preFinishDate)
                            {
                                suggestionDTO.Status = DTOStatus.Modified;
                                suggestionDTO.PreStartDate = preStartDate;
                            }
                        }
                    }
                    else if ("PreFinishDate".Equals(field, StringComparison.OrdinalIgnoreCase))
                    {
                        DateTime preStartDate = GetPreStartDate(suggestionDTO, mutiInputDTO);
                        DateTime preFinishDate = GetPreFinishDate(suggestionDTO, mutiInputDTO);
                        if (preFinishDate > defaultTime)
                        {
                            if (preStartDate <= defaultTime)
                            {
                                suggestionDTO.PreFinishDate = preFinishDate;
                            }
                            else if (preStartDate < preFinishDate)
                            {
                                suggestionDTO.PreFinishDate = preFinishDate;
                            }
                        }
                    }
                    // Partner is written before SetTaxRate because the tax lookup reads the
                    // suggestion's Partner.
                    if ("Partner".Equals(field, StringComparison.OrdinalIgnoreCase))
                    {
                        suggestionDTO.SetFieldValue(field, value);
                        SetTaxRate(suggestionDTO);
                        partnerIsChange = true;
                    }
                    if ("PurchaseDate".Equals(field, StringComparison.OrdinalIgnoreCase))
                    {
                        suggestionDTO.SetFieldValue(field, value);
                        purchaseIsChange = true;
                    }
                    if ("BomExpandType".Equals(field, StringComparison.OrdinalIgnoreCase))
                    {
                        object idbom = suggestionDTO.GetFieldValue("idBom");
                        if (idbom != null && !string.IsNullOrEmpty(idbom.ToString()))
                        {
                            suggestionDTO.SetFieldValue(field, value);
                        }

                    }
                    // The form sends a BoolEnum item for this field. "0" writes false. "1" writes
                    // true only when the rule allows substitute results, the suggestion uses
                    // substitutes for its children, nothing is executed, the current quantities
                    // equal the planned ones, and the BOM expand type is the "00" item. In every
                    // other case the stored value stays.
                    if ("IsGetSubstituteResults".Equals(field, StringComparison.OrdinalIgnoreCase))
                    {
                        if (((EnumItem)value).Id.ToString() == SCMEnum.GetEnumValue("BoolEnum", "0").Id.ToString())
                        {
                            suggestionDTO.SetFieldValue(field, false);
                        }
                        else if (((EnumItem)value).Id.ToString() == SCMEnum.GetEnumValue("BoolEnum", "1").Id.ToString())
                        {
                            EnumItem itemD = ServiceFactory.getService<IEnumService>().GetEnumItembyCode("MPBOMDecompositionTypeEnumType", "00");
                            if ((rule != null) && rule.IsGetSubstituteResults && suggestionDTO.IsUsingSubstituteForChild)
                            {
                                if (suggestionDTO.ExecutedQuantity.GetValueOrDefault() == 0
                                    && suggestionDTO.ExecutedQuantity2.GetValueOrDefault() == 0
                                    && suggestionDTO.CurrentQuantity == suggestionDTO.Quantity
                                    && suggestionDTO.CurrentQuantity2.ToDecimal(0) == suggestionDTO.Quantity2.ToDecimal(0)
                                    && suggestionDTO.BomExpandType != null && suggestionDTO.BomExpandType.Id == itemD.Id)
                                {
                                    suggestionDTO.SetFieldValue(field, true);
                                }
                            }
                        }
                    }
                    else
                    {
                        suggestionDTO.SetFieldValue(field, value);
                    }
                    // Any applied field marks the suggestion modified for the Update that follows
                    // in QuickSetting.
                    suggestionDTO.Status = DTOStatus.Modified;
                }
            }
            // A partner change wins. The price strategy runs at most once, with
            // isPurchaseDateChange true only when the purchase date changed and the partner did
            // not.
            if (partnerIsChange)
            {
                SetPriceStrategy(suggestionDTO);
            }
            else if (purchaseIsChange)
            {
                SetPriceStrategy(suggestionDTO, true);
            }
        }
        /// <summary>
        /// Effective finish date. The suggestion's own date is used when the form's date is before
        /// the 1900 floor (unset), or when IsNullItem protects an existing date after the floor. In
        /// all other cases the form's date is used.
        /// </summary>
        private DateTime GetPreFinishDate(MRPSuggestionDTO suggestionDTO, MrpMutiInputDTO mutiInputDTO)
        {
            DateTime defaultTime = new DateTime(1900, 1, 1);
            if (mutiInputDTO.PreFinishDate < defaultTime)
            {
                return suggestionDTO.PreFinishDate;
            }
            if (mutiInputDTO.IsNullItem && suggestionDTO.PreFinishDate > defaultTime)//不覆盖，则覆盖空的时候以前的值不是空，则值不进行覆盖
            {
                return suggestionDTO.PreFinishDate;
            }
            return mutiInputDTO.PreFinishDate;
        }
        /// <summary>
        /// Effective start date, chosen by the same rules as GetPreFinishDate but applied to
        /// PreStartDate.
        /// </summary>
        private DateTime GetPreStartDate(MRPSuggestionDTO suggestionDTO, MrpMutiInputDTO mutiInputDTO)
        {
            DateTime defaultTime = new DateTime(1900, 1, 1);
            if (mutiInputDTO.PreStartDate < defaultTime)
            {
                return suggestionDTO.PreStartDate;
            }
            if (mutiInputDTO.IsNullItem && suggestionDTO.PreStartDate > defaultTime)//不覆盖，则覆盖空的时候以前的值不是空，则值不进行覆盖
            {
                return suggestionDTO.PreStartDate;
            }
            return mutiInputDTO.PreStartDate;
        }
        /// <summary>
        /// Decides what counts as empty: null; a value whose type name contains "datetime" and
        /// whose text parses to a date on or before 1900-01-01, or does not parse at all and so
        /// stays at MinValue; and a DTO whose ID converts to an empty string. Everything else
        /// counts as a value, including 0 and an empty string.
        /// </summary>
        private bool isNull(object obj)
        {
            if (obj == null)
            { return true; }
            if (obj.GetType().FullName.ToLower().IndexOf("datetime", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                DateTime defaultTime = new DateTime(1900, 1, 1);
                DateTime curTime = DateTime.MinValue;
                DateTime.TryParse(Convert.ToString(obj), out curTime);
                if (curTime <= defaultTime)
                { return true; }
            }
            if (obj is DTO && string.IsNullOrEmpty(Convert.ToString((obj as DTO).ID)))
            {
                return true;
            }
            return false;
        }
        #region 物料需求计划参照相关逻辑
        public IList<EnumItem> GetInventoryClassLev()
        {
            // Builds a level list from 1 up to the deepest inventory class depth, with Id, Code
            // and Name all set to the level number. A maximum depth of 3 gives "1", "2" and "3".
            string sql = "select max(depth) maxlevel from AA_InventoryClass";
            object maxLevel = DBSessionFactory.getDBSession().executeScalar(sql, false);
            int lev = 0;
            // A NULL maximum becomes an empty string that does not parse, so lev stays 0 and the
            // returned list is empty.
            int.TryParse(maxLevel.ToString(), out lev);
            IList<EnumItem> iLstEnumitem = new List<EnumItem>();
            for (int i = 1; i <= lev; i++)
            {
                EnumItem levItem = new EnumItem();
                levItem.Id = i.ToString();
                levItem.Code = i.ToString();
                levItem.Name = i.ToString();
                iLstEnumitem.Add(levItem);
            }
            return iLstEnumitem;
        }
        #endregion
        public List<Object> ConvenrtToGenerateSuggestion(List<MRPSuggestionDTO> dtos, string voucherName, string voucherTableName)
        {
            // Null or empty input returns an empty list. Otherwise only the ids, as strings, are
            // passed to the converter built for the given voucher name and table.
            List<Object> toDtos = new List<Object>();
            if (dtos == null || dtos.Count < 1)
            { return toDtos; }
            Ufida.T.UA.MP.MrpPra.MRP.SuggestionToGenerateSuggestion vo = new Ufida.T.UA.MP.MrpPra.MRP.SuggestionToGenerateSuggestion(voucherName, voucherTableName);
            List<string> ids = new List<string>();
            foreach (MRPSuggestionDTO dto in dtos)
            {
                ids.Add(Convert.ToString(dto.ID));
            }
            toDtos = vo.Convnert(ids);
            return toDtos;
        }
        public void UpdateBack(DTO newDto, DTO oldDto, string operationType)
        {
            try
            {
                // The factory returns an adapter whose type is not known here, so UpdateBack is
                // found and called through reflection.
                object adapter = UpdateMrpPraBackFactory.Instance.Create<MRPSuggestionDTO>(newDto, oldDto);
                adapter.GetType().GetMethod("UpdateBack").Invoke(adapter, (new object[] { newDto, oldDto, operationType }));
                // The new DTO carries no IsNotSysUserSuggestion flag, so the sync of all the
                // current user's generated copies always runs after the write-back.
                MRPSuggestionDTO dto = new MRPSuggestionDTO();
                SysUserSuggestion(dto);//更新后修改建议箱状态
            }
            catch (Exception ex)
            {
                // Reflection wraps an exception thrown inside the adapter in a
                // TargetInvocationException. Rethrowing the inner exception lets callers see the
                // original error.
                throw ex.InnerException;
            }
        }
        /// <summary>
        /// 生成生产订单或生成委外订单
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="rule"></param>
        /// <param name="list"></param>
        /// <param name="orderCode"></param>
        /// <param name="suggTypeCode"></param>
        public void ToManufactureOrOutSourceOrder(string idUser, MrpRuleDTO rule, List<MRPSuggestionDTO> list, string orderCode, string suggTypeCode)
        {
            // The progress tracker is keyed by the suggestion type code followed by the user id,
            // plus "MRPTo" followed by the order code. For example, type "MP" and user "7" give
            // the task id "MP7".
            string taskId = suggTypeCode + idUser;
            string businessKey = "MRPTo" + orderCode;
            MRPProcessStatusProcess msp = new MRPProcessStatusProcess(taskId, businessKey);
            // Suggestions are reloaded from the database, and generated copies are switched to
            // their original ids before anything else. If nothing is left, both progress steps are
            // still reported as successful.
            list = GetDestDTO(list);
            SetIDFtomOrigSuggestionID(list);//根据里面转换目标主键
            if (list == null || list.Count == 0)
            {
                msp.CheckDataSuccess();
                msp.GenerateSuccess();
                return;
            }
            msp.CheckDataSuccess();
            try
            {
                IList<MRPSuggestionDTO> lstSuggest = new List<MRPSuggestionDTO>();
                // Units are cleared on every suggestion. The dynamic IsGetSubstituteResults flag
                // is set only when the rule asks for substitute results and the suggestion uses
                // substitutes for its children, has nothing executed, has current quantities equal
                // to planned ones, and has its own flag set. rule is dereferenced for every
                // suggestion, so it must not be null.
                list.ForEach(delegate (MRPSuggestionDTO dto)
                {
                    dto.Unit = null;
                    dto.Unit2 = null;
                    lstSuggest.Add(dto);
                    if (rule.IsGetSubstituteResults)
                    {
                        if (dto.IsUsingSubstituteForChild)
                        {
                            if ((dto.ExecutedQuantity.GetValueOrDefault() == 0) && (dto.ExecutedQuantity2.GetValueOrDefault() == 0) && dto.CurrentQuantity == dto.Quantity && dto.CurrentQuantity2.ToDecimal(0) == dto.Quantity2.ToDecimal(0) && dto.IsGetSubstituteResults)
                            {
                                dto.SetDynamicFieldValue("IsGetSubstituteResults", true);
                            }
                        }
                    }
                });
                // The steps run in a fixed order: references are synced, the list is split and
                // then merged by rule, user-defined fields and customers are attached, one order
                // is saved per group, multi-source data is archived, and progress is marked done.
                // Messages are sent only after that.
                MPComm.SyncReferencePropertiesCommon(lstSuggest);
                //拆分单据
                Dictionary<string, List<MRPSuggestionDTO>> splitDic = ((Ufida.T.UA.MP.MrpPra.Split.MRPSplitVoucherFactory.GetInstance(rule)).SplitVoucher((IList)list));
                //合并单据
                var mergeDic = ((Ufida.T.UA.MP.MrpPra.Merge.MRPMergeVoucherFactory.GetInstance(rule)).MergeVoucher(splitDic, rule));
                //获取自定义项值
                GetPublicUserDefFieldsAndCustomer(mergeDic);
                //转换和保存单据
                var dicVoucher = CreateVoucher(mergeDic);
                //备份引来的多源 明细删除
                BackUpMultiIntoData(idUser);
                msp.GenerateSuccess();
                //发送消息
                SendMessge(dicVoucher);
            }
            catch (Exception ex)
            {
                // Any failure is logged with the suggestion type, reported to the tracker with its
                // message, and rethrown unchanged.
                MPComm.Log("MRP计划生单处理错误" + suggTypeCode, ex);
                msp.GenerateException(ex.Message);
                throw;
            }
        }
        /// <summary>
        /// 获取需求建议数据
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<MRPSuggestionDTO> GetDestDTO(List<MRPSuggestionDTO> list)
        {
            // Null or empty input returns null, not an empty list. Otherwise suggestions are
            // re-read by id in batches without associations or details. Null OrigDiscountPrice and
            // OrigTaxPrice become 0. Each suggestion gets its MRP plan (ID and Code only) when one
            // is found.
            if (list == null || list.Count == 0)
            { return null; }
            List<MRPSuggestionDTO> destList = new List<MRPSuggestionDTO>();
            IList suggestions = new List<MRPSuggestionDTO>();
            List<object> listIds = new List<object>();
            list.ForEach(delegate (MRPSuggestionDTO row)
            {
                listIds.Add(row.ID);
            });
            IList<string> lstSqlTemp = SyncReferenceHelper.GetIdSqlList(listIds, 900);
            OqlCommand oqlCommand = new OqlCommand();
            oqlCommand.IncludeAssociation = false;
            oqlCommand.WithDetailData = false;
            foreach (string t in lstSqlTemp)
            {
                string oql = string.Format(" id in ({0})", t);
                oqlCommand.WhereOql = oql;
                MRPSuggestionDTO mrpSuggestionDTO = new MRPSuggestionDTO();
                foreach (MRPSuggestionDTO mrpTem in new Ufida.T.EAP.Domains.NewDTOPersister().Search(mrpSuggestionDTO, oqlCommand))
                {
                    // A suggestion id that is not found in the database simply does not appear in
                    // the result.
                    if (!mrpTem.OrigDiscountPrice.HasValue)
                    {
                        mrpTem.OrigDiscountPrice = 0m;
                    }

                    if (!mrpTem.OrigTaxPrice.HasValue)
                    {
                        mrpTem.OrigTaxPrice = 0m;
                    }
                    suggestions.Add(mrpTem);
                }
            }
            // Plans are looked up by the text of IdMRPDTO. A suggestion whose plan is not found
            // keeps its MRP property as loaded.
            Dictionary<string, MRPDTO> mrpPlans = GetMRPDTO(suggestions);//获取物料需求计划
            foreach (MRPSuggestionDTO dto in suggestions)
            {
                if (mrpPlans.ContainsKey(Convert.ToString(dto.IdMRPDTO)))
                {
                    dto.MRP = mrpPlans[Convert.ToString(dto.IdMRPDTO)];
                }
                destList.Add(dto);
            }
            return destList;
        }
        /// <summary>
        /// 将转换的原始主键写入ID
        /// </summary>
        /// <param name="list"></param>
        public void SetIDFtomOrigSuggestionID(List<MRPSuggestionDTO> list)
        {
            // For suggestions stored as generated copies (isGenerateVoucher = 1), the ID is
            // replaced by OrigSuggestionID, so later steps work on the original record. A copy
            // with id 501 and original 120 leaves with id 120. Other suggestions keep their ids.
            if (list == null || list.Count < 1)
            { return; }
            List<object> listIds = new List<object>();
            foreach (MRPSuggestionDTO dto in list)
            {
                listIds.Add(dto.ID);
            }
            IList<string> lstSqlTemp = SyncReferenceHelper.GetIdSqlList(listIds, 900);
            foreach (string t in lstSqlTemp)
            {
                IList<MRPSuggestionDTO> temList = FindListWithLevel("id,OrigSuggestionID,isGenerateVoucher", string.Format(" isGenerateVoucher = 1 and id in ({0})", t), 0).Cast<MRPSuggestionDTO>().ToList();
                if (temList != null && temList.Count > 0)
                {
                    foreach (MRPSuggestionDTO dto in temList)
                    {
                        // IDs are compared as Int32 values, so every id in the list must convert
                        // to an integer.
                        MRPSuggestionDTO temDto = list.FirstOrDefault((MRPSuggestionDTO item) => { return (Convert.ToInt32(item.ID) == Convert.ToInt32(dto.ID)); });
                        if (temDto != null && !string.IsNullOrEmpty(Convert.ToString(temDto.ID)))
                        {
                            temDto.ID = dto.OrigSuggestionID;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 同步建议箱
        /// </summary>
        /// <param name="dto"></param>
        public void SysUserSuggestion(MRPSuggestionDTO dto)
        {
            // Pushes progress from each original suggestion to the current user's generated
            // copies. Executed quantities, history and current generated vouchers, and state are
            // copied in one UPDATE joined on OrigSuggestionID. The passed DTO only supplies the
            // skip flag: the update covers all of this user's copies, not only this record's.
            string isNotSysUserSuggestion = Convert.ToString(dto.GetDynamicFieldValue("IsNotSysUserSuggestion"));
            bool isnotSysUserSuggestion = false;
            if (!bool.TryParse(isNotSysUserSuggestion, out isnotSysUserSuggestion)
                 && bool.TrueString.Equals(isNotSysUserSuggestion, StringComparison.OrdinalIgnoreCase))
            {
                isnotSysUserSuggestion = true;
            }

            if (isnotSysUserSuggestion)
            { return; }
            // Only rows with isGenerateVoucher = 1 that belong to the user from
            // SCMSystem.GetUserID are changed. The originals are only read.
            string updateSql = @"
                           UPDATE SuggestionUser SET
                                  SuggestionUser.executedQuantity=Suggestion.executedQuantity,
                                  SuggestionUser.executedQuantity2=Suggestion.executedQuantity2,
                                  SuggestionUser.HistoryGeneratedVoucher=Suggestion.HistoryGeneratedVoucher,
                                  SuggestionUser.CurrentGeneratedVoucher =  Suggestion.CurrentGeneratedVoucher,
                                  SuggestionUser.voucherstate =  Suggestion.voucherstate
                             FROM dbo.MP_MRP_Suggestion SuggestionUser
                             JOIN dbo.MP_MRP_Suggestion Suggestion
		                       ON Suggestion.id = SuggestionUser.OrigSuggestionID
		                    WHERE SuggestionUser.isGenerateVoucher=1 and SuggestionUser.idUser = " + SCMSystem.GetUserID()?.ToString();
            DBSessionFactory.getDBSession().executeNonQuery(updateSql);
        }
        /// <summary>
        /// 获取物料需求计划
        /// </summary>
        /// <param name="mRPSuggestions"></param>
        /// <returns></returns>
        private Dictionary<string, MRPDTO> GetMRPDTO(IList mRPSuggestions)
        {
            // Maps the text of each plan id to its MRP plan, loaded with ID and Code only. Null or
            // empty input returns an empty map.
            Dictionary<string, MRPDTO> dicDTO = new Dictionary<string, MRPDTO>();
            if (mRPSuggestions == null || mRPSuggestions.Count < 1)
            {
                return dicDTO;
            }

            List<object> mrpIds = new List<object>();
            // Ids are deduplicated as strings and seeded with "-1", so each IN list has at least
            // one value.
            mrpIds.Add("-1");

            foreach (MRPSuggestionDTO dto in mRPSuggestions)
            {
                string idMrp = Convert.ToString(dto.IdMRPDTO);
                if (!mrpIds.Contains(idMrp))
                {
                    mrpIds.Add(idMrp);
                }
            }
            IList<string> lstSqlTemp = SyncReferenceHelper.GetIdSqlList(mrpIds, 900);
            MrpVoucherBp mrpVoucherBp = new MrpVoucherBp();
            foreach (string t in lstSqlTemp)
            {
                string where = "id in (" + t + ")";
                IList tempList = mrpVoucherBp.FindListWithLevel("ID,Code", where, 0);
                if (tempList != null && tempList.Count > 0)
                {
                    foreach (MRPDTO mrpVoucherMPDTO in tempList)
                    {
                        dicDTO[Convert.ToString(mrpVoucherMPDTO.ID)] = mrpVoucherMPDTO;
                    }
                }
            }
            return dicDTO;
        }
        /// <summary>
        /// 校验
        /// </summary>
        /// <param name="suggestionDTO"></param>
        /// <returns></returns>
        public bool GenerateCheckExecutedQuantity(MRPSuggestionDTO suggestionDTO, out string message)
        {
            // Non-throwing counterpart of the quantity part of CheckToVoucher. It does not look at
            // the state, and it returns false with the localized MP_MrpSuggestion_00002 text
            // followed by a semicolon. A type other than PU, MP or OM leaves the option false and
            // is always validated.
            bool isOK = true;
            message = string.Empty;
            bool isAllowExceedComputerPlan = false;
            if (this.IEnumService.GetEnumItembyCode("MRPSuggestionType", "PU").Id.Equals(suggestionDTO.SuggestionType.Id))
            {
                isAllowExceedComputerPlan = SCMOption.GetBoolAccValue("MRP", "AllowExceedPurchasePlan");
            }
            if (this.IEnumService.GetEnumItembyCode("MRPSuggestionType", "MP").Id.Equals(suggestionDTO.SuggestionType.Id))
            {
                isAllowExceedComputerPlan = SCMOption.GetBoolAccValue("MRP", "AllowExceedManufacturePlan");
            }
            if (this.IEnumService.GetEnumItembyCode("MRPSuggestionType", "OM").Id.Equals(suggestionDTO.SuggestionType.Id))
            {
                isAllowExceedComputerPlan = SCMOption.GetBoolAccValue("MRP", "AllowExceedOutSourcePlan");
            }
            //若参数设置中不允许建议量超计划量
            if (!isAllowExceedComputerPlan)
            {
                // Only the current and executed quantity columns are passed to the validation.
                // CheckToVoucher, in contrast, calls the overload without a column list.
                string[] columns = { "currentquantity", "ExecutedQuantity" };//计划中的需求建议数量
                isOK = UpdateBackMrpPraUtil.ExecuteExceedValidate(suggestionDTO, columns);
                if (!isOK)
                {
                    message = BapResourceHelper.GetGlobalResourceText("MP", "MP_MrpSuggestion_00002") + ";";
                }
            }
            return isOK;
        }
        /// <summary>
        /// 获取自定义项
        /// </summary>
        /// <param name="dic"></param>
        public void GetPublicUserDefFieldsAndCustomer(Dictionary<string, List<MRPSuggestionDTO>> dic)
        {
            // Attaches source order details, with their user-defined fields, to each suggestion in
            // the merged groups, and picks a common customer from the linked sale orders. A first
            // pass collects ids; each of the two later passes runs one query and matches the
            // results locally.
            string sourceIds = string.Empty;
            string sourceSaleIds = string.Empty;

            foreach (string keyId in dic.Keys)
            {
                foreach (MRPSuggestionDTO mrpSuggestionDTO in dic[keyId])
                {
                    // When the ...ForUserDefine dynamic fields are present, they replace the
                    // suggestion's own source type and detail id for this lookup.
                    object objsourceVoucherType = mrpSuggestionDTO.IdsourceVoucherType;
                    if (mrpSuggestionDTO.GetDynamicFieldValue("IdsourceVoucherTypeForUserDefine") != null)
                    {
                        objsourceVoucherType = mrpSuggestionDTO.GetDynamicFieldValue("IdsourceVoucherTypeForUserDefine"); 
                    }
                    object objSourceVoucherDetailId = mrpSuggestionDTO.SourceVoucherDetailId;
                    if (mrpSuggestionDTO.GetDynamicFieldValue("SourceVoucherDetailIdForUserDefine") != null)
                    {
                        objSourceVoucherDetailId = mrpSuggestionDTO.GetDynamicFieldValue("SourceVoucherDetailIdForUserDefine");
                    }
                    //来源意向订单
                    if (objSourceVoucherDetailId != null && objsourceVoucherType != null &&
                        objsourceVoucherType.ToString() == "68")
                    {
                        // Entries whose source type id is 68 are looked up as intent sale order
                        // details. The SourceSaleOrderIds text, itself a comma list, is added
                        // whole to the sale order id list.
                        sourceIds += objSourceVoucherDetailId + ",";
                    }
                    if (!SCMSystem.IsNullOrEmpty(mrpSuggestionDTO.GetDynamicFieldValue("SourceSaleOrderIds")))
                    {
                        sourceSaleIds += mrpSuggestionDTO.GetDynamicFieldValue("SourceSaleOrderIds") + ",";
                    }
                }
            }
            if (!string.IsNullOrEmpty(sourceIds))
            {
                // Besides ID (and Memo on the header), the select list takes the user-defined
                // value fields of both the detail and the header.
                string strOqlIntend = $"IntendSaleOrderDetailDTO.{{ID,{SCMUserDefineField.GetUserDefineFields("IntendSaleOrder", "IntendSaleOrderDetailDTO", string.Empty, string.Empty, UserDefineFieldsEnum.Value, false, true)}}},IntendSaleOrderDetailDTO.IntendSaleOrder.{{ID,Memo,{SCMUserDefineField.GetUserDefineFields("IntendSaleOrder", "IntendSaleOrderDTO", string.Empty, string.Empty, UserDefineFieldsEnum.Value, false, true)}}}";
                IList inBodys = ServiceFactory.getService<IIntendSaleOrder>().FindDetailList(strOqlIntend, "IntendSaleOrderDetailDTO.ID in (" + sourceIds.TrimEnd(',') + ")");
                foreach (string keyId in dic.Keys)
                {
                    foreach (MRPSuggestionDTO mrpSuggestionDTO in dic[keyId])
                    {
                        object objsourceVoucherType = mrpSuggestionDTO.IdsourceVoucherType;
                        if (mrpSuggestionDTO.GetDynamicFieldValue("IdsourceVoucherTypeForUserDefine") != null)
                        {
                            objsourceVoucherType = mrpSuggestionDTO.GetDynamicFieldValue("IdsourceVoucherTypeForUserDefine");
                        }
                        object objSourceVoucherDetailId = mrpSuggestionDTO.SourceVoucherDetailId;
                        if (mrpSuggestionDTO.GetDynamicFieldValue("SourceVoucherDetailIdForUserDefine") != null)
                        {
                            objSourceVoucherDetailId = mrpSuggestionDTO.GetDynamicFieldValue("SourceVoucherDetailIdForUserDefine");
                        }
                        for (int j = 0; j < inBodys.Count; j++) // 为向附表赋值
                        {
                            // The first detail whose ID text equals the source detail id is stored
                            // as SourceDetaiDTO, and the scan stops there.
                            IntendSaleOrderDetailDTO ordhead = inBodys[j] as IntendSaleOrderDetailDTO;
                            if (objsourceVoucherType != null && objsourceVoucherType.ToString() == "68" &&
                            objSourceVoucherDetailId != null && objSourceVoucherDetailId.ToString() == ordhead.ID.ToString())
                            {
                                mrpSuggestionDTO.SetDynamicFieldValue("SourceDetaiDTO", ordhead);
                                break;
                            }
                        }
                    }
                }
            }
            if (!string.IsNullOrEmpty(sourceSaleIds))
            {
                string strOql = $"SaleOrderDetailDTO.{{ID,{SCMUserDefineField.GetUserDefineFields("SaleOrder", "SaleOrderDetailDTO", string.Empty, string.Empty, UserDefineFieldsEnum.Value, false, true)}}},SaleOrderDetailDTO.SaleOrder.{{ID,IdCustomer,Memo,{SCMUserDefineField.GetUserDefineFields("SaleOrder", "SaleOrderDTO", string.Empty, string.Empty, UserDefineFieldsEnum.Value, false, true)}}}";
                IList inBody = ServiceFactory.getService<ISaleOrderService>().FindDetailList(strOql, "SaleOrderDetailDTO.ID in (" + sourceSaleIds.TrimEnd(',') + ")");
                foreach (string keyId in dic.Keys)
                {
                    foreach (MRPSuggestionDTO mrpSuggestionDTO in dic[keyId])
                    {
                        object objsourceVoucherType = mrpSuggestionDTO.IdsourceVoucherType;
                        if (mrpSuggestionDTO.GetDynamicFieldValue("IdsourceVoucherTypeForUserDefine") != null)
                        {
                            objsourceVoucherType = mrpSuggestionDTO.GetDynamicFieldValue("IdsourceVoucherTypeForUserDefine");
                        }
                        object objSourceVoucherDetailId = mrpSuggestionDTO.SourceVoucherDetailId;
                        if (mrpSuggestionDTO.GetDynamicFieldValue("SourceVoucherDetailIdForUserDefine") != null)
                        {
                            objSourceVoucherDetailId = mrpSuggestionDTO.GetDynamicFieldValue("SourceVoucherDetailIdForUserDefine");
                        }
                        for (int j = 0; j < inBody.Count; j++) // 为向附表赋值
                        {
                            SaleOrderDetailDTO ordhead = inBody[j] as SaleOrderDetailDTO;
                            // Suggestions with source type id 43 get their sale order detail
                            // attached in the same way.
                            if (objsourceVoucherType != null && objsourceVoucherType.ToString() == "43" &&
                            objSourceVoucherDetailId != null && objSourceVoucherDetailId.ToString() == ordhead.ID.ToString())
                            {
                                mrpSuggestionDTO.SetDynamicFieldValue("SourceDetaiDTO", ordhead);
                                break;
                            }
                        }
                        string sourceIdsSale = string.Empty;
                        if (!SCMSystem.IsNullOrEmpty(mrpSuggestionDTO.GetDynamicFieldValue("SourceSaleOrderIds")))
                        {
                            // The ids are wrapped in commas so that matching is by whole id:
                            // ",11,12," contains ",12," but not ",1,".
                            sourceIdsSale = "," + mrpSuggestionDTO.GetDynamicFieldValue("SourceSaleOrderIds") + ",";
                            object memberId = null;
                            PartnerDTO Customer = null;
                            for (int j = 0; j < inBody.Count; j++)
                            {
                                SaleOrderDetailDTO ordhead = inBody[j] as SaleOrderDetailDTO;
                                if (sourceIdsSale.Contains("," + ordhead.ID.ToString() + ","))
                                {
                                    // The first matching detail sets the candidate customer. A
                                    // later detail with a different customer clears both values,
                                    // so SourceIdCustomer is set only when all linked sale orders
                                    // share one customer. Orders 11 and 12 both for customer 7
                                    // give 7; if 12 is for customer 8, the result is null.
                                    if (memberId == null)
                                    { 
                                        memberId = ordhead.SaleOrder.Idcustomer;
                                        Customer = ordhead.SaleOrder.Customer;
                                    }
                                    if (!SCMSystem.IdCompare(memberId, ordhead.SaleOrder.Idcustomer))
                                    {
                                        memberId = null;
                                        Customer = null;
                                        break;
                                    }
                                }
                            }
                            //赋值客户
                            mrpSuggestionDTO.SetDynamicFieldValue("SourceIdCustomer", memberId);//客户Id
                            mrpSuggestionDTO.SetDynamicFieldValue("SourceCustomer", Customer);//客户

                        }
                    }
                }
            }
        }
        /// <summary>
        /// 创建单据(保存)
        /// </summary>
        /// <param name="mergeDic"></param>
        /// <returns></returns>
        private Dictionary<DTO, string> CreateVoucher(Dictionary<string, List<MRPSuggestionDTO>> mergeDic)
        {
            // Saves one order per merged group and returns each saved order with its type code
            // ("MP05" or "OM05") for messaging. A group whose first suggestion has type MP becomes
            // a manufacture order; every other group becomes an outsource order.
            Dictionary<DTO, string> dicVoucher = new Dictionary<DTO, string>();
            // Each group starts with UserCtrlCommitTrans, and a group that fails calls
            // UserCtrlRollBackTrans before its draft is saved, so each group is handled as a
            // separate unit. Empty groups are skipped after the commit call.
            foreach (string key in mergeDic.Keys)
            {
                //添加单据前启用UserCtrl
                ServiceMethodResvol.UserCtrlCommitTrans();
                if (mergeDic[key].Count == 0) continue;
                IEnumService enumService = (ServiceFactory.getService<IEnumService>());
                //生产
                if (mergeDic[key][0].SuggestionType.Id == enumService.GetEnumItembyCode("MRPSuggestionType", "MP").Id)
                {
                    // The whole group is converted into one manufacture order, whose details come
                    // from the group's suggestions.
                    ManufactureOrderDTO manufactureOrderDTO = new Ufida.T.UA.MP.MrpPra.MRPonvert.SuggestionToManufactureOrder().Convert(mergeDic[key]);

                    foreach (ManufactureOrderDetailDTO item in manufactureOrderDTO.ManufactureOrderDetails)
                    {
                        // Details drawn from several sources show the multi-source text as their
                        // source code, and the "MultiSaleOrders" marker is replaced by its
                        // localized resource text.
                        if (item.SourceCondition.Id == SourceConditionType.MutilSourceItem.Id)
                        {
                            item.SourceVoucherCode = "多来源";
                        }
                        if (item.SaleOrderCode == "MultiSaleOrders")
                        {
                            var value = BusinessResourceHelper.GetResourceValue("MP_MrpPraMultiSaleOrders");
                            item.SaleOrderCode = value;
                        }
                    }
                    try
                    {
                        // The order number comes from the "MP05" code rule. DataCheck failures are
                        // turned into a BusinessException carrying a code from GetErrorCode, so
                        // they follow the draft path below.
                        manufactureOrderDTO.Code = SCMVoucherCode.GetVoucherCodeByDTO("MP05", manufactureOrderDTO);
                        IVoucherService serviceCheck = ServiceFactory.getService<IVoucherService>();
                        try
                        {
                            serviceCheck.DataCheck("ManufactureOrder", manufactureOrderDTO);
                        }
                        catch (DataCheckException ex)
                        {
                            throw new BusinessException(GetErrorCode(ex), ex == null ? string.Empty : ex.Title);
                        }
                        ManufactureOrderBP service = new ManufactureOrderBP();
                        service.Create(manufactureOrderDTO);


                        //获取单据
                        service.FindById(manufactureOrderDTO.ID);
                        dicVoucher.Add(manufactureOrderDTO, "MP05");

                        // After a successful save, the multi-source relations named in the order
                        // details are flagged as generated, and the temp source data is written
                        // with the failure flag false.
                        UpdateMutiSourceReationGenerateFlag(manufactureOrderDTO.ID.ToString());
                        //插入临时来源表 会在业务关系处理中读取，并插入到业务关系中
                        new MIPSourceRelationBP().InsertTempDataForGenerateOrder(manufactureOrderDTO, false, Constant.MRPVoucherSuggestionMP.ToString());
                    }
                    catch (BusinessException ex)
                    {
                        // A business failure does not stop the run. The transaction is rolled
                        // back, source-trace relations are updated, the order is saved as a draft,
                        // and the temp source data is written with the failure flag true. Any
                        // other exception propagates.
                        ServiceMethodResvol.UserCtrlRollBackTrans();
                        string message = BusinessResourceHelper.GetResourceValue(ex);
                        // The error text is appended to the existing Memo after a fixed save-error
                        // label, so the draft shows why the order was not saved.
                        manufactureOrderDTO.Memo = manufactureOrderDTO.Memo + " 保存报错：" + message;
                        Ufida.T.UA.MP.ManufactureOrder.SourceAndTraceRelation.RelationProcessorFactory.GetInstance().UpdateSourceAndTraceRelation(manufactureOrderDTO);
                        SaveDraft(manufactureOrderDTO);
                        new MIPSourceRelationBP().InsertTempDataForGenerateOrder(manufactureOrderDTO, true, Constant.MRPVoucherSuggestionMP.ToString());
                        ServiceMethodResvol.UserCtrlCommitTrans();
                    }
                    catch (Exception)
                    {

                        throw;
                    }

                }
                //委外
                else
                {
                    // Every non-MP group is converted by the outsource order service and goes
                    // through the same steps with the "OM05" code rule. Unexpected exceptions here
                    // are logged before they are rethrown.
                    IOutSourceOrder service = ServiceFactory.getService<IOutSourceOrder>();
                    OutSourceOrderDTO outSourceOrderDTO = service.ConvertByMRPSuggestion(mergeDic[key]);
                    foreach (Ufida.T.OM.DTO.OutSourceOrderDetailDTO item in outSourceOrderDTO.OutSourceOrderDetails)
                    {
                        if (item.SourceCondition.Id == Ufida.T.MP.DTO.SourceConditionType.MutilSourceItem.Id)
                        {
                            item.SourceVoucherCode = "多来源";
                        }
                        if (item.SaleOrderCode == "MultiSaleOrders")
                        {
                            var value = BusinessResourceHelper.GetResourceValue("MP_MrpPraMultiSaleOrders");
                            item.SaleOrderCode = value;
                        }
                    }
                    try
                    {
                        outSourceOrderDTO.Code = SCMVoucherCode.GetVoucherCodeByDTO("OM05", outSourceOrderDTO);
                        IVoucherService serviceCheck = ServiceFactory.getService<IVoucherService>();
                        try
                        {
                            serviceCheck.DataCheck("OutSourceOrder", outSourceOrderDTO);
                        }
                        catch (DataCheckException ex)
                        {
                            throw new BusinessException(GetErrorCode(ex), ex == null ? string.Empty : ex.Title);
                        }
                        service.Create(outSourceOrderDTO);
                        //获取单据
                        service.FindById(outSourceOrderDTO.ID);
                        dicVoucher.Add(outSourceOrderDTO, "OM05");

                        UpdateMutiSourceReationGenerateFlag(outSourceOrderDTO.ID.ToString());
                        new MIPSourceRelationBP().InsertTempDataForGenerateOrder(outSourceOrderDTO, false, Constant.MRPVoucherSuggestionOM.ToString());
                    }
                    catch (BusinessException ex)
                    {
                        ServiceMethodResvol.UserCtrlRollBackTrans();
                        string message = BusinessResourceHelper.GetResourceValue(ex);
                        outSourceOrderDTO.Memo = outSourceOrderDTO.Memo + " 保存报错：" + message;
                        Ufida.T.UA.OM.OutSourceOrder.SourceAndTraceRelation.RelationProcessorFactory.GetInstance().UpdateSourceAndTraceRelation(outSourceOrderDTO);
                        SaveDraft(outSourceOrderDTO);
                        new MIPSourceRelationBP().InsertTempDataForGenerateOrder(outSourceOrderDTO, true, Constant.MRPVoucherSuggestionOM.ToString());
                    }
                    catch (Exception ex)
                    {
                        MPComm.Log("物料需求计划生单报错", ex);
                        throw;
                    }


                }
            }
            return dicVoucher;
        }

        private string GetErrorCode(DataCheckException ex)
        {
            // Maps the DataCheck error type to a generation message code. "AllowNone" and
            // "AllowNull" share one code, "AllowZero" and "MaxLength" each have their own, and
            // anything else gets the default.
            string errCode = "MP_GenerateVoucher_Default_Exception";
            switch (ex.DataErrorType)
            {
                case "AllowNone":
                case "AllowNull":
                    errCode = "MP_GenerateVoucher_AllowNone_Exception";
                    break;
                case "AllowZero":
                    errCode = "MP_GenerateVoucher_AllowZero_Exception";
                    break;
                case "MaxLength":
                    errCode = "MP_GenerateVoucher_MaxLength_Exception";
                    break;
                default:
                    break;
            }
            return errCode;
        }

        private void UpdateMutiSourceReationGenerateFlag(string orderId)
        {
            // Sets isGenerate on every multi-source relation whose id appears in the mipSourceIds
            // comma list of the order's manufacture detail rows. Both sides are wrapped in commas
            // so only whole ids match: id 12 matches "5,12,30", but id 1 does not.
            string sql = string.Format(@"UPDATE MutiSourceReation
SET isGenerate = 1
FROM MP_MIP_MutiSourceReation MutiSourceReation
JOIN MP_ManufactureOrder_b detail
ON CHARINDEX(',' + CONVERT(NVARCHAR(255), MutiSourceReation.id) + ',', ',' + detail.mipSourceIds + ',') > 0
WHERE detail.idManufactureOrderDTO = {0}", orderId);
            DBSessionFactory.getDBSession().execute(sql);
        }

        /// <summary>
        /// 保存草稿
        /// </summary>
        /// <param name="draftDto"></param>
        public void SaveDraft(ManufactureOrderDTO draftDto)
        {
            // Turns a failed manufacture order into a draft. Change-tracking and
            // reference-selection dynamic fields are removed, each detail is detached from its
            // header and has its id cleared, VoucherState is cleared, and the user id and voucher
            // name are stored for the draft service.
            IList<ManufactureOrderDetailDTO> lstDetailDtos = new List<ManufactureOrderDetailDTO>();
            draftDto.RemoveDynamicFieldValue("__old_dto__");
            draftDto.RemoveDynamicFieldValue("refselectfields");
            draftDto.SetDynamicFieldValue("isHandMade", false); //不参照

            foreach (ManufactureOrderDetailDTO manufactureOrderDetailDTO in draftDto.ManufactureOrderDetails)
            {
                manufactureOrderDetailDTO.RemoveDynamicFieldValue("ScmSourceDetail");
                manufactureOrderDetailDTO.RemoveDynamicFieldValue("RateOfUnitGroup");
                manufactureOrderDetailDTO.RemoveDynamicFieldValue("refselectfields");
                // Inventory must be set on every detail, because its dynamic unit fields are
                // removed without a null test.
                manufactureOrderDetailDTO.Inventory.RemoveDynamicFieldValue("RateOfUnitGroup_dy");
                manufactureOrderDetailDTO.Inventory.RemoveDynamicFieldValue("AllRateOfUnitGroup_dy");
                manufactureOrderDetailDTO.RemoveDynamicFieldValue("rateofunitgroup");
                manufactureOrderDetailDTO.ManufactureOrder = null;
                manufactureOrderDetailDTO.IdmanufactureOrderDTO = null;
                manufactureOrderDetailDTO.ID = null; //设置详细表ID为空
                lstDetailDtos.Add(manufactureOrderDetailDTO);
            }
            draftDto.SetDynamicFieldValue("UserId", SCMSystem.GetUserID());
            draftDto.SetDynamicFieldValue("VoucherName", "ManufactureOrder");
            draftDto.SetFieldValue("VoucherState", null);
            draftDto.ManufactureOrderDetails = lstDetailDtos;
            IDraft service = ServiceFactory.getService<IDraft>();
            service.SaveDraft(draftDto);
        }
        /// <summary>
        /// 保存草稿
        /// </summary>
        /// <param name="draftDto"></param>
        public void SaveDraft(OutSourceOrderDTO draftDto)
        {
            // Same clean-up as the manufacture order overload, applied to outsource order details
            // and saved under the voucher name "OutSourceOrder".
            IList<Ufida.T.OM.DTO.OutSourceOrderDetailDTO> lstDetailDtos = new List<Ufida.T.OM.DTO.OutSourceOrderDetailDTO>();
            draftDto.RemoveDynamicFieldValue("__old_dto__");
            draftDto.RemoveDynamicFieldValue("refselectfields");
            draftDto.SetDynamicFieldValue("isHandMade", false); //不参照

            foreach (Ufida.T.OM.DTO.OutSourceOrderDetailDTO manufactureOrderDetailDTO in draftDto.OutSourceOrderDetails)
            {
                manufactureOrderDetailDTO.RemoveDynamicFieldValue("ScmSourceDetail");
                manufactureOrderDetailDTO.RemoveDynamicFieldValue("RateOfUnitGroup");
                manufactureOrderDetailDTO.RemoveDynamicFieldValue("refselectfields");
                manufactureOrderDetailDTO.Inventory.RemoveDynamicFieldValue("RateOfUnitGroup_dy");
                manufactureOrderDetailDTO.Inventory.RemoveDynamicFieldValue("AllRateOfUnitGroup_dy");
                manufactureOrderDetailDTO.RemoveDynamicFieldValue("rateofunitgroup");
                manufactureOrderDetailDTO.OutSourceOrder = null;
                manufactureOrderDetailDTO.IdOutSourceOrderDTO = null;
                manufactureOrderDetailDTO.ID = null; //设置详细表ID为空
                lstDetailDtos.Add(manufactureOrderDetailDTO);
            }
            draftDto.SetDynamicFieldValue("UserId", SCMSystem.GetUserID());
            draftDto.SetDynamicFieldValue("VoucherName", "OutSourceOrder");
            draftDto.SetFieldValue("VoucherState", null);
            draftDto.OutSourceOrderDetails = lstDetailDtos;
            IDraft service = ServiceFactory.getService<IDraft>();
            service.SaveDraft(draftDto);
        }
        /// <summary>
        /// 备份多源引入临时表数据
        /// </summary>
        private void BackUpMultiIntoData(string idUser)
        {
            // Three statements run as one batch. History rows older than one year are deleted. The
            // user's pending multi-source rows (isGenerate = 0) are flagged as generated. Then
            // generated rows whose resultId appears in the user's
            // MP_MultiIntoProductionDest_b_Temp rows are copied into history, stamped with the
            // current time.
            DBSession session = DBSessionFactory.getDBSession();
            string sql = @" delete from MP_MIP_MutiSourceReation_History WHERE updated < DATEADD(YEAR,-1,GETDATE()) ";
            // The update comes before the insert, so rows that were still pending are already
            // flagged when the insert selects only isGenerate = 1.
            sql = sql + @" update MP_MIP_MutiSourceReation set isGenerate = 1 where isGenerate = 0 and iduser=" + idUser
            + @" INSERT INTO MP_MIP_MutiSourceReation_History (idSourceVoucherType, sourceVoucherDetailId, productionDetailId, idUnit, Quantity, UnitExchangeRate, idUnit2, Quantity2, idDestUnit, idDestUnit2, idInventory, idbom, freeItem0, freeItem1, freeItem2, freeItem3, freeItem4, freeItem5, freeItem6, freeItem7, freeItem8, freeItem9, idwarehouse, batch, preStartDate, preFinishDate, sourceVoucherId, resultId, isIndependence, isGenerate, idUser, demandDate,id,updated)
                                                                SELECT idSourceVoucherType, sourceVoucherDetailId, productionDetailId, idUnit, Quantity, UnitExchangeRate, idUnit2, Quantity2, idDestUnit, idDestUnit2, idInventory, idbom, freeItem0, freeItem1, freeItem2, freeItem3, freeItem4, freeItem5, freeItem6, freeItem7, freeItem8, freeItem9, idwarehouse, batch, preStartDate, preFinishDate, sourceVoucherId, resultId, isIndependence, isGenerate, idUser, demandDate,id,GETDATE()
                                                                  FROM dbo.MP_MIP_MutiSourceReation 
                                                                 WHERE isGenerate=1
                                                                   AND MP_MIP_MutiSourceReation.resultId IN  (SELECT idResult FROM MP_MultiIntoProductionDest_b_Temp where iduser=" + idUser + ")";

            // The full SQL text is logged before it runs.
            MPComm.Log("BackUpMultiIntoData执行SQL：" + sql, null);
            session.executeNonQuery(sql);
        }
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="dicVoucher"></param>
        public void SendMessge(Dictionary<DTO, string> dicVoucher)
        {
            // Null or empty input sends nothing. Otherwise UserCtrlCommitTrans runs first, then
            // one generate message is sent per saved order with its voucher type code.
            if (dicVoucher == null || dicVoucher.Count < 1)
            { return; }
            //如果事务已经完成，则重新开启事务
            ServiceMethodResvol.UserCtrlCommitTrans();
            //发送消息
            foreach (KeyValuePair<DTO, string> dic in dicVoucher)
            {
                new Ufida.T.UA.MP.SendVoucherMessage(dic.Key, dic.Value, SendState.Generate, string.Empty).Execute();
            }
        }
        /// <summary>
        /// 计划单关闭
        /// </summary>
        /// <param name="dto"></param>
        public void CloseFromMRPVoucher(MRPSuggestionDTO dto)
        {
            //如果不是关闭单据才关闭
            if (!this.IEnumService.getEnumValue("VoucherState", "02").Id.Equals(dto.VoucherState.Id))
            {   //先修改字段信息，然后提交
                // Plan-driven close. Any state other than closed ("02") is closed without
                // CheckClose, the timestamp refresh or the copy sync. Close, by contrast, accepts
                // only audited records.
                DateTime date = SCMDate.GetLoginDate();
                dto.ClosedBy = SCMSystem.GetUserName();
                dto.ClosedTime = date;
                base.Close(dto);
            }
        }
        /// <summary>
        /// 计划单打开
        /// </summary>
        /// <param name="dto"></param>
        public void OpenFromMRPVoucher(MRPSuggestionDTO dto)
        {

            //如果是关闭单据才开启
            if (this.IEnumService.getEnumValue("VoucherState", "02").Id.Equals(dto.VoucherState.Id))
            {
                //需求跟踪单可以提交到服务端
                dto.ClosedBy = null;
                // Plan-driven reopen. Only a closed record is reopened, without CheckOpen, the
                // timestamp refresh or the copy sync that Open performs.
                dto.ClosedTime = null;
                base.Open(dto);
            }
        }
        /// <summary>
        /// 计划单删除
        /// </summary>
        /// <param name="dto"></param>
        public void DeleteFromMRPVoucher(MRPSuggestionDTO dto)
        {
            // Plan-driven delete. A record no longer in the database is ignored. CheckDelete does
            // not run here, so non-manual records are deleted too.
            IList list = FindListWithLevel("ID,Ts", "id =" + dto.ID?.ToString(), 0);
            if (list == null || list.Count < 1)
            { return; }

            SynsTS(dto);
            //删除
            dto.Status = Ufida.T.EAP.Domains.DTOStatus.Deleted;
            DeleteUserSuggestion(dto);
            base.Delete(dto);
        }

        /// <summary>
        /// 删除建议跟踪单关联的建议信息
        /// </summary>
        /// <param name="dto"></param>
        //手工录入的删除跟踪单和记录单，其它的只删跟踪单和相关联记录
        private void DeleteUserSuggestion(MRPSuggestionDTO dto)
        {
            // Always deletes the generated copies that point at this suggestion. For a manual
            // entry whose plan is linked to no other suggestion, the hidden plan (IsVisible = 0)
            // is deleted too. Its id is read from this suggestion's own row, so that row must
            // still exist when this SQL runs.
            string sql = @" delete from MP_MRP_Suggestion where isnull(isGenerateVoucher,0) =1 and OrigSuggestionID = " + dto.ID?.ToString();
            if ("手工录入".Equals(dto.VoucherCode) && !string.IsNullOrEmpty(Convert.ToString(dto.IdMRPDTO)))
            {
                UFTable ufTable = MPComm.FindTable(new MRPSuggestionDTO(), "ID", " ID !=" + dto.ID?.ToString() + " and IdMRPDTO =" + dto.IdMRPDTO?.ToString());
                if (ufTable == null || ufTable.DataTable == null || ufTable.DataTable.Rows.Count <= 0)
                {
                    sql = sql + @" delete from MP_MRP where IsVisible=0 and id in (select IdMRPDTO from MP_MRP_Suggestion where isnull(isGenerateVoucher,0) =0 and  id=" + dto.ID?.ToString() + ")";
                }
            }
            DBSessionFactory.getDBSession().execute(sql);
        }
        /// <summary>
        /// 计划单删除登记的数据
        /// </summary>
        /// <param name="idMRPDTO"></param>
        public void DeleteByMRPDTOId(int idMRPDTO)
        {
            // Removes every suggestion row of the plan, generated copies included, with a direct
            // SQL delete that does not go through the base delete or its checks.
            string sql = @" delete from MP_MRP_Suggestion where idMRPDTO = " + idMRPDTO;
            DBSessionFactory.getDBSession().execute(sql);
        }

        /// <summary>
        /// 计划单删除校验
        /// </summary>
        /// <param name="dto"></param>
        public void CheckDeleteFromMRPVoucher(MRPSuggestionDTO dto)
        {
            // Plan-side delete check. Only the state and execution rules apply, not the
            // manual-entry or maker rules of CheckDelete.
            CheckDeleteBasePrivilege(dto);
        }
        /// <summary>
        /// 获取指定Dto的明细列表
        /// </summary>
        /// <returns>Dto的明细列表</returns>
        private IList GetDetails(SCMVoucherBaseDTO manufactureOrderDTO, string detailsName)
        {
            // Reads a detail collection by property name. A name whose value is not an IList gives
            // null.
            return manufactureOrderDTO.GetFieldValue(detailsName) as IList;
        }
        /// <summary>
        /// 获取需求跟踪的其他关系
        /// </summary>
        /// <param name="manufactureOrderDTO"></param>
        /// <param name="detailsName"></param>
        public Dictionary<string, List<MRPSuggestionDTO>> GetMrpSoureRelationData(SCMVoucherBaseDTO manufactureOrderDTO, string detailsName)
        {
            // For an order being saved, works out how much of each source suggestion each detail
            // uses. The result is keyed by detail Code, so a later detail with the same Code
            // replaces the earlier entry. Empty suggestion data returns an empty dictionary.
            Dictionary<string, List<MRPSuggestionDTO>> dicMrpSuggestions = new Dictionary<string, List<MRPSuggestionDTO>>();

            // The suggestions come back with their quantities already lowered by what other orders
            // took.
            IList<MRPSuggestionDTO> suggestions = GetMrpSuggestion(manufactureOrderDTO, detailsName);
            //需求建议数据为空
            if (suggestions == null || suggestions.Count < 1)
            {
                return dicMrpSuggestions;
            }
            IList itemDetails = GetDetails(manufactureOrderDTO, detailsName);
            foreach (SCMVoucherDetailBaseDTO detailDTO in itemDetails)
            {
                // Unchanged and deleted details are left out; only new or modified details are
                // allocated.
                if (detailDTO.Status != DTOStatus.Unchanged && detailDTO.Status != DTOStatus.Deleted)
                {
                    List<object> mrpSuggestIdList = GetMrpSuggestId(detailDTO);
                    if (mrpSuggestIdList != null && mrpSuggestIdList.Count >= 1)
                    {
                        List<MRPSuggestionDTO> mrpSuggestionDTOList = GetSuggestionDTO(suggestions, mrpSuggestIdList);
                        if (mrpSuggestionDTOList != null && mrpSuggestionDTOList.Count >= 1)
                        {
                            // The unit of the first suggestion, which has the earliest demand
                            // date, becomes the target unit for the whole detail quantity.
                            // BuildMrpMutiSourceRelationDTO lowers the shared suggestion objects,
                            // so a suggestion used by two details is used up by the first one
                            // processed.
                            string unit1 = Convert.ToString(mrpSuggestionDTOList[0].Idunit);
                            decimal? quantity = null;
                            decimal? changeRate = null;
                            decimal? quantity2 = null;
                            GetQuantityAndChangeRateFromManufactureOrderDTO(detailDTO, unit1, out quantity, out quantity2, out changeRate);
                            List<MRPSuggestionDTO> newMrpSuggestionDto = BuildMrpMutiSourceRelationDTO(detailDTO, mrpSuggestionDTOList, unit1, quantity, quantity2, changeRate);
                            dicMrpSuggestions[detailDTO.Code] = newMrpSuggestionDto;
                        }
                    }
                }
            }
            return dicMrpSuggestions;
        }
        /// <summary>
        /// 获取需求跟踪单
        /// </summary>
        /// <param name="suggestionDTOs"></param>
        /// <param name="mrpSuggestIdList"></param>
        /// <returns></returns>
        private List<MRPSuggestionDTO> GetSuggestionDTO(IList<MRPSuggestionDTO> suggestionDTOs,
            List<Object> mrpSuggestIdList)
        {
            // Picks the suggestions whose ID text equals one of the ids; an id listed twice yields
            // its suggestion twice.
            List<MRPSuggestionDTO> suggestionDTOList = new List<MRPSuggestionDTO>();
            foreach (string item in mrpSuggestIdList)
            {
                foreach (MRPSuggestionDTO subItem in suggestionDTOs)
                {
                    if (Convert.ToString(subItem.ID).Equals(item))
                    { suggestionDTOList.Add(subItem); }
                }
            }
            // OrderBy keeps equal dates in their current order. Sorting by DemandingDate makes the
            // allocation fill the earliest demand first.
            return suggestionDTOList.OrderBy(detail => detail.DemandingDate).ToList();
        }


        /// <summary>
        /// 获取本单据生成生产订单MIP关系
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="listSuggestIds">建议需求ID</param>
        public List<ManufactureOrderSourceRelationDTO> GetOtherManufactureOrderSourceRelationDTOs(SCMVoucherBaseDTO dto, List<object> listSuggestIds)
        {
            // Finds manufacture order source relations of other orders that point at the given
            // suggestions with the MP suggestion source type. An unsaved order uses "-1" as its
            // id, so every matching relation counts. GetMrpSuggestion subtracts their quantities.
            List<ManufactureOrderSourceRelationDTO> ManuActRelList = new List<ManufactureOrderSourceRelationDTO>();
            string docId = "-1";
            if (!string.IsNullOrEmpty(Convert.ToString(dto.ID)))
            {
                docId = Convert.ToString(dto.ID);
            }
            IList<string> lstSuggest = ServiceFactory.getService<IMPComm>().GetIdSqlList(listSuggestIds, 900);

            foreach (string t in lstSuggest)
            {
                OqlCommand cmd = new OqlCommand();
                cmd.SelectOql = $@"Quantity,Quantity2,Idunit,Unit.IsMainUnit,Unit.Code,Unit.Name,Unit.Id,Unit.ChangeType1,Idunit2,Unit2.Code,Unit2.Name,Unit2.Id,sourceVoucherId,sourceVoucherDetailId,idsourcevouchertype ";
                cmd.WhereOql = string.Format(@" voucherId != " + docId + " and sourceVoucherDetailId IN ({0}) and idsourcevouchertype=" + BusinessVoucherTypeEnum.MP.MRPVoucherSuggestionMPDTO.ID?.ToString(), t);
                cmd.StandardLevel = 1;
                IList mips = new NewDTOPersister().Search(new ManufactureOrderSourceRelationDTO(), cmd);
                if (mips != null && mips.Count > 0)
                {
                    foreach (ManufactureOrderSourceRelationDTO manufactureOrderSourceRelationDTO in mips)
                    {
                        ManuActRelList.Add(manufactureOrderSourceRelationDTO);
                    }
                }
            }
            return ManuActRelList;
        }
        /// <summary>
        /// 获取本单据生成委外订单MIP关系
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="listSuggestIds">建议需求ID</param>
        public List<OutSourceOrderSourceRelationDTO> GetOtherOutSourceOrderSourceRelationDTOs(SCMVoucherBaseDTO dto, List<object> listSuggestIds)
        {
            // Outsource counterpart: relations of other outsource orders whose source type is the
            // OM suggestion type.
            List<OutSourceOrderSourceRelationDTO> OutSourceOrderActRelList = new List<OutSourceOrderSourceRelationDTO>();
            string docId = "-1";
            if (!string.IsNullOrEmpty(Convert.ToString(dto.ID)))
            {
                docId = Convert.ToString(dto.ID);
            }
            IList<string> lstSuggest = ServiceFactory.getService<IMPComm>().GetIdSqlList(listSuggestIds, 900);
            foreach (string t in lstSuggest)
            {
                OqlCommand cmd = new OqlCommand();
                cmd.SelectOql = $@"Quantity,Quantity2,Idunit,Unit.IsMainUnit,Unit.Code,Unit.Name,Unit.Id,Unit.ChangeType1,Idunit2,Unit2.Code,Unit2.Name,Unit2.Id,sourceVoucherId,sourceVoucherDetailId,idsourcevouchertype ";
                cmd.WhereOql = string.Format(@" voucherId != " + docId + " and sourceVoucherDetailId IN ({0}) and idsourcevouchertype=" + BusinessVoucherTypeEnum.MP.MRPVoucherSuggestionOMDTO.ID?.ToString(), t);
                cmd.StandardLevel = 1;
                IList mips = new NewDTOPersister().Search(new OutSourceOrderSourceRelationDTO(), cmd);
                if (mips != null && mips.Count > 0)
                {
                    foreach (OutSourceOrderSourceRelationDTO manufactureOrderSourceRelationDTO in mips)
                    {
                        OutSourceOrderActRelList.Add(manufactureOrderSourceRelationDTO);
                    }
                }
            }
            return OutSourceOrderActRelList;
        }
        /// <summary>
        /// 获取需求跟踪单
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="detailNames"></param>
        /// <returns></returns>
        private IList<MRPSuggestionDTO> GetMrpSuggestion(SCMVoucherBaseDTO dto, string detailNames)
        {
            // Collects every suggestion id linked to the order, reloads those suggestions and
            // lowers Quantity and Quantity2 by what other manufacture and outsource orders already
            // took. For example, planned 100 minus 30 taken by another manufacture order and 20 by
            // an outsource order leaves 50 for this order.
            List<object> mrpSuggestIdList = GetMrpSuggestId(dto, detailNames);

            List<ManufactureOrderSourceRelationDTO> ManuActRelList = GetOtherManufactureOrderSourceRelationDTOs(dto, mrpSuggestIdList);
            List<OutSourceOrderSourceRelationDTO> OutSourceOrderActRelList = GetOtherOutSourceOrderSourceRelationDTOs(dto, mrpSuggestIdList);

            IList<MRPSuggestionDTO> suggestions = GetMRPSuggestionDTOs(mrpSuggestIdList);


            if (suggestions != null && suggestions.Count > 0)
            {
                foreach (MRPSuggestionDTO suggestionDTO in suggestions)
                {
                    decimal ececuteQuantity = 0;
                    decimal ececuteQuantity2 = 0;
                    // Matching compares the relation's SourceVoucherDetailId text with the
                    // suggestion ID text. Null relation quantities count as 0.
                    List<ManufactureOrderSourceRelationDTO> manuAct = ManuActRelList.Where(detail => Convert.ToString(detail.SourceVoucherDetailId).Equals(Convert.ToString(suggestionDTO.ID))).ToList();
                    if (manuAct != null && manuAct.Count > 0)
                    {
                        manuAct.ForEach(detail =>
                        {
                            ececuteQuantity += detail.Quantity ?? 0;
                            ececuteQuantity2 += detail.Quantity2 ?? 0;
                        });
                    }
                    List<OutSourceOrderSourceRelationDTO> outAct = OutSourceOrderActRelList.Where(detail => Convert.ToString(detail.SourceVoucherDetailId).Equals(Convert.ToString(suggestionDTO.ID))).ToList();
                    if (outAct != null && outAct.Count > 0)
                    {
                        outAct.ForEach(detail =>
                        {
                            ececuteQuantity += detail.Quantity ?? 0;
                            ececuteQuantity2 += detail.Quantity2 ?? 0;
                        });
                    }
                    suggestionDTO.Quantity = suggestionDTO.Quantity - ececuteQuantity;
                    suggestionDTO.Quantity2 = suggestionDTO.Quantity2 - ececuteQuantity2;
                }
            }

            return suggestions;
        }
        private List<MRPSuggestionDTO> GetMRPSuggestionDTOs(List<object> listsourceVoucherDetailIds)
        {
            // Loads only non-generated suggestions (isGenerateVoucher 0 or null), with the fields
            // that the allocation and quantity conversion read.
            List<MRPSuggestionDTO> suggestions = new List<MRPSuggestionDTO>();
            if (listsourceVoucherDetailIds == null || listsourceVoucherDetailIds.Count < 1) { return suggestions; }

            IMPComm bpComm = ServiceFactory.getService<IMPComm>();
            IMrpSuggestVoucherService service = ServiceFactory.getService<IMrpSuggestVoucherService>();

            string suggestField = "ID,OrigSuggestionID,demandingDate,Quantity,Quantity2,IdsubUnit,Idunit,Unit.IsMainUnit,Unit.Code,Unit.Name,Unit.Id,Unit.ChangeType1,Idunit2,Unit2.Code,Unit2.Name,Unit2.Id,idMRPDTO,executedQuantity,executedQuantity2\r\n                                    ,idinventory,sourceVoucherId,sourceVoucherDetailId,idsourcevouchertype,SourceVoucherType.Id,\r\n                                    SourceVoucherType.Code,SourceVoucherType.Name ";
            IList<string> lstSuggest = bpComm.GetIdSqlList(listsourceVoucherDetailIds, 900);
            SyncReference syncReferDto = new SyncReference();//同步参照
            foreach (string t in lstSuggest)
            {
                if (!string.IsNullOrEmpty(t))
                {
                    // The order by clause is appended to the where text, so each batch is sorted
                    // by demand date, then by ID descending.
                    List<MRPSuggestionDTO> tempList = service.FindList(suggestField, string.Format(@" isnull(isGenerateVoucher,0) = 0 and ( ID in ({0})) order by demandingDate asc,ID desc", t)).Cast<MRPSuggestionDTO>().ToList();
                    if (tempList != null)
                    {
                        foreach (MRPSuggestionDTO row in tempList)
                        {
                            syncReferDto.SyncDTO(row);//这里的物料 必须要物料编码属性 所以需要
                            suggestions.Add(row);
                        }
                    }
                }
            }
            return suggestions;
        }

        /// <summary>
        /// 获取需求跟踪单的ID
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="detailNames"></param>
        /// <returns></returns>
        private List<object> GetMrpSuggestId(SCMVoucherBaseDTO dto, string detailNames)
        {
            // Gathers suggestion ids from every detail; unchanged details contribute none. The
            // list is seeded with "-9999". For each listed suggestion that is not a generated
            // copy, its OrigSuggestionID is also added, so the originals behind the listed ids are
            // included.
            List<object> mrpSuggestIdList = new List<object>();
            mrpSuggestIdList.Add("-9999");
            IList itemDetails = GetDetails(dto, detailNames);
            foreach (SCMVoucherDetailBaseDTO detailDTO in itemDetails)
            {
                List<object> tempIds = GetMrpSuggestId(detailDTO);
                if (tempIds != null && tempIds.Count > 0)
                {
                    foreach (object item in tempIds)
                    {
                        mrpSuggestIdList.Add(item);
                    }
                }
            }
            IMPComm bpComm = ServiceFactory.getService<IMPComm>();
            IMrpSuggestVoucherService service = ServiceFactory.getService<IMrpSuggestVoucherService>();
            IList<string> lstSqlTemp = bpComm.GetIdSqlList(mrpSuggestIdList, 900);
            foreach (string t in lstSqlTemp)
            {
                if (!string.IsNullOrEmpty(t))
                {
                    IList tempList = service.FindListWithLevel("ID,OrigSuggestionID", string.Format(" isnull(isGenerateVoucher,0) = 0 \r\n                    and ( ID in ({0}))", t), 0);
                    if (tempList != null && tempList.Count > 0)
                    {
                        //补充原始需求跟踪单的ID
                        foreach (MRPSuggestionDTO suggest in tempList)
                        {
                            string origSuggestionID = Convert.ToString(suggest.OrigSuggestionID);
                            // Ids are compared as strings, so an original already listed as "120"
                            // is not added again.
                            if (mrpSuggestIdList.FirstOrDefault(detail => Convert.ToString(detail).Equals(origSuggestionID)) == null)
                            {
                                mrpSuggestIdList.Add(origSuggestionID);
                            }
                        }
                    }
                }
            }
            return mrpSuggestIdList;
        }

    /// <summary>
    /// 明细本身或直接或间接有MRP来源时获取需求跟踪单的ID
    /// </summary>
    /// <param name="detailDTO"></param>
    private List<object> GetMrpSuggestId(SCMVoucherDetailBaseDTO detailDTO)
    {
        // Unchanged details give no ids. Otherwise ids come from the detail's MrpSourceIds comma
        // list and from the multi-source relation rows for this detail. Duplicates are kept, and
        // an empty MrpSourceIds still adds one empty entry from Split.
        List<object> mrpSuggestIdList = new List<object>();
        if (detailDTO.Status == DTOStatus.Unchanged)
        {
            return mrpSuggestIdList;
        }
        List<string> idList = Convert.ToString(detailDTO.GetFieldValue("MrpSourceIds")).Split(',').ToList();
        VoucherTypeDTO voucherType = BusinessVoucherTypeEnum.MP.MRPVoucherSuggestionMPDTO;
        string strDetailType = "IdmanufactureOrderDTO";
        if (detailDTO is Ufida.T.OM.DTO.OutSourceOrderDetailDTO)
        {
            strDetailType = "IdOutSourceOrderDTO";
            voucherType = BusinessVoucherTypeEnum.MP.MRPVoucherSuggestionOMDTO;
        }
        // The relation lookup uses the header id field and suggestion type that match the detail's
        // kind: IdOutSourceOrderDTO with the OM type for outsource details, and
        // IdmanufactureOrderDTO with the MP type otherwise.
        UFTable relationTable = new ManufactureOrdeMutiSourceReationDetail().GetManufactureOrde_MutiSourceReation(
           Convert.ToString(detailDTO.GetFieldValue(strDetailType)), Convert.ToString(detailDTO.ID), Convert.ToString(voucherType.ID));
        if (idList != null && idList.Count > 0)
        {
            foreach (string item in idList)
            {
                mrpSuggestIdList.Add(item);
            }
        }
        if (relationTable != null && relationTable.DataTable != null && relationTable.DataTable.Rows != null && relationTable.DataTable.Rows.Count > 0)
        {
            for (int j = 0; j < relationTable.DataTable.Rows.Count; j++)
            {
                string sourceVoucherDetailId = Convert.ToString(relationTable.DataTable.Rows[j]["sourceVoucherDetailId"]);
                mrpSuggestIdList.Add(sourceVoucherDetailId);
            }
        }
        return mrpSuggestIdList;
    }
    /// <summary>
    /// 由需求跟踪单生成指定的数据
    /// </summary>
    /// <param name="detailDTO"></param>
    /// <param name="suggestionDTOs"></param>
    /// <param name="unit1SuggestionDTO"></param>
    /// <returns></returns>
    private List<MRPSuggestionDTO> BuildMrpMutiSourceRelationDTO(SCMVoucherDetailBaseDTO detailDTO,
        IList<MRPSuggestionDTO> suggestionDTOs, string unit1SuggestionDTO, decimal? quantity, decimal? quantity2, decimal? changeRate)
    {
        // Spreads the detail quantity, expressed in the suggestion unit, over the suggestions in
        // demand-date order. It returns one clone per suggestion carrying the allocated amount and
        // lowers the originals. Each suggestion takes at most its remaining quantity, except the
        // last, which takes whatever is left.
        List<MRPSuggestionDTO> newMrpSuggestionDto = new List<MRPSuggestionDTO>();

        InventoryDTO inventoryDTO = detailDTO.Inventory;
        UnitDTO soonUnitDTO = detailDTO.Unit;
        int forSize = suggestionDTOs.Count;
        int forCount = 1;
        for (int i = 0; i < suggestionDTOs.Count; i++)
        {
            MRPSuggestionDTO suggestionDTO = suggestionDTOs[i];
            // Used-up suggestions are skipped: quantity 0 or less, or a second quantity of 0 or
            // less for multi-unit inventory. The last suggestion is never skipped, so the
            // remainder always has a place to go.
            if (suggestionDTO.Quantity <= 0 || !inventoryDTO.IsSingleUnit && suggestionDTO.Quantity2 <= 0)
            {

                if (forCount != forSize)
                {
                    forCount++;
                    continue;
                }

            }
            bool isExceed = false;
            // The comparison uses the main quantity when the inventory has one unit or the
            // suggestion unit is the inventory's main unit. Otherwise it uses the second quantity.
            if (inventoryDTO.IsSingleUnit || (!inventoryDTO.IsSingleUnit && unit1SuggestionDTO == inventoryDTO.Idunit.ToString()))
            {
                isExceed = suggestionDTO.Quantity > quantity;
            }
            else
            {
                isExceed = suggestionDTO.Quantity2 > quantity2;
            }
            // Example: a detail of 50 with suggestions of 60 and 70. The first exceeds 50, so it
            // gets a clone of 50, keeps 10 open, every later suggestion gets a zero clone, and the
            // loop stops. Without an excess, a detail of 100 gives 60 to the first and the
            // remaining 40 to the last.
            if (isExceed)
            {
                if (forCount != forSize)
                {
                    MRPSuggestionDTO newMrp = suggestionDTO.Clone() as MRPSuggestionDTO;
                    newMrp.Quantity = quantity;
                    newMrp.UnitExchangeRate = changeRate;
                    newMrp.Quantity2 = quantity2;
                    newMrpSuggestionDto.Add(newMrp);
                    suggestionDTO.Quantity = suggestionDTO.Quantity - quantity;
                    suggestionDTO.Quantity2 = suggestionDTO.Quantity2 - quantity2;
                    // For multi-unit inventory, the suggestion's second quantity is recomputed
                    // from its new main quantity: divided by the rate when its unit is the main
                    // unit, multiplied otherwise. A zero rate gives 0.
                    if (!inventoryDTO.IsSingleUnit)
                    {
                        if (suggestionDTO.Idunit.ToString() == inventoryDTO.Idunit.ToString())
                        {
                            if (!decimal.Zero.Equals(changeRate.GetValueOrDefault()))
                            {
                                suggestionDTO.Quantity2 = (suggestionDTO.Quantity / changeRate).FormatQuantity();
                            }
                            else
                            {
                                suggestionDTO.Quantity2 = decimal.Zero;
                            }
                        }
                        else
                        {
                            suggestionDTO.Quantity2 = (suggestionDTO.Quantity * changeRate).FormatQuantity();
                        }
                    }
                    quantity = quantity - newMrp.Quantity;
                    quantity2 = quantity2 - newMrp.Quantity2;
                    //变成0
                    for (int j = i + 1; j < suggestionDTOs.Count; j++)
                    {
                        // Later suggestions are still returned, as clones with zero quantities and
                        // a zero rate.
                        MRPSuggestionDTO subSuggestionDTO = suggestionDTOs[j].Clone() as MRPSuggestionDTO;
                        subSuggestionDTO.Quantity = decimal.Zero;
                        subSuggestionDTO.UnitExchangeRate = decimal.Zero;
                        subSuggestionDTO.Quantity2 = decimal.Zero;
                        newMrpSuggestionDto.Add(subSuggestionDTO);
                    }
                    break;
                }
            }
            // Normal case: the clone keeps the suggestion's own quantities, except on the last
            // suggestion, which receives the remaining quantities.
            MRPSuggestionDTO suggestClone = suggestionDTO.Clone() as MRPSuggestionDTO;
            suggestClone.UnitExchangeRate = changeRate;
            if (forCount == forSize)
            {
                suggestClone.Quantity = quantity;
                suggestClone.Quantity2 = quantity2;
            }
            // When the detail unit's ChangeType1 code is not "01", the rate is derived from the
            // clone's quantities. It is main divided by second when the suggestion unit is the
            // main unit, and second divided by main otherwise; 120 and 10 give 12. A zero divisor
            // falls back to the detail rate only when both remaining quantities are non-zero.
            // Otherwise the rate is cleared.
            if (!inventoryDTO.IsSingleUnit && soonUnitDTO.ChangeType1.Code != "01")
            {
                if (unit1SuggestionDTO == inventoryDTO.Idunit.ToString())
                {

                    if (suggestClone.Quantity2.GetValueOrDefault() != decimal.Zero)
                    {
                        suggestClone.UnitExchangeRate = (suggestClone.Quantity / suggestClone.Quantity2).FormatUnitExchangeRate();
                    }
                    else
                    {
                        if (suggestClone.Quantity2.GetValueOrDefault() == decimal.Zero
                           && quantity.ToDecimal(0) != 0 && quantity2.ToDecimal(0) != 0)
                        {
                            suggestClone.Quantity2 = (suggestClone.Quantity / changeRate).FormatQuantity();
                            suggestClone.UnitExchangeRate = changeRate;
                        }
                        else
                        {
                            suggestClone.UnitExchangeRate = null;
                        }

                    }
                }
                else
                {
                    if (suggestClone.Quantity.GetValueOrDefault() != decimal.Zero)
                    {
                        suggestClone.UnitExchangeRate = (suggestClone.Quantity2 / suggestClone.Quantity).FormatUnitExchangeRate();
                    }
                    else
                    {
                        if (suggestClone.Quantity.GetValueOrDefault() == decimal.Zero
                             && quantity.ToDecimal(0) != 0 && quantity2.ToDecimal(0) != 0)
                        {
                            suggestClone.Quantity = (suggestClone.Quantity2 / changeRate).FormatQuantity();
                            suggestClone.UnitExchangeRate = changeRate;
                        }
                        else
                        {
                            suggestClone.UnitExchangeRate = null;
                        }

                    }
                }
            }
            newMrpSuggestionDto.Add(suggestClone);
            // The remaining quantity drops by what the clone took. With ChangeType1 code "01", the
            // second quantity is recomputed from the remaining main quantity and the rate.
            // Otherwise it is reduced by the clone's second quantity.
            quantity = quantity - suggestClone.Quantity.ToDecimal(0);
            if (!inventoryDTO.IsSingleUnit)
            {
                if (soonUnitDTO.ChangeType1.Code == "01")
                {
                    if (suggestionDTO.Idunit.ToString() == inventoryDTO.Idunit.ToString())
                    {
                        if (!decimal.Zero.Equals(changeRate.GetValueOrDefault()))
                        {
                            quantity2 = (quantity / changeRate).FormatQuantity();
                        }
                        else
                        {
                            quantity2 = decimal.Zero;
                        }
                    }
                    else
                    {
                        quantity2 = (quantity * changeRate).FormatQuantity();
                    }
                }
                else
                {
                    quantity2 = quantity2 - suggestClone.Quantity2.GetValueOrDefault();
                }
            }
            // The original suggestion is marked as used up, so a later detail that shares it gets
            // nothing from it unless it is that detail's last suggestion.
            suggestionDTO.Quantity = decimal.Zero;
            suggestionDTO.Quantity2 = decimal.Zero;
            forCount++;
        }
        return newMrpSuggestionDto;

    }
    private void GetQuantityAndChangeRateFromManufactureOrderDTO(SCMVoucherDetailBaseDTO detailDTO,
        string mipMutiSourceRelationDTOUint, out decimal? quantity, out decimal? quantity2, out decimal? changeRate)
    {
        // Expresses the detail quantity in the suggestion's unit, which is passed in. quantity is
        // in that unit, quantity2 is in the other unit, and changeRate is the rate between them.
        // Single-unit inventory sets only quantity.
        quantity = null;
        changeRate = null;
        quantity2 = null;
        #region 数量计算
        InventoryDTO inventoryDTO = detailDTO.Inventory;
        UnitDTO soonUnitDTO = detailDTO.Unit;
        if (inventoryDTO.IsSingleUnit)
        {
            quantity = detailDTO.Quantity;
        }
        else
        {
            // For ChangeType1 code "01": the same unit is copied directly. A detail in the main
            // unit is converted by the inventory's rate for the suggestion unit, so 120 at rate 12
            // gives 10. Otherwise the detail's second quantity is used, directly or converted by
            // rate.
            if (soonUnitDTO.ChangeType1.Code == "01")
            {
                if (detailDTO.Idunit.ToString() == mipMutiSourceRelationDTOUint.ToString())
                {
                    quantity = detailDTO.Quantity;
                    quantity2 = detailDTO.Quantity2;
                    changeRate = detailDTO.ChangeRate;
                }
                else
                {
                    if (detailDTO.Idunit.ToString() == inventoryDTO.Idunit.ToString())
                    {
                        changeRate = SCMAA.GetUnitExchangeRate(inventoryDTO, mipMutiSourceRelationDTOUint);
                        quantity = (detailDTO.Quantity / changeRate).FormatQuantity();
                        quantity2 = detailDTO.Quantity;
                    }
                    else
                    {
                        if (mipMutiSourceRelationDTOUint.ToString() == inventoryDTO.Idunit.ToString())
                        {
                            changeRate = detailDTO.UnitExchangeRate;
                            quantity = detailDTO.Quantity2;
                            quantity2 = detailDTO.Quantity;
                        }
                        else
                        {
                            changeRate = SCMAA.GetUnitExchangeRate(inventoryDTO, mipMutiSourceRelationDTOUint);
                            quantity = (detailDTO.Quantity2 / changeRate).FormatQuantity();
                            quantity2 = detailDTO.Quantity2;
                        }
                    }
                }
            }
            else
            {
                // Other change types take the detail's own rate and swap the two quantities when
                // the suggestion unit differs from the detail unit.
                changeRate = detailDTO.UnitExchangeRate;
                //如果是主计量
                if (detailDTO.Idunit.ToString() == mipMutiSourceRelationDTOUint.ToString())
                {
                    quantity = detailDTO.Quantity;
                    quantity2 = detailDTO.Quantity2;
                }
                else
                {
                    quantity = detailDTO.Quantity2;
                    quantity2 = detailDTO.Quantity;
                }
            }
        }

        #endregion
    }
    /// <summary>
    /// 批量修改需求记录
    /// </summary>
    /// <param name="dtos"></param>
    /// <param name="fieldNames"></param>
    public int UpdateDto(List<MRPSuggestionDTO> dtos, List<string> fieldNames)
    {
        // Writes the named fields of each suggestion through generated UPDATE statements keyed by
        // ID, without going through the persister. Values become SQL literals: null stays null,
        // references become their ID, enum items their Id, and text is quoted with single quotes
        // doubled.
        StringBuilder sb = new StringBuilder();
        string sql = @"Update MP_MRP_Suggestion set {0} where ID ='{1}'";
        int sbCount = 0;
        int rows = 0;
        foreach (MRPSuggestionDTO dto in dtos)
        {
            List<string> lstFields = new List<string>();
            foreach (string fieldName in fieldNames)
            {
                object obj = dto.GetFieldValue(fieldName);
                string column = QuoteColumnName(fieldName);
                // A null value writes SQL null, which clears the column.
                if (obj == null)
                {
                    lstFields.Add(string.Format(column + " ={0}", "null"));
                    continue;
                }
                // Types are matched by substring on the lower-cased full name, so Int16, Int32,
                // Int64, Decimal and Double take the unquoted branch. DateTime values go through
                // TPDateTime.ToSQL, and any other type is written as quoted text.
                string objType = obj.GetType().FullName.ToLower();
                if (obj is DTO)
                {
                    lstFields.Add(string.Format(column + " ='{0}'", Convert.ToString((obj as DTO).ID).Replace("'", "''")));
                    continue;
                }
                else if (obj is EnumItem)
                {
                    lstFields.Add(string.Format(column + " ='{0}'", Convert.ToString((obj as EnumItem).Id).Replace("'", "''")));
                    continue;
                }
                else if (obj is string)
                {
                    lstFields.Add(string.Format(column + " ='{0}'", obj.ToString().Replace("'", "''")));
                    continue;
                }
                else if (objType.LastIndexOf("decimal") >= 0 || objType.ToLower().LastIndexOf("int") >= 0 || objType.ToLower().LastIndexOf("double") >= 0)
                {
                    lstFields.Add(string.Format(column + " ={0}", obj));
                    continue;
                }
                else if (objType.LastIndexOf("datetime") >= 0)
                {
                    lstFields.Add(string.Format(column + " ={0}", TPDateTime.ToSQL(Convert.ToDateTime(obj))));
                    continue;
                }
                else
                {
                    lstFields.Add(string.Format(column + " ='{0}'", obj.ToString().Replace("'", "''")));
                    continue;
                }
            }
            // Join followed by Trim(',') gives the comma-separated assignments. The ID is written
            // as quoted text with its quotes doubled.
            sb.AppendLine(string.Format(sql, String.Join(",", lstFields).Trim(','), Convert.ToString(dto.ID).Replace("'", "''")));
            // Statements are sent in batches. The counter is checked before it is incremented, so
            // the first batch holds 4002 statements and each later batch 4001. Whatever remains is
            // sent after the loop.
            if (sbCount > 4000)
            {
                if (!string.IsNullOrWhiteSpace(Convert.ToString(sb).Trim()))
                {
                    rows += DBSessionFactory.getDBSession().executeNonQuery(sb.ToString());
                    sb = new StringBuilder();
                    sbCount = 0;
                }
            }
            sbCount++;
        }
        if (!string.IsNullOrWhiteSpace(Convert.ToString(sb).Trim()))
        {
            rows += DBSessionFactory.getDBSession().executeNonQuery(sb.ToString());
        }
        return 0;
    }

    private static string QuoteColumnName(string fieldName)
    {
        // Wraps the field name in brackets and doubles any closing bracket inside it: "a]b"
        // becomes "[a]]b]".
        return "[" + Convert.ToString(fieldName).Replace("]", "]]") + "]";
    }
}
}
