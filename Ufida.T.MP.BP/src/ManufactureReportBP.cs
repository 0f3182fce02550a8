using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using Ufida.T.EAP.Domains;
using Ufida.T.MP.DTO;
using Ufida.T.EAP.OqlResolver;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.EAP.Mutex.DTO;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Log;
using Ufida.T.EAP.Aop;

using Ufida.T.UA.MP.ManufactureReport.SourceAndTraceRelation;
using Ufida.T.UA.MP.ManufactureReport.DataSource;

using Ufida.T.SCM.SettlementCenter.Interface;

using Ufida.T.QM.Interface.OutSide;
using Ufida.T.MP.Interface;
using Ufida.T.BAP.BusinessApplication;
using Ufida.T.BAP.BusinessApplication.BusinessVoucher;
using Ufida.T.BAP.Base.BusinessSystem;
using Ufida.T.DI.Interface;
using Ufida.T.DI.DTO;
using Ufida.T.SM.Interface.SZY.Service;
using Ufida.T.EAP.Log.Base;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SCM.DTO;
using Ufida.T.PU.DTO;
using Ufida.T.SA.DTO;
using Ufida.T.SM.Interface;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.SCM.BusinessApplication.Processor;
using Ufida.T.MP.Interface.SCMInterface;
using Ufida.T.AA.Interface;
using Ufida.T.AA.DTO;
using Ufida.T.RE.DTO;
using Ufida.T.ST.Interface;
using Ufida.T.MP.BE;
using Ufida.T.ST.DTO;
using Ufida.T.MB.Interface;
using Ufida.T.EAP.Voucher.Interface;
using Ufida.T.EAP.Descriptor;
using Ufida.T.SM.PeriodSetting.DTO;
using Ufida.T.SM.PeriodSetting.Interface;
using Ufida.T.SCM.Interface;
using Ufida.T.EAP.Context;
using Ufida.T.QM.DTO;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.Desktop.UIMapping.Interface;
using Ufida.T.EAP.Voucher.DTO;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 汇报单BP
    /// </summary>
    public partial class ManufactureReportBP : BusinessVoucherBpBase<ManufactureReport, ManufactureReportDTO>
    {
        // 工序委外方式
        EnumItem _ProcessModeType_OutSource;

        #region 权限验证
        /// <summary>
        /// 检查操作是否有权限操作
        /// </summary>
        /// <param name="id">单据内码</param>
        /// <returns>是否有操作权限</returns>
        public override bool IsAuthById(object id)
        {
            // Null is rejected before the id is turned into text for the OQL condition.
            if (id == null)
                throw new ArgumentNullException();
            // Single quotes are doubled so the id stays inside one quoted literal: ab'c becomes
            // 'ab''c'. The leading " And " lets this fragment follow the permission string.
            string whereOql = " And ManufactureReportDTO.ID = '" + id.ToString().Replace("'", "''") + "'";
            // The voucher-type permission string comes first, so the full condition is the
            // permission filter followed by the ID match.
            whereOql = MPAuthHelper.GetVoucherAuthString(this.Be.VoucherTypeCode) + whereOql;
            NewDTOPersister dtoPer = new NewDTOPersister();
            // Returns true only if the record is visible under the permission filter. An id with
            // no matching row also returns false.
            return dtoPer.GetCount(new ManufactureReportDTO(), whereOql) > 0;
        }

        //审核前检查
        public override void CheckBeforeAudit(ManufactureReportDTO dto)
        {
            // Reuses the same CheckAudit that Audit calls, so the pre-audit check and the audit
            // itself apply identical rules.
            this.CheckAudit(dto);
        }
        /// <summary>
        /// 根据内码查询加工汇报单，包含权限过滤
        /// </summary>
        /// <param name="id">内码</param>
        public override ManufactureReportDTO FindById(object id)
        {
            if (id == null)
            {
                throw new ArgumentNullException();
            }
            // The permission check runs before loading. An unauthorized id, or one with no
            // matching record, throws MP_UA_00011 instead of returning null.
            if (!this.IsAuthById(id))
            {
                throw new BusinessException("MP_UA_00011");
            }
            return base.FindById(id);
        }

        /// <summary>
        /// 根据内码查询表头
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public ManufactureReportDTO FindHeadDTO(Object Id)
        {
            OqlCommand cmd = new OqlCommand();
            // Level 0 with IncludeAssociation off returns the header without associated data for
            // the edit screen. No permission filter is applied here.
            cmd.StandardLevel = 0;
            // 编辑界面，不查询表头关联
            cmd.IncludeAssociation = false;
            ManufactureReportDTO manufactureReportDTO = new NewDTOPersister().SearchByID(new ManufactureReportDTO(), Id, cmd) as ManufactureReportDTO;
            // SearchByID yields null when nothing matches, so reference syncing runs only on a
            // found DTO.
            if (manufactureReportDTO != null)
                SyncReferenceHelper.SyncReferenceProperty(manufactureReportDTO);
            return manufactureReportDTO;
        }

        /// <summary>
        /// 根据内码查询数据,不加权限
        /// </summary>
        /// <param name="id">内码</param>
        /// <returns>指定的la</returns>
        public override ManufactureReportDTO FindByIdNoAuth(object id)
        {
            if (id == null)
            {
                throw new ArgumentNullException();
            }
            // Same null guard as FindById but without IsAuthById, so callers get records
            // regardless of data permission.
            return base.FindByIdNoAuth(id);
        }

        /// <summary>
        /// 查询表头list结果集
        /// </summary>
        /// <param name="selectedFields">指定的选择字段，逗号分割</param>
        /// <param name="whereOql">条件语句</param>
        /// <returns>数据列表</returns>
        public override IList FindList(string selectedFields, string whereOql)
        {
            // DataAuth builds the header permission condition and JoinOql merges it with the
            // caller's filter. FindTable and FindPage build it the same way, so list, grid and
            // paged results agree.
            string authSql = MPAuthHelper.DataAuth("ManufactureReportDTO", "head");
            string subOql = CommonFunctionHelper.JoinOql(authSql, whereOql);
            return base.FindList(selectedFields, subOql);
        }

        /// <summary>
        /// 查询出表头表格结果集
        /// </summary>
        /// <param name="selectedFields">指定的选择字段，逗号分割</param>
        /// <param name="whereOql">条件</param>
        /// <returns>表格数据</returns>
        public override UFTable FindTable(string selectedFields, string whereOql)
        {
            string authSql = MPAuthHelper.DataAuth("ManufactureReportDTO", "head");
            string subOql = CommonFunctionHelper.JoinOql(authSql, whereOql);
            return base.FindTable(selectedFields, subOql);
        }

        /// <summary>
        /// 根据数据权限查询前台的分页和数据
        /// </summary>
        /// <param name="totalCount">总条数</param>
        /// <param name="totalPage">总页面</param>
        /// <param name="whereOql">fOQL条件</param>
        /// <param name="currentPage">当前页面</param>
        /// <param name="pageSize">每页显示条数</param>
        /// <param name="selectedFields">选择字段</param>
        /// <returns>分页结果</returns>
        public override UFTable FindPage(out int totalCount, out int totalPage, string whereOql, int currentPage, int pageSize, string selectedFields, string aggregateFields)
        {
            string authSql = MPAuthHelper.DataAuth("ManufactureReportDTO", "head");
            string subOql = CommonFunctionHelper.JoinOql(authSql, whereOql);
            return base.FindPage(out totalCount, out totalPage, subOql, currentPage, pageSize, selectedFields, aggregateFields);
        }

        /// <summary>
        /// 明细查询：执行Where子句模糊查询,DetailData=true
        /// </summary>
        /// <param name="whereOql"></param>
        /// <returns></returns>
        public override IList FindDetailList(string selectedFields, string whereOql)
        {
            // Detail-level permission is merged into the filter using the voucher codes passed
            // here before the detail entity runs the query.
            whereOql = SCMAuthBP.GetVoucherDetailAuthSql(whereOql, "MR", "MR10");
            return new ManufactureReportDetail().FindListWithLevel(selectedFields, whereOql, 2);
        }

        /// <summary>
        ///  加载明细列表，可以选择是否加载明细数据
        /// </summary>
        /// <param name="whereOql"></param>
        /// <param name="isWithDetailData"></param>
        /// <returns></returns>
        public IList FindDetailList(string selectedFields, string whereOql, bool isWithDetailData)
        {
            whereOql = SCMAuthBP.GetVoucherDetailAuthSql(whereOql, "MR", "MR10");
            // Same permission step as the override; isWithDetailData is passed straight to the
            // detail entity.
            return new ManufactureReportDetail().FindList(selectedFields, whereOql, isWithDetailData);
        }

        /// <summary>
        /// 工序汇报单卡片全选功能，明细数据不展示，加载出编号查询即可
        /// </summary>
        /// <param name="selectedFields">查询字段信息</param>
        /// <param name="whereOql">条件</param>
        /// <returns></returns>
        public IList FindDetailListWithNODetailData(string selectedFields, string whereOql) {
            // Applies the same detail permission filter as the other detail queries before
            // building a persister command.
            whereOql = SCMAuthBP.GetVoucherDetailAuthSql(whereOql, "MR", "MR10");

            NewDTOPersister persister = new NewDTOPersister();
            OqlCommand cmd = new OqlCommand();
            cmd.SelectOql = selectedFields;
            cmd.WhereOql = whereOql;
            // Detail data is not loaded and Distinct is set, so only the selected fields come
            // back, one row per distinct value, which is enough for select-all.
            cmd.WithDetailData = false;
            cmd.Distinct = true;
            return persister.Search(new ManufactureReportDetailDTO(), cmd);
        }

        /// <summary>
        ///  加载明细列表，不加明细权限过滤
        /// </summary>
        /// <param name="whereOql"></param>
        /// <returns></returns>
        public IList FindDetailListNoAuth(string selectedFields, string whereOql)
        {
            // No permission condition is merged, so whereOql alone decides which rows are visible.
            return new ManufactureReportDetail().FindList(selectedFields, whereOql);
        }

        public override UFTable FindDetailTable(string selectedFields, string whereOql)
        {
            // Detail permission is merged before the table query, matching FindDetailList.
            whereOql = SCMAuthBP.GetVoucherDetailAuthSql(whereOql, "MR", "MR10");
            return new ManufactureReportDetail().FindTable(selectedFields, whereOql);
        }

        public override UFTable FindDetailPage(out int totalCount, out int totalPage, string whereOql, int currentPage, int pageSize, string selectedFields, string aggregateFields)
        {
            whereOql = SCMAuthBP.GetVoucherDetailAuthSql(whereOql, "MR", "MR10");

            // The builder only copies the permission-merged whereOql, so the detail entity
            // receives that string unchanged.
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(whereOql);
            return new ManufactureReportDetail().FindPage(out totalCount, out totalPage, sqlBuilder.ToString(), currentPage, pageSize, selectedFields, aggregateFields);
        }
        #endregion

        #region 保存
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="dto"></param>
        public override void Create(ManufactureReportDTO dto)
        {
            // The null guard runs before any step reads or mutates the DTO.
            if (dto == null)
                throw new ArgumentNullException();
            // References are synced first, so default-setting, relation building and checks all
            // work on the synced DTO.
            SyncReferenceHelper.SyncReferenceProperty(dto);
            // 设置缺省值
            this.SetDefaultValueForCreate(dto);

            // Source and trace relations are attached before CheckCreate and Be.Create, so they
            // exist on the DTO when it is validated and persisted.
            RelationProcessorFactory.GetInstance().AddSourceAndTraceRelation(dto);

            // 验证
            this.CheckCreate(dto);

            // Persists the voucher. The steps after this line operate on the DTO as it stands
            // after persistence.
            base.Be.Create(dto);

            // 如果是从移动调用此方法的，调用其他的方法，单据返回的是InNew状态
            if((dto.GetDynamicFieldValue("CallFromMB") != null && (bool)dto.GetDynamicFieldValue("CallFromMB") )
                    || (dto.GetDynamicFieldValue("IsOpenAPI") != null && (bool)dto.GetDynamicFieldValue("IsOpenAPI"))
                ){
                // The external-code repeat check runs only for mobile or OpenAPI calls, and only
                // when the DTO status is still InNew after Be.Create.
                if (dto.Status == DTOStatus.InNew) {
                    // The processor receives the DTO, the report table name and the isBack flag
                    // through a keyed dictionary.
                    ValidateRepeatExternalCodeProcessor validateRepeatExternalCodeProcessor = new ValidateRepeatExternalCodeProcessor(
                          new Dictionary<string, object>() { 
                                        {"dto",dto}, 
                                        {"tableName","MP_ManufactureReport"},
                                        {"isBack",true},
                                    });
                    validateRepeatExternalCodeProcessor.Execute();
                }
            }

            // 序列号展开调用序列号服务
            ISerialNumber service = ServiceFactory.getService() as ISerialNumber;
            // Serial numbers are expanded after persistence, and UpdateBackByManufactureReport
            // follows with the action label "Create".
            service.DoSN(dto);

            // Update and Delete call the same write-back helper with their own action labels.
            UpdateBackByManufactureReport(dto, "Create");

            //自动生成汇报单，如果开启审核，不需要自动生成汇报单，审核的时候生成
            if (!this.HasAuditProcess)
                this.AutoCreateVoucher(dto);
        }

        /// <summary>
        /// Follows the same order as Create, with relation replacement and old-copy capture added.
        /// </summary>
        public override void Update(ManufactureReportDTO dto)
        {
            SyncReferenceHelper.SyncReferenceProperty(dto);
            // 设置缺省值
            this.SetDefaultValueForUpdate(dto);

            // Existing relations are removed and then rebuilt from the current DTO, so the
            // relation set follows the edited details.
            RelationProcessorFactory.GetInstance().RemoveSourceAndTraceRelation(dto);

            RelationProcessorFactory.GetInstance().AddSourceAndTraceRelation(dto);

            // 验证
            if (IsChanged(dto))
            {
                // A real change goes through the full CheckSave. Otherwise, according to the
                // existing notes, only the maker changed, and the lighter CheckUpdate is used.
                this.CheckSave(dto);
            }
            else
            {
                this.CheckUpdate(dto);
            }
            // Captured before Be.Update, so FindById still reads the stored pre-edit record.
            // Because FindById checks permission, this can throw MP_UA_00011.
            InitOldDTO(dto);

            base.Be.Update(dto);
            // 序列号展开调用序列号服务
            ISerialNumber service = ServiceFactory.getService() as ISerialNumber;
            service.DoSN(dto);
            // Write-back runs after serial-number expansion, with the action label "Update".
            UpdateBackByManufactureReport(dto, "Update");
            //调用此方法的情况
            //1.不开启审核（这时候IsChange是必为true,故可以写成IsChange）
            //2.开启审核，但仅仅修改了编制人（这时候IsChange是false,Audit肯定为true）
            //3.开启审核，修改了除编制人之外的其他地方(这时候IsChange是true,Audit肯定为true)
            if ((!this.HasAuditProcess && !IsChanged(dto)) || (!this.HasAuditProcess && IsChanged(dto)) || (this.HasAuditProcess && dto.VoucherState.Id == VoucherState.Effective.Id))
            {
                // The condition is true when there is no audit process, or when there is one and
                // the voucher is Effective. With audit on and a non-effective state, generated
                // vouchers are left as they are.
                this.AutoUpdateVoucher(dto);
            }
        }

        /// <summary>
        /// The old copy is captured and serial numbers are undone before the record is removed.
        /// </summary>
        public override void Delete(ManufactureReportDTO dto)
        {
            // SetDefaultValueForDelete returns the DTO used by the rest of the method, so its
            // result replaces the argument.
            dto = this.SetDefaultValueForDelete(dto);
            this.CheckDelete(dto);
            // Taken before Be.Delete, while the stored record can still be read through FindById.
            InitOldDTO(dto);
            // 序列号展开调用序列号服务
            ISerialNumber service = ServiceFactory.getService() as ISerialNumber;
            // UnDoSN reverses the DoSN done on create and update, and runs before the record is
            // removed.
            service.UnDoSN(dto);

            base.Be.Delete(dto);
            //关系作废
            this.AutoDeleteVoucher(dto);
            // Write-back runs after the generated vouchers are voided, with the action label
            // "Delete".
            UpdateBackByManufactureReport(dto, "Delete");
        }

        /// <summary>
        /// Paired with Create: without an audit process, vouchers are generated on create; with
        /// one, they are generated here after the audit is persisted.
        /// </summary>
        public override void Audit(ManufactureReportDTO dto)
        {
            this.CheckAudit(dto);

            base.Be.Audit(dto);

            //审核之后，自动生成汇报单
            if (this.HasAuditProcess)
                AutoCreateVoucher(dto);
        }

        public override void Unaudit(ManufactureReportDTO dto)
        {
            // Validation precedes the state change, and the vouchers generated on audit are voided
            // afterwards.
            this.CheckUnaudit(dto);

            base.Be.Unaudit(dto);

            //反审核之后，自动作废
            this.AutoDeleteVoucher(dto);
        }

        /// <summary>
        /// Only loads the old copy when none is stored yet and the DTO has an ID. New DTOs are
        /// skipped, and repeated calls do not reload it.
        /// </summary>
        public void InitOldDTO(ManufactureReportDTO dto)
        {
            if (dto.GetFieldValue("__old_dto__") == null && dto.ID != null)
            {
                ManufactureReportDTO oldDTO = this.FindById(dto.ID);
                dto.SetFieldValue("__old_dto__", oldDTO);
            }
        }

        #endregion

        #region 获取实例
        public override ManufactureReportDTO GetInstance(object args)
        {
            // A non-null args value is converted to text and used as a business-type key through
            // GetBusiTypeExt.
            ManufactureReportDTO dto = base.GetInstance(args);
            BusiTypeDTO busiTypeDTO = null;
            if (args != null)
                busiTypeDTO = AAInforHelper.GetBusiTypeExt(args.ToString());

            bool enableManu = SCMOption.GetBoolAccValue("SM", "Manufacture");
            // Fallback when args gave no business type: PO01 if the manufacture option is on,
            // otherwise PO02 if the outsource option is on. If both options are off, no business
            // type is set.
            if (busiTypeDTO == null)
            {
                bool enableOutSource = SCMOption.GetBoolAccValue("SM", "OutSource");
                if (enableManu)
                    busiTypeDTO = SCMAA.GetBusiTypeByCode("PO01");
                else if (enableOutSource)
                    busiTypeDTO = SCMAA.GetBusiTypeByCode("PO02");
            }

            if (busiTypeDTO != null)
            {
                dto.BusinessType = busiTypeDTO;
                dto.IdbusinessType = busiTypeDTO.ID;
            }

            // New vouchers always default to auto-generating receive vouchers. Process auto
            // quality inspection is on only when both quality management and the manufacture
            // option are enabled.
            dto.IsAutoGenerateRecieveVoucher = true;
            dto.IsProcessAutoQualityInspect = SCMOption.IsQMEnable && enableManu;
            // Assigns the voucher code before the new DTO is returned.
            this.SetVoucherCode();
            return dto;
        }
        #endregion

        #region 验证
        /// <summary>
        /// The checks run in order: still-executing state, then accounting period, then downstream
        /// use. The first failure throws.
        /// </summary>
        public override void ValidateUpdate(ManufactureReportDTO dto)
        {
            // 调用更新方法执行中的校验
            string errorMessage = string.Empty;
            // IsExecuting fills errorMessage, which becomes the exception argument.
            if (this.IsExecuting(dto, ref errorMessage))
            {
                throw new BusinessException("MP_ManufactureReportUnAudit", errorMessage);
            }

            // 期间校验
            CheckForPeriodValidate(dto);
            
            //检查是否已在产品入库、质检到货或工序转移中使用，如果在这三个地方中使用，不允许审核
            CheckAuditForAutoGenerate(dto);

        }

        /// <summary>
        /// 检查报完工允许过账日期
        /// </summary>
        /// <param name="dto"></param>
        private void CheckForPeriodValidate(ManufactureReportDTO dto)
        {
            //获取期间校验消息
            string message = string.Empty;
            //期初过账,校验该结转汇报单的日期是否在本年已启用会计期间内
            if (dto.IsCarriedForwardIn)
            {
                // For carried-forward vouchers, the voucher date must not fall before the start of
                // the enabled period. A date one day before DBegin makes Compare return a negative
                // value and throws.
                PeriodDTO enablePeriod = periodService.GetEnablePeriodInfo();
                if (DateTime.Compare(dto.VoucherDate, enablePeriod.DBegin) < 0)
                {
                    throw new BusinessException("MP_ManufactureReport_CheckIsCarriedForwardIn", message);
                }
            }

            // A voucher date that IsTerminalProcess reports for the "Biz" scope is rejected
            // whether or not the voucher is carried forward.
            if (periodService.IsTerminalProcess(dto.VoucherDate, "Biz"))
            {
                throw new BusinessException("MP_ManufactureReport_CheckIsTerminalProcess", message);
            }
            
        }
        /// <summary>
        /// 检查是否已在产品入库单、质检到货或工序转移中使用，如果在这三个地方中使用，不允许审核
        /// </summary>
        /// <param name="dto"></param>
        private void CheckAuditForAutoGenerate(ManufactureReportDTO dto)
        {
            // The three checks form an else-if chain, so only the first check that returns true
            // has its id list examined. If the product receive check returns true with an empty
            // list, the other two are not run.
            IList<string> sourceVoucherIdList = new List<string>();
            //生成产品入库单时 是否已生成
            if (this.IsProductReceiveAudit(dto, out sourceVoucherIdList))
            {
                if (sourceVoucherIdList.Count > 0)
                {
                    // The blocking voucher ids are comma-joined into the message argument.
                    throw new BusinessException("MP_ManufactureReportToProductReceiveAudit", string.Join(",", sourceVoucherIdList));
                }
            }
            else if (this.IsQualityArrivalAudit(dto, out sourceVoucherIdList))
            {
                if (sourceVoucherIdList.Count > 0)
                {
                    throw new BusinessException("MP_ManufactureReportToQualityArrivalAudit", string.Join(",", sourceVoucherIdList));
                }

            }
            else if (this.IsProcessTransferAudit(dto, out sourceVoucherIdList))
            {
                if (sourceVoucherIdList.Count > 0)
                {
                    throw new BusinessException("MP_ManufactureReportToProcessTransferAudit", string.Join(",", sourceVoucherIdList));
                }
            }
        }




        /// <summary>
        /// Called from Update only when IsChanged is true. The concurrency check comes first, then
        /// the quantity, date, detail, amount and serial-number checks.
        /// </summary>
        private void CheckSave(ManufactureReportDTO dto)
        {
            // 保存时做的检查
            // 并发版本检查
            this.CheckConcurrency(dto);

            // 检查是否超过转包量的控制
            this.CheckQuantityControlByTransfer(dto);

            // 单据日期
            ValidateHelper.CheckVoucherDate(dto);

            // 检查单据明细
            this.CheckManufactureReportDetails(dto);

            // 检查控制打回到加工汇报单重算时的报废金额与工序加工物品直接人工报废金额相同
            if (SCMOption.ManufactureReportDetailIsCheckAmountLaborPrice())
                this.CheckAmountLaborPrice(dto);

            // 检查工序汇报的序列号控制数量=生产订单产品控制数量
            this.CheckManufactureOrderProductQualityTraceInfo(dto);
        }

        #endregion

        /// <summary>
        /// 汇报单设置缺省值
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        private void SetDefaultValue(ManufactureReportDTO dto)
        {
            //设置单据来源
            SetDataSourceValue(dto);

            // Loads BusinessType when only its id is set. CaculateQuantity and
            // SetManufactureReportDetails both read BusinessType.Code afterwards.
            this.SetSettleProperty(dto);
            this.CaculateQuantity(dto);
            // Runs after CaculateQuantity, so it sees the report amounts and quantities just
            // derived for each detail.
            dto.SetHeadInfoByDetails();
            SetManufactureReportDetails(dto);

            //设置末工序标识
            SyncPropertyIsFinishProcess(dto);
        }
        /// <summary>
        /// 设置数据来源
        /// </summary>
        /// <param name="dto"></param>
        private void SetDataSourceValue(ManufactureReportDTO dto)
        {
            // The data source is defaulted only when empty, so a value supplied by the caller is
            // kept.
            if (dto.DataSource == null)
                dto.DataSource = (EnumItem)SCMEnum.GetEnumValue("DataSource", "17"); //生产-工序汇报单
            foreach (ManufactureReportDetailDTO detail in dto.ManufactureReportDetails)
            {
                // CreatedTime is overwritten on every call for every detail, including existing
                // ones during Update.
                detail.CreatedTime = System.DateTime.Now;
                if (detail.DataSource == null)
                    detail.DataSource = (EnumItem)SCMEnum.GetEnumValue("DataSource", "17"); //生产-工序汇报单
            }
        }

        /// <summary>
        /// 设置结算属性
        /// </summary>
        /// <param name="dto"></param>
        private void SetSettleProperty(ManufactureReportDTO dto)
        {
            // Without a business type id the settlement fields are left untouched.
            if (dto.IdbusinessType == null)
                return;
            if (dto.BusinessType == null && dto.IdbusinessType != null)
            {
                IBusiTypeService service = ServiceFactory.getService() as IBusiTypeService;
                dto.BusinessType = service.FindById(dto.IdbusinessType) as BusiTypeDTO;
            }
            // Only business types PO02 and PO04 are adjusted, and only rows whose source type id
            // text is "69" or "50073". ToStr("") turns null into an empty string, which matches
            // neither.
            if (dto.BusinessType.Code == "PO02" || dto.BusinessType.Code == "PO04")
            {
                // 来源单类型为采购结算单时。扩展来源类别-返工生产订单
                foreach (ManufactureReportDetailDTO rd in dto.ManufactureReportDetails)
                {
                    if (rd.IdsourceVoucherType.ToStr("") == "69" || rd.IdsourceVoucherType.ToStr("") == "50073")
                    {
                        // The base and estimate fields are seeded from discount values and
                        // settlement totals are reset. For example, Quantity 10, DiscountPrice 5
                        // and DiscountAmount 50 give BaseQuantity 10, BasePrice 5 and
                        // EstimateAmount 50, with the cumulative amounts at zero.
                        rd.BaseQuantity = rd.Quantity;
                        rd.BasePrice = rd.DiscountPrice;
                        rd.BaseEstimatedPrice = rd.DiscountPrice;
                        rd.EstimateAmount = rd.DiscountAmount;
                        rd.CurrentEstimateManuAmount = rd.DiscountAmount;
                        rd.CurrentEstimateManuQuantity = rd.QualifiedQuantity;
                        rd.CumulativeEstimateAmount = decimal.Zero;
                        rd.CumulativeSettlementAmount = decimal.Zero;
                        rd.CumulativeSettlementBaseQuantity = decimal.Zero;
                        rd.CumulativeExpenseQuantity = null;
                        rd.CurrentSettleManuAmount = decimal.Zero;
                        rd.CurrentSettleManuQuantity = decimal.Zero;
                    }
                }
            }
        }

        /// <summary>
        /// 计算数量
        /// </summary>
        /// <param name="dto"></param>
        public void CaculateQuantity(ManufactureReportDTO dto)
        {
            // A voucher with a null or empty detail list is returned unchanged.
            if (dto.ManufactureReportDetails == null || dto.ManufactureReportDetails.Count < 1)
                return;
            foreach (ManufactureReportDetailDTO subDto in dto.ManufactureReportDetails)
            {
                // 设置汇报部门值
                if (subDto.IdWorkShop != null)
                {
                    // The report department comes from the workshop first, then the outsource
                    // department, and is otherwise null. The report person below follows the same
                    // order.
                    subDto.IdReportDepartment = subDto.IdWorkShop;
                }
                else if (subDto.IdOutSourceDepartment != null)
                {
                    subDto.IdReportDepartment = subDto.IdOutSourceDepartment;
                }
                else
                {
                    subDto.IdReportDepartment = null;
                }
                // 设置汇报人员
                if (subDto.IdPerson != null)
                {
                    subDto.IdReportPerson = subDto.IdPerson;
                }
                else if (subDto.IdOutSourcePerson != null)
                {
                    subDto.IdReportPerson = subDto.IdOutSourcePerson;
                }
                else
                {
                    subDto.IdReportPerson = null;
                }
                // Null parts count as zero. Amount 100 with a null OrigDiscountAmount gives a
                // ReportAmount of 100.
                subDto.ReportAmount = (subDto.Amount ?? decimal.Zero) + (subDto.OrigDiscountAmount ?? decimal.Zero);
                // 库存工序（汇报工序）的汇报单按合格数更新；

                bool isPurchase = dto.BusinessType.Code == "PO03" || dto.BusinessType.Code == "PO04";

                // Roving inspection applies only when the detail needs inspection, uses neither
                // first nor process inspection, and has the roving flag set.
                bool isRovingInspection = subDto.IsProcessNeedQualityInspection && !subDto.IsFirstQualityInspection && !subDto.IsProcessQualityInspection && subDto.IsRovingInspection;

                // && binds tighter than ||, so the first-inspection clause needs both flags. With
                // QM on, process inspection required, Quantity 10 and QualifiedQuantity 8, the
                // else branch sets the effective quantity to 10 and marks inspection as
                // unfinished.
                if (isPurchase || !SCMOption.IsQMEnable || !subDto.IsProcessNeedQualityInspection || subDto.IsFirstQualityInspection && subDto.FirstQualityInspectionState.Id == SCMEnum.QMFirstQualityInspectionState.Qualified.Id || isRovingInspection)
                {
                    subDto.EffectiveReportQuantity = subDto.QualifiedQuantity;
                    subDto.IsProcessQualityInspectionFinished = true;
                }
                else
                {
                    subDto.EffectiveReportQuantity = subDto.Quantity;
                    subDto.IsProcessQualityInspectionFinished = false;
                }

                if (subDto.IsUseProcessSubUnit)
                {
                    // The effective quantity is converted into the process sub-unit. An effective
                    // quantity of 12 at rate 4 gives 3.
                    subDto.ProcessSubUnitEffectiveReportQuantity =
                        SCMFormat.FormatQuantity(subDto.EffectiveReportQuantity / subDto.ProcessSubUnitExchangeRate);
                }
                if (subDto.OrigTaxAmount != null)
                {
                    // ReportTaxAmount is set only when OrigTaxAmount has a value; otherwise it
                    // keeps its previous value.
                    subDto.ReportTaxAmount = subDto.OrigTaxAmount ?? 0;
                }
                // For a single unit the base quantities equal the entered ones. For other units,
                // secondary quantities are derived only when the exchange rate is non-null and
                // non-zero: Quantity 24 at rate 12 gives Quantity2 2.
                if (subDto.Unit.IsSingleUnit)
                {
                    subDto.BaseQuantity = subDto.Quantity;
                    subDto.UnQualifiedBaseQuantity = subDto.UnQualifiedQuantity;
                }
                else
                {
                    if (subDto.UnitExchangeRate != null && subDto.UnitExchangeRate != 0)
                    {
                        subDto.Quantity2 = SCMFormat.FormatQuantity(subDto.Quantity / subDto.UnitExchangeRate);
                        subDto.SubQuantity = subDto.Quantity2;
                        subDto.UnQualifiedQuantity2 = SCMFormat.FormatQuantity(subDto.UnQualifiedQuantity / subDto.UnitExchangeRate);
                        subDto.UnQualifiedSubQuantity = subDto.UnQualifiedQuantity2;
                    }
                }
            }

        }

        /// <summary>
        /// 设置加工汇报单明细
        /// </summary>
        /// <param name="dto"></param>
        private void SetManufactureReportDetails(ManufactureReportDTO dto)
        {
            foreach (ManufactureReportDetailDTO orderDetail in dto.ManufactureReportDetails)
            {
                // Details marked Delete are skipped, so they keep their old voucher date and team
                // data.
                if (orderDetail.Status != DTOStatus.Delete)
                {
                    orderDetail.VoucherDate = dto.VoucherDate;
                    // Team details are built only for PO01 or PO03 vouchers with a person set, and
                    // only when the team list is null, empty, or has every entry marked deleted.
                    if (dto.BusinessType.Code == "PO01" || dto.BusinessType.Code == "PO03")
                    {
                        if (orderDetail.IdPerson != null)
                        {
                            if (orderDetail.ManufactureReportTeamDetails == null)
                            {
                                SetManufactureReportTeamDetailDTO(orderDetail);
                            }
                            else if (orderDetail.ManufactureReportTeamDetails != null && orderDetail.ManufactureReportTeamDetails.Count == 0)
                            {
                                SetManufactureReportTeamDetailDTO(orderDetail);
                            }
                            else if (!(orderDetail.ManufactureReportTeamDetails as List<ManufactureReportTeamDetailDTO>).Exists(o => o.Status != DTOStatus.Delete))
                            {
                                SetManufactureReportTeamDetailDTO(orderDetail);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restores IsFinishProcess on details whose process line is the last step, by checking
        /// only their process ids against the order service.
        /// </summary>
        private void SyncPropertyIsFinishProcess(ManufactureReportDTO dto) {
            if (dto.ManufactureReportDetails == null)
                return;
            IList<string> idList = new List<string>();
            foreach (ManufactureReportDetailDTO detail in dto.ManufactureReportDetails)
            {
                // Only details sourced from a manufacture order or a process dispatch contribute
                // process ids to the lookup.
                if (detail.ManufactureOrderProcessDetailId != null)
                {
                    //工序汇报明细来源于工序汇报单（修改工序汇报单）
                    if ((detail.IdsourceVoucherType).ToString() == (BusinessVoucherTypeEnum.MP.ManufactureOrderDTO.ID).ToString()
                        || (detail.IdsourceVoucherType).ToString() == (BusinessVoucherTypeEnum.SW.ProcessDispatchDTO.ID).ToString()) {
                        idList.Add(detail.ManufactureOrderProcessDetailId.ToString());
                    }
                }
            }
            //存在工序汇报单
            if (idList.Count > 0)
            {
                //编辑查询待汇报工序
                UFTable table = manufactureOrderService.FindProcessorDetailTable("Id",
                    "Id IN(" + string.Join(",", idList) + ") AND IsEndProcess=1");
                IList<string> finishIdList = new List<string>();
                // A null table or row set leaves finishIdList empty, so no flag is restored.
                if (table != null && table.DataTable != null && table.DataTable.Rows != null)
                {
                    foreach (DataRow row in table.DataTable.Rows) {
                        finishIdList.Add(row["Id"].ToString());
                    }
                }
                foreach (ManufactureReportDetailDTO detail in dto.ManufactureReportDetails)
                {
                    // Details already flagged, or with no process id, are skipped. The source-type
                    // test is repeated before a flag is set.
                    if (!detail.IsFinishProcess && detail.ManufactureOrderProcessDetailId != null)
                    {
                        //末工序信息已丢失，进行恢复
                        if (finishIdList.Contains(detail.ManufactureOrderProcessDetailId.ToString()))
                        {
                            //工序汇报明细来源于工序汇报单（修改工序汇报单）
                            if ((detail.IdsourceVoucherType).ToString() == (BusinessVoucherTypeEnum.MP.ManufactureOrderDTO.ID).ToString()
                                || (detail.IdsourceVoucherType).ToString() == (BusinessVoucherTypeEnum.SW.ProcessDispatchDTO.ID).ToString())
                            {
                                // Each restored flag is logged with the voucher code, time, user
                                // id and current stack trace.
                                MPComm.Log(string.Format("工序汇报单保存时末工序标识丢失！单据编码：{0},操作时间：{1},操作员：{2},堆栈：{3}",
                                dto.Code, DateTime.Now, TPContext.Current.User.UserID, new System.Diagnostics.StackTrace().ToString()), null);

                                detail.IsFinishProcess = true;
                                // An Original detail is moved to Updated so it is no longer
                                // treated as unchanged after its flag is set.
                                if (detail.Status == DTOStatus.Original)
                                {
                                    detail.Status = DTOStatus.Updated;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
