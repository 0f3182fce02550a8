/*
 * Audits a sale delivery voucher and runs the work that follows from it. The steps are validation,
 * price and credit checks, the core audit through Be, stock quantity updates, generating and
 * auto-auditing sale-out vouchers, credit occupancy, bookkeeping, collaboration with purchasing
 * documents and transport sync. Most steps are steered by flags on the DTO (IsAutoGenerateSaleOut,
 * source voucher type, dynamic fields such as IsAutoAuditSaleOut or CallFromMB) and by SCMOption
 * and SaleOption settings. The same DTO instance therefore carries state from step to step.
 * MakeSaleOut and MakeSaleInvoice repeat the sale-out and invoice parts of Audit without its
 * checks or core audit. GenSaleOutByHand and CollaborateFromList are helpers that Audit calls
 * late, after the core audit and stock updates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.Aop.Util;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Linq;
using Ufida.T.EAP.Query;
using Ufida.T.SA.DR;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.Credit;
using Ufida.T.SA.QueryDTO;
using Ufida.T.BAP.Verify;
using Ufida.T.BAP.BusinessApplication;
using Ufida.T.BAP.BusinessApplication.Voucher;
using Ufida.T.BAP.BusinessApplication.Double;
using Ufida.T.EAP.DataAccess;
using Ufida.T.BAP.BusinessApplication.Workflow;
using Ufida.T.EAP.Services;
using Ufida.T.EAP.DataStruct.Entity;
using Ufida.T.EAP.BusinessLogger;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.SM.Interface;
using Ufida.T.GL.Interface;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.BAP.Base.Dimensions;
using Ufida.T.EAP.Common;
using Ufida.T.SCM.DTO;
using Ufida.T.SCM.Interface;
using Ufida.T.SA.Interface;
using Ufida.T.ST.DTO;
using Ufida.T.GL.DTO;
using Ufida.T.ST.Interface;
using HeaderBase = Ufida.T.SA.DTO.SADTO;
using BodyBase = Ufida.T.SA.DTO.SADTO;
using Ufida.T.AA.FI.DTO;
using Ufida.T.CM.DTO;
using Ufida.T.CM.Interface;
using Ufida.T.PU.DTO;
using Ufida.T.PU.Interface;
using Ufida.T.ST.Other;
using Ufida.T.RE.Interface;
using Ufida.T.RE.DTO;
using Ufida.T.AA.FI.Interface;
using Ufida.T.EAP.Voucher.Interface;
using Ufida.T.EAP.VoucherExt.Interface;
using Ufida.T.EAP.VoucherExt.DTO;
using Ufida.T.EAP.DataStruct.DTO;
using Ufida.T.EAP.DataStruct.Item;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.SCM.BP;
using Ufida.T.SA.InvoiceManagement;
using Ufida.T.SA.BE;
using Ufida.T.UI.Portal.DTO;
using Ufida.T.SA.BP.Credit;
using Ufida.T.LM.DTO;
using Ufida.T.SA.FI.WorkOrderStrategy;
using Ufida.T.ARAP.Interface;
using Ufida.T.LM.Interface;
using Ufida.T.ME.Interface;
using Ufida.T.SCM.BusinessApplication.Voucher;
using BusinessVoucherTypeEnum = Ufida.T.EAP.DataStruct.Entity.BusinessVoucherTypeEnum;

namespace Ufida.T.SA.BP
{
    public partial class SaleDeliveryBP:AbstractSalesBP<SaleDelivery, SaleDeliveryDTO, SaleDeliveryDetailDTO>
    {
        #region 销售发货单审核操作
        /// <summary>
        /// Runs the audit in a fixed order. Checks that can reject the voucher come before
        /// Be.Audit, and a check that throws stops the method before any stock, sale-out, credit or
        /// bookkeeping update. The DTO is changed along the way (IsAutoGenerateSaleOut,
        /// HasRecordCredit, dynamic fields), and later branches read those values, so moving a step
        /// can change which branches run.
        /// </summary>
        public override void Audit(SaleDeliveryDTO saleDeliveryDTO)
        {
            SCMLog.WriteLog("SaleDeliveryBP--Audit:", true, saleDeliveryDTO.ID + "-" + saleDeliveryDTO.Code + "-" + saleDeliveryDTO.Ts);
            // The return-delivery validation and the check against existing sale dispatches run
            // first; they are passed the action as "Audit" and "audit" respectively.
            SaleDeliveryValidate saleDeliveryValidate = new SaleDeliveryValidate();
            saleDeliveryValidate.ValidateSaleReturn(saleDeliveryDTO, "Audit");
            CheckHadSaleDeliveryFromSaleDispatch(saleDeliveryDTO, "audit");
            //设置动态字段（生成其他单据需要）
            saleDeliveryDTO.SetDynamicFieldValue(SCMEnum.IsNeedAudit, true);
            //处理委托代销订单业务类型
            bool isDispatch = false;
            
            //是否自动生成销售出库单设置
            SetIsAutoGenerateSaleOut(saleDeliveryDTO);
            
            Be.SetFreeItemMustInput(saleDeliveryDTO);//设置自由项验证
            // A delivery whose source is a sale dispatch voucher (regular or period-start) never
            // auto-generates sale-outs here and is flagged isDispatch. isDispatch later skips the
            // current-stock update and the by-hand sale-out generation.
            if (saleDeliveryDTO.SourceVoucherType != null)
            {
                if (saleDeliveryDTO.SourceVoucherType.Code == BusinessVoucherTypeEnum.ST.SaleDispatchVoucher || saleDeliveryDTO.SourceVoucherType.Code == BusinessVoucherTypeEnum.ST.PeriodStartSaleDispatchVoucher)
                {
                    //根据需求改成不允许如下修改：若发货单是由销售发货单生成，现实际修改为按明细生成出库单
                    saleDeliveryDTO.IsAutoGenerateSaleOut = false;
                    isDispatch = true;
                }
            }
            
            //效期参照出货校验
            if (saleDeliveryDTO.IsAutoGenerateSaleOut)
            {
                foreach (SaleDeliveryDetailDTO saleDeliveryDetailDTO in saleDeliveryDTO.SaleDeliveryDetails)
                {
                    OffEffectiveValidate(saleDeliveryDetailDTO, "Audit");
                }
            }
            //在审核之前检查是否已经审核
            if (saleDeliveryDTO.VoucherState.Id.Equals(VoucherState.Effective.Id))
            {
                // Thrown when the voucher state is already Effective. This check comes after the
                // validations above, so those can reject the voucher first.
                throw new BusinessException("UA_Common_Biz_Voucher_007");
            }
            // The lowest-price and credit checks run before the core audit; the credit check
            // receives the Audit operation code.
            IsLowestSalePriceControlPass(saleDeliveryDTO);
            //(价格付款条件)硬性控制
            ISaleControlService saleControlService = ServiceFactory.getService() as ISaleControlService;
            #region 信用额度
            saleControlService.IsCreditControlPass(saleDeliveryDTO, OperationType.Audit.Code);
            #endregion
            
            // Refreshes the virtual base quantities and amounts on the details before Be.Audit, so
            // the audited details carry them; it only acts in the case described on
            // CalculationSentBaseAmount.
            CalculationSentBaseAmount(saleDeliveryDTO, "Audit");
            SCMLog.WriteLog("SaleDeliveryBP--Audit1:", false, saleDeliveryDTO.ID + "-" + saleDeliveryDTO.Code + "-" + saleDeliveryDTO.Ts);
            //并发控制
            SaleConcurrencyControl(saleDeliveryDTO);
            #region 新增运输项目，处理红字单据属性
            TransportDistributionGenVoucherSv.HandleRedVoucherProperty(saleDeliveryDTO, "audit",saleDeliveryDTO);
            #endregion
            // Core audit of the voucher; every step below runs only if it returns without
            // throwing.
            Be.Audit(saleDeliveryDTO);
            SCMLog.WriteLog("SaleDeliveryBP--Audit2:", false, saleDeliveryDTO.ID + "-" + saleDeliveryDTO.Code + "-" + saleDeliveryDTO.Ts);
            //更新累计金额
            if (isAmountBySaleDelivery == true)
            {
                SaleDeliveryDTO oldDto = null;
                // The previous DTO, when one is stored under the __old_dto__ dynamic field, is
                // handed to the promotion usage update together with the new one; otherwise null
                // is passed.
                oldDto = saleDeliveryDTO.GetDynamicFieldValue("__old_dto__") as SaleDeliveryDTO;
                //计算积分
                AddMemberIntegral(saleDeliveryDTO);
                PromotionHelper.UpdateUsePromotionTimes(saleDeliveryDTO, oldDto, "audit", VoucherType.SaleDelivery.Code.ToString());
            }
            //根据审核状态自动生成开票单
            AutoGenerateInvoiceHolder.Execute(saleDeliveryDTO, OperateType.Audit);
            // Deliveries sourced from a dispatch skip the current-stock update here.
            if (!isDispatch)
            {
                QuantityCurrentStock(null, saleDeliveryDTO, "Audit");
            }

            if (saleDeliveryDTO.IsAutoGenerateSaleOut)
            {
                // When HasAudit is true, accounting is posted before sale-outs are generated. The
                // DoAccount call further down covers the case without auto generation, so the two
                // calls are split on IsAutoGenerateSaleOut.
                if (HasAudit(saleDeliveryDTO))
                {
                    DoAccount(saleDeliveryDTO);
                }
                AutoGenerateSaleOutHolder.Execute(saleDeliveryDTO, null, OperateType.Audit);
            }

            // Operator precedence groups this as IsAutoGenerateSaleOut ||
            // (IsDeliveryOrderAutoStockOrder && not an exceptional case). Example: auto generation
            // off, option on and no exceptional case still enters the block.
            if (saleDeliveryDTO.IsAutoGenerateSaleOut || SCMOption.IsDeliveryOrderAutoStockOrder && !IsNotAutoStockOrderForExceptionalCase(saleDeliveryDTO))
            {
                #region 一体化项目-销售出库单自动审核问题 接口与dataserver不用处理
                if (!SCMOption.HasSAProcessMerge())
                {
                    //销售发货单生成销售出库单需要自动审核
                    if (SaleOption.NeedAudit(BusinessVoucherTypeEnum.ST.SaleDispatchVoucher))
                    {
                        if (saleDeliveryDTO.GetDynamicFieldValue("IsAutoAuditSaleOut") != null)
                        {
                            // A non-null IsAutoAuditSaleOut dynamic field overwrites the
                            // isAutoAuditSaleOut field of this instance, so the value stays for
                            // later calls on the same object. When the dynamic field is absent,
                            // the field's current value decides.
                            isAutoAuditSaleOut = Convert.ToBoolean(saleDeliveryDTO.GetDynamicFieldValue("IsAutoAuditSaleOut"));
                        }
                        if (isAutoAuditSaleOut)
                        {
                            ISaleDispatch retservice = ServiceFactory.getService() as ISaleDispatch;
                            // Finds the vouchers whose source is this delivery, passing the code
                            // "104". Each entry is re-read by ID with FindByIdNoAuth, and the
                            // re-read DTO is what gets audited.
                            IList list = retservice.FindBySourceId(saleDeliveryDTO.ID, "104");
                            for (int i = 0; i < list.Count; i++)
                            {
                                SCMLog.WriteLog("SaleDeliveryBP--saleOutAudit" + i + ":Begin", false, saleDeliveryDTO.ID + "-" + (list[i] as RDRecordDTO).ID);
                                RDRecordDTO rdDTO = retservice.FindByIdNoAuth((list[i] as RDRecordDTO).ID);
                                // 销售出库自动审核    
                                retservice.Audit(rdDTO);
                                SCMLog.WriteLog("SaleDeliveryBP--saleOutAudit" + i + ":End", false, saleDeliveryDTO.ID + "-" + rdDTO.Code);
                            }
                        }
                    }
                }
                #endregion
            }

            #region 余额抵扣
            // Credit occupancy is recorded once per voucher. The variance is computed with no old
            // DTO and this DTO as the new one, then saved. HasRecordCredit is set both in storage
            // and on the DTO, so a repeated audit skips this block. The ID must parse as an int.
            if (!saleDeliveryDTO.HasRecordCredit)
            {
                EnumItem operateType = SCMEnum.GetEnumValue("OperationType", "Audit");
                CreditOccupancyBP creditOccupancyBP = new CreditOccupancyBP();
                List<CreditOccupancyDTO> listCreditoccupancyDTO = new List<CreditOccupancyDTO>();
                creditOccupancyBP.CalcVariance(null, saleDeliveryDTO, operateType, listCreditoccupancyDTO, CreditCalcOpportunity.New);
                creditOccupancyBP.Save(listCreditoccupancyDTO, operateType);
                Be.UpdateHasRecordCreditValue(int.Parse(saleDeliveryDTO.ID.ToString()), SCMOption.HasRecordCredit.Yes);
                saleDeliveryDTO.HasRecordCredit = true;
            }
            #endregion
            // Bookkeeping runs on every audit that reaches this point, after credit recording.
            SDBookKeepingHolder.BookKeeping(saleDeliveryDTO, OperateType.Audit);
            if (SCMOption.HasSAProcessMerge())
            {
                // In the merged sales process, available-quantity control is applied with the
                // IsControl dynamic field passed through unchanged.
                QuantityAvailableControl(null, saleDeliveryDTO, true, saleDeliveryDTO.GetDynamicFieldValue("IsControl"), "Audit");
            }

            //对于委托代销订单强制生成出库单，若出库单已经审核，就需要执行持久化
            if (HasAudit(saleDeliveryDTO) && !saleDeliveryDTO.IsAutoGenerateSaleOut)
            {
                // Pairs with the DoAccount call inside the auto-generation branch and covers the
                // vouchers that do not auto-generate sale-outs.
                DoAccount(saleDeliveryDTO);
            }
            
            //更新订单的发货数量
            B2BGetRetrunOrderExecuteQuantity executeQuantity = new B2BGetExecuteQuantityBySaleDelivery(saleDeliveryDTO.ID);
            // Updates the executed quantity of the related orders, starting from this delivery's
            // ID.
            executeQuantity.UpdateStockQuantity();
            SCMLog.WriteLog("SaleDeliveryBP--Audit3:", false, saleDeliveryDTO.ID + "-" + saleDeliveryDTO.Code + "-" + saleDeliveryDTO.Ts);

            if (saleDeliveryDTO.IsDstRDDelivery)
            {
                // Operator precedence: merged process, or (auto generation on and sale-out
                // vouchers not needing audit).
                if (SCMOption.HasSAProcessMerge() || saleDeliveryDTO.IsAutoGenerateSaleOut && !SaleOption.NeedAudit(BusinessVoucherTypeEnum.ST.SaleDispatchVoucher))
                {
                    new SCMDST().SendDSTDeliveryWhenSaleDeliveryEffect(saleDeliveryDTO);
                }
            }

            bool isModifyStockOrder = SCMOption.GetBoolAccValue("SA", "IsModifyStockOrder");
            bool isCallFromMB = false;
            // CallFromMB counts as true only when the dynamic field is present and holds true.
            if (saleDeliveryDTO.GetDynamicFieldValue("CallFromMB") != null && (bool)saleDeliveryDTO.GetDynamicFieldValue("CallFromMB"))
            {
                isCallFromMB = true;
            }
            else
            {
                isCallFromMB = false;
            }
            if (!saleDeliveryDTO.IsCounteractDelivery && !isCallFromMB && !isDispatch && isModifyStockOrder && !IsNotAutoStockOrderForExceptionalCase(saleDeliveryDTO) && !saleDeliveryDTO.IsAutoGenerateSaleOut)
            {
                // UserCtrlCommitTrans is called before generation, so every exception thrown below
                // comes after that call.
                ServiceMethodResvol.UserCtrlCommitTrans();
                Dictionary<string, IList<string>> genResult = GenSaleOutByHand(saleDeliveryDTO);
                // Any draft fails the audit, and the message carries the draft keys joined by
                // commas; for example, drafts X and Y give "X,Y".
                if (genResult.ContainsKey("listDraftGenerated") && genResult["listDraftGenerated"].Count > 0)
                {
                    string draftCodes = string.Join(",", genResult["listDraftGenerated"]);
                    throw new BusinessException("生成销售出库单失败，生成草稿" + draftCodes, "SA_AutoStock_Error", null);
                }
                if (genResult.ContainsKey("listFailedGenerated") && genResult["listFailedGenerated"].Count > 0)
                {
                    throw new BusinessException("SA_FailedToCreateRdRwitoutCode");
                }
                // An empty result means GenSaleOutByHand either returned early for a read-only DTO
                // or caught an exception before filling the result. Only the second case is
                // treated as failure here.
                if (genResult.Count == 0 && !saleDeliveryDTO.IsReadOnly)
                {
                    throw new BusinessException("SA_FailedToCreateRdRwitoutCode");
                }
            }
            // Collaboration runs after any by-hand sale-out generation and has its own gates (see
            // CollaborateFromList).
            CollaborateFromList(saleDeliveryDTO);

                #region 委托代销的发货单暂不处理

                // outtype is compared case-insensitively. A missing value reads as empty, so only
                // "autosaleout" skips the voucher generation below.
                string colOpType = SCMExt.ToStr(saleDeliveryDTO.GetFieldValue("outtype"), "");
                if (!string.Equals(colOpType, "autosaleout", StringComparison.OrdinalIgnoreCase))
                {
                    // voucherTypeId is a member of this class. Distribution vouchers are generated
                    // only when the delivery is not flagged isfromdelivery.
                    if (saleDeliveryDTO.IsDistributionBlueGenRed || voucherTypeId == "104")
                    {
                        if (!saleDeliveryDTO.GetFieldValue<bool>("isfromdelivery"))
                        {
                            TransportDistributionGenVoucherSv.GenVoucherAfterSA(saleDeliveryDTO);
                        }
                    }
                }
                #endregion
            #region 同步到物流
            if (CheckDistributionToTMS(saleDeliveryDTO))
            {
                //运输界面手动操作物流审核标记标识位
                if (saleDeliveryDTO.GetDynamicFieldValue("ManualOperationToTMS")!=null)
                {
                    // The only early return in Audit. Because transport sync is the last step, it
                    // skips only the ITransportDistribution audit.
                    return;
                }
                //合并的单子重新查询
                Guid id;
                // When Code parses as a Guid and the DTO is flagged isfromdelivery,
                // UserCtrlCommitTrans is called and the voucher is re-read by ID. The re-read
                // replaces only the local parameter, not the caller's reference.
                bool isParse = Guid.TryParse(saleDeliveryDTO.Code, out id);
                if (isParse)
                {
                    if (saleDeliveryDTO.GetFieldValue<bool>("isfromdelivery"))
                    {
                        ServiceMethodResvol.UserCtrlCommitTrans();
                        saleDeliveryDTO = FindById(saleDeliveryDTO.ID) as SaleDeliveryDTO;
                    }
                    
                }

                (ServiceFactory.getService() as ITransportDistribution).Audit(saleDeliveryDTO);
            }


            #endregion

        }
        /// <summary>
        /// Pushes the audited delivery into a purchase document, but only when every gate passes.
        /// The gates are the merged sales process, an audit started from a list or to-do list, and
        /// both marketing-organ and headquarters collaboration options switched on. The three
        /// target options are tried in order and the first one set wins. Each target also requires
        /// the delivery's marketing organ to be headquarters and the customer to have an
        /// IdPmarketingOrgan.
        /// </summary>
        private void CollaborateFromList(SaleDeliveryDTO saleDeliveryDTO)
        {
            if (!SCMOption.HasSAProcessMerge())
            {
                return;
            }
            object refreshSrc = saleDeliveryDTO.GetDynamicFieldValue("FromListAudit");
            object fromToDoList = saleDeliveryDTO.GetDynamicFieldValue("IsFromToDoList");
            // Either dynamic field holding the text "1" is enough; when both are null or hold any
            // other value, the method returns.
            if ((refreshSrc == null || (SCMExt.ToStr(refreshSrc) != "1"))
                && (fromToDoList == null || (SCMExt.ToStr(fromToDoList) != "1")))
            {
                return;
            }
            if (!(SCMOption.EnableMarketingOrganCollaborate && SCMOption.IsHeaderQuartersCollaborate))
            {
                return;
            }
            if (SCMOption.HeaderSaleDeliveryCollaborateToMechanismPurchaseOrder)
            {
                if (!(saleDeliveryDTO.MarketingOrgan.IsHeaderQuaters && saleDeliveryDTO.Customer.IdPmarketingOrgan != null))
                {
                    return;
                }
                string fromCode = "SA04";
                string fromId = SCMExt.ToStr(saleDeliveryDTO.ID);
                string fromTs = saleDeliveryDTO.Ts;
                ServiceFactory.getService<IPurchaseOrder>().ConvertFromCollaborate(new Dictionary<string, string> {
                       { "fromCode", fromCode },
                       { "toCode", "PU02" },
                       { "fromId", fromId },
                       { "fromTs", fromTs }
                   });
            }
            else if (SCMOption.HeaderSaleDeliveryCollaborateToMechanismPurchaseArrival)
            {
                if (!(saleDeliveryDTO.MarketingOrgan.IsHeaderQuaters && saleDeliveryDTO.Customer.IdPmarketingOrgan != null))
                {
                    return;
                }
                string fromCode = "SA04";
                string fromId = SCMExt.ToStr(saleDeliveryDTO.ID);
                string fromTs = saleDeliveryDTO.Ts;
                ServiceFactory.getService<IPurchaseArrival>().ConvertFromCollaborate(new Dictionary<string, string> {
                       { "fromCode", fromCode },
                       { "toCode", "PU03" },
                       { "fromId", fromId },
                       { "fromTs", fromTs }
                   });
            }
            else if (SCMOption.HeaderSaleDeliveryCollaborateToMechanismPurchaseReceive)
            {
                if (!(saleDeliveryDTO.MarketingOrgan.IsHeaderQuaters && saleDeliveryDTO.Customer.IdPmarketingOrgan != null))
                {
                    return;
                }
                string fromId = SCMExt.ToStr(saleDeliveryDTO.ID);
                string fromTs = saleDeliveryDTO.Ts;
                // Unlike the other two targets, this call takes positional arguments instead of a
                // dictionary.
                ServiceFactory.getService<IPurchaseReceive>().CollaborateFromSourceId(fromId, "SA04", "ST1001", fromTs);
            }
        }
        /// <summary>
        /// Generates sale-out vouchers for this single delivery through the batch generator and
        /// sorts the outcome by status: 0 goes to drafts, 1 to success and any other value to
        /// failed. Example: {A:1, B:0, C:2} gives success [A], draft [B], failed [C]. An exception
        /// is logged and swallowed. Because the three lists are added only after generation
        /// completes, the result is then empty.
        /// </summary>
        public Dictionary<string, IList<string>> GenSaleOutByHand(SaleDeliveryDTO dto)
        {
            IVoucherBatchGen svGen = ServiceFactory.getService() as IVoucherBatchGen;
            IList<Ufida.T.EAP.Domains.DTO> lstDtos = new List<Ufida.T.EAP.Domains.DTO>();
            //销售出库单IsModifyStockOrder是强制，不需要用户选择，所以直接件dto的动态字段IsModifyStockOrder，赋值为true，
            //原因：当动态字段IsModifyStockOrder赋值false时，销售发货单一键下游时会认为不生成下游单据，
            //所以在vocgen中，将动态字段IsModifyStockOrder赋值为true
            dto.SetDynamicFieldValue("IsModifyStockOrder", true);
            lstDtos.Add(dto);
            VoucherTypeDTO vt = VoucherType.SaleOut;
            Dictionary<string, IList<string>> result = new Dictionary<string, IList<string>>();
            // A read-only DTO gets an empty dictionary, although IsModifyStockOrder has already
            // been set on it above.
            if (dto.IsReadOnly)
            {
                return result;
            }
            IList<string> listSuccessGenerated = new List<string>();
            IList<string> listDraftGenerated = new List<string>();
            IList<string> listFailedGenerated = new List<string>();
            try
            {
                Dictionary<string, int> listGeneraSourceVouch = svGen.BatchGenVoucherForList(lstDtos, vt);

                // A null map still yields three empty lists, which Audit treats as success because
                // the result is not empty and has no drafts or failures.
                if (listGeneraSourceVouch != null)
                {
                    foreach (KeyValuePair<string, int> kvp in listGeneraSourceVouch)
                    {
                        switch (kvp.Value)
                        {
                            case 0:
                                listDraftGenerated.Add(kvp.Key);
                                break;
                            case 1:
                                listSuccessGenerated.Add(kvp.Key);
                                break;
                            default:
                                listFailedGenerated.Add(kvp.Key);
                                break;
                        }
                    }
                    
                    
                }
                result.Add("listSuccessGenerated", listSuccessGenerated);
                result.Add("listDraftGenerated", listDraftGenerated);
                result.Add("listFailedGenerated", listFailedGenerated);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return result;
        }
        /// <summary>
        /// Acts only for vouchers flagged IsBeforeSystemInuse and when NoDispatchSaleDelivery
        /// equals 1. Each detail's VirtualBaseQuantity is its formatted BaseQuantity (null counts
        /// as 0), and VirtualBaseAmount is CostPrice times that quantity, formatted. Example:
        /// BaseQuantity 2.5 and CostPrice 4 give 10 before FormatAmount rounding.
        /// </summary>
        private void CalculationSentBaseAmount(SaleDeliveryDTO saleDeliveryDTO, string action)
        {
            if (saleDeliveryDTO.IsBeforeSystemInuse && SCMOption.NoDispatchSaleDelivery == 1)
            {
                foreach (SaleDeliveryDetailDTO lstDelivery in saleDeliveryDTO.SaleDeliveryDetails)
                {
                    // For a new DTO during audit, change tracking is cleared before the recompute,
                    // and the detail is marked Modified afterwards.
                    if (action == "Audit" && saleDeliveryDTO.Status == DTOStatus.New)
                    {
                        lstDelivery.ChangedProperty.Clear();
                    }
                    //计算出库数量(辅计量)
                    lstDelivery.VirtualBaseQuantity = SCMFormat.FormatQuantity(lstDelivery.BaseQuantity ?? 0);
                    //计算出库金额
                    lstDelivery.VirtualBaseAmount = (lstDelivery.CostPrice * lstDelivery.VirtualBaseQuantity).FormatAmount();

                    if (action == "Audit" && saleDeliveryDTO.Status == DTOStatus.New)
                    {
                        lstDelivery.Status = DTOStatus.Modified;
                    }
                }
            }
        }
        #region 做销售出库
        /// <summary>
        /// Runs only the sale-out part of Audit. It applies the same dispatch override, auto
        /// generation, current-stock update and merged-process quantity control. There is no
        /// validation, core audit, accounting, credit recording or auto-audit of generated
        /// sale-outs. Here generation comes before the current-stock update, the reverse of the
        /// order in Audit.
        /// </summary>
        public void MakeSaleOut(SaleDeliveryDTO saleDeliveryDTO)
        {
            //设置动态字段（生成其他单据需要）
            saleDeliveryDTO.SetDynamicFieldValue(SCMEnum.IsNeedAudit, true);
            //处理委托代销订单业务类型
            bool isDispatch = false;
            
            //是否自动生成销售出库单设置
            SetIsAutoGenerateSaleOut(saleDeliveryDTO);
            if (saleDeliveryDTO.SourceVoucherType != null)
            {
                if (saleDeliveryDTO.SourceVoucherType.Code == BusinessVoucherTypeEnum.ST.SaleDispatchVoucher || saleDeliveryDTO.SourceVoucherType.Code == BusinessVoucherTypeEnum.ST.PeriodStartSaleDispatchVoucher)
                {
                    //根据需求改成不允许如下修改：若发货单是由销售发货单生成，现实际修改为按明细生成出库单
                    saleDeliveryDTO.IsAutoGenerateSaleOut = false;
                    isDispatch = true;
                }
            }

            if (saleDeliveryDTO.IsAutoGenerateSaleOut)
            {
                AutoGenerateSaleOutHolder.Execute(saleDeliveryDTO, null, OperateType.Audit);
            }

            if (!isDispatch)
            {
                QuantityCurrentStock(null, saleDeliveryDTO, "Audit");
            }

            if (SCMOption.HasSAProcessMerge())
            {
                QuantityAvailableControl(null, saleDeliveryDTO, true, saleDeliveryDTO.GetDynamicFieldValue("IsControl"), "Audit");
            }
        }
        #endregion
        /// <summary>
        /// Sets IsNeedAudit and then runs only the automatic invoice generation step of Audit, with
        /// the Audit operate type.
        /// </summary>
        public void MakeSaleInvoice(SaleDeliveryDTO saleDeliveryDTO)
        {
            //设置动态字段（生成其他单据需要）
            saleDeliveryDTO.SetDynamicFieldValue(SCMEnum.IsNeedAudit, true);

            //根据审核状态自动生成开票单
            AutoGenerateInvoiceHolder.Execute(saleDeliveryDTO, OperateType.Audit);
        }
        #endregion
    }
}
