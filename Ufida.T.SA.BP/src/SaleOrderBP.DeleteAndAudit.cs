/*
 * Deletes, audits and unaudits sale orders, and pushes imported public user-defined field values
 * onto linked receipt records with raw SQL. Each public operation checks voucher state and
 * reference relations first, then calls Be to persist the order. Around that call it updates
 * current stock, available quantity, credit occupancy, receivable payments, installment plans,
 * transport distribution and the external WMS. The IsNeedAudit dynamic field on the DTO decides
 * which of these side effects run: Audit and Unaudit force it to true, while Delete works it out
 * and writes it back. Unaudit splits detail rows into closed and open head clones, so stock and
 * credit are reopened for closed lines and reversed for the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.DataStruct.Entity;
using Ufida.T.EAP.Dal;
using Ufida.T.DI.BusinessApplication;
using Ufida.T.EAP.Rule;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.SCM.Privilege;
using Ufida.T.SA.BE;
using Ufida.T.SA.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.PU.Interface;
using Ufida.T.DI.Interface;
using Ufida.T.SM.Interface.ServiceUnit;
using Ufida.T.EAP.ExceptionHandler;
using Ufida.T.SA.Interface;
using Ufida.T.SM.Interface;
using Ufida.T.SA.Interface.BP;
using Ufida.T.SA.DTO.OpenAPI;
using Ufida.T.Contract.DTO;
using Ufida.T.AA.BP;
using Ufida.T.SM.BP.Enum;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.RE.BP;
using Ufida.T.SA.BE.DefaultImpl;
using Ufida.T.ST.Interface;
using Ufida.T.SA.Interface.BE;
using Ufida.T.AA.RE.BP;
using Ufida.T.DI.Interface.ServiceUnit;
using Ufida.T.WM.Interface;
using Ufida.T.SA.BP.Credit;
using Ufida.T.EAP.Domains;
using Ufida.T.SM.BP.ScriptManage;
using Ufida.T.SM.DTO;
using Ufida.T.EAP.Dal.Dbsession;
using IsolationLevel = System.Data.IsolationLevel;
using Ufida.T.AA.FI.BP;
using Ufida.T.SM.Interface.Service;
using Ufida.T.Contract.BP;
using Ufida.T.SM.Interface.ServiceUnit.Enum;
using Ufida.T.EAP.DTOPersister;
using Ufida.T.EAP.DTOPersister.OperatorStrategy;
using Ufida.T.SA.DTO.Credit;
using System.Data;
using Ufida.T.SM.BP.Const;
using Ufida.T.DI.DTO;
using Ufida.T.AA.FI.DTO;
using Ufida.T.ST.DTO;
using Ufida.T.UA.SA;
using Ufida.T.LM.Interface;
using Ufida.T.ST.BP;
using Ufida.T.ARAP.Interface;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.SystemObject;
using Ufida.T.SM.AccountInfo.DTO;


namespace Ufida.T.SA.BP
{
    /// <summary>
    /// 销售订单实现类
    /// </summary>
    public partial class SaleOrderBP : AbstractSalesBP<SaleOrder, SaleOrderDTO, SaleOrderDetailDTO>
    {

        /// <summary>
        /// 销售订单导入自定义项后，已审核单据同步更新收款单公有自定义项
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        private void UpdateBackForImportUserDef(SaleOrderDTO saleOrderDTO)
        {
            // Nothing is written unless the account option is on, the order needs auditing, it is
            // Effective and it has at least one subscription.
            bool isUpdateEffective = SCMOption.GetBoolAccValue("SA", "ImportUserDefUpdateEffective");
            // Unboxing to bool throws NullReferenceException if the IsNeedAudit dynamic field was
            // never set, so callers must set it before calling this method.
            bool isNeedAudit = (bool)saleOrderDTO.GetDynamicFieldValue(SCMEnum.IsNeedAudit);
            if (isUpdateEffective & isNeedAudit && saleOrderDTO.VoucherState.Id.Equals(VoucherState.Effective.Id) && saleOrderDTO.Subscriptions.Count > 0)
            {
                // Public fields are found with Contains rather than StartsWith, so the prefix may
                // appear anywhere in a field name.
                string publicPrefix = "pubuserdefnvc";
                IList<string> publicFields = new List<string>();
                IList<string> userDefineFields = ServiceFactory.getService<INewUserDefineFieldsService>().GetUserDefineFieldsList("ArapReceiveVoucher", "ArapReceivePaymentDTO", UserDefineFieldsEnum.Public);
                if (userDefineFields != null && userDefineFields.Count > 0)
                {
                    foreach (string field in userDefineFields)
                    {
                        if (field.Contains(publicPrefix))
                        {
                            publicFields.Add(field);
                        }
                    }
                }

                // Only properties that changed on the order and are also public receipt fields are
                // copied. If ChangedProperty repeats a name, Dictionary.Add throws.
                var changedValues = new Dictionary<string, object>();
                foreach (object property in saleOrderDTO.ChangedProperty)
                {
                    if (publicFields.Contains(property.ToString()))
                    {
                        changedValues.Add(property.ToString(), saleOrderDTO.GetFieldValue(property.ToString()));
                    }
                }

                if (changedValues.Count > 0)
                {
                    string receiveSet = string.Empty;
                    string detailSet = string.Empty;
                    // Each pair is formatted with a leading comma and the first comma is trimmed
                    // later. For example, changes pubuserdefnvc1="A" and pubuserdefnvc2="O'K" give
                    // receiveSet pubuserdefnvc1='A',pubuserdefnvc2='O''K', and detailSet gets the
                    // same pairs with "head" prepended to each column name.
                    string setFormat = ",{0}='{1}'";
                    // The first UPDATE sets receipt headers found by voucher type code,
                    // SaleOrderID and sourceVoucherCode. The second sets detail rows whose
                    // voucherID belongs to that same set of headers. Slots {0} and {1} take the
                    // two SET lists, {2} the order ID and {3} the escaped order code.
                    string sql = "--销售订单导入自定义项,销售订单已审核，收款单需要同时修改公有自定义项\r\nUPDATE [ARAP_ReceivePayment] SET {0} WHERE idvouchertype IN (SELECT id FROM dbo.SM_VoucherType WHERE code ='SA03') AND SaleOrderID = {2}  AND sourceVoucherCode = '{3}';\r\nUPDATE [ARAP_Detail] SET {1} WHERE idvouchertype IN (SELECT id FROM dbo.SM_VoucherType WHERE code ='ARAP01') AND voucherID IN (SELECT  id FROM [ARAP_ReceivePayment] WHERE idvouchertype IN (SELECT id FROM dbo.SM_VoucherType WHERE code ='SA03') AND  SaleOrderID = {2} AND sourceVoucherCode='{3}')";
                    foreach (KeyValuePair<string, object> item in changedValues)
                    {
                        receiveSet += string.Format(setFormat, item.Key, EscapeSqlLiteral(item.Value));
                        detailSet += string.Format(setFormat, "head" + item.Key, EscapeSqlLiteral(item.Value));
                    }
                    sql = string.Format(sql, receiveSet.TrimStart(','), detailSet.TrimStart(','), saleOrderDTO.ID, EscapeSqlLiteral(saleOrderDTO.Code));
                    // Both statements are sent in one executeNonQuery call on the current DB
                    // session.
                    DBSessionFactory.getDBSession().executeNonQuery(sql);
                }
            }
        }

        /// <summary>
        /// Convert.ToString turns a null object into an empty string, and every single quote is
        /// doubled so the value stays inside a quoted SQL literal, for example O'K becomes O''K.
        /// </summary>
        private static string EscapeSqlLiteral(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 删除销售订单
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        public override void Delete(SaleOrderDTO saleOrderDTO)
        {
            // Orders with any collaboration state cannot be deleted, and neither can orders whose
            // direct call source is B2B.
            if (saleOrderDTO.CollaborateState != null)
            {
                throw new BusinessException("SA3705");
            }
            if (saleOrderDTO.DirectCallSource != null && saleOrderDTO.DirectCallSource.Id.Equals(SCMEnum.DirectCallSource.B2B.Id))
            {
                throw new BusinessException("SA31003");
            }

            #region 校验是否需要审核
            // Uses the BP's IsSaleOrderNeedAudit when the DTO carries no value. The result is
            // stored back so later code that reads the field sees a bool and not null.
            bool IsNeedAudit = saleOrderDTO.GetDynamicFieldValue(SCMEnum.IsNeedAudit) == null ? this.IsSaleOrderNeedAudit : (bool)saleOrderDTO.GetDynamicFieldValue(SCMEnum.IsNeedAudit);


            saleOrderDTO.SetDynamicFieldValue(SCMEnum.IsNeedAudit, IsNeedAudit);
            // When auditing is required, an Effective order has to be unaudited before it can be
            // deleted.
            if (IsNeedAudit && saleOrderDTO.VoucherState.Id.Equals(VoucherState.Effective.Id))

            {
                throw new BusinessException("SA03031", saleOrderDTO.Code);
            }
            #endregion

            #region 校验单据状态

            if (saleOrderDTO.VoucherState.Id.Equals(VoucherState.Closed.Id))
            {
                throw new BusinessException("SA03032", saleOrderDTO.Code);
            }

            #endregion

            #region 引用关系

            var validate = new SaleOrderValidate();

            // Because Effective orders already threw above when auditing is required, this
            // downstream-execution check only runs for orders that skip auditing.
            if (saleOrderDTO.VoucherState.Id.Equals(VoucherState.Effective.Id))
            {
                validate.IsExecuted(saleOrderDTO);
            }
            #endregion

            // Both checks record their findings on the same SaleOrderValidate instance, and
            // Validate is called once after both.
            CheckReicevePayment(saleOrderDTO, validate);
            validate.Validate();

            // When the "unnormal" flag is true, the prepayment service handles the order's error
            // data in "Delete" mode before the rest of the deletion runs.
            if (saleOrderDTO.GetDynamicFieldValue("unnormal") != null && (bool)saleOrderDTO.GetDynamicFieldValue("unnormal"))
            {
                ServiceFactory.getService<IArapExtendPrepay>().UpdateForErrorData(saleOrderDTO, "Delete");
            }

            //更新来源销售报价单关联
            if (saleOrderDTO.SourceVoucherType != null)
            {
                // Every detail row is marked Deleted before the source write-backs below, which
                // receive this same DTO.
                for (int i = 0; i < saleOrderDTO.SaleOrderDetails.Count; i++)
                {
                    saleOrderDTO.SaleOrderDetails[i].Status = DTOStatus.Deleted;
                }

                // For a quotation source, the strategy first clears the source relations and then
                // the quotation's execution state is written back in "Delete" mode.
                if (saleOrderDTO.SourceVoucherType.Equals(VoucherType.SaleQuotation))
                {
                    //反写来源单
                    var sourceUpdateBackByDeleteStrategy =
                        UpdateBackSaleOrderSourceRelationFactory.Instance.Create(
                            saleOrderDTO.SourceVoucherType, saleOrderDTO);

                    //设置来源单据回删信息
                    sourceUpdateBackByDeleteStrategy.DeleteSetSourceRelation(saleOrderDTO);

                    //反写报价单执行状态
                    var saleQuotationBp = new SaleQuotationBP();
                    saleQuotationBp.UpdateBack(saleOrderDTO, null, VoucherType.SaleOrder, "Delete");
                }

                // For a stock sales report source, the report's order status is written back with
                // false in "Delete" mode.
                if (saleOrderDTO.SourceVoucherType.Equals(VoucherType.StockSalesReport))
                {
                    //反写销售物流
                    IStockSalesReportService stockSalesReportService = ServiceFactory.getService<IStockSalesReportService>();
                    stockSalesReportService.UpdateBackStockSalesReportOrderStatus(saleOrderDTO.SourceVoucherId, false, "Delete");
                }
            }


            AccInformationDTO orderUsingQuantityInformationDTO = SaleOption.GetProperty(string.Empty, "OrderUsingQuantityControlTime");
            ICurrentStockContext currentStockContextService = ServiceFactory.getService<ICurrentStockContext>();
            // With the option value "0", the current-stock record is deleted every time. With any
            // other value it is deleted only when the order needs no auditing.
            if (orderUsingQuantityInformationDTO.Value == "0")
            {
                currentStockContextService.Delete(saleOrderDTO);
            }
            else
            {
                if (!IsNeedAudit)
                    currentStockContextService.Delete(saleOrderDTO);
            }

            //信用额度-删除单据
            EnumItem operationType = SCMEnum.GetEnumValue("OperationType", "Delete");
            // Credit variance is worked out with the order as the old side and null as the new
            // side, collected into creditList, and saved under the Delete operation.
            var creditOccupancyBp = new CreditOccupancyBP();
            var creditList = new List<CreditOccupancyDTO>();
            creditOccupancyBp.CalcVariance(saleOrderDTO, null, operationType, creditList, CreditCalcOpportunity.Cover);
            creditOccupancyBp.Save(creditList, operationType);

            // Receivable payments are removed here only for orders that skip auditing. For audited
            // orders, Unaudit already deleted them.
            if (!IsNeedAudit)
                DeleteArapPayment(saleOrderDTO);

            //物流-校验业务单据是否被司机/司机助手核算，是否被业务收款
            if (SCMTransportDistributionHelper.RedCannotDeleteUnaudit(saleOrderDTO))
            {
                throw new Exception("已核算过司机工资或做过收款，不能进行此操作");
            }

            if (SCMTransportDistributionHelper.BlueCannotDeleteUnaudit(saleOrderDTO))
            {
                throw new Exception("物流状态为【待配送/部分签收/全拒收/待下次配送/已签收】时销售订单不能删除！");
            }
            // For orders routed to TMS, the distribution record is deleted only when its status
            // allows it; otherwise deletion stops here.
            if (CheckDistributionToTMS(saleOrderDTO) == true)
            {
                if (CheckDistributionVoucherStatus(saleOrderDTO) == true)
                {
                    ServiceFactory.getService<ITransportDistribution>().Delete(saleOrderDTO);
                }
                else
                {
                    throw new Exception("当前自配送单据物流状态为不可删除状态！");
                }
            }

            //删除业务单据
            Be.Delete(saleOrderDTO);
            //删除删除协同信息
            DeleteCollaborate(saleOrderDTO);
            //删除协同下游草稿
            if (!IsNeedAudit && saleOrderDTO.IdCollaborateDownDraftVoucher != null)
            {
                // A collaboration downstream draft is deleted only when the order skips auditing
                // and has a draft id. Unaudit already deletes drafts for audited orders.
                DeleteDraft(saleOrderDTO);
            }

            // Installment plans and the WMS delete notice are handled here only when no auditing
            // is needed. Audited orders already went through both in Unaudit.
            if (!IsNeedAudit)
            {
                //删除分期收款计划
                var saleOrderInstallmentPlanBp = new SaleOrderInstallmentPlanBP();
                saleOrderInstallmentPlanBp.DeleteInstallmentPlan(saleOrderDTO.ID);

                //调用外部接口，
                new SCMWMS().ExecuteWMSOpt(saleOrderDTO, SCMEnum.ExternalWMS.SaleOrder, SCMEnum.ExternalWMSOperateType.Delete);
            }

            //释放临时单号
            SCMVoucherCode.SetVoucherCodeForDelete("SA03", saleOrderDTO);
            // After the voucher code is released, the serial numbers recorded for the order are
            // undone.
            ServiceFactory.getService<ISerialNumber>().UnDoSN(saleOrderDTO);
        }


        /// <summary>
        /// 销售订单审核
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        public override void Audit(SaleOrderDTO saleOrderDTO)
        {
            // IsNeedAudit is forced to true before the state checks, so every service called below
            // sees an order that needs auditing.
            saleOrderDTO.SetDynamicFieldValue(SCMEnum.IsNeedAudit, true);
            // An order already Effective cannot be audited again, and a Closed order is rejected
            // with its code.
            if (saleOrderDTO.VoucherState.Id.Equals(VoucherState.Effective.Id))
            {
                throw new BusinessException("UA_Common_Biz_Voucher_007");
            }

            if (saleOrderDTO.VoucherState.Id.Equals(VoucherState.Closed.Id))
            {
                throw new BusinessException("SA03001", saleOrderDTO.Code);
            }

            // The lowest-price check and the credit control check both run before Be.Audit
            // persists anything.
            IsLowestSalePriceControlPass(saleOrderDTO);

            ServiceFactory.getService<ISaleControlService>().IsCreditControlPass(saleOrderDTO, OperationType.Audit.Code);

            // The same DTO is passed as both arguments, with "audit" as the action.
            TransportDistributionGenVoucherSv.HandleRedVoucherProperty(saleOrderDTO, "audit", saleOrderDTO, null);

            Be.Audit(saleOrderDTO);

            ServiceFactory.getService<ICurrentStockContext>().Audit(saleOrderDTO);

            bool isFromClient = false;
            // A missing isFromClient value counts as false, so the available-quantity audit runs
            // unless the caller marked the call as coming from the client.
            if (saleOrderDTO.GetDynamicFieldValue("isFromClient") != null)
            {
                isFromClient = (bool)saleOrderDTO.GetDynamicFieldValue("isFromClient");
            }
            if (!isFromClient)
            {
                QuantityControlParam param = new QuantityControlParam();
                param.IsBackGrand = true;
                param.NewDTO = saleOrderDTO;
                param.CurrentStockRecorded = true;
                // Convert.ToBoolean turns a null ISNEEDAUDIT field into false.
                param.CurrentVoucherNeedAudit = Convert.ToBoolean(saleOrderDTO.GetFieldValue(SADTO.ISNEEDAUDIT));
                param.VoucherTypeCode = BusinessVoucherTypeEnum.SA.SaleOrder;
                ServiceFactory.getService<IAvailableControl>().Audit(param);
            }

            // Credit is recorded only once per order. The flag is stored in the database through
            // UpdateHasRecordCreditValue and also set on the DTO, so a later call skips this
            // block. int.Parse requires the ID to print as an integer.
            if (!saleOrderDTO.HasRecordCredit)//如果为真，说明已经计入过信用额度，审核后不再执行此逻辑
            {
                //信用额度-审核单据
                EnumItem operationTypeAudit = SCMEnum.GetEnumValue("OperationType", "Audit");
                var creditOccupancyBpAudit = new CreditOccupancyBP();
                var creditListAudit = new List<CreditOccupancyDTO>();
                // Unlike Delete, the order goes in as the new side here, with null as the old
                // side.
                creditOccupancyBpAudit.CalcVariance(null, saleOrderDTO, operationTypeAudit, creditListAudit, CreditCalcOpportunity.Cover);
                creditOccupancyBpAudit.Save(creditListAudit, operationTypeAudit);
                UpdateHasRecordCreditValue(int.Parse(saleOrderDTO.ID.ToString()), SCMOption.HasRecordCredit.Audit);
                saleOrderDTO.HasRecordCredit = true;
            }
            SaveArapPayment(saleOrderDTO);

            //调用外部接口，
            new SCMWMS().ExecuteWMSOpt(saleOrderDTO, SCMEnum.ExternalWMS.SaleOrder, SCMEnum.ExternalWMSOperateType.Audit);

            //协同明细行
            CollaborateFromList(saleOrderDTO);

            //经销商销售自动生成配送单
            var distributionBasis = SCMOption.GetAccValue("LM", "DistributionBasis");
            // A distribution voucher is generated when the order is flagged to generate from blue,
            // or when the LM DistributionBasis option equals "43".
            if (saleOrderDTO.IsDistributionBlueGenRed || distributionBasis == "43")
            {
                TransportDistributionGenVoucherSv.GenVoucher(saleOrderDTO);
            }
            if (CheckDistributionToTMS(saleOrderDTO) == true)
            {
                ServiceFactory.getService<ITransportDistribution>().Audit(saleOrderDTO);
            }
        }

        //协同明细行
        private void CollaborateFromList(SaleOrderDTO saleOrderDTO)
        {
            object fromListAudit = saleOrderDTO.GetDynamicFieldValue("FromListAudit");
            object isFromToDoList = saleOrderDTO.GetDynamicFieldValue("IsFromToDoList");
            // Collaboration runs only when FromListAudit or IsFromToDoList equals "1" as a string.
            // A null or any other value for both returns at once.
            if ((fromListAudit == null || fromListAudit.ToStr().ToString() != "1") && (isFromToDoList == null || isFromToDoList.ToStr().ToString() != "1"))
            {
                return;
            }
            // Both collaboration options must be on, the order's marketing organ must be
            // headquarters, and the customer must have an IdPmarketingOrgan.
            if (!SCMOption.EnableMarketingOrganCollaborate || !SCMOption.IsHeaderQuartersCollaborate)
            {
                return;
            }
            if (!saleOrderDTO.MarketingOrgan.IsHeaderQuaters || saleOrderDTO.Customer.IdPmarketingOrgan == null)
            {
                return;
            }
            string fromCode = "SA03";
            string fromId = SCMExt.ToStr(saleOrderDTO.ID);
            string fromTs = saleOrderDTO.Ts;

            // The options are tested in order and at most one target is used: purchase order PU02,
            // then purchase arrival PU03, then purchase receive with ST1001. The order's timestamp
            // is passed along with its code and id.
            if (SCMOption.HeaderSaleOrderCollaborateToMechanismPurchaseOrder)
            {
                var dicPar = new Dictionary<string, string>
                {
                    {"fromCode", fromCode},
                    {"toCode", "PU02"},
                    {"fromId", fromId},
                    {"fromTs",fromTs}
                };
                var data = ServiceFactory.getService<IPurchaseOrder>().ConvertFromCollaborate(dicPar);
            }
            else if (SCMOption.HeaderSaleOrderCollaborateToMechanismPurchaseArrival)
            {
                var dicPar = new Dictionary<string, string>
                {
                    {"fromCode", fromCode},
                    {"toCode", "PU03"},
                    {"fromId", fromId},
                    {"fromTs",fromTs}
                };
                var data = ServiceFactory.getService<IPurchaseArrival>().ConvertFromCollaborate(dicPar);

            }
            else if (SCMOption.HeaderSaleOrderCollaborateToMechanismPurchaseReceive)
            {
                var data = ServiceFactory.getService<IPurchaseReceive>().CollaborateFromSourceId(fromId, fromCode, "ST1001", fromTs);
            }
        }


        #region 可用量控制
        /// <summary>
        /// 可用量协同
        /// </summary>
        /// <param name="oldDTO">旧的DTO</param>
        /// <param name="newDTO">新的DTO</param>
        /// <param name="isControl">是否要进行可用量控制</param>
        /// <param name="isNeedAudit">是否需要审核</param>
        private void QuantityAvailableControl(SaleOrderDTO oldDTO, SaleOrderDTO newDTO, bool? isNeedAudit, object isControl, string operateMode)
        {
            // Builds one QuantityControlParam for the available-quantity service, with
            // ControlExisting on and IsBackGrand on.
            QuantityControlParam param = new QuantityControlParam();
            param.CurrentStockRecorded = true;
            param.CurrentVoucherNeedAudit = isNeedAudit;
            param.CurrentStockRecorded = true;
            param.IsBackGrand = true;
            param.VoucherTypeCode = BusinessVoucherTypeEnum.SA.SaleOrder;
            param.ControlExisting = true;

            // HASAUDIT and Action are stamped onto each DTO that is not null, so the service can
            // read the mode from either side.
            if (newDTO != null)
            {
                newDTO.SetFieldValue(SADTO.HASAUDIT, isNeedAudit);
                newDTO.SetFieldValue("Action", operateMode);
            }
            if (oldDTO != null)
            {
                oldDTO.SetFieldValue(SADTO.HASAUDIT, isNeedAudit);
                oldDTO.SetFieldValue("Action", operateMode);
            }
            param.SetDynamicFieldValue("mustControl", true);


            param.NewDTO = newDTO;
            param.OldDTO = oldDTO;

            IAvailableControl service = ServiceFactory.getService<IAvailableControl>();
            // Dispatches on the exact operateMode string. Any value other than the five listed
            // cases makes no service call.
            switch (operateMode)
            {
                case "Create":
                    service.Create(param);
                    break;
                case "Update":
                    service.Update(param);
                    break;
                case "Delete":
                    service.Delete(param);
                    break;
                case "Audit":
                    service.Audit(param);
                    break;
                case "Unaudit":
                    service.Unaudit(param);
                    break;
            }
        }
        #endregion
        #region BA调整更新属性
        /// <summary>
        /// Marks the DTO Changed and stamps the current user's name and id. ChangeDate comes from
        /// the login date, not the system clock.
        /// </summary>
        public void BeforeModify(SaleOrderDTO dto)
        {
            dto.Status = DTOStatus.Changed;

            dto.Changer = SCMSystem.GetUserName();
            dto.ChangerId = SCMSystem.GetUserID();
            dto.ChangeDate = SCMDate.GetLoginDate();

        }
        #endregion
        /// <summary>
        /// 销售订单弃审
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        public override void Unaudit(SaleOrderDTO saleOrderDTO)
        {
            // IsNeedAudit is forced to true, and Closed orders cannot be unaudited.
            saleOrderDTO.SetDynamicFieldValue(SCMEnum.IsNeedAudit, true);
            if (saleOrderDTO.VoucherState.Id.Equals(VoucherState.Closed.Id))
            {
                throw new BusinessException("SA03002", saleOrderDTO.Code);
            }

            IList<SaleOrderDetailDTO> notCloseDetails = new List<SaleOrderDetailDTO>();
            IList<SaleOrderDetailDTO> isCloseDetails = new List<SaleOrderDetailDTO>();
            foreach (var saleOrderDetailDTO in saleOrderDTO.SaleOrderDetails)
            {
                if (saleOrderDetailDTO.IsClose)
                {
                    saleOrderDetailDTO.IsClose = false;
                    saleOrderDetailDTO.Closer = null;
                    saleOrderDetailDTO.CloseDate = null;
                    saleOrderDetailDTO.Status = DTOStatus.Changed;
                    isCloseDetails.Add(saleOrderDetailDTO);
                    continue;
                }
                notCloseDetails.Add(saleOrderDetailDTO);
            }

            // In a month-closed period, any non-null, non-zero earnest money blocks unauditing.
            // Null or zero passes.
            if (SCMDate.IsMonthClose(saleOrderDTO.VoucherDate))
            {
                //月结
                if (saleOrderDTO.OrigEarnestMoney != null && saleOrderDTO.OrigEarnestMoney != 0)
                {
                    throw new BusinessException("SA03065");//该单据已经产生收款或月结完成，不允许变更订金
                }
            }

            //校验引用关系
            var validate = new SaleOrderValidate();
            // Unlike Delete, the execution check always runs here, because an order being
            // unaudited is expected to be audited.
            validate.IsExecuted(saleOrderDTO);
            CheckReicevePayment(saleOrderDTO, validate);
            validate.Validate();

            //如果是协同下游生成的草稿单，则删除草稿
            if (saleOrderDTO.IdCollaborateDownDraftVoucher != null)
            {
                DeleteDraft(saleOrderDTO);
            }

            // Two head clones are made: newDTO holds only the reopened lines and oldDTO only the
            // lines that were open. Stock and credit use them separately below.
            var newDTO = saleOrderDTO.CloneHead() as SaleOrderDTO;
            newDTO.SaleOrderDetails = isCloseDetails;


            var oldDTO = saleOrderDTO.CloneHead() as SaleOrderDTO;

            oldDTO.SaleOrderDetails = notCloseDetails;

            //物流-校验业务单据是否被司机/司机助手核算，是否被业务收款
            if (SCMTransportDistributionHelper.RedCannotDeleteUnaudit(saleOrderDTO))
            {
                throw new Exception("已核算过司机工资或做过收款，不能进行此操作");
            }

            if (SCMTransportDistributionHelper.BlueCannotDeleteUnaudit(saleOrderDTO))
            {
                throw new Exception("物流状态为【待配送/部分签收/全拒收/待下次配送/已签收】时销售订单不能弃审！");
            }
            if (CheckDistributionToTMS(saleOrderDTO) == true)
            {
                if (CheckDistributionVoucherStatus(saleOrderDTO) == true)
                {
                    // For business type id "65" with no source voucher type, logistics status is
                    // reset according to whether the business type code is Common, and dispatcher
                    // and dispatch time are cleared.
                    if (SCMValidate.ObjectIsnullOrEmpty(saleOrderDTO.IdsourceVoucherType) && (saleOrderDTO.IdbusinessType.ToStr() ?? "") == "65")
                    {
                        saleOrderDTO.LogisticsStatus = saleOrderDTO.BusinessType.Code == SaleDeliveryBusinessType.Common.Code ? SCMEnum.LogisticsStatus.UnShip : SCMEnum.LogisticsStatus.StatusEmpty;
                        saleOrderDTO.IdCarDispatcher = null;
                        saleOrderDTO.DispatchTime = null;
                    }

                    // For business type id "66" with status CancelReturn, the delivery time is
                    // cleared before TMS is unaudited.
                    if (saleOrderDTO.IdbusinessType.ToStr() == "66" && saleOrderDTO.LogisticsStatus.Id == SCMEnum.LogisticsStatus.CancelReturn.Id)
                    {
                        saleOrderDTO.DeliveryTime = null;
                    }
                    ServiceFactory.getService<ITransportDistribution>().UnAudit(saleOrderDTO);
                }
                else
                {
                    throw new Exception("当前自配送单据物流状态为不可弃审状态！");
                }
            }
            // This clearing of delivery time runs whether or not the order went through TMS. It
            // needs LM and transport distribution enabled, self-distribution mode,
            // DistributionBasis "43" and status CancelReturn.
            if ((saleOrderDTO.IdbusinessType ?? "").ToString() == "66" &&
            SCMOption.IsLMEnable && SCMOption.IsUseTransportDistribution)
            {
                //如果当前单据为退货单，且为自配送单据，且配送依据为出库，且物流状态为撤回退回待退付车登记 cancelReturn 时，
                if (saleOrderDTO.DistributionMode?.Id == SCMEnum.DistributionMode.SelfDistribution.Id &&
                SCMOption.GetAccValue("LM", "DistributionBasis") == "43"
                && saleOrderDTO.LogisticsStatus.Id == SCMEnum.LogisticsStatus.CancelReturn.Id)
                {
                    saleOrderDTO.DeliveryTime = null;
                }
            }

            SCMTransportDistributionHelper.UnauditHandleProperty(saleOrderDTO, "43");

            //保存
            Be.Unaudit(saleOrderDTO);

            //修改可用量
            var stockBP = ServiceFactory.getService<ICurrentStockContext>();
            if (oldDTO.SaleOrderDetails.Count > 0)
            {
                stockBP.Unaudit(oldDTO);
            }
            if (newDTO.SaleOrderDetails.Count > 0)
            {
                stockBP.Open(newDTO);
                ServiceFactory.getService<ISerialNumber>().SaleOrderSNOpen(newDTO);
            }
            //信用额度-弃审
            if (saleOrderDTO.HasRecordCredit)
            {
                EnumItem operationType;
                var creditOccupancyBp = new CreditOccupancyBP();
                var creditList = new List<CreditOccupancyDTO>();
                if (newDTO.SaleOrderDetails.Count > 0)
                {
                    operationType = SCMEnum.GetEnumValue("OperationType", "Open");
                    creditOccupancyBp.CalcVariance(null, newDTO, operationType, creditList, CreditCalcOpportunity.Cover);
                }
                operationType = SCMEnum.GetEnumValue("OperationType", "UnAudit"); ;
                creditOccupancyBp.CalcVariance(saleOrderDTO, null, operationType, creditList, CreditCalcOpportunity.Cover);
                creditOccupancyBp.Save(creditList, operationType);
                UpdateHasRecordCreditValue(int.Parse(saleOrderDTO.ID.ToString()), SCMOption.HasRecordCredit.UnAudit);
            }
            // Receivable payments and installment plans are always removed on unaudit, and the
            // external WMS is then told about the UnAudit.
            DeleteArapPayment(saleOrderDTO);
            //删除分期收款计划
            var saleOrderInstallmentPlanBp = new SaleOrderInstallmentPlanBP();
            saleOrderInstallmentPlanBp.DeleteInstallmentPlan(saleOrderDTO.ID);
            //调用外部接口，
            new SCMWMS().ExecuteWMSOpt(saleOrderDTO, SCMEnum.ExternalWMS.SaleOrder, SCMEnum.ExternalWMSOperateType.UnAudit);
        }
    }
}
