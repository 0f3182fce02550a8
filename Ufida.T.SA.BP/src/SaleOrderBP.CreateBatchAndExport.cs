using Ufida.T.AA.DTO;
using Ufida.T.EAP;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Util;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.EAP.WF.DTO;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.LM.Interface;
using Ufida.T.SA.BE;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.Base.CacheHelper;
using Ufida.T.SCM.Base.PM;
using Ufida.T.SCM.DTO;
using Ufida.T.SM.MessageCenter.DTO;
using Ufida.T.SM.MessageCenter.Interface;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.UA.SA;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ufida.T.SA.BP
{
    /// <summary>
    /// 销售订单BP
    /// </summary>
    public partial class SaleOrderBP : AbstractSalesBP<SaleOrder, SaleOrderDTO, SaleOrderDetailDTO>
    {
#if SALEORDERBP_REPEAT // a repeat of SaleOrderBP.cs's member: built once, there
        private bool IsSaleOrderNeedAudit
        {
            get
            {
                return SCMOption.GetInstance().GetBoolOptionValue("SA.Storage.SOFastSaleAudit", false);
            }
        }
#endif

        public override void CreateBatch(IList<SaleOrderDTO> dtos, Dictionary<string, object> param)
        {
            //注册并发控制
            string bizCode = "SA0301";
            string serviceURL = "/api/v1/saleOrder/CreateBatch ";
            string processTitle = "电商通批量同步销售订单";
            var mutex = ServiceFactory.getService() as IMutex;
            mutex.RegisterFunctionByTask(serviceURL, bizCode, processTitle);

            BusinessException be = new BusinessException(string.Empty, "SA_Ext_000");
            int count = be.Data.Count;

            foreach (var dto in dtos)
            {
                dto.Status = DTOStatus.New;
                try
                {
                    CreateForExternal(dto, param);
                }
                catch (Exception ex)
                {
                    ServiceMethodResvol.UserCtrlRollBackTrans();
                    string externalCode = dto.ExternalCode;
                    if (string.IsNullOrWhiteSpace(externalCode))
                    {
                        int voucherIndex = dtos.IndexOf(dto) + 1;
                        be.Data.Add(string.Format("第{0}条销售订单", voucherIndex.ToString()), ex);
                    }
                    else
                    {
                        be.Data.Add(externalCode, ex);
                    }
                }
            }
            mutex.ClearMutex(processTitle);

            if (be.Data.Count != count)
            {
                throw be;
            }
        }
        

#if SALEORDERBP_REPEAT // a repeat of SaleOrderBP.QueriesAndExternalApi.cs's member: built once, there
        private string GetVoucherIDByExternVoucherCode(string ExternVoucherCode)
        {
            string sql = string.Empty;
            string resultID = string.Empty;
            sql = @"SELECT ID FROM dbo.SA_SaleOrder WHERE ExternalVoucherCode='{0}'";
            sql = string.Format(sql, EscapeSqlLiteral(ExternVoucherCode));

            UFTable saleOrderTable = DBSessionFactory.getDBSession().findTable(sql);
            if (saleOrderTable.DataTable.Rows.Count == 1)
            {
                resultID = saleOrderTable.DataTable.Rows[0]["id"].ToString();
            }
            return resultID;
        }
#endif

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// 将表名包装为带方括号的SQL标识符
        /// </summary>
        private static string QuoteSqlIdentifier(string name)
        {
            return "[" + (name == null ? string.Empty : name.Replace("]", "]]")) + "]";
        }

		private void CreateForExternal(SaleOrderDTO saleOrderDTO, Dictionary<string, object> param)
        {
            #region auto
            object autoCreateCustomer = saleOrderDTO.GetDynamicFieldValue("isAutoCreateCustomer");
            if (autoCreateCustomer == null)
                autoCreateCustomer = false;
            bool isAutoCreateCustomer = false;
            bool.TryParse(autoCreateCustomer.ToString(), out isAutoCreateCustomer);
            if (!param.ContainsKey("isAutoCreateCustomer"))
                param.Add("isAutoCreateCustomer", isAutoCreateCustomer);
            else
                param["isAutoCreateCustomer"] = isAutoCreateCustomer;

            object isPromotion = saleOrderDTO.GetDynamicFieldValue("isPromotion");
            if (isPromotion == null)
                isPromotion = false;
            bool ispromotion = false;
            bool.TryParse(isPromotion.ToString(), out ispromotion);
            if (!param.ContainsKey("isPromotion"))
                param.Add("isPromotion", ispromotion);
            else
                param["isPromotion"] = ispromotion;

            var unitType = saleOrderDTO.GetDynamicFieldValue("unitType") == null ? "1" : saleOrderDTO.GetDynamicFieldValue("unitType").ToString();
            if (!param.ContainsKey("unitType"))
                param.Add("unitType", unitType);
            else
                param["unitType"] = unitType;

            //是否要取原币不含税价，用于直运销售订单是否从采购订单上取价补偿
            bool isGetOrigPrice = saleOrderDTO.GetDynamicFieldValue("isGetOrigPrice")!=null && (bool)saleOrderDTO.GetDynamicFieldValue("isGetOrigPrice");
            if (!param.ContainsKey("isGetOrigPrice"))
                param.Add("isGetOrigPrice", isGetOrigPrice);
            else
                param["isGetOrigPrice"] = isGetOrigPrice;
            #endregion

            saleOrderDTO.Status = DTOStatus.New;
            var iTrans = (ServiceFactory.getService() as ITransportDistribution);
            iTrans.HandleDistributionMode(saleOrderDTO);

            //创建前的逻辑处理
            var importBP = new SaleOrderExternalVoucherImport(param, this);
            importBP.BeforeCreate(saleOrderDTO);
            //检测重复号
            this.checkExternalCodeReplication(saleOrderDTO);
            try
            {
                #region 新增与审核
                var isAutoAudit = saleOrderDTO.GetDynamicFieldValue(SCMEnum.IsNeedAudit) != null ? (bool)saleOrderDTO.GetDynamicFieldValue(SCMEnum.IsNeedAudit) : IsSaleOrderNeedAudit;
                saleOrderDTO.SetDynamicFieldValue(SCMEnum.IsNeedAudit, isAutoAudit);

                //零售收银、工业外销设置默认项目
                SetDefaultProjectValueForPM(saleOrderDTO);

                Create(saleOrderDTO);

                //创建后判断单据是否重复创建
                if (importBP.IsRepeatCreateAfterCreate(saleOrderDTO.ExternalCode))
                {
                    throw new BusinessException(saleOrderDTO.ExternalCode + "已生成销售订单！", saleOrderDTO.ExternalCode + " 外部单据号已生成销售订单！");
                }

                var messageService = ServiceFactory.getService() as IVoucherMessageRule;
                if (saleOrderDTO.DataSource != null && saleOrderDTO.DataSource.Code == "01")
                {
                    messageService.SendMessage("SA03", SendState.Create, saleOrderDTO);
                }
                
                //不需要启用子表新增事件，保存后子表状态会在此改为update（之前会报1007的错误）
                foreach (var item in saleOrderDTO.SaleOrderDetails)
                {
                    item.Status = DTOStatus.UnChanged;
                }
                foreach (var item in saleOrderDTO.Subscriptions)
                {
                    item.Status = DTOStatus.UnChanged;
                }

                if (importBP.IsAutoAudit && isAutoAudit)
                {
                    // 信用控制
                    if (SCMCredit.CreditControlOccasion == "AUDIT")
                    {
                        var _service = ServiceFactory.getService() as ISaleControlService;
                        _service.CreditControlNoInteractive(saleOrderDTO, OperationType.Audit.Code);
                    }

                    Audit(saleOrderDTO);

                    if (saleOrderDTO.DataSource != null && saleOrderDTO.DataSource.Code == "01")
                    {
                        messageService.SendMessage("SA03", SendState.Approve, saleOrderDTO);
                    }
                }

                ServiceMethodResvol.UserCtrlCommitTrans();

                #endregion

                #region 调用生单接口

                //获取指定业务流程是否需要发起提交的动态字段名称  动态字段是在保存之前set的
                var workFlowParam = saleOrderDTO.GetDynamicFieldValue("IsNeedWFSubmit") == null ? "0" : saleOrderDTO.GetDynamicFieldValue("IsNeedWFSubmit").ToString();
                if (!param.ContainsKey("IsNeedWFSubmit"))
                    param.Add("IsNeedWFSubmit", workFlowParam);
                else
                    param["IsNeedWFSubmit"] = workFlowParam;

                #region 业务流程提交
                if (workFlowParam == "1")
                {
                    var setservice = ServiceFactory.getService() as IVoucherTypeService;
                    if (IsSaleOrderNeedAudit && setservice.IsNeedWorkFlow("SA03"))
                    {
                        IWFAuditService t = ServiceFactory.getService() as IWFAuditService;
                        WFParameter p = new WFParameter()
                        {
                            BizCode = "SA03",
                            Action = WFAuditAction.Create,
                            Entity = saleOrderDTO,
                            ClientFlag = 1,
                            AutoLock = true
                        };
                        t.WFSubmit(p);
                    }
                }
                #endregion 生成业务流程提交接口
                #endregion
            }
            catch (Exception ex)
            {
                ILog log = LogManager.GetLogger("SaleOrderBP");
                UserInfo user = TPContext.Current.User as UserInfo;
                log.Warn("CreateForExternal，" + user.Name + "，同步已回滚", ex);
                ServiceMethodResvol.UserCtrlRollBackTrans();
                throw ex;
            }
            finally
            {
                //清空缓存
                CacheHelper.RemoveCache("0", "ExternalCodeOpenApi", saleOrderDTO.ExternalCode);
            }
        }

        
        /// <summary>
        /// 设置默认项目--工贸外销、零售收银、工贸外购、服务外采 的默认项目
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        private void SetDefaultProjectValueForPM(SaleOrderDTO saleOrderDTO)
        {
            if (saleOrderDTO!=null && saleOrderDTO.DataSource!=null && saleOrderDTO.DataSource.Code.Equals("01", StringComparison.OrdinalIgnoreCase))
            {
                bool isUpdateSub = SCMOption.ARAPProjectManagement && saleOrderDTO.OrigEarnestMoney.GetValueOrDefault() > 0;
                Dictionary<string, decimal> projectsOrigAmount = new Dictionary<string, decimal>();

                int recordCount = 0;
                SettleStyleDTO settleStyleDTO = null;
                BankAccountDTO bankAccountDTO = null;
                if (saleOrderDTO != null && saleOrderDTO.DataSource != null && !string.IsNullOrEmpty(saleOrderDTO.DataSource.Code) && saleOrderDTO.DataSource.Code.Equals("01"))
                {
                    if (saleOrderDTO.Subscriptions != null && saleOrderDTO.Subscriptions.Count > 0 && saleOrderDTO.Subscriptions[0].SettleStyle != null)
                    {
                        settleStyleDTO = ServiceFactory.getService<Ufida.T.AA.Interface.ISettleStyleService>().FindFirst(out recordCount, new Ufida.T.AA.DTO.SettleStyleDTO(), "code='" + EscapeSqlLiteral(saleOrderDTO.Subscriptions[0].SettleStyle.Code) + "'", 1);
                    }

                    if (saleOrderDTO.Subscriptions != null && saleOrderDTO.Subscriptions.Count > 0 && saleOrderDTO.Subscriptions[0].BankAccount != null)
                    {
                        bankAccountDTO = ServiceFactory.getService<Ufida.T.AA.Interface.IBankAccountService>().FindFirst(out recordCount, new Ufida.T.AA.DTO.BankAccountDTO(), "name='" + EscapeSqlLiteral(saleOrderDTO.Subscriptions[0].BankAccount.Name) + "'", 1);
                    }
                }
                foreach (var saleOrderDetail in saleOrderDTO.SaleOrderDetails)
                {
                    ProjectForPM.GetDefaultProjectForPM(saleOrderDetail, "SA");
                    if (isUpdateSub)
                    {
                        string projectId = saleOrderDetail.Idproject != null ? saleOrderDetail.Idproject.ToString() : string.Empty;
                        if (projectsOrigAmount.ContainsKey(projectId))
                        {
                            projectsOrigAmount[projectId] += saleOrderDetail.OrigTaxAmount.GetValueOrDefault();
                        }
                        else
                        {
                            projectsOrigAmount.Add(projectId, saleOrderDetail.OrigTaxAmount.GetValueOrDefault());
                        }
                    }
                }
                if (isUpdateSub)
                {
                    SetSubscriptionsInfo(saleOrderDTO, projectsOrigAmount, settleStyleDTO, bankAccountDTO);
                }
            }
        }

        private void SetSubscriptionsInfo(SaleOrderDTO saleOrderDTO, Dictionary<string, decimal> projectsOrigAmount, SettleStyleDTO settleStyleDTO, BankAccountDTO bankAccountDTO)
        {
            saleOrderDTO.Subscriptions = new List<SaleOrderSubscriptionDTO>();

            object idsettleStyle = settleStyleDTO == null ? saleOrderDTO.Customer.IddefaultSettleStyleOfReceive : settleStyleDTO.ID;
            SettleStyleDTO settleStyle = settleStyleDTO == null ? saleOrderDTO.Customer.DefaultSettleStyleOfReceive : settleStyleDTO;
            object idbankAccount = bankAccountDTO == null ? saleOrderDTO.Customer.IddefaultBankAccountOfReceive : bankAccountDTO.ID;
            BankAccountDTO bankAccount = bankAccountDTO == null ? saleOrderDTO.Customer.DefaultBankAccountOfReceive : bankAccountDTO;
            decimal remainingOrigAmount = saleOrderDTO.OrigEarnestMoney.GetValueOrDefault();
            foreach (var item in projectsOrigAmount)
            {
                decimal origAmount = 0;
                if (remainingOrigAmount > 0)
                {
                    if (remainingOrigAmount - item.Value >= 0)
                    {
                        origAmount = item.Value;
                        remainingOrigAmount -= item.Value;
                    }
                    else
                    {
                        origAmount = remainingOrigAmount;
                        remainingOrigAmount = 0;
                    }
                }
                SaleOrderSubscriptionDTO saleOrderSubscriptionDTO = new SaleOrderSubscriptionDTO();
                saleOrderSubscriptionDTO.SaleOrder = saleOrderDTO;
                saleOrderSubscriptionDTO.IdsettleStyle = idsettleStyle;
                saleOrderSubscriptionDTO.SettleStyle = settleStyle;
                saleOrderSubscriptionDTO.IdbankAccount = idbankAccount;
                saleOrderSubscriptionDTO.BankAccount = bankAccount;
                saleOrderSubscriptionDTO.Idproject = item.Key;
                saleOrderSubscriptionDTO.OrigProjectAmount = item.Value;
                saleOrderSubscriptionDTO.ProjectAmount = saleOrderSubscriptionDTO.OrigProjectAmount;
                saleOrderSubscriptionDTO.OrigAmount = origAmount;
                saleOrderSubscriptionDTO.Amount = saleOrderSubscriptionDTO.OrigAmount;
                saleOrderSubscriptionDTO.Status = DTOStatus.New;
                saleOrderDTO.Subscriptions.Add(saleOrderSubscriptionDTO);
            }
        }



        /// <summary>
        /// 标识是否需要信控
        /// </summary>
        public void UpdateHasRecordCreditValue(int dtoId, SCMOption.HasRecordCredit hasRecordCredit)
        {
            DBSession dbSession = DBSessionFactory.getDBSession();
            string updateSql = string.Format(" UPDATE SA_SaleOrder SET HasRecordCredit = '{0}' WHERE ID = '{1}' ", (int)hasRecordCredit, dtoId);
            dbSession.executeNonQuery(updateSql);
        }

        /// <summary>
        /// 清理前端变更日志
        /// </summary>
        /// <param name="id"></param>
        public void ClearChangeLog(string id)
        {
            DBSession dBSession = DBSessionFactory.getDBSession();
            if (dBSession.executeScalar(@"select * from dbo.SysObjects where ID = object_id(N'[SA_SaleOrderChange_b]') AND objectproperty(ID, 'IsTable') = 1",false) != null)
            {
                dBSession.executeNonQuery(@"delete from SA_SaleOrderChange_b where idSaleOrderDTO ='" + EscapeSqlLiteral(id) + "'");
            }
            if (dBSession.executeScalar(@"select * from dbo.SysObjects where ID = object_id(N'[SA_SaleOrderChange_Subscription]') AND objectproperty(ID, 'IsTable') = 1", false) != null)
            {
                dBSession.executeNonQuery(@"delete from SA_SaleOrderChange_Subscription where idSaleOrderDTO ='" + EscapeSqlLiteral(id) + "'");
            }
            if (dBSession.executeScalar(@"select * from dbo.SysObjects where ID = object_id(N'[SA_SaleOrderChange]') AND objectproperty(ID, 'IsTable') = 1", false) != null)
            {
                dBSession.executeNonQuery(@"delete from SA_SaleOrderChange where id ='" + EscapeSqlLiteral(id) + "'");
            }
            dBSession.close();
        }


        /// <summary>
        /// 检查工程订单子表是否已经全部关联表体,返回空则表示全部关联了，返回SA_Error_0002则表示未完全关联
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        /// <returns></returns>
        public string VerifyPM(SaleOrderDTO saleOrderDTO)
        {
            string errorCode = string.Empty;
            if (!SCMOption.ARAPProjectManagement)
            {
                return errorCode;
            }
            List<Object> idprojectsSub = new List<Object>();
            List<Object> idprojectsBody = new List<Object>();
            if (saleOrderDTO.Subscriptions.Count > 0)
            {
                foreach (var sub in saleOrderDTO.Subscriptions)
                {
                    if (sub.Status != DTOStatus.Deleted && !idprojectsSub.Contains(sub.Idproject))
                    {
                        if (sub.Idproject != null && !string.IsNullOrEmpty(sub.Idproject.ToString()))
                        {
                            idprojectsSub.Add(sub.Idproject.ToString());
                        }
                        else
                        {
                            idprojectsSub.Add(string.Empty);
                        }

                    }
                }
                //只有明细不为空时才判空
                if (saleOrderDTO.SaleOrderDetails.Count > 0)
                {
                    foreach (var body in saleOrderDTO.SaleOrderDetails)
                    {
                        if ((body.Status != DTOStatus.Deleted) && !idprojectsBody.Contains(body.Idproject))
                        {
                            if (body.Idproject != null && !string.IsNullOrEmpty(body.Idproject.ToString()))
                            {
                                idprojectsBody.Add(body.Idproject.ToString());
                            }
                            else
                            {
                                idprojectsBody.Add(string.Empty);
                            }
                        }
                    }
                }

                if (idprojectsSub.Count > 0)
                {
                    foreach (var idproject in idprojectsSub)
                    {
                        if (!idprojectsBody.Contains(idproject))
                        {
                            errorCode = "SA_Error_0002";//meassage:工程收款协议中的工程在表体和协议里必须一致
                        }
                    }
                }
            }

            return errorCode;
        }

        /// <summary>
        /// 获取直运发货单查询备货单时扩展的查询条件
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public string GetLMDeliverFindSaleOrderConDiton(string param)
        {
            LMDeliverFindSaleOrder findcondition = new LMDeliverFindSaleOrder();

            if (param.ToLower() == "fromrefresh")
            {
                findcondition.FromRefresh = true;
            }

            string sql = findcondition.GetFindCondition(null);
            return sql;
        }

        /// <summary>
        /// 获得分批导出的次数
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="tableName"></param>
        /// <returns>分批的次数</returns>
        public int GetCustomerSaleOrderExportTimes(string condition,string tableName, int ExportNumOnce)
        {
            if (string.IsNullOrEmpty(condition))
            {
                condition = " 1=1 ";
            }
            if (condition.Contains("CustomerEqualsSettlecustomer"))
            {
                condition = System.Text.RegularExpressions.Regex.Replace(condition, "CustomerEqualsSettlecustomer.*?'00'", "idcustomer=[SaleOrderDTO].idsettlecustomer");
                condition = System.Text.RegularExpressions.Regex.Replace(condition, "CustomerEqualsSettlecustomer.*?'01'", "idcustomer<>[SaleOrderDTO].idsettlecustomer");
            }
            condition = ReplaceWhereOql(condition);
            OqlCommand command = new OqlCommand();
            string selectOql = "[SaleOrderDTO].ID";
            command.SelectOql = selectOql;
            command.WhereOql=condition;
            condition = NewDTOSqlHelper.getDeepSearchSql(new SaleOrderDTO(), command, false);

            //状态
            if(condition.Contains("[Voucherstate].Code"))
            {
                int startIndex = condition.IndexOf("[Voucherstate].Code");
                string frontSql = condition.Substring(0, startIndex-1);//where之后order之前
                string lastSql = condition.Substring(startIndex);
                int endIndex = lastSql.IndexOf(")");
                string endSql = lastSql.Substring(endIndex+2);
                string codeCondition = lastSql.Substring(0, endIndex+2);
                string newCondition = "(1 = 2";                
                if(codeCondition.Contains("09"))//已警示
                {
                    newCondition += " OR ([Voucherstate].id='189' and not exists ( SELECT SA_SaleOrder_b.id FROM SA_SaleOrder_b where SaleOrderDTO.id=SA_SaleOrder_b.idSaleOrderDTO and (SA_SaleOrder_b.isClose = 1 or (abs(isnull(SA_SaleOrder_b.executedQuantity,0))>0 or (abs(isnull(DistributionQuantity ,0)) > 0 and abs(isnull(SA_SaleOrder_b.executedQuantity,0))=0 )))))";
                }
                if (codeCondition.Contains("10"))//部分执行
                {
                    newCondition += " OR ([Voucherstate].id='189' and exists ( SELECT SA_SaleOrder_b.id FROM SA_SaleOrder_b where SaleOrderDTO.id=SA_SaleOrder_b.idSaleOrderDTO and (SA_SaleOrder_b.isClose = 1 or (abs(isnull(SA_SaleOrder_b.executedQuantity,0))>0 or (abs(isnull(DistributionQuantity ,0)) > 0 and abs(isnull(SA_SaleOrder_b.executedQuantity,0))=0 )))) and exists ( SELECT SA_SaleOrder_b.id FROM SA_SaleOrder_b where SaleOrderDTO.id=SA_SaleOrder_b.idSaleOrderDTO and SA_SaleOrder_b.isClose = 0  and (abs(isnull(SA_SaleOrder_b.executedQuantity,0))<abs(SA_SaleOrder_b.quantity) or (abs(isnull(DistributionQuantity ,0)) > 0 and abs(isnull(SA_SaleOrder_b.executedQuantity,0))=0 )))) ";
                }
                if (codeCondition.Contains("11"))//未执行
                {
                    newCondition += " OR ([Voucherstate].id='189' and not exists ( SELECT SA_SaleOrder_b.id FROM SA_SaleOrder_b where SaleOrderDTO.id=SA_SaleOrder_b.idSaleOrderDTO and SA_SaleOrder_b.isClose = 0  and (abs(isnull(SA_SaleOrder_b.executedQuantity,0))<abs(SA_SaleOrder_b.quantity) or (abs(isnull(DistributionQuantity ,0)) > 0 and abs(isnull(SA_SaleOrder_b.executedQuantity,0))=0 )))) ";
                }
                if (codeCondition.Contains("00"))//未审核
                {
                    newCondition += " OR ([Voucherstate].id='181') ";
                }                
                if (codeCondition.Contains("02"))//已关闭
                {
                    newCondition += " OR (exists (Select SA_SaleOrder_b.id from SA_SaleOrder_b where SaleOrderDTO.id=SA_SaleOrder_b.idSaleOrderDTO and SA_SaleOrder_b.IsClose = 1)) ";
                }
                if (codeCondition.Contains("01"))//在业务流程中
                {
                    newCondition += " OR [Voucherstate].Code in ('01') ";
                }
                if (SCMSystem.IsNullOrEmpty(endSql) || !endSql.Contains("select EntityID from eap_wfinprocess"))
                {
                    newCondition += ")";
                }                
                condition = frontSql + newCondition + endSql;
            }
            string sql = string.Format(@"IF Exists(SELECT * FROM sysobjects WHERE name ='{0}'and xtype = 'U')
BEGIN
DROP TABLE {2}   
END
SELECT ROW_NUMBER() OVER(ORDER BY [SaleOrderDTO].Code) AS rownumber, [SaleOrderDTO].id AS ID INTO {2} 
FROM [SA_SaleOrder] [SaleOrderDTO]
WHERE [SaleOrderDTO].Id IN({1})
ORDER BY [SaleOrderDTO].Code",EscapeSqlLiteral(tableName), condition, QuoteSqlIdentifier(tableName));
            var dbSession =DBSessionFactory.getDBSession();
            dbSession.execute(sql);
            int count = Convert.ToInt32(dbSession.findValue("SELECT COUNT(1) FROM " + QuoteSqlIdentifier(tableName)+ string.Empty));//返回总行数
            if (count == 0)
            {
                return 0;
            }
            return (count + ExportNumOnce - 1) / ExportNumOnce;
        }

        /// <summary>
        /// 获得分批查询出的列表
        /// </summary>
        /// <param name="selectedFields">查询列</param>
        /// <param name="whereSql">Sql条件</param>
        /// <param name="times">第几次查询</param>
        /// <returns></returns>
        public IList FindSeprateList(string selectedFields, string whereSql,int times,string tableName, int ExportNumOnce)
        {
            //计算起始Id和结束Id
            var startRowNumber = times * ExportNumOnce + 1;
            var endRowNumber = startRowNumber + ExportNumOnce - 1; 
            whereSql = " 1=1  AND [SaleOrderDTO].id IN (SELECT id FROM " + QuoteSqlIdentifier(tableName) + " WHERE rownumber BETWEEN " + startRowNumber.ToString() + " AND " + endRowNumber.ToString() + " ) ORDER BY [SaleOrderDTO].Code";

            NewDTOPersister persister = new NewDTOPersister();

            OqlCommand oqlCommand = new OqlCommand();
            oqlCommand.WhereOql = whereSql;
            oqlCommand.WithDetailData = true;
            oqlCommand.StandardLevel = 2;
            var selectFieldsDic = (ServiceFactory.getService() as IVoucherService).getSelectFieldsForExportTemplate("SaleOrder");
            if (selectFieldsDic.ContainsKey("head"))
            {
                oqlCommand.SelectOql = selectFieldsDic["head"];
                selectFieldsDic.Remove("head");
            }

            // 销售订单子表加上id
            if (SCMOption.IsSerialNumberManage && !string.IsNullOrEmpty(selectFieldsDic["SaleOrderDetails"]) && !selectFieldsDic["SaleOrderDetails"].Contains("SerialNumberMergeCode"))
            {
                selectFieldsDic["SaleOrderDetails"] = selectFieldsDic["SaleOrderDetails"] + ", SaleOrderDetailDTO.ID As SerialNumberMergeCode ";
            }

            foreach (var key in selectFieldsDic.Keys)
            {
                oqlCommand.AddSelectOqlForDetail(key, selectFieldsDic[key]);
            }

            var list = persister.Search(new SaleOrderDTO(), oqlCommand);

            var saleOrders = new List<SaleOrderDTO>();

            if (list != null && list.Count > 0)
            {
                foreach (SaleOrderDTO saleOrderDTO in list)
                {
                    saleOrders.Add(saleOrderDTO);
                }

                JoinSerialNumbers(saleOrders);
            }
            return saleOrders;
        }
    }
}
