using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using Ufida.T.EAP.AopBase;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.DataStruct.Entity;
using Ufida.T.EAP.DBLayer;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Domains.Interface;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.BAP.BusinessApplication;
using Ufida.T.BAP.BusinessApplication.DataAuth;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.EAP.Message;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.DTOPersister;
using Ufida.T.EAP.Interface;
using Ufida.T.SCM.DTO;
using Ufida.T.AA.DTO;
using Ufida.T.SM.DTO;
using Ufida.T.SM.MessageCenter.DTO;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.SA.BE;
using Ufida.T.SA.DTO;
using Ufida.T.SM.Interface;
using Ufida.T.SA.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Session;
using Ufida.T.EAP.Aop.Util;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.UA.SA;
using Ufida.T.UA.SA.SaleOrder.Convertor;


namespace Ufida.T.SA.BP
{
    /// <summary>
    /// 销售模块订单BP
    /// </summary>
    public partial class SaleOrderBP : AbstractSalesBP<SaleOrder, SaleOrderDTO, SaleOrderDetailDTO>
    {
        /// <summary>
        /// 销售订单审核状态缓存
        /// </summary>
        /// <value>销售订单审核状态[bool]</value>
#if SALEORDERBP_REPEAT // a repeat of SaleOrderBP.cs's member: built once, there
        private bool IsSaleOrderNeedAudit
        {
            get
            {
                // The option is read on every access; nothing is stored.
                return SaleOption.NeedAudit(VoucherType.SaleOrder);
            }
        }
#endif

        #region 协同出库生成第三方单据

        /// <summary>
        /// 构造销售单据源单过滤条件字符串
        /// </summary>
        /// <param name="saleOrderId">销售订单内码</param>
        /// <param name="destVoucherType">目标单据类型</param>
        /// <param name="destBusiType">目标业务类型</param>
        /// <param name="isDistribution">目标业务类型是否分销</param>
        /// <returns>过滤条件字符串</returns>
        public string GetGenerateVoucherConditon(Object saleOrderId, VoucherTypeDTO destVoucherType, BusiTypeDTO destBusiType, bool isDistribution)
        {
            List<string> conditions = new List<string>();
            // With a null id the list stays empty and the list overload adds no id filter.
            if (saleOrderId != null)
            {
                conditions.Add(saleOrderId.ToString());
            }

            return GetGenerateVoucherConditon(conditions, destVoucherType, destBusiType, isDistribution);
        }




        /// <summary>
        /// 构造销售单据源单过滤条件字符串
        /// </summary>
        /// <param name="saleOrderIds">销售订单内码</param>
        /// <param name="destVoucherType">目标单据类型</param>
        /// <param name="destBusiType">目标业务类型</param>
        /// <param name="isDistribution">目标是否分销</param>
        /// <returns>过滤条件字符串</returns>
        public string GetGenerateVoucherConditon(List<string> saleOrderIds, VoucherTypeDTO destVoucherType, BusiTypeDTO destBusiType, bool isDistribution)
        {
            List<string> conditions = new List<string>();
            // 添加权限行级过滤条件
            string dataAuthSql = new DataAuthSqlBuilder().GetDataAuthSql("SA", "SA03", "FindDetail");

            if (!string.IsNullOrEmpty(dataAuthSql))
            {
                conditions.Add(dataAuthSql);
            }

            string condition = FindSaleOrderFactory.GetFindForSelectionInstance(destVoucherType.Code, destBusiType).GetFindCondition(new Dictionary<string, object>(), isDistribution);
            if (!string.IsNullOrEmpty(condition))
            {
                conditions.Add(condition);
            }

            // For these destination codes, lines with hasMRP set are excluded; NULL counts as 0,
            // so unflagged lines still qualify.
            if (destVoucherType.Code == "MP05" || destVoucherType.Code == "OM05")
            {
                conditions.Add("ISNULL(SaleOrderDetailDTO.hasMRP,0) = 0");
            }
            //生产领料单不能选择虚构件的数据源
            if (destVoucherType.Code == "ST3007")
            {
                // ISNULL makes both NULL and '' count as an empty PromotionBatchMemo.
                conditions.Add("Inventory.IsLaborCost = 0");
                conditions.Add(" ISNULL(SaleOrderDetailDTO.PromotionBatchMemo,'')='' ");
            }
            if (destVoucherType.Code == "SYS0932")
            {
                // The comparison is strict, so only orders dated before the formatted
                // SystemInuseDate bound are offered.
                conditions.Add($"SaleOrderDetailDTO.SaleOrder.VoucherDate < {TPDateTime.ToSQL(SaleOption.SystemInuseDate, TPDateTime.ToSQLStyle.DateAndTimeEndSecond)}");
            }

            if (saleOrderIds != null && saleOrderIds.Count > 0)
            {
                // Each id has single quotes doubled and a null id becomes empty; the joined text
                // is trimmed of quotes and commas at both ends before being wrapped. For ids a and
                // b this gives " idSaleOrderDTO IN ('a','b') ". An empty id at either end
                // disappears in the trim.
                condition = " idSaleOrderDTO IN ('" + string.Join("','", saleOrderIds.Select(id => (id ?? string.Empty).Replace("'", "''"))).Trim("',".ToCharArray()) + "') ";
                conditions.Add(condition);
            }

            conditions.Add(" IsClose = 0");

            // " IsClose = 0" is always added, so the result is never empty and closed orders are
            // never offered.
            condition = string.Join(" And ", conditions.ToArray());

            return condition;
        }

        /// <summary>
        /// 构造销售单据源单过滤条件字符串
        /// <remarks>用于销售订票</remarks>
        /// </summary>
        /// <param name="saleOrderId">销售出库查询用销售订单ID</param>
        /// <param name="destVoucherTypecode">目标单据类型</param>
        /// <param name="destBusiType">目标业务类型</param>
        /// <returns>过滤条件字符串</returns>
        public string GetGenerateVoucherConditon(Object saleOrderId, string destVoucherTypecode, BusiTypeDTO destBusiType)
        {
            List<string> conditions = new List<string>();
            // 添加权限行级过滤条件
            string dataAuthSql = new DataAuthSqlBuilder().GetDataAuthSql("SA", "SA03", "FindDetail");

            if (!string.IsNullOrEmpty(dataAuthSql))
            {
                conditions.Add(dataAuthSql);
            }

            string condition = FindSaleOrderFactory.GetFindForSelectionInstance(destVoucherTypecode, destBusiType).GetFindCondition(new Dictionary<string, object>());
            if (!string.IsNullOrEmpty(condition))
            {
                conditions.Add(condition);
            }

            // A whitespace-only id counts as no id, so no id filter is added.
            if (saleOrderId != null && !String.IsNullOrWhiteSpace(saleOrderId.ToString()))
            {
                condition = $" idSaleOrderDTO" + $" = '{saleOrderId.ToString().Replace("'", "''")}'";
                if (!string.IsNullOrEmpty(condition))
                {
                    conditions.Add(condition);
                }
            }
            //生产领料单不能选择虚构件的数据源
            if (destVoucherTypecode == "ST3007")
            {
                conditions.Add(" ISNULL(SaleOrderDetailDTO.PromotionBatchMemo,'')='' ");
            }
            // This overload adds no IsClose filter and may return an empty string when every part
            // is empty.
            condition = string.Join(" And ", conditions.ToArray());

            return condition;
        }



        /// <summary>
        /// This picks the row-level data-auth operation from the code passed in. Only the listed
        /// codes can use FindForSelectVoucher, and even they use it only when the option is off.
        /// </summary>
        private string FindVoucherAuth(VoucherTypeDTO sourceVoucherTypeDTO)
        {
            string dataAuthSql;
            if (sourceVoucherTypeDTO.Code.Equals(VoucherType.PurchaseOrder.Code) ||
                sourceVoucherTypeDTO.Code.Equals(VoucherType.PurchaseRequisition.Code) ||
                sourceVoucherTypeDTO.Code.Equals(VoucherType.PraVoucher.Code) ||
                sourceVoucherTypeDTO.Code.Equals("MP04") ||
                sourceVoucherTypeDTO.Code.Equals("OM04") ||
                sourceVoucherTypeDTO.Code.Equals(VoucherType.OutSourceOrder.Code) ||
                sourceVoucherTypeDTO.Code.Equals(VoucherType.ManufactureOrder.Code) ||
                sourceVoucherTypeDTO.Code.Equals("ST3015")
                )
            {
                if (SCMOption.NotSASelectSaleOrderControlPartnerDataAuth)
                {
                    dataAuthSql = new DataAuthSqlBuilder().GetDataAuthSql("SA", "SA03", "FindDetail");
                }
                else
                {
                    dataAuthSql = new DataAuthSqlBuilder().GetDataAuthSql("SA", "SA03", "FindForSelectVoucher");
                }
            }
            else
            {
                dataAuthSql = new DataAuthSqlBuilder().GetDataAuthSql("SA", "SA03", "FindDetail");
            }
            return dataAuthSql;
        }

        /// <summary>
        /// 构造销售单据源单过滤条件字符串
        /// </summary>
        /// <param name="destVoucherType">目标单据类型</param>
        /// <param name="destBusiType">目标业务类型</param>
        /// <returns>过滤条件字符串</returns>
        public string GetFindVoucherConditon(VoucherTypeDTO destVoucherType, BusiTypeDTO destBusiType)
        {
            List<string> conditions = new List<string>();
            // 添加权限行级过滤条件
            string dataAuthSql = FindVoucherAuth(destVoucherType);

            if (!string.IsNullOrEmpty(dataAuthSql))
            {
                conditions.Add(dataAuthSql);
            }

            string condition = FindSaleOrderFactory.GetFindForSelectionInstance(destVoucherType.Code, destBusiType).GetFindCondition(new Dictionary<string, object>());
            if (!string.IsNullOrEmpty(condition))
            {
                conditions.Add(condition);
            }

            conditions.Add(" IsClose = 0");
            if (destVoucherType.Code == "ST3007")
            {
                conditions.Add(" ISNULL(SaleOrderDetailDTO.PromotionBatchMemo,'')='' ");
            }

            condition = string.Join(" And ", conditions.ToArray());

            return condition;
        }

        

        /// <summary>
        /// FindForGeneration方法使用默认标点法格式化的返回值，存在不可见字符问题，建议使用传统方法FindDetailTable取代此方法。
        /// </summary>
        [Obsolete("FindForGeneration方法使用默认标点法格式化的返回值，存在不可见字符问题，建议使用传统方法FindDetailTable取代此方法。")]
        public UFTable FindForGeneration(object saleOrderId, VoucherTypeDTO destVoucherType, BusiTypeDTO destBusiType)
        {
            string condition = GetGenerateVoucherConditon(saleOrderId, destVoucherType, destBusiType);

            // The sort clause is appended after the filter, so it must stay at the end of the
            // string.
            condition += " order by SaleOrderDetailDTO.Code";

            return FindDetailTable("SaleOrderDetailDTO.ID,SaleOrderDetailDTO.Code", condition);
        }
        /// <summary>
        /// FindForGeneration方法使用默认标点法格式化的返回值，存在不可见字符问题，建议使用传统方法FindDetailTable取代此方法。
        /// </summary>
        [Obsolete("FindForGeneration方法使用默认标点法格式化的返回值，存在不可见字符问题，建议使用传统方法FindDetailTable取代此方法。")]
        public UFTable FindForGeneration(List<string> saleOrderIds, VoucherTypeDTO destVoucherType, BusiTypeDTO destBusiType)
        {
            string condition = GetGenerateVoucherConditon(saleOrderIds, destVoucherType, destBusiType);

            condition += " order by SaleOrderDetailDTO.Code";

            return FindDetailTable("SaleOrderDetailDTO.ID,SaleOrderDetailDTO.Code", condition);
        }

        /// <summary>
        /// 判断BOM是否已生效
        /// </summary>
        /// <param name="bomId">BOM内码</param>
        /// <returns>true：生效，false：未生效</returns>
        public bool IsOrderBomAffective(Object bomId)
        {
            // The result is unboxed straight to bool, so bomId must be non-null and the query must
            // return a non-null audit value.
            return (bool)DBSessionFactory.getDBSession().findValue("select audit from AA_BOM where id='" + bomId.ToString().Replace("'", "''") + "'");
        }

        /// <summary>
        /// 获取销售订单各明细的BOM审核信息
        /// </summary>
        /// <param name="saleOrderId">销售订单内码</param>
        /// <returns>明细内码及其BOM审核信息</returns>
        public DataTable GetOrderBOMAffectiveRows(string saleOrderId)
        {
            // The left join keeps detail lines without a BOM; their audit column comes back as
            // DBNull. A null id becomes an empty literal.
            String sql = "select [SaleOrderDetailDTO].id,[BOM].audit from [SA_SaleOrder_b] [SaleOrderDetailDTO]"
                + " left join [AA_BOM] [BOM] on [SaleOrderDetailDTO].idbom = [BOM].id"
                + " where [SaleOrderDetailDTO].idSaleOrderDTO in ('" + (saleOrderId ?? string.Empty).Replace("'", "''") + "')";
            return DBSessionFactory.getDBSession().findDataTable(sql);
        }

        #endregion

        /// <summary>
        /// 协同单据生成销售订单SourceId转换
        /// </summary>
        /// <param name="sourceVoucherID">源单据ID</param>
        /// <param name="sourceVoucherType">源单据类型</param>
        /// <returns>销售订单DTO</returns>
        public SaleOrderDTO ConvertFromSourceId(object sourceVoucherID, VoucherTypeDTO sourceVoucherType)
        {
            var convertor = SaleOrderConvertorFactory.GetInstance(sourceVoucherType);
            // Starting with an empty DTO means the catch block and the return still have an object
            // when Convert throws.
            SaleOrderDTO so = new SaleOrderDTO();
            try
            {
                so = convertor.Convert(sourceVoucherID);
#pragma warning disable CS0618 // 类型或成员已过时
                PriceAmountUtil.ValidatePriceAmountForConvert(so, BusinessVoucherTypeEnum.SA.SaleOrder, so.SaleOrderDetails);
#pragma warning restore CS0618 // 类型或成员已过时
                SetVal_Inventory(so);

                // A new code is generated only when a clerk with a non-empty code is set;
                // otherwise the convertor's code is kept.
                if (so.GetFieldValue("Clerk") != null && !string.IsNullOrEmpty((so.GetFieldValue("Clerk") as PersonDTO).Code))
                {
                    so.Code = SCMVoucherCode.GetVoucherCodeByDTO("SA03", so);
                }

                // The code generator reports overflow by returning this marker. Throwing sends it
                // through the rollback and draft path below.
                if (string.Equals(so.Code, "UA_OutOfMaxLength"))
                {
                    throw new BusinessException("UA_OutOfMaxLength");
                }

                AvailableExistingQuery availableExistingQuery = new AvailableExistingQuery();
                availableExistingQuery.SetAvailableExisting(so, sourceVoucherType.Code);

                if (sourceVoucherType.Code.Equals("DI25"))
                {
                    SaveStockSalesReport(so);
                }
                else if (sourceVoucherType.Code.Equals("DistributorCommunityOrder"))
                {
                    SaveDistributorCommunityOrder(so);
                }
                // The transaction is committed only after the type-specific save succeeds; any
                // throw above leads to rollback.
                ServiceMethodResvol.UserCtrlCommitTrans();
            }
            catch (Exception ex)
            {
                ServiceMethodResvol.UserCtrlRollBackTrans();
                if (sourceVoucherType.Code.Equals("DI25"))
                {
                    // The DI25 draft records the current user before it is saved.
                    so.SetDynamicFieldValue("UserId", base.UserInfo.UserID);
                    SaveDraftWhenErrorForConvert(so);
                }
                else if (sourceVoucherType.Code.Equals("DistributorCommunityOrder"))
                {
                    // Order matters: drafts with the same source code are deleted before the new
                    // one is written, so one draft remains per source code.
                    SaleByDeleteDraft(so);
                    string error = "SA03077";
                    SaveDraftWhenErrorForConvert(so);
                    so.SetDynamicFieldValue("error_code", error);
                }
                else
                {
                    throw;
                }
            }

            return so;
        }

        private void SaveDraftWhenErrorForConvert(SaleOrderDTO saleOrder)
        {
            // These runtime dynamic fields are removed so they are not written with the draft.
            saleOrder.RemoveDynamicFieldValue("__old_dto__");
            saleOrder.RemoveDynamicFieldValue("refselectfields");


            saleOrder.SetDynamicFieldValue("isHandMade", false);
            foreach (var detail in saleOrder.SaleOrderDetails)
            {
                detail.RemoveDynamicFieldValue("ScmSourceDetail");
                detail.RemoveDynamicFieldValue("RateOfUnitGroup");
                detail.RemoveDynamicFieldValue("refselectfields");

                // Every detail line must have a non-null Inventory here.
                detail.Inventory.RemoveDynamicFieldValue("RateOfUnitGroup_dy");
                detail.Inventory.RemoveDynamicFieldValue("AllRateOfUnitGroup_dy");
            }
            // The detail collection is flagged as changed so the draft includes the lines; the
            // Contains check avoids adding the flag twice.
            if (!saleOrder.ChangedProperty.Contains("saleOrderDetails"))
            {
                saleOrder.ChangedProperty.Add("saleOrderDetails");
            }

            // This is the same voucher name that SaleByDeleteDraft filters on.
            saleOrder.SetDynamicFieldValue("VoucherName", "SaleOrder");
            SaleOption.SaveDraft(saleOrder);
        }

        /// <summary>
        /// 保存分销商社区云销售订单缓存数据
        /// </summary>
        /// <param name="saleOrder"></param>
        private void SaveDistributorCommunityOrder(SaleOrderDTO saleOrder)
        {
            string error = null;
            var voucherService = ServiceFactory.getService() as IVoucherService;
            var info = voucherService.getVoucherInfo("SaleOrder");
            var headMsgEmpty = string.Empty;
            var bodyMsgEmpty = string.Empty;
            foreach (var headInfo in info.LabelControls)
            {
                // Only header fields marked AllowNone = false are checked, and only for null
                // values.
                if (!headInfo.AllowNone && saleOrder[headInfo.Name] == null)
                {
                    headMsgEmpty += $"[{headInfo.Title}]";
                }
            }
            if (headMsgEmpty != string.Empty)
            {
                headMsgEmpty = $"表头或表尾项：{headMsgEmpty},";
            }
            foreach (var tableInfo in info.Tables)
            {
                var bodyMsg = string.Empty;
                if (tableInfo.Name == "SaleOrderDetails")
                {
                    foreach (var columnInfo in tableInfo.Columns)
                    {
                        // Read-only columns and columns linked to Inventory are not checked.
                        if (!columnInfo.AllowNull && !columnInfo.ReadOnly && columnInfo.RefLinkField != "Inventory")
                        {
                            //表体分录 SaleOrderDetailDTO
                            foreach (var detail in saleOrder.SaleOrderDetails)
                            {
                                // Each detail line with a missing value adds the title again, so a
                                // column empty on two lines appears as "[X][X]".
                                if (detail.GetFieldValue(columnInfo.Name) == null)
                                {
                                    bodyMsg += $"[{columnInfo.Title}]";
                                }
                            }           
                        }
                    }
                    // If no detail column is missing, nothing is recorded and the table scan stops
                    // here.
                    if (bodyMsg == string.Empty)
                    {
                        break;
                    }
                    bodyMsgEmpty += $"{tableInfo.Title}的项：{bodyMsg},";
                    //只取一个表体数据 不够存储
                    break;
                }
            }
            try
            {
                // The DataCheck exception is swallowed and only recorded as an error code, so the
                // required-field checks above still decide the message.
                voucherService.DataCheck("SaleOrder", saleOrder);
            }
            catch (Exception e)
            {
                error = "SA03077";
            }
            // Missing required fields take priority over a DataCheck failure: the error becomes
            // "1" and the order's Memo is overwritten with the list of missing titles.
            if ((headMsgEmpty != string.Empty) || (bodyMsgEmpty != string.Empty))
            {
                saleOrder.Memo = $"必录项校验：{headMsgEmpty}{bodyMsgEmpty}必录项没有值,请检查。";
                error = "1";
            }
            // This runs on both outcomes, so earlier drafts for this source code are removed
            // before either Create or the replacement draft save.
            SaleByDeleteDraft(saleOrder);
            if (string.IsNullOrEmpty(error))
            {
                // The audit flag is set before Create and Submit so both see it.
                var needAudit = SaleOption.NeedAudit(VoucherType.SaleOrder);
                saleOrder.SetDynamicFieldValue(SCMEnum.IsNeedAudit, needAudit);

                Create(saleOrder);

                SaleOption.Submit(BusinessVoucherTypeEnum.SA.SaleOrder, saleOrder);
            }
            else
            {
                SaveDraftWhenErrorForConvert(saleOrder);
                // This is set after the draft is saved, so the code reaches the caller on the
                // returned DTO.
                saleOrder.SetDynamicFieldValue("error_code", error);
            }
        }
        /// <summary>
        /// 清理缓存 销售订单
        /// </summary>
        /// <param name="saleOrder"></param>
        private void SaleByDeleteDraft(SaleOrderDTO saleOrder)
        {
            // Drafts are matched on a substring of their stored JSON, so the sourcevouchercode
            // pair only matches when it has a comma on both sides, that is, when it is neither the
            // first nor the last property.
            var oldDraftSql = "delete EAP_VoucherDraft where Json like '%,\"sourcevouchercode\":\"{0}\",%' and voucherName='SaleOrder'";
            Session.executeNonQuery(string.Format(oldDraftSql, saleOrder.SourceVoucherCode?.Replace("'", "''")));
            Session.close();
        }

        /// <summary>
        /// 协同单据生成销售订单SourceId转换
        /// </summary>
        /// <param name="sourceVoucherId">源单据内码</param>
        /// <param name="voucherType">单据类型</param>
        /// <param name="sourceTs">源单据TS</param>
        /// <returns>销售订单DTO</returns>
        public SaleOrderDTO CollaborateFromSourceId(object sourceVoucherId, VoucherTypeDTO voucherType, string sourceTs)
        {
            return CollaborateFromSourceId(sourceVoucherId, voucherType, sourceTs, false);
        }

        /// <summary>
        /// 协同单据生成销售订单SourceId转换
        /// </summary>
        /// <param name="sourceVoucherId">源单据内码</param>
        /// <param name="voucherType">单据类型</param>
        /// <param name="sourceTs">源单据TS</param>
        /// <param name="isMobile">互联调用</param>
        /// <returns>销售订单DTO</returns>
        public SaleOrderDTO CollaborateFromSourceId(object sourceVoucherId, VoucherTypeDTO voucherType, string sourceTs, bool isMobile)
        {
            var convertor = SaleOrderConvertorFactory.GetInstance(voucherType);
            var so = convertor.CollaborateFromSourceId(sourceVoucherId);

            if (isMobile)
            {
                // Mobile calls date the order today, with the time part dropped.
                so.VoucherDate = DateTime.Now.Date;
            }
#pragma warning disable CS0618 // 类型或成员已过时
            PriceAmountUtil.ValidatePriceAmountForConvert(so, BusinessVoucherTypeEnum.SA.SaleOrder, so.SaleOrderDetails);
#pragma warning restore CS0618 // 类型或成员已过时
            SCMVoucher.SetDetailCode(so.SaleOrderDetails);
            // The header code is cleared so a new code is assigned when the order or draft is
            // saved, while detail codes are set here.
            so.Code = null;

            so.RemoveDynamicFieldValue("__old_dto__");
            so.RemoveDynamicFieldValue("refselectfields");

            so.SetDynamicFieldValue("isHandMade", false);
            foreach (var detail in so.SaleOrderDetails)
            {
                detail.RemoveDynamicFieldValue("ScmSourceDetail");
                detail.RemoveDynamicFieldValue("RateOfUnitGroup");
                detail.RemoveDynamicFieldValue("refselectfields");

                detail.Inventory.RemoveDynamicFieldValue("RateOfUnitGroup_dy");
                detail.Inventory.RemoveDynamicFieldValue("AllRateOfUnitGroup_dy");
            }

            if (!so.ChangedProperty.Contains("saleOrderDetails"))
            {
                so.ChangedProperty.Add("saleOrderDetails");
            }

            so.SetDynamicFieldValue("VoucherName", "SaleOrder");

            // This option chooses between creating the order directly and keeping it as a draft.
            if (SCMOption.EnableMarketingOrganCollaborate)
            {
                CollaborateToVoucher(so, voucherType);
            }
            else
            {
                CollaborateToDraft(so, convertor, sourceTs); // 协同单据默认保存到草稿中
            }
            return so;
        }

        /// <summary>
        /// 协同销售订单转换成单据，生成单据保存
        /// </summary>
        /// <param name="saleOrderDTO">销售订单DTO</param>
        /// <param name="sourceVoucherType">源单据类型</param>
        private void CollaborateToVoucher(SaleOrderDTO saleOrderDTO, VoucherTypeDTO sourceVoucherType)
        {
            string bizCode = "SA03";
            var collaborateSendAndAuditFlag = SCMCollaborate.GetCollaborateVoucherSaveAndAuditFlag(sourceVoucherType?.Code, bizCode);
            // At least two flags are required: [0] gates creating the order and [1] gates auditing
            // it. A null or shorter array returns without doing anything.
            if (collaborateSendAndAuditFlag == null || collaborateSendAndAuditFlag.Length <= 1)
                return;
            if (collaborateSendAndAuditFlag[0])
            {
                // This runs before the DTO is modified, so a throw leaves the order untouched.
                SCMVoucherCode.NotAutoEncodingThrow(bizCode);
                var marketingOrgan = SCMSystem.GetCurrentMarketingOrgan();
                // The setting is looked up by the current marketing organ and the receive
                // warehouse. Without one, the else branch throws and no order is created.
                HeaderQuartersCollaborateSettingDTO headerQuartersCollaborateSettingDTO = SCMCollaborate.GetHeaderQuartersCollaborateSetting(marketingOrgan.ID, saleOrderDTO.IdReceiveWarehouse);
                if (headerQuartersCollaborateSettingDTO != null)
                {
                    // Agency is cleared, and clerk and department come from the collaboration
                    // setting, replacing whatever the source supplied.
                    saleOrderDTO.Agency = null;
                    saleOrderDTO.AgencyId = null;
                    saleOrderDTO.Clerk = headerQuartersCollaborateSettingDTO.Clerk;
                    saleOrderDTO.Idclerk = headerQuartersCollaborateSettingDTO.IdClerk;
                    saleOrderDTO.Department = headerQuartersCollaborateSettingDTO.Department;
                    saleOrderDTO.Iddepartment = headerQuartersCollaborateSettingDTO.IdDepartment;
                    saleOrderDTO.SetDynamicFieldValue("collaborateAutoSet", headerQuartersCollaborateSettingDTO);
                    // When SA03 needs no audit, any auditor carried over from the source is
                    // cleared.
                    if (!SCMOption.IsNeedAudit(bizCode))
                    {
                        saleOrderDTO.Auditor = null;
                        saleOrderDTO.AuditorId = null;
                    }

                    var priceAmountService = new PriceAmountUtil();
                    foreach (SaleOrderDetailDTO saleOrderDetailDTO in saleOrderDTO.SaleOrderDetails)
                    {
                        // Lines with IsPresent set keep their price; all other lines get the price
                        // strategy applied.
                        if (!saleOrderDetailDTO.IsPresent)
                        {
                            priceAmountService.CarryPriceStrategy(saleOrderDetailDTO);
                        }
                    }

                    var saleControlService = ServiceFactory.getService<ISaleControlService>();
                    // Price and credit controls run before Create, so a rejection leaves nothing
                    // saved.
                    saleControlService.LowestSalePriceControlForImport(saleOrderDTO);

                    saleControlService.CreditControlNoInteractive(saleOrderDTO, OperationType.Add.Code);
                    Create(saleOrderDTO);


                    // User info is captured on the calling thread because the async tasks below
                    // build their own sessions from a clone of it.
                    var userInfo = SessionManager.GetUserInfo();

                    ServiceFactory.Async(
                        () =>
                        {
                            //使用异步时，需要重新创建UserSession才可以 
                            try
                            {
                                var guid = "SendMessageByCollaborateToSaleOrderCreate" + System.Guid.NewGuid().ToString();
                                // Each task sets a unique c_u_i_d before getSession; the existing
                                // note says async work needs a newly created UserSession.
                                CallContext.SetData("c_u_i_d", guid);
                                var userSession = SessionManager.getSession();
                                // The clone keeps the caller's UserInfo unchanged while the
                                // message is sent as the maker user.
                                var userInfo_new = (userInfo.Clone() as UserInfo);
                                userInfo_new.UserID = headerQuartersCollaborateSettingDTO.MakerUser.ID.ToString();
                                userInfo_new.PersonName = headerQuartersCollaborateSettingDTO.MakerUser.PersonName;
                                userSession.setAttribute("UserInfo", userInfo_new);
                                userSession.setAttribute("dsName", userInfo_new.DataSource);
                                SaleOption.SendMessage(bizCode, SendState.SendToMaker, saleOrderDTO);
                            }
                            catch (Exception e)
                            {
                                //需要过滤掉异常,发送消息如果失败，不应影响到生单的主流程。
                            }
                        });

                    var auditService = ServiceFactory.getService<IWFAuditService>();
                    // Direct audit needs both the audit flag and the sale-order audit option.
                    // Otherwise a workflow submit runs only when workflow is enabled for SA03.
                    if (collaborateSendAndAuditFlag[1] && IsSaleOrderNeedAudit)
                    {
                        // 审核前，重置明细状态
                        saleOrderDTO.SaleOrderDetails.ForEach(item => item.Status = DTOStatus.Updated);
                        //审核前重新计算
                        saleControlService.LowestSalePriceControlForImport(saleOrderDTO);
                        Audit(saleOrderDTO);
                        ServiceFactory.Async(
                           () =>
                           {
                               try
                               {
                                   var guid = "SendMessageByCollaborateToSaleOrderAudit" + System.Guid.NewGuid().ToString();
                                   CallContext.SetData("c_u_i_d", guid);
                                   var userSession = SessionManager.getSession();
                                   var userInfo_new = (userInfo.Clone() as UserInfo);
                                   // This check runs inside the try, so a missing auditor user
                                   // only skips the notification and leaves the audited order in
                                   // place.
                                   SCMCollaborate.CheckCollaborateSettingDTOAuditorUser(headerQuartersCollaborateSettingDTO);
                                   userInfo_new.UserID = headerQuartersCollaborateSettingDTO.AuditorUser.ID.ToString();
                                   userInfo_new.PersonName = headerQuartersCollaborateSettingDTO.AuditorUser.PersonName;
                                   userSession.setAttribute("UserInfo", userInfo_new);
                                   userSession.setAttribute("dsName", userInfo_new.DataSource);
                                   SaleOption.SendMessage(bizCode, SendState.SendToAuditor, saleOrderDTO);
                               }
                               catch (Exception e)
                               {
                                   //需要过滤掉异常,发送消息如果失败，不应影响到生单的主流程。
                               }
                           });

                    }
                    else if (auditService.IsEnableWF(bizCode)) // 审核 / WF处理
                    {
                        saleControlService.CreditControlNoInteractive(saleOrderDTO, OperationType.Audit.Code);
                        SCMSystem.Submit(bizCode, saleOrderDTO);
                    }

                }
                else
                {
                    if (marketingOrgan.IsHeaderQuaters)
                    {
                        throw new BusinessException("SCM_Collaborate_HeaderQuaters");
                    }
                    else
                    {
                        throw new BusinessException("SCM_Collaborate_NoSetting");
                    }
                }
            }

        }
    }
}
