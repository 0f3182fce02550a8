/*
 * Creates a sale delivery voucher. It fills defaults on the incoming DTO and runs validations. It
 * then regroups the detail lines by source voucher type so each group can be linked to its source
 * through an update-back holder, and saves the voucher through the business entity. After saving,
 * the same DTO is passed through stock, credit, costing, bookkeeping, promotion and integration
 * steps, and may lead to generated outbound vouchers. A local flag taken from HasAudit, not the
 * DTO's IsBeforeSystemInuse property, gates most steps after the save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Util;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.DataStruct.Entity;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.SystemObject;
using Ufida.T.LM.Interface;
using Ufida.T.SA.BE;
using Ufida.T.SA.BP.Credit;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.Credit;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.SCM.Interface;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.ST.DTO;
using Ufida.T.ST.Interface;
using Ufida.T.UA.SA;

namespace Ufida.T.SA.BP
{
    public partial class SaleDeliveryBP : AbstractSalesBP<SaleDelivery, SaleDeliveryDTO, SaleDeliveryDetailDTO>
    {
        /// <summary>
        /// The order of steps matters: defaults and regrouping happen before base.Be.Create, and
        /// everything that reads saleDeliveryDTO.ID runs after it. The ID is used for retail daily
        /// lookup, source relations and stock quantity updates.
        /// </summary>
        public override void Create(SaleDeliveryDTO saleDeliveryDTO)
        {

            // A caller-supplied logistics status is kept. Otherwise business type ID "66" gives
            // StatusEmpty, and self-distribution gives UnShip only when IdbusinessType is "65".
            // Anything else gives UnShip. For example, self-distribution with type "70" ends as
            // StatusEmpty.
            if (saleDeliveryDTO.LogisticsStatus == null)
            {
                // This branch reads BusinessType.ID, while the self-distribution branch below
                // reads IdbusinessType. The "66" comparison ignores case.
                if (saleDeliveryDTO.BusinessType != null && saleDeliveryDTO.BusinessType.ID != null && saleDeliveryDTO.BusinessType.ID.ToString().Equals("66", StringComparison.OrdinalIgnoreCase))
                    saleDeliveryDTO.LogisticsStatus = SCMEnum.LogisticsStatus.StatusEmpty;
                else if (saleDeliveryDTO.DistributionMode?.Id == SCMEnum.DistributionMode.SelfDistribution.Id)
                    saleDeliveryDTO.LogisticsStatus = saleDeliveryDTO.IdbusinessType.ToStr("").Equals("65") ? SCMEnum.LogisticsStatus.UnShip : SCMEnum.LogisticsStatus.StatusEmpty;
                else
                    saleDeliveryDTO.LogisticsStatus = SCMEnum.LogisticsStatus.UnShip;
            }

            // 线上处理先线下录入的情况，保存时直接写入uniquekeyGuid
            bool validateExistsOffline = SCMOption.GetBoolAccValue("SA", "ValidateExistsOffline");
            // Set only when the option is on and the dynamic field exists. It later forces the
            // external code duplicate check after the entity is created.
            bool uniquekeyGuid = false;
            if (validateExistsOffline && saleDeliveryDTO.GetDynamicFieldValue("uniquekeyGuid") != null)
            {
                uniquekeyGuid = true;
                // The dynamic field value becomes the external code that the duplicate check
                // further down compares.
                saleDeliveryDTO.ExternalCode = saleDeliveryDTO.GetDynamicFieldValue("uniquekeyGuid").ToString();
            }

            //已开启协同时，收货机构与购货机构的关系合法性校验
            SCMCollaborate.CheckReceiveWarehouseOrgan(saleDeliveryDTO.ReceiveWarehouse?.IdmarketingOrgan, saleDeliveryDTO.Customer?.IdPmarketingOrgan);

            CheckInvoiceType(saleDeliveryDTO);

            // Deleted settlements are collected first and removed afterwards. Removing them inside
            // the indexed loop would shift later items and skip the one that follows each removal.
            List<SaleDeliverySettlementDTO> delSettlements = new List<SaleDeliverySettlementDTO>();
            for (int i = 0; i < saleDeliveryDTO.SaleDeliverySettlements.Count; i++)
            {
                if (saleDeliveryDTO.SaleDeliverySettlements[i].Status == DTOStatus.Delete)
                    delSettlements.Add(saleDeliveryDTO.SaleDeliverySettlements[i]);
            }

            if (delSettlements.Count > 0)
            {
                foreach (SaleDeliverySettlementDTO delSettlement in delSettlements)
                {
                    saleDeliveryDTO.SaleDeliverySettlements.Remove(delSettlement);
                }
            }

            // The "create" argument marks this as the create path of the shared dispatch check.
            CheckHadSaleDeliveryFromSaleDispatch(saleDeliveryDTO, "create");

            //隐患修改：若空则赋默认值0

            saleDeliveryDTO.OrigPreReceiveAmount = saleDeliveryDTO.OrigPreReceiveAmount ?? 0.00m;
            // Both amounts are coalesced to zero before base.Create and the settlement amount
            // calculation further down read them, so a null never reaches those steps.
            saleDeliveryDTO.OrigSettleAmount = saleDeliveryDTO.OrigSettleAmount ?? 0.00m;

            #region 调用物流模块
            // This service instance is kept and reused at the end of the method for
            // transportDistribution.Create.
            ITransportDistribution transportDistribution = ServiceFactory.getService() as ITransportDistribution;
            transportDistribution.HandleDistributionMode(saleDeliveryDTO);

            #endregion

            base.Create(saleDeliveryDTO);
            GetPreReceiveList(saleDeliveryDTO);

            // Evaluated once here, before any save. Every later use of isBeforeSystemInuse means
            // this result, not the DTO property of the same name.
            bool isBeforeSystemInuse = HasAudit(saleDeliveryDTO);
            SetIsAutoGenerateSaleOut(saleDeliveryDTO);

            #region 处理美团的特殊需求
            // Free items are resolved before SetFreeItemMustInput runs on the same DTO.
            CyvariaStrategy strategy = new CyvariaStrategy();
            strategy.ResloveFreeItem(saleDeliveryDTO);
            #endregion

            base.Be.SetFreeItemMustInput(saleDeliveryDTO);

            // Shared by both regrouping passes. In the second pass it may still hold the holder
            // from an earlier group.
            IUpdateBack<SaleDeliveryDTO> sd = null;

            #region 创建时如果存在多类型的源单需要拆分单据上明细，然后按原有流程走
            // The header clone receives the detail lines so they can be grouped after the original
            // list is cleared.
            SaleDeliveryDTO saleDelivery = saleDeliveryDTO.CloneHead();
            foreach (SaleDeliveryDetailDTO detail in saleDeliveryDTO.SaleDeliveryDetails)
            {
                saleDelivery.SaleDeliveryDetails.Add(detail);
            }
            // Source relations are dropped so that only the update-back holders rebuild them.
            // Inventory location text without matching location rows is rejected.
            foreach (SaleDeliveryDetailDTO item in saleDeliveryDTO.SaleDeliveryDetails)
            {
                if (item.SaleDeliverySourceRelations != null)
                    item.SaleDeliverySourceRelations = null;
                if (!string.IsNullOrEmpty(item.InventoryLocation))
                {
                    if (item.InventoryLocations == null || item.InventoryLocations.Count == 0)
                    {
                        int lineIndex = 0;
                        int.TryParse(item.Code, out lineIndex);
                        throw new BusinessException("SA09075", (lineIndex + 1).ToString());
                    }
                }
                // A missing flag object, or one with an empty Id, falls back to the Normal flag.
                if (item.RefundDifferenceFlag == null || SCMSystem.IsNullOrEmpty(item.RefundDifferenceFlag.Id))
                {
                    item.RefundDifferenceFlag = RefundDifferenceFlag.Normal;
                }
            }
            // Grouping uses the source voucher type ID as a string, with null mapped to an empty
            // key. GroupBy keeps first-appearance order, so lines of types A, null, A come back as
            // A, A, null.
            var list = from n in saleDelivery.SaleDeliveryDetails
                       group n by n.IdsourceVoucherType == null ? String.Empty : n.IdsourceVoucherType.ToString() into m
                       select m;
            // Clearing is safe because the query reads the clone's list. GroupBy buffers that list
            // on first enumeration, so reassigning saleDelivery.SaleDeliveryDetails inside the
            // loop does not disturb the grouping.
            saleDeliveryDTO.SaleDeliveryDetails.Clear();
            // For each group, the clone header takes the source fields of the group's first line.
            // A holder is then created for that source type, which sets source relations for just
            // those lines.
            foreach (var group in list)
            {
                List<SaleDeliveryDetailDTO> listDetails = group.ToList();
                saleDelivery.SaleDeliveryDetails = listDetails;
                saleDelivery.IdsourceVoucherType = listDetails[0].IdsourceVoucherType;
                saleDelivery.SourceVoucherCode = listDetails[0].SourceVoucherCode;
                saleDelivery.SourceVoucherType = listDetails[0].SourceVoucherType;
                if (saleDelivery.SourceVoucherType != null)
                {
                    sd = UpdateBackBySaleDeliveryHolderFactory.Instance.Create(saleDelivery.SourceVoucherType, saleDelivery);
                    sd.CreateSetSourceRelation(saleDelivery);
                }
                foreach (SaleDeliveryDetailDTO detail in saleDelivery.SaleDeliveryDetails)
                {
                    // Each line is pointed back at the original DTO and re-added, so the original
                    // ends with all lines in group order.
                    detail.SaleDelivery = saleDeliveryDTO;
                    saleDeliveryDTO.SaleDeliveryDetails.Add(detail);
                }
            }
            #endregion

            // A missing IsDSTSync value counts as false. A present value must be a bool or the
            // cast throws.
            object isDSTObj = saleDeliveryDTO.GetDynamicFieldValue("IsDSTSync");
            bool isDST = isDSTObj != null && (bool)isDSTObj;
            if (isAmountBySaleDelivery)
            {
                // For a synced voucher whose customer ID is in nonIntegralCustomers, the balance
                // integral is forced to zero and not calculated.
                if (isDST && nonIntegralCustomers.Contains(saleDeliveryDTO.Customer.ID.ToString()))
                {
                    saleDeliveryDTO.ThisBalanceIntegral = decimal.Zero;
                }
                else
                {
                    CreateThisBalanceIntegral(saleDeliveryDTO);
                }
            }

            SetDefaultSaleInvoiceMediaValue(saleDeliveryDTO);
            ValidateSaleInvoiceMedia(saleDeliveryDTO);
            SetSaleDeliverySettlementAmount(saleDeliveryDTO);
            // Applies only when the DTO is flagged as before-system-in-use but HasAudit returned
            // false, and the option equals 1.
            if (saleDeliveryDTO.IsBeforeSystemInuse && !isBeforeSystemInuse && SCMOption.NoDispatchSaleDelivery == 1)
            {
                for (int i = 0; i < saleDeliveryDTO.SaleDeliveryDetails.Count; i++)
                {
                    SaleDeliveryDetailDTO detail = saleDeliveryDTO.SaleDeliveryDetails[i];
                    // The virtual amount is the copied base quantity times the cost price; for
                    // example, 5 × 12.50 gives 62.50.
                    detail.VirtualBaseQuantity = detail.BaseQuantity;
                    detail.VirtualBaseAmount = detail.VirtualBaseQuantity * detail.CostPrice;
                    saleDeliveryDTO.SaleDeliveryDetails[i] = detail;
                }
            }
            // Concurrency control is skipped when HasAudit reported true.
            if (!isBeforeSystemInuse)
            {
                SaleConcurrencyControl(saleDeliveryDTO);
            }
            
            SaleDeliveryUnAccountedWarehouse.Valid(saleDeliveryDTO);
            SaleDeliveryUnAccountedWarehouse.DisposeCostField(saleDeliveryDTO);

            SetCPMCopartnerInfo(saleDeliveryDTO);
            ValidMarketingOrgan(saleDeliveryDTO);
            #region Tag:60035-OriginalAssistQuantity不赋值时，自动赋值单位数量
            // The single-unit quantity check runs only for the account number "60035".
            if (!string.IsNullOrEmpty(TPContext.Current.User.AccountNum) && TPContext.Current.User.AccountNum == "60035")
            {
                foreach (SaleDeliveryDetailDTO detailDTO in saleDeliveryDTO.SaleDeliveryDetails)
                {
                    CheckSingleUnitQuantity(detailDTO);
                }
            }
            #endregion

            // Persists the voucher. The steps after this rely on the values it leaves on the DTO,
            // such as ID.
            base.Be.Create(saleDeliveryDTO);

            // && binds tighter than ||, so each dynamic flag counts only when it is present and
            // true. TotalAmount is mapped to OrigTaxAmount for the repeat check.
            if (uniquekeyGuid ||
                saleDeliveryDTO.GetDynamicFieldValue("CallFromMB") != null && (bool)saleDeliveryDTO.GetDynamicFieldValue("CallFromMB") ||
                saleDeliveryDTO.GetDynamicFieldValue("IsOpenAPI") != null && (bool)saleDeliveryDTO.GetDynamicFieldValue("IsOpenAPI"))
            {
                var scmImportService = ServiceFactory.getService() as ISCMImportService;
                Dictionary<string, string> mapDtoProps = new Dictionary<string, string>();
                mapDtoProps.Add("TotalAmount", "OrigTaxAmount");

                scmImportService.CheckExternalCodeRepeat(saleDeliveryDTO.ExternalCode, saleDeliveryDTO, mapDtoProps);
            }
            var scmComm = ServiceFactory.getService() as IScmCommonService;
            // The second argument tells the validator whether any pre-receipt rows exist.
            scmComm.MustOrderByPreReceivePaymentValidate(saleDeliveryDTO, saleDeliveryDTO.SaleDeliveryPreReceives.Count > 0);

            // The value is parsed from its string form, so anything other than "True" or "False"
            // makes bool.Parse throw.
            if (saleDeliveryDTO.GetFieldValue("IsAutoCodeByMB") != null && bool.Parse(saleDeliveryDTO.GetFieldValue("IsAutoCodeByMB").ToString()))
            {
                saleDeliveryDTO.SetFieldValue("__ManByAuto__", true);
            }

            SCMVoucherCode.SetVoucherCodeForCreate("SA04", saleDeliveryDTO);


            SCMTransportDistributionHelper.SaleDeliveryAddMultiDrivers(saleDeliveryDTO);
            //价税合计与含税单价数量取值范围校验
            PriceAmountUtil.ValidateQuantityPriceAmount<SaleDeliveryDetailDTO>(saleDeliveryDTO, BusinessVoucherTypeEnum.SA.SaleDelivery, saleDeliveryDTO.SaleDeliveryDetails, null);
            if (SCMOption.GetBoolAccValue("SA", "IsValidateOrigPrice"))
            {
                //金额公式校验
                PriceAmountUtil.ValidateOrigPriceAmount<SaleDeliveryDetailDTO>(saleDeliveryDTO, BusinessVoucherTypeEnum.SA.SaleDelivery, saleDeliveryDTO.SaleDeliveryDetails, null);

                //价格自定义公式
                if (SCMOption.GetBoolAccValue("SA", "IsValidateUserdefdecm"))
                {
                    VoucherInfo voucherInfo = (ServiceFactory.getService() as IVoucherService).getVoucherInfo("SaleDelivery");
                    string userDefColumn = "";
                    // The break only leaves the column loop. The column kept is the first one
                    // whose name contains "priuserdefdecm" and whose expression mentions
                    // OrigPrice, within each table named SaleDeliveryDetails.
                    foreach (TableInfo tableInfo in voucherInfo.Tables)
                    {
                        if (tableInfo.Name == "SaleDeliveryDetails")
                        {
                            foreach (TableColumnInfo columnInfo in tableInfo.Columns)
                            {
                                if (columnInfo.Name.IndexOf("priuserdefdecm") >= 0 && columnInfo.Expression.IndexOf("OrigPrice") >= 0)
                                {
                                    userDefColumn = columnInfo.Name;
                                    break;
                                }
                            }
                        }
                    }
                    // When no such column is found, the custom formula check is skipped.
                    if (!string.IsNullOrEmpty(userDefColumn))
                    {
                        PriceAmountUtil.ValidateUserDefAmount<SaleDeliveryDetailDTO>(saleDeliveryDTO, BusinessVoucherTypeEnum.SA.SaleDelivery, saleDeliveryDTO.SaleDeliveryDetails, userDefColumn);
                    }
                }
            }

            if (saleDeliveryDTO.IsAutoGenerateSaleOut && !isBeforeSystemInuse)
            {
                foreach (var detailDTO in saleDeliveryDTO.SaleDeliveryDetails)
                {
                    OffEffectiveValidate(detailDTO, "Create");//NPOI,Web Service 导入后单据生效前数据特殊限制
                }
            }
            // The isAutoAuditSaleOut field is overwritten only when the dynamic field exists.
            // Otherwise it keeps its current value.
            if (saleDeliveryDTO.GetDynamicFieldValue("IsAutoAuditSaleOut") != null)
            {
                isAutoAuditSaleOut = Convert.ToBoolean(saleDeliveryDTO.GetDynamicFieldValue("IsAutoAuditSaleOut"));
            }
            (ServiceFactory.getService() as ISerialNumber).DoSN(saleDeliveryDTO);//此处有调用反写服务，与反写时的SN的处理重复
            (ServiceFactory.getService() as IBoxBarCodeRecord).DoBoxBarCodeRecord(saleDeliveryDTO);
            // DoAccount here and the one further down have opposite IsAutoGenerateSaleOut
            // conditions. When HasAudit is false, exactly one of them runs per create.
            if (saleDeliveryDTO.IsAutoGenerateSaleOut)
            {
                // Accounting runs before the auto-generation holder is executed.
                if (!isBeforeSystemInuse) DoAccount(saleDeliveryDTO);//由AutoGenerateSaleOutHolder处理了协同

                AutoGenerateSaleOutHolder.Execute(saleDeliveryDTO, null, OperateType.Create);
            }
            if (!isBeforeSystemInuse && SCMOption.HasSAProcessMerge())//销售新老流程合并无缝切换添加
            {
                SCMLog.WriteLog("SaleDeliveryBP：Create", true, "合并流程");
                AuditFromAutoGenerationVoucherAudit(saleDeliveryDTO, true);
            }
            else if (!isBeforeSystemInuse)//销售新老流程合并无缝切换添加
            {
                SCMLog.WriteLog("SaleDeliveryBP：Create", true, isAutoAuditSaleOut.ToString());
                //销售出库单选择自动审核时，审核销售出库单同时，审核自动生成的零售日报
                //销售出库单关闭审核之后就算是自动生成的零售日报也不需要审核（自动下推之前已经处理审核了）
                if (saleDeliveryDTO.IsAutoGenerateSaleOut &&
                    isAutoAuditSaleOut &&
                    SaleOption.NeedAudit(BusinessVoucherTypeEnum.ST.SaleDispatchVoucher))
                {
                    //找到该销售发货单下推生成的零售日报(可能是多张)，然后分别查询出来，然后分别进行审核。
                    SCMLog.WriteLog("SaleDeliveryBP：Create", true, isAutoAuditSaleOut.ToString());
                    // Retail dailies are looked up by this delivery's ID with type "104". Each is
                    // reloaded without authorization checks before being audited.
                    ISaleDispatch saleDispatchService = ServiceFactory.getService() as ISaleDispatch;
                    IList retailDaily = saleDispatchService.FindBySourceId(saleDeliveryDTO.ID, "104");
                    for (int i = 0; i < retailDaily.Count; i++)
                    {
                        RDRecordDTO rdr = saleDispatchService.FindByIdNoAuth((retailDaily[i] as RDRecordDTO).ID);
                        saleDispatchService.Audit(rdr);
                    }
                }
            }
            // Like the other create-time stock and update-back calls here, this passes null where
            // no previous DTO exists.
            QuantityCurrentStock(null, saleDeliveryDTO, "Create");

            if (!isBeforeSystemInuse && SCMOption.HasSAProcessMerge())
            {
                AutoGenerationSaleDispatchVoucherLocationAccount(saleDeliveryDTO, true);
            }

            // These two checks use the DTO property, unlike the HasAudit-based local flag used
            // elsewhere.
            if (!saleDeliveryDTO.IsBeforeSystemInuse)
            {
                QuantityAvailableControl(null, saleDeliveryDTO, new bool?(isBeforeSystemInuse), saleDeliveryDTO.GetDynamicFieldValue("IsControl"), "Create");
            }
            if (isAmountBySaleDelivery && !saleDeliveryDTO.IsBeforeSystemInuse)
            {
                SaleControlBP bp = new SaleControlBP();
                bp.SetLastedPrice(saleDeliveryDTO, null);
            }

            // Credit variance is calculated with no previous DTO, collected into cocollection and
            // then saved as an Add operation.
            EnumItem newOperationType = SCMEnum.GetEnumValue("OperationType", "Add");
            CreditOccupancyBP calcbp = new CreditOccupancyBP();
            List<CreditOccupancyDTO> cocollection = new List<CreditOccupancyDTO>();
            calcbp.CalcVariance(null, saleDeliveryDTO, newOperationType, cocollection, CreditCalcOpportunity.Audit);
            calcbp.Save(cocollection, newOperationType);

            // The saved lines are regrouped the same way as before. Each group is then bound to
            // the saved ID so its holder can create source relations and update back the source
            // vouchers.
            var loglist = from n in saleDeliveryDTO.SaleDeliveryDetails
                          group n by n.IdsourceVoucherType == null ? String.Empty : n.IdsourceVoucherType.ToString() into m
                          select m;
            foreach (var group in loglist)
            {
                List<SaleDeliveryDetailDTO> listDetails = group.ToList();
                saleDelivery.SaleDeliveryDetails = listDetails;
                saleDelivery.IdsourceVoucherType = listDetails[0].IdsourceVoucherType;
                saleDelivery.SourceVoucherCode = listDetails[0].SourceVoucherCode;
                saleDelivery.SourceVoucherType = listDetails[0].SourceVoucherType;
                foreach (SaleDeliveryDetailDTO detail in saleDelivery.SaleDeliveryDetails)
                {
                    detail.SaleDelivery = saleDeliveryDTO;
                    detail.Status = saleDeliveryDTO.Status;
                    // Relations set before the save are cleared so that CreateSetSourceRelation
                    // below rebuilds them against the saved ID.
                    if (saleDelivery.SourceVoucherType != null)
                    {
                        detail.SaleDeliverySourceRelations.Clear();
                    }
                }
                // The clone takes the saved ID so the holder links the relations to the persisted
                // voucher.
                saleDelivery.ID = saleDeliveryDTO.ID;
                if (saleDelivery.SourceVoucherType != null)
                {
                    sd = UpdateBackBySaleDeliveryHolderFactory.Instance.Create(saleDelivery.SourceVoucherType, saleDelivery);
                    sd.CreateSetSourceRelation(saleDelivery);
                }

                // The check uses the group's first line and the latest holder. Source detail
                // timestamps are synced before the holder's Create runs.
                if (saleDelivery.SaleDeliveryDetails[0].SourceVoucherType != null && sd != null)
                {
                    SyncSourceDetailTS(!SCMOption.HasSAProcessMerge(), isBeforeSystemInuse, saleDelivery);

                    sd.Create(saleDelivery);
                }
            }

            #region 检测到出库出库方向视同销售出库单，并启用了销售新老流程合并开关，
            //则自动生成一张零售日报方向为【红】类型为【存货出库单】的流程结束的记录。
            if (!isBeforeSystemInuse && SCMOption.HasSAProcessMerge())
            {
                AutoGenerationSaleDispatchDoCostAndArApExtendAccount(saleDeliveryDTO, true);
            }
            SDBookKeepingHolder.BookKeeping(saleDeliveryDTO, OperateType.Create);//此处应该是处理货流，要在auditfromautoxx外面
            //自动生成费用单
            AutoGenerateInvoiceHolder.Execute(saleDeliveryDTO, OperateType.Create);

            UpdateCollaborate(saleDeliveryDTO);
            UpdataBackPackBoxVoucher(saleDeliveryDTO, "Create");
            #endregion
            if (isAmountBySaleDelivery)
            {
                //单据保存打标记
                SaleDeliveryDTO oldDTO = null;
                oldDTO = saleDeliveryDTO.GetDynamicFieldValue("__old_dto__") as SaleDeliveryDTO;
                PromotionHelper.UpdateUsePromotionTimes(saleDeliveryDTO, oldDTO, "add", VoucherType.SaleDelivery.Code.ToString());
            }

            // This is the non-auto-generation counterpart of the earlier DoAccount call.
            if (!isBeforeSystemInuse && !saleDeliveryDTO.IsAutoGenerateSaleOut) DoAccount(saleDeliveryDTO);
            AbstactUpdateBackByNoSourceRelation.UpdateBackInventory(null, saleDeliveryDTO, "Create");
            // Stock quantities are refreshed from the saved delivery ID.
            new B2BGetExecuteQuantityBySaleDelivery(saleDeliveryDTO.ID).UpdateStockQuantity();

            if (saleDeliveryDTO.IsDstRDDelivery && !isBeforeSystemInuse)
            {
                if (SCMOption.HasSAProcessMerge() || (saleDeliveryDTO.IsAutoGenerateSaleOut && !SaleOption.NeedAudit(BusinessVoucherTypeEnum.ST.SaleDispatchVoucher)))
                {
                    SCMDST scmdst = new SCMDST();
                    scmdst.SendDSTDeliveryWhenSaleDeliveryEffect(saleDeliveryDTO);
                }
            }
            // 销售发货单产生销售出库单
            var isManGenerateRd = SCMOption.GetBoolAccValue("SA", "IsModifyStockOrder");//是否手工调整销售出库单  (销售发货单选项--生成销售出库单--勾选)
            // A missing CallFromMB value counts as false. A present value must be a bool.
            var bIsMB = false;
            if (saleDeliveryDTO.GetDynamicFieldValue("CallFromMB") != null && ((bool)saleDeliveryDTO.GetDynamicFieldValue("CallFromMB")))
            {
                bIsMB = true;
            }
            else
            {
                bIsMB = false;
            }
            if (!saleDeliveryDTO.IsCounteractDelivery && !bIsMB && !isBeforeSystemInuse && isManGenerateRd && !IsNotAutoStockOrderForExceptionalCase(saleDeliveryDTO) && !saleDeliveryDTO.IsAutoGenerateSaleOut)
            {
                if (saleDeliveryDTO.IsSaleOut == null || saleDeliveryDTO.IsSaleOut.Code == "00") // 发货
                {
                    // The commit happens before generation, so the exceptions thrown below report
                    // a failed outbound voucher after the delivery has already been committed.
                    ServiceMethodResvol.UserCtrlCommitTrans();// 金融下推，提交销售发货，以免回滚操作进销存出库单, 以便触发B2B模块订单状态的修改
                    Dictionary<string, IList<string>> listExceptionInfo = GenSaleOutByHand(saleDeliveryDTO);

                    // Drafts are reported first with their codes joined by commas; for example,
                    // codes X1 and X2 end the message with "X1,X2".
                    if (listExceptionInfo.ContainsKey("listDraftGenerated") && listExceptionInfo["listDraftGenerated"].Count > 0)
                    {
                        string sMes = string.Join(",", listExceptionInfo["listDraftGenerated"]);
                        throw new BusinessException("生成销售出库单失败，生成草稿" + sMes, "SA_AutoStock_Error");
                    }

                    // Any failed generation raises the generic failure code.
                    if (listExceptionInfo.ContainsKey("listFailedGenerated") && listExceptionInfo["listFailedGenerated"].Count > 0)
                    {
                        throw new BusinessException("SA_FailedToCreateRdRwitoutCode");
                    }
                    // An empty result dictionary also counts as a failure unless the DTO is
                    // read-only.
                    if (listExceptionInfo.Count == 0 && !saleDeliveryDTO.IsReadOnly)
                    {
                        throw new BusinessException("SA_FailedToCreateRdRwitoutCode");
                    }
                }
            }

            // The voucher type and its audit requirement decide below whether the transport
            // service is called.
            var saleDispatchVoucherType = SCMVoucherType.GetVoucherType("SA04");
            var IsNeedAudit = (ServiceFactory.getService() as IVoucherTypeService).IsNeedAudit("SA04");

            //>>>开启了协同
            if (CheckDistributionToTMS(saleDeliveryDTO))
            {
                // The transport service is called only when the voucher type is not auto-created
                // and the delivery is not a blue-generated red one.
                if (!saleDispatchVoucherType.IsAutoCreate && !saleDeliveryDTO.IsDistributionBlueGenRed)
                {
                    // Business type "65" qualifies only when SA04 needs no audit; type "66" always
                    // qualifies.
                    if ((saleDeliveryDTO.IdbusinessType.ToStr("") == "65" && !IsNeedAudit)
                        || saleDeliveryDTO.IdbusinessType.ToStr("") == "66")
                        //存货出库不需要审核、资产出库不需要审核
                    {
                        //通过发货单生成了销售出库单草稿后，给发货单产生的送货任务号赋值
                        bool isGenerateByDelivery = SCMExt.GetFieldValue<bool>(saleDeliveryDTO, "isfromdelivery");
                        Guid guid;
                        // An extra commit happens only for a delivery-generated type "66" voucher
                        // whose Code parses as a Guid.
                        if (isGenerateByDelivery && saleDeliveryDTO.IdbusinessType.ToStr("") == "66" && Guid.TryParse(saleDeliveryDTO.Code, out guid))
                        {
                            ServiceMethodResvol.UserCtrlCommitTrans();  //产生销售出库单
                        }
                        //上面的方法不提交事务的话，传入TMS的参数会取不到销售出库单ID，传为空；
                        transportDistribution.Create(saleDeliveryDTO);
                    }
                }
            }

        }
    }
}
