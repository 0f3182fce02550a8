/*
 * Runs the lifecycle of a requirement-plan voucher on top of the generic business-voucher base.
 * Create, audit, unaudit, open, close and delete each coordinate the voucher with its suggestion
 * records through `IMrpSuggestVoucherService`. Create and delete also rewrite the "has MRP" marker
 * and counter on the upstream sales or intended-sales detail rows through direct SQL. Deletion is
 * guarded by checks that collect every blocking reason into one message, which is stored on the
 * DTO before a `BusinessException` is thrown. Conversion from source vouchers and relation queries
 * are delegated to factories or SQL builders and apply only to the "MRP05" voucher type.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Ufida.T.BAP.BusinessApplication;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.Base.Utility;
using Ufida.T.BAP.BusinessApplication.BusinessVoucher;
using Ufida.T.BAP.BusinessApplication.Entity;
using Ufida.T.BAP.BusinessApplication.Util;
using Ufida.T.BAP.BusinessApplication.VoucherHelper;
using Ufida.T.BAP.BusinessApplication.VoucherPrint;
using Ufida.T.DR.Base;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DTOPersister;
using Ufida.T.EAP.Query;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Dal;

using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.VoucherDesign.Interface;
using Ufida.T.EAP.Voucher.Interface;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.DTO;
using Ufida.T.SM.DTO;
using Ufida.T.ST.DTO;
using Ufida.T.ST.Interface;
using Ufida.T.QM.DTO;
using Ufida.T.QM.Interface;
using Ufida.T.MP.Interface;
using Ufida.T.EAP.Query.Interface;

using Ufida.T.EAP.DataStruct.Interface;
using Ufida.T.UA.MP;
using Ufida.T.AA.DTO;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.UA.MP.MrpPra.MRP;
using Ufida.T.UA.MP.MrpPra.FindByRelation;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.EAP.Privilege.Exceptions;
using Ufida.T.MP.DTO.Filter;
using Ufida.T.UA.OM;
using Ufida.T.MP.BP.Helper;
namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 需求计划ＢＰ
    /// </summary>
    public class MrpVoucherBp : BusinessVoucherBpBase<MrpVoucherBe,MRPDTO>
    {

        #region 属性定义
        /// <summary>
        /// 枚举参照回写设置
        /// </summary>
        MrpSysncReference _SysncReference;
        /// <summary>
        /// Created on first access and kept for the life of this instance. The null check has no
        /// locking, so two threads reading it together may each build a copy.
        /// </summary>
        public MrpSysncReference SysncReference
        {
            get
            {
                if (_SysncReference == null)
                {
                    _SysncReference = new MrpSysncReference();
                }
                return _SysncReference;
            }
        }
        private IEnumService _IEnumService;
        /// <summary>
        /// 枚举服务
        ///</summary>
        protected IEnumService IEnumService
        {
            // Resolved lazily with an `as` cast. If the factory returns something that is not an
            // `IEnumService`, the field stays null, so the lookup is retried on every access and
            // callers fail when they dereference it.
            get
            {
                if (_IEnumService == null)
                {
                    _IEnumService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IEnumService;
                }
                return _IEnumService;
            }
        }

        #endregion 属性定义

        #region 重载方法
        /// <summary>
        /// 加载新建单据模板信息
        /// </summary>
        /// <param name="args">参数</param>
        /// <returns>单据DTO</returns>
        public override MRPDTO GetInstance(object args)
        {
            // The base template is filled with the current user's marketing organ before the code
            // helper runs, so the new voucher starts out owned by that organ.
            MRPDTO result = base.GetInstance(args);
            UserDTO user = (Ufida.T.EAP.Aop.ServiceFactory.getService() as IUserService).GetCurrentUser();
            result.MarketingOrgan = user.MarketingOrganDTO;
            result.IdMarketingOrgan = user.IdMarketingOrgan;

            // The "Method" dynamic field exists only for the duration of the `SetVoucherCode` call
            // and is removed afterwards, so it never reaches the returned DTO.
            result.SetDynamicFieldValue("Method", "GetNewAutoCode");
            VoucherCodeHelper.SetVoucherCode(Be.VoucherTypeCode, result);
            result.RemoveDynamicFieldValue("Method");
            return result;
        }
        /// <summary>
        /// 根据ID获得实体
        /// </summary>
        /// <param name="id">id</param>
        /// <returns>dto</returns>
        public override MRPDTO FindById(object id)
        {
            return base.FindById(id);
        }

        /// <summary>
        /// 新建逻辑
        /// </summary>
        /// <param name="dto"></param>
        public override void Create(MRPDTO dto)
        {
            // The current user's organ is filled in only when the caller left `IdMarketingOrgan`
            // empty, so an explicitly chosen organ is kept.
            if (string.IsNullOrEmpty(Convert.ToString(dto.IdMarketingOrgan)))
            {
                UserDTO user = (Ufida.T.EAP.Aop.ServiceFactory.getService() as IUserService).GetCurrentUser();
                dto.MarketingOrgan = user.MarketingOrganDTO;
                dto.IdMarketingOrgan = user.IdMarketingOrgan;
            }
            base.Create(dto);
            
            // "eventName" is set to "OnCreated" just around the code assignment and then blanked,
            // so the helper can tell this call apart from the one made in `Update`.
            dto.SetDynamicFieldValue("eventName", "OnCreated");
            VoucherCodeHelper.SetVoucherCode("MRP05", dto);
            dto.SetDynamicFieldValue("eventName", "");
            // Reloading after the insert gives the upstream update a DTO whose rows are now in the
            // database. The counting query in `UpdateUpstreamVoucherBack` relies on those rows
            // being stored.
            dto = this.FindById(dto.ID);

            UpdateUpstreamVoucherBack(dto);
            // This calls the base audit directly rather than the override below, so a newly
            // created voucher is audited without the suggestion-count check.
            base.Audit(dto);
        }

        /// <summary>
        /// 修改逻辑
        /// </summary>
        /// <param name="dto"></param>
        public override void Update(MRPDTO dto)
        {
            base.Update(dto);

            // The code helper runs again after every save, this time without the "eventName"
            // marker that `Create` sets.
            VoucherCodeHelper.SetVoucherCode("MRP05", dto);
        }
        /// <summary>
        /// 审核逻辑
        /// </summary>
        /// <param name="dto"></param>
        public override void Audit(MRPDTO dto)
        {
            // Acts only when the voucher is in state "00". In any other state the call returns
            // without auditing and without an error.
            if (IEnumService.getEnumValue("VoucherState", "00").Id.Equals(dto.VoucherState.Id))
            {
                EnumItem enumItemExecuted = IEnumService.getEnumValue("VoucherState", "01");

                var suggestService = ServiceFactory.getService() as IMrpSuggestVoucherService;
                // Counts this plan's suggestions whose state is not "01". For example, three
                // suggestions of which two are in "01" give a count of 1, and the audit is
                // refused.
                int blockingCount = suggestService.FindTotalCount(new MRPSuggestionDTO(), "idMRPDTO =" + ToIdValue(dto.ID) + " and voucherstate!=" + enumItemExecuted.Id);
                if (blockingCount != 0)
                {
                    // The exception carries no message, so callers see a bare failure rather than
                    // a resource text.
                    throw new Exception();
                }
                else
                {
                    base.Audit(dto);
                }
            }
        }
        /// <summary>
        /// 弃审逻辑
        /// </summary>
        /// <param name="dto"></param>
        public override void Unaudit(MRPDTO dto)
        {
            // Mirrors `Audit`. It acts only in state "01" and goes ahead only when every
            // suggestion of this plan is back in state "00".
            if (IEnumService.getEnumValue("VoucherState", "01").Id.Equals(dto.VoucherState.Id))
            {
                EnumItem enumItemNotAudit = IEnumService.getEnumValue("VoucherState", "00");


                var suggestService = ServiceFactory.getService() as IMrpSuggestVoucherService;
                int blockingCount = suggestService.FindTotalCount(new MRPSuggestionDTO(), "idMRPDTO =" + ToIdValue(dto.ID) + " and voucherstate!=" + enumItemNotAudit.Id);

                if (blockingCount != 0)
                {
                    throw new Exception();
                }
                else
                {
                    base.Unaudit(dto);
                }
            }
        }
        /// <summary>
        /// 打开方法
        /// </summary>
        /// <param name="dto"></param>
        public override void Open(MRPDTO dto)
        {
            var suggestService = ServiceFactory.getService() as IMrpSuggestVoucherService;
            var lstSuggest = new List<MRPSuggestionDTO>();

            // Every suggestion of this plan is reopened first, whatever the plan's own state. Only
            // ID, Ts and voucherstate are loaded, which is what `OpenFromMRPVoucher` is given.
            IList sugestList = suggestService.FindList
                ("ID,Ts,voucherstate",
                "idMRPDTO =" + ToIdValue(dto.ID));

            if (sugestList != null && sugestList.Count > 0)
            {
                foreach (var suggest in sugestList)
                {
                    suggestService.OpenFromMRPVoucher(suggest as MRPSuggestionDTO);

                }
            }

            // The plan itself is reopened only from state "02". The closer and close time are
            // cleared before the base call so that the reopened voucher no longer records them.
            if (IEnumService.getEnumValue("VoucherState", "02").Id.Equals(dto.VoucherState.Id))
            {
                dto.ClosedBy = null;
                dto.ClosedTime = null;
                base.Open(dto);
            }

        }

        /// <summary>
        /// 关闭方法
        /// </summary>
        /// <param name="dto"></param>
        public override void Close(MRPDTO dto)
        {
            var suggestService = ServiceFactory.getService() as IMrpSuggestVoucherService;
            var lstSuggest = new List<MRPSuggestionDTO>();

            // Suggestions are closed before the plan's state is checked, so they are closed even
            // when the plan itself is not in a state that can be closed.
            IList sugestList = suggestService.FindList
                ("ID,Ts,voucherstate",
                "idMRPDTO =" + ToIdValue(dto.ID));

            if (sugestList != null && sugestList.Count > 0)
            {
                foreach (var suggest in sugestList)
                {
                    suggestService.CloseFromMRPVoucher(suggest as MRPSuggestionDTO);
                }
            }
            // Only a plan in state "01" is closed. It is stamped with the login date, rather than
            // the clock time, and with the current user name.
            if (IEnumService.getEnumValue("VoucherState", "01").Id.Equals(dto.VoucherState.Id))
            {

                DateTime date = SCMDate.GetLoginDate();
                dto.ClosedBy = SCMSystem.GetUserName();
                dto.ClosedTime = date;
                base.Close(dto);
            }


        }


        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="dto"></param>
        public override void Delete(MRPDTO dto)
        {
            // Runs first because it throws when anything blocks deletion, which leaves the
            // suggestions and upstream rows untouched.
            CheckDelete(dto);
            var suggestService = ServiceFactory.getService() as IMrpSuggestVoucherService;
            // The ID is narrowed to `Int32` for this service call, while the SQL paths in this
            // class use `Int64`.
            suggestService.DeleteByMRPDTOId(Convert.ToInt32(dto.ID));

            // Called while this plan's detail rows are still stored. The "Delete" action makes the
            // count query exclude them, so the upstream counters reflect the other plans only.
            UpdateUpstreamVoucherBack(dto, "Delete");
            base.Delete(dto);
        }

        /// <summary>
        /// 删除未生单的建议方案
        /// </summary>
        /// <param name="idMRPDTO"></param>
        private void DeleteSuggestFromMRPVoucher(int idMRPDTO)
        {
            var suggestService = ServiceFactory.getService() as IMrpSuggestVoucherService;
            // Only suggestions whose `isGenerateVoucher` is null or 0 are loaded, with level 0, so
            // suggestions that have already produced vouchers are not passed on for deletion.
            IList list = suggestService.FindListWithLevel
                ("ID,Ts,voucherstate,SuggestionType,HistoryGeneratedVoucher," +
                    "SourceVoucherId,SourceVoucherDetailId,IdsourceVoucherType,VoucherCode," +
                    "idMRPDTO", " isnull(isGenerateVoucher,0) =0 and idMRPDTO =" + idMRPDTO, 0);

            if (list != null && list.Count > 0)
            {
                foreach (object item in list)
                {
                    suggestService.DeleteFromMRPVoucher(item as MRPSuggestionDTO);
                }
            }
        }
        /// <summary>
        ///  获得参照所有对照需求计划详细表的资料
        /// </summary>
        /// <returns>MrpDetailDTO 数组</returns>
        public override IList FindDetailList(string selectedFields, string whereOql)
        {
            // Detail lookups bypass the base implementation and go straight to `MrpVoucherDetail`,
            // using the caller's field list and OQL filter unchanged.
            MrpVoucherDetail mp = new MrpVoucherDetail();

            return mp.FindList(selectedFields, whereOql);


        }

        #region 关联查询
        /// <summary>
        /// 根据上游的来源明细的ID集合，生成要货计划单DTO
        /// </summary>
        /// <param name="sourceVoucherType">来源单据类型</param>
        /// <param name="sourceDetailIds">上游单据来源明细的ID集合</param>
        /// <param name="parameters">其他参数</param>
        /// <returns>转换后的值</returns>
        public MRPDTO ConvertFromSourceVoucherDetailIds(MRPDTO previousDTO, VoucherTypeDTO sourceVoucherType, IList<Object> sourceDetailIds, System.Collections.Generic.Dictionary<string, Object> parameters)
        {
            // The factory is selected by the source voucher type, so each upstream type gets its
            // own conversion. `previousDTO` lets the result build on a plan that is already partly
            // filled.
            MrpConvertFactory mrpConvertFactory = MrpConvertFactory.GetInstance(sourceVoucherType);
            MRPDTO result = mrpConvertFactory.ConvertFromSourceVoucherDetailIds(previousDTO, sourceVoucherType, sourceDetailIds, parameters);
            return result;
        }
        /// <summary>
        /// 根据上游的来源ＩＤ，生成要货计划单DTO
        /// </summary>
        /// <param name="sourceVoucherType">来源单据类型</param>
        /// <param name="sourceVoucherId">上游单据来源ID</param>
        /// <param name="parameters">其他参数</param>
        /// <returns>转换后的值</returns>
        public MRPDTO ConvertFromSourceVoucherId(VoucherTypeDTO sourceVoucherType, object sourceVoucherId, System.Collections.Generic.Dictionary<string, Object> parameters)
        {
            MrpConvertFactory mrpConvertFactory = MrpConvertFactory.GetInstance(sourceVoucherType);
            MRPDTO result = mrpConvertFactory.ConvertFromSourceVoucherId(sourceVoucherType, sourceVoucherId, parameters);
            return result;
        }


        /// <summary>
        /// 按关联关系查询数据
        /// </summary>
        /// <param name="relationVoucherId">关联Id</param>
        /// <param name="voucherType">单据类型dto</param>
        /// <param name="selectedFields">待查询的字段</param>
        /// <param name="orderFields">排序字段</param>
        /// <param name="relationPosition">上查下查标记，0下查，1上查</param>
        public UFTable FindByRelation(object relationVoucherId, VoucherTypeDTO voucherType, string selectedFields, string orderFields, int relationPosition)
        {
            // The finder is chosen from the DTO type, the related voucher type and the direction
            // flag, and then runs the query itself.
            System.Type dtoType = typeof(MRPDTO);
            IFindMrpPraByRelation find = FindMrpPraByRelationFactory.Instance.Create(dtoType, voucherType, relationPosition);
            return find.FindByRelation(relationVoucherId, voucherType, selectedFields, orderFields);
        }
        /// <summary>
        /// 按关联关系查询数据
        /// </summary>
        /// <param name="relationVoucherId"></param>
        /// <param name="voucherType"></param>
        /// <param name="selectedFields"></param>
        /// <param name="orderFields"></param>
        public UFTable FindByRelation(object relationVoucherId, VoucherTypeDTO voucherType, string selectedFields, string orderFields)
        {
            UFTable result = new UFTable();
            // `string.Format` turns a null `Code` into an empty string instead of throwing. Any
            // code other than "MRP05" gets an empty `UFTable`, and so does an empty SQL string
            // from the builder.
            if (string.Format("{0}", voucherType.Code) == "MRP05")
            {
                DBSession db = DBSessionFactory.getDBSession();
                FindByRelationForMultSourceAssociation find = new FindByRelationForMultSourceAssociation();
                string sql = find.GetSelectSql(relationVoucherId, selectedFields);
                if (!string.IsNullOrEmpty(sql))
                {
                    result = db.findTable(sql);
                }
            }

            return result;
        }
        /// <summary>
        /// 按关联关系查询数据（此处处理特定关联）
        /// </summary>
        /// <param name="relationVoucherId"></param>
        /// <param name="voucherType"></param>
        /// <param name="selectedFields"></param>
        /// <param name="orderFields"></param>
        public UFTable FindSourceVoucher(object relationVoucherId, VoucherTypeDTO voucherType, string selectedFields, string orderFields)
        {
            UFTable result = new UFTable();
            // Same gate as the four-argument `FindByRelation`, but the SQL comes from the builder
            // for the plan's source vouchers.
            if (string.Format("{0}", voucherType.Code) == "MRP05")
            {
                DBSession db = DBSessionFactory.getDBSession();
                FindMRPSourceVoucherByRelationForMultSourceAssociation find = new FindMRPSourceVoucherByRelationForMultSourceAssociation();
                string sql = find.GetSelectSql(relationVoucherId, selectedFields);
                if (!string.IsNullOrEmpty(sql))
                {
                    result = db.findTable(sql);
                }
            }

            return result;
        }

        #endregion 关联查询
        /// <summary>
        /// 检查
        /// </summary>
        /// <param name="dto">Dto</param>
        private void CheckDelete(MRPDTO dto)
        {
            //已关闭的不能删除
            if (dto.VoucherState.Code == "02")
            {
                // The localized text is stored on the DTO under "_exception_" for display, while
                // the exception carries only the resource key.
                String dataNotSupportDeletedMessage = BapResourceHelper.GetGlobalResourceText("MP", "MP_Mrp_00013");
                dto.SetDynamicFieldValue("_exception_", dataNotSupportDeletedMessage);
                throw new BusinessException("MP_Mrp_00013");
            }
            //已经生成建议方案不能删除
            CheckDeleteSuggestion(dto);
        }

        /// <summary>
        /// 删除检查，是否生成建议方案检查
        /// </summary>
        /// <param name="dto">Dto</param>
        private void CheckDeleteSuggestion(MRPDTO dto)
        {
            //已经生成建议方案不能删除
            string id = Convert.ToString(ToIdValue(dto.ID), CultureInfo.InvariantCulture);
            Dictionary<string, string> errList = new Dictionary<string, string>();
            //按类型、状态统计建议方案
            string sql1 =
                @"SELECT SuggestionType,voucherstate,COUNT(1) SuggCount FROM MP_MRP_Suggestion
                            WHERE isnull(isGenerateVoucher,0) = 0 AND idMRPDTO ={0} 
                            GROUP BY SuggestionType,voucherstate";

            string sql1Str = string.Format(sql1, id);
            DataTable tbSuggTypeState = DBSessionFactory.getDBSession().findDataTable(sql1Str);

            //按类型统计建议方案执行量
            string sql2 =
                @"SELECT SuggestionType,SUM(ExecutedQuantity) ExecQuantity FROM MP_MRP_Suggestion
                            WHERE isnull(isGenerateVoucher,0) = 0 AND idMRPDTO ={0} 
                            GROUP BY SuggestionType";

            string sql2Str = string.Format(sql2, id);
            DataTable tbSuggTypeExecQty = DBSessionFactory.getDBSession().findDataTable(sql2Str);

            Dictionary<string, EnumItem> suggTypeDic = new Dictionary<string, EnumItem>();
            // Each key is a voucher type code used to ask whether that suggestion type needs
            // approval. Each value is the enum item used to filter the query results.
            suggTypeDic.Add("MRP10", IEnumService.getEnumValue("MRPSuggestionType", "PU"));
            suggTypeDic.Add("MRP15", IEnumService.getEnumValue("MRPSuggestionType", "MP"));
            suggTypeDic.Add("MRP20", IEnumService.getEnumValue("MRPSuggestionType", "OM"));


            foreach (KeyValuePair<string, EnumItem> kv in suggTypeDic)
            {
                // The display name has the word "建议" stripped, so the combined message names each
                // plan kind only once.
                string suggName = kv.Value.Name.Replace("建议", "");

                IVoucherTypeService voucherTypeService = Ufida.T.EAP.Aop.ServiceFactory.getService()
                    as IVoucherTypeService;
                // Types that need approval are blocked by suggestions in state "01". Types without
                // approval are blocked by any executed quantity above 0. For example, a summed
                // `ExecutedQuantity` of 0.5 blocks the delete, while a missing row or a null sum
                // parses to 0 and does not.
                if (voucherTypeService.IsNeedAudit(kv.Key))
                {
                    //需要审批的
                    int iVsNotAudit_Suggest = 0;
                    EnumItem itemVsNotAudit_Suggest = IEnumService.getEnumValue("VoucherState", "01");
                    if (tbSuggTypeState != null && tbSuggTypeState.Rows.Count > 0)
                    {
                        DataRow rowVsNotAudit_Suggest = tbSuggTypeState.Select("SuggestionType=" + kv.Value.Id
                            + " and voucherstate=" + itemVsNotAudit_Suggest.Id).FirstOrDefault();
                        if (rowVsNotAudit_Suggest != null)
                        {
                            int.TryParse(Convert.ToString(rowVsNotAudit_Suggest["SuggCount"]), out iVsNotAudit_Suggest);
                        }
                    }
                    if (iVsNotAudit_Suggest > 0)
                    {
                        //建议方案已经审核
                        CheckDeleteSuggestionBusinessException("MP_UA_00009", suggName, errList);
                    }
                }
                else
                {
                    //不需要审批的，执行量>0
                    double dblExecQty = 0;
                    if (tbSuggTypeExecQty != null && tbSuggTypeExecQty.Rows.Count > 0)
                    {
                        DataRow dr = tbSuggTypeExecQty.Select("SuggestionType=" + kv.Value.Id)
                             .FirstOrDefault();
                        if (dr != null)
                        {
                            double.TryParse(Convert.ToString(dr["ExecQuantity"]), out dblExecQty);
                        }
                    }
                    if (dblExecQty > 0)
                    {
                        //建议方案已部分执行
                        CheckDeleteSuggestionBusinessException("MP_UA_00010", suggName, errList);
                    }

                }

                //已关闭的建议方案
                int iVsNotAudit = 0;
                // Every type is also blocked by suggestions in state "02", whether or not that
                // type needs approval.
                EnumItem itemVsNotAudit = IEnumService.getEnumValue("VoucherState", "02");
                if (tbSuggTypeState != null && tbSuggTypeState.Rows.Count > 0)
                {
                    DataRow rowITemVsNotAudit = tbSuggTypeState.Select("SuggestionType=" + kv.Value.Id
                        + " and voucherstate=" + itemVsNotAudit.Id).FirstOrDefault();

                    if (rowITemVsNotAudit != null)
                    {
                        int.TryParse(Convert.ToString(rowITemVsNotAudit["SuggCount"]), out iVsNotAudit);
                    }
                }

                if (iVsNotAudit > 0)
                {
                    CheckDeleteSuggestionBusinessException("MP_UA_00035", suggName, errList);
                }
            }

            string outMsg;
            // One message line is built per error code. The resource text's "当前单据" or "单据" becomes
            // the placeholder, or, if neither is present, "，" does. The placeholder is then filled
            // with the collected names plus "计划". Text with none of the three is appended
            // unchanged.
            if (errList.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, string> err in errList)
                {
                    string exMsg = BapResourceHelper.GetGlobalResourceText("MP", err.Key);
                    exMsg = exMsg.Replace("当前单据", "{0}");
                    exMsg = exMsg.Replace("单据", "{0}");
                    if (exMsg.IndexOf("{0}") == -1)
                    {
                        exMsg = exMsg.Replace("，", "{0}");
                    }
                    sb.AppendFormat(exMsg, err.Value + "计划");
                }
                outMsg = sb.ToString();
                dto.SetDynamicFieldValue("_exception_", outMsg);
                throw new BusinessException("MP_Mrp_00031");
            }
        }
        /// <summary>
        /// 整理删除建议方案的业务异常
        /// </summary>
        /// <param name="errorCode">错误编码</param>
        /// <param name="suggName">建议方案名称</param>
        /// <param name="errList">错误列表</param>
        private void CheckDeleteSuggestionBusinessException(string errorCode, string suggName, Dictionary<string, string> errList)
        {
            string key = errorCode;
            // Merges names under one error code. If types named "A" and "B" both raise the same
            // code, the value becomes "A/B". A name that already appears as a substring of the
            // stored value is not added again.
            if (!errList.ContainsKey(key))
            {
                errList.Add(key, suggName);
            }
            else
            {
                if (!errList[key].Contains(suggName))
                {
                    errList[key] = errList[key] + "/" + suggName;
                }
            }
        }
        /// <summary>
        /// 将主键值转换为数值
        /// </summary>
        /// <param name="value">主键值</param>
        /// <returns>数值</returns>
        private static long ToIdValue(object value)
        {
            // Uses the invariant culture to turn a key into a number before it is spliced into OQL
            // or SQL text. A null value gives 0, and a non-numeric string throws
            // `FormatException`.
            return Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// 初始化旧的DTO
        /// </summary>
        /// <param name="dto"></param>
        public void InitOldDTO(MRPDTO dto)
        {
            // Stores the stored copy under "__old_dto__" at most once per DTO. Nothing is loaded
            // when the field is already set or the DTO has no ID.
            if (dto.GetFieldValue("__old_dto__") == null && dto.ID != null)
            {
                var oldDTO = this.FindById(dto.ID);
                dto.SetFieldValue("__old_dto__", oldDTO);
            }
        }

        /// <summary>
        /// 更新回写上游单据行
        /// </summary>
        public void UpdateUpstreamVoucherBack(MRPDTO dto, string action = "")
        {
            new MrpSuggestVoucherBp();
            // A plan without an ID has nothing stored to count against, so the method returns
            // before touching any upstream row.
            if (string.IsNullOrEmpty(Convert.ToString(dto.ID)))
            {
                return;
            }

            DBSession session = DBSessionFactory.getDBSession();

            string whereStr = " 1=1 ";
            // On delete, rows of this plan are excluded from the count. Otherwise the filter " 1=1
            // " keeps every plan.
            if ("Delete".Equals(action, StringComparison.OrdinalIgnoreCase))
            {
                whereStr = " mrpDetail.idMRPDTO !=" + ToIdValue(dto.ID);
            }
            foreach (MRPDetailDTO item in dto.MRPDetails)
            {
                string sbByDetail = @"SELECT mrpDetail.sourceVoucherId,
                                  mrpDetail.sourceVoucherDetailId,
                                  mrpDetail.idsourcevouchertype,
                                  COUNT(mrpDetail.id) AS totalCount
                             FROM dbo.MP_MRP_b mrpDetail
                            WHERE 1=1
                                AND mrpDetail.sourceVoucherId ={0}
                                AND mrpDetail.sourceVoucherDetailId ={1}
                                AND mrpDetail.idsourcevouchertype={2}
                                AND {3}
                            GROUP BY mrpDetail.sourceVoucherId,
                                     mrpDetail.sourceVoucherDetailId,
                                     mrpDetail.idsourcevouchertype";
                #region

                // Only details that carry both a source voucher ID and a source detail ID update
                // an upstream row. The source type ID is not checked, and a null value becomes 0.
                if (!string.IsNullOrEmpty(Convert.ToString(item.SourceVoucherDetailId))
                        && !string.IsNullOrEmpty(Convert.ToString(item.SourceVoucherId)))
                {
                    string sqlByDetail = string.Format(sbByDetail,
                        ToIdValue(item.SourceVoucherId), ToIdValue(item.SourceVoucherDetailId), ToIdValue(item.IdsourceVoucherType), whereStr);
                    DataTable dtableByDetail = session.findDataTable(sqlByDetail);

                    //默认销售意向单上游需求计划单明细字段和销售订单的不一样
                    string tableName = @"SA_SaleOrder_b";
                    string colName = "mrprequiretimes";
                    // The target table and counter column default to sales-order detail and switch
                    // to intended-sales-order detail only when the source type ID matches that
                    // voucher type.
                    if (Convert.ToString(BusinessVoucherTypeEnum.MP.IntendSaleOrderDTO.ID)
                        .Equals(Convert.ToString(item.IdsourceVoucherType)))
                    {
                        tableName = @"MP_IntendSaleOrder_b";
                        colName = " totalMRPCount ";
                    }

                    //更新关联需求计划情况为已经存在
                    sqlByDetail = "update " + tableName + " set hasMRP= {0},{2}={1} where id =" + ToIdValue(item.SourceVoucherDetailId);

                    string hasMRP = "0";
                    string totalMRPCount = "0";
                    // With no matching MRP detail rows, the upstream row is reset to flag 0 and
                    // count 0. For example, if two plans reference detail 55 and one of them is
                    // deleted, the remaining plan gives totalCount 1 and hasMRP stays 1.
                    if (dtableByDetail != null && dtableByDetail.Rows.Count > 0)
                    {
                        hasMRP = "1";
                        totalMRPCount = Convert.ToString(dtableByDetail.Rows[0]["totalCount"]);
                    }

                    session.execute(string.Format(sqlByDetail, hasMRP, totalMRPCount, colName));
                }
                #endregion
            }


            //修改(需求计划修改情况处理完了，再考虑删除的情况)
            if ("Delete".Equals(action, StringComparison.OrdinalIgnoreCase)
                    && !string.IsNullOrEmpty(Convert.ToString(dto.ID)))
            {
                string sql = @" DELETE FROM dbo.MP_Mip_Result_History WHERE IdVoucher=" + ToIdValue(dto.ID) + @"
							  AND voucherTypeCode='mrp05'";
                session.execute(string.Format(sql));
            }


        }
        /// <summary>
        /// 自动删除建议方案
        /// </summary>
        /// <param name="dto"></param>
        private void AutoDeleteVoucher(MRPDTO dto)
        {
            MrpSuggestVoucherBp bp = new MrpSuggestVoucherBp();
            IList futureCollection;
            // Lists this plan's suggestions through a new suggestion BP, and each listed entry
            // triggers a lookup and a delete.
            futureCollection = futureCollection = bp.FindList("ID,Ts", "idMRPDTO =" + ToIdValue(dto.ID));
            if (futureCollection != null && futureCollection.Count > 0)
            {
                foreach (var obj in futureCollection)
                {
                    MRPSuggestionDTO suggestion = bp.FindById(dto.ID);
                    bp.Delete(suggestion);

                }
            }
        }

        /// <summary>
        /// 需求计划生成过订单
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        private bool IsGenerateVoucher(MRPDTO dto, out IList<string> voucherCode)
        {
            voucherCode = new List<string>();

            return false;
        }

        public bool IsRuningMRP()
        {
            // Timed-out holders of the named lock are removed first, so the result reports only a
            // lock that is still live.
            Ufida.T.DR.Base.Lock oLock = new Ufida.T.DR.Base.Lock(10800000);
            oLock.RemoveTimeOutLock("MRPPraDistributionAvailable");
            return oLock.HasLock("MRPPraDistributionAvailable");
        }

        #endregion 重载方法

    }
}
