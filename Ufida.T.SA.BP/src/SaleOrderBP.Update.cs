/*
 * Saves edits to an existing sale order and pushes their effects to everything the order feeds.
 * Update reads the pre-edit state from the __old_dto__ dynamic field. It validates along one of
 * two paths, depending on whether the IsChanged field is set, and adjusts earnest money and
 * closing stamps. It then persists through base.Update and Be.Update and writes the change out to
 * source vouchers, current stock, available quantity, credit occupancy, receipt records,
 * installment plans, workflow, serial numbers, WMS and distribution. The audit requirement is
 * resolved early and written back onto the DTO, and it gates many of these later steps.
 * UpdateForImportUserDef is a narrow path for user-defined-field imports that only resolves the
 * audit flag, syncs references and persists.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using Ufida.T.SA.DTO;
using Ufida.T.EAP.Data;
using Ufida.T.SA.BE;
using Ufida.T.EAP.BP;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.Merchandise.Cloud.DTO;
using Ufida.T.Merchandise.Cloud.Interface;
using Ufida.T.UA.SA;
using Ufida.T.SCM.Base;
using Ufida.T.IA.ST;
using Ufida.T.ST.DTO;
using Ufida.T.SA.DTO.Merchant.Prepay.Request;
using Ufida.T.ST.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.UA.ST;
using Ufida.T.DI.Interface;
using Ufida.T.SA.DTO.Payment;
using Ufida.T.SA.DTO.Payment.Item;
using Ufida.T.SA.DTO.Helper;
using System.Linq;
using Ufida.T.SA.Interface;
using Ufida.T.SM.VoucherSetting.CoreBusiness;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.Interface;
using Ufida.T.SA.InventoryWorkApplication.Validate;
using Ufida.T.SA.BP.CustomerOnlineOrder;
using Ufida.T.SCM.DTO;
using Ufida.T.SM;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.SA.DTO.Credit;
using Ufida.T.SA.BP.Credit;
using Lanmeria.TP.EAP.Cloud.Interface;
using Ufida.T.EAP.Cloud.Platform.CopyAccount.Common;
using Ufida.T.EAP.SystemCode;
using Ufida.T.EAP.Excel.ExcelLibrary;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Interface;
using Ufida.T.UA.ARAP;
using Ufida.T.UA.SCM;

using Ufida.T.EAP.DataStruct.Entity;

using Ufida.T.IA.Impl.ARAP;
using Ufida.T.UA.ARAP.FI;
using Ufida.T.UA.DI;

using Ufida.T.SA.BE.Report;
using File = System.IO.File;
using Ufida.T.SA.BP.ARAP;
using Ufida.T.SA.DTO.Siebel;


using Ufida.T.LM.Interface;
using Ufida.T.LM.BP;
using Ufida.T.UA.SA.Payment;

namespace Ufida.T.SA.BP
{
    /// <summary>
    /// 销售订单BP
    /// </summary>
    public partial class SaleOrderBP : AbstractSalesBP<Ufida.T.SA.BE.SaleOrder, Ufida.T.SA.DTO.SaleOrderDTO, Ufida.T.SA.DTO.SaleOrderDetailDTO>
    {
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        public override void Update(SaleOrderDTO saleOrderDTO)
        {
            // operationType is reassigned through the method: possibly UnAudit, then Edit, then
            // possibly Audit. Whichever value was assigned last is what creditOccupancyBP.Save
            // receives at the end.
            EnumItem operationType;
            CreditOccupancyBP creditOccupancyBP = new CreditOccupancyBP();
            bool oldHasCreditOccupanyRecord = saleOrderDTO.HasRecordCredit;
            // Collects the credit-occupancy deltas from every CalcVariance call below, so that
            // they are saved together in a single Save call.
            List<CreditOccupancyDTO> varianceCollection = new List<CreditOccupancyDTO>();
            // The caller must attach the pre-edit order. oldDTO is dereferenced on the next line,
            // so a missing or non-SaleOrderDTO value throws NullReferenceException there.
            SaleOrderDTO oldDTO = saleOrderDTO.GetDynamicFieldValue(DynamicProp.__old_dto__) as SaleOrderDTO;
            // Copies the incoming audit flag onto the old DTO, so that helpers given oldDTO read
            // the same setting as the new one.
            oldDTO.SetDynamicFieldValue(SCMEnum.IsNeedAudit, saleOrderDTO.GetDynamicFieldValue(SCMEnum.IsNeedAudit));
            if (SCMTransportDistributionHelper.CannotChangeRouteCarDriver(oldDTO, saleOrderDTO))
            { //物流状态为【已签收】、【取消退货】、【已返仓】时销售订单不能修改【线路/车辆/送货人】
                throw new Exception("物流状态为【已签收/取消退货/已返仓】时销售订单不能修改【线路/车辆/送货人】！");
            }
            // Null-conditional access passes a null organ id when the receive warehouse or the
            // customer is not set.
            SCMCollaborate.CheckReceiveWarehouseOrgan(saleOrderDTO.ReceiveWarehouse?.IdmarketingOrgan, saleOrderDTO.Customer?.IdPmarketingOrgan);
            // An explicit IsNeedAudit value on the DTO takes precedence, and the class-level
            // IsSaleOrderNeedAudit is only the fallback. Writing the result back lets later code
            // read the resolved value from the DTO.
            var isNeedAudit= saleOrderDTO.GetDynamicFieldValue(SCMEnum.IsNeedAudit) != null ? (bool)saleOrderDTO.GetDynamicFieldValue(SCMEnum.IsNeedAudit) : this.IsSaleOrderNeedAudit;
            saleOrderDTO.SetDynamicFieldValue(SCMEnum.IsNeedAudit, isNeedAudit);
            // For a plain edit (IsChanged absent) of an order that holds credit while audit is
            // required, the old occupancy is reversed first, as an UnAudit with a null new DTO.
            // The Audit branch near the end of the method re-applies it for the new state.
            if (oldHasCreditOccupanyRecord && isNeedAudit&& saleOrderDTO.GetFieldValue("IsChanged")==null)
            {
                operationType = SCMEnum.GetEnumValue("OperationType", "UnAudit");
                creditOccupancyBP.CalcVariance(oldDTO, null, operationType, varianceCollection, CreditCalcOpportunity.All, false);
            }
            // Example: the old date is before SystemInuseDate, the order is carried forward in,
            // and the new date is on or after SystemInuseDate; this raises SA05060. Moving the
            // date in the other direction is not blocked here.
            if (oldDTO.VoucherDate < SaleOption.SystemInuseDate && oldDTO.IsCarriedForwardIn && saleOrderDTO.VoucherDate >= SaleOption.SystemInuseDate)
            {
                throw new BusinessException("SA05060");
            }

            // A non-null IsChanged marks a revision of an existing order and goes through
            // ValidateModify. Plain edits go through ValidateUpdate, and under audit they are
            // refused outright once the old order is Effective.
            if(saleOrderDTO.GetFieldValue("IsChanged") != null)
            {
                ValidateModify(saleOrderDTO);
            }
            else
            {
                if (isNeedAudit && oldDTO.VoucherState.Id.Equals(VoucherState.Effective.Id))
                {
                    throw new BusinessException("SA03061");
                }
                ValidateUpdate(saleOrderDTO);
            }
            
            // ChangedProperty holds lower-case property names, which is why the check uses
            // "voucherdate". The installment-plan date check only runs when no audit is required.
            if (saleOrderDTO.ChangedProperty.Contains("voucherdate") && !isNeedAudit)
            {
                CheckVoucherDateForInstallmentPlan(saleOrderDTO);
            }

            // Runs with both the new and the old DTO before the amount recalculations below.
            SyncReferenceProperty(true, saleOrderDTO, oldDTO);
            // When the unnormal flag is true and either the currency or the voucher date changed,
            // PreCreate runs again and the pre-receive amount is recalculated.
            if (saleOrderDTO.GetDynamicFieldValue(DynamicProp.unnormal) != null && (bool)saleOrderDTO.GetDynamicFieldValue(DynamicProp.unnormal))
            {
                if (!saleOrderDTO.Idcurrency.ToString().Equals(oldDTO.Idcurrency.ToString(), StringComparison.CurrentCultureIgnoreCase) || oldDTO.VoucherDate != saleOrderDTO.VoucherDate)
                {
                    PreCreate(saleOrderDTO);
                    new Ufida.T.UA.SA.SaleOrderUpdateBackByArapReceivePayment().ReCalculatePreReceive(saleOrderDTO);
                }

                if (oldDTO.OrigEarnestMoney != saleOrderDTO.OrigEarnestMoney)
                {
                    // Calculation direction "00" multiplies by the exchange rate; any other code
                    // divides. Example: an original amount of 100 at rate 6.5 gives 650.00 with
                    // "00", or 15.38 otherwise. If the product or quotient is null, .Value throws
                    // InvalidOperationException.
                    if (saleOrderDTO.Currency.CalDirection.Code == "00")
                    {
                        saleOrderDTO.EarnestMoney = Math.Round((saleOrderDTO.OrigEarnestMoney * saleOrderDTO.Currency.ExchangeRate).Value, 2, MidpointRounding.AwayFromZero);
                    }
                    else
                    {
                        saleOrderDTO.EarnestMoney = Math.Round((saleOrderDTO.OrigEarnestMoney / saleOrderDTO.Currency.ExchangeRate).Value, 2, MidpointRounding.AwayFromZero);
                    }
                    // Replaces the old earnest amount with the new one inside the receive totals.
                    // Example: OrigReceiveAmount 300, old earnest 100, new earnest 150 gives 350.
                    // The local-currency total is adjusted the same way.
                    saleOrderDTO.OrigReceiveAmount = saleOrderDTO.OrigReceiveAmount - oldDTO.OrigEarnestMoney + saleOrderDTO.OrigEarnestMoney;
                    saleOrderDTO.ReceiveAmount = saleOrderDTO.ReceiveAmount - oldDTO.EarnestMoney + saleOrderDTO.EarnestMoney;
                }

            }
            else
            {
                // Without the unnormal flag, only a change in the original earnest amount triggers
                // PreCreate; a currency or date change alone does not.
                if (oldDTO.OrigEarnestMoney != saleOrderDTO.OrigEarnestMoney)
                {
                    PreCreate(saleOrderDTO);
                }
            }

            //销售订单，营销组织受客户营销组织影响，再次校验；
            ValidMarketingOrgan(saleOrderDTO);

            //金蝶易订货外部企业展示：仓存组织
            SCMOpenEcologInteVoucher.AddExternalInvInfo(saleOrderDTO, "PartnerInventoryCode", "PartnerInventoryName", "ExternalUnitName");

            // Runs after every pre-save validation and amount adjustment above. All later steps
            // work on the DTO as it comes back from the base update.
            base.Update(saleOrderDTO);

            // Falls back to the old order's source type when the incoming DTO does not carry one.
            VoucherTypeDTO sourceVoucherType = saleOrderDTO.SourceVoucherType ?? oldDTO.SourceVoucherType;

            // 根据表体是否全部关闭，更新表头关闭人和关闭日期
            SaleOrderDTO currentSaleOrderDTO = new SaleOrderDTO();
            SaleOrderDTO oldSaleOrderDTO = new SaleOrderDTO();
            // For a revision, the stock context compares only open lines. Both DTOs are cloned
            // head-only and given their IsClose == false lines. For plain edits, the full DTOs are
            // used. This pair is passed to iContext further down.
            if (saleOrderDTO.GetFieldValue("IsChanged") != null)
            {
                currentSaleOrderDTO = saleOrderDTO.CloneHead() as SaleOrderDTO;
                oldSaleOrderDTO = oldDTO.CloneHead() as SaleOrderDTO;
                IList<SaleOrderDetailDTO> newDetailList = new List<SaleOrderDetailDTO>();
                foreach (var saleOrderDetail in saleOrderDTO.SaleOrderDetails)
                {
                    if (saleOrderDetail.IsClose == false)
                    {
                        newDetailList.Add(saleOrderDetail);
                    }
                }
                currentSaleOrderDTO.SaleOrderDetails = newDetailList;

                newDetailList = new List<SaleOrderDetailDTO>();
                foreach (var saleOrderDetail in oldDTO.SaleOrderDetails)
                {
                    if (saleOrderDetail.IsClose == false)
                    {
                        newDetailList.Add(saleOrderDetail);
                    }
                }
                oldSaleOrderDTO.SaleOrderDetails = newDetailList;
            }
            else
            {
                currentSaleOrderDTO = saleOrderDTO;
                oldSaleOrderDTO = oldDTO;
            }

            // For orders created from a quotation, each incoming line whose non-null ID matches an
            // old line takes over that old line's source relations. New lines with a null ID keep
            // their own. The factory then updates the source relations using the new and old
            // orders.
            if (sourceVoucherType != null && sourceVoucherType.Equals(VoucherType.SaleQuotation))
            {
                foreach (SaleOrderDetailDTO saleOrderDetail in saleOrderDTO.SaleOrderDetails)
                {
                    foreach (SaleOrderDetailDTO oldSaleOrderDetail in oldDTO.SaleOrderDetails)
                    {
                        if (saleOrderDetail.ID != null && saleOrderDetail.ID.Equals(oldSaleOrderDetail.ID))
                        {
                            saleOrderDetail.SaleOrderSourceRelations = oldSaleOrderDetail.SaleOrderSourceRelations;
                        }
                    }
                }

                UpdateBackSaleOrderSourceRelationFactory.Instance.Create(sourceVoucherType, oldDTO).UpdateSetSourceRelation(saleOrderDTO, oldDTO);
            }


            var stContext = ServiceFactory.getService() as ICurrentStockContext;
            // Gives the stock context the pre-edit order before Be.Update persists the change.
            stContext.BeforeUpdate(oldDTO);

            if (!isNeedAudit)
            {
                #region 协同平台【易订货】消除草稿（订货方）
                // Collaboration drafts are deleted only on plain edits, or when IsChanged reads
                // "false" in any letter case, and only when a downstream draft id is set.
                if (saleOrderDTO.GetFieldValue("IsChanged") == null || saleOrderDTO.GetFieldValue("IsChanged").ToString().ToLower().Equals("false"))
                {
                    if (saleOrderDTO.IdCollaborateDownDraftVoucher != null)
                    {
                        //销售订单下游项目单据草稿
                        DeleteDraft(saleOrderDTO);
                    }
                }
                #endregion
            }

            // Lines whose isclose value changed are stamped with the current user's name and login
            // date, or have the stamp cleared. The header is marked closed only when no
            // non-deleted line remains open. Example: two closed lines plus one deleted open line
            // stamps the header; one non-deleted open line clears it. An empty line list leaves
            // IsClose true, so the header is stamped.
            if (saleOrderDTO.SaleOrderDetails != null)
            {
                Ufida.T.SA.DTO.SaleOrderDetailDTO detail = null;
                bool IsClose = true;

                for (int i = 0; i < saleOrderDTO.SaleOrderDetails.Count; i++)
                {
                    detail = saleOrderDTO.SaleOrderDetails[i];

                    if (detail != null)
                    {
                        if (detail.ChangedProperty != null && detail.ChangedProperty.Contains("isclose"))
                        {
                            if (detail.IsClose)
                            {
                                saleOrderDTO.SaleOrderDetails[i].Closer = UserInfo.PersonName;
                                saleOrderDTO.SaleOrderDetails[i].CloseDate = UserInfo.LoginDate;
                            }
                            else
                            {
                                saleOrderDTO.SaleOrderDetails[i].Closer = null;
                                saleOrderDTO.SaleOrderDetails[i].CloseDate = null;
                                if (detail.Status != DTOStatus.Deleted) IsClose = false;//还有行数未关闭
                            }
                        }
                        else
                        {
                            // Lines whose close flag was not touched in this save still count: any
                            // open, non-deleted one keeps the header open.
                            if (detail.IsClose == false && detail.Status != DTOStatus.Deleted)
                                IsClose = false;//状态未发生休改变的行，是未关闭行，这个判断主要当做部分关闭且 客户端 没有传（状态=1）的情况
                        }
                    }
                }
                saleOrderDTO.Closer = IsClose ? UserInfo.PersonName : null;
                saleOrderDTO.CloseDate = IsClose ? UserInfo.LoginDate : (DateTime?)null;
            }

            // Persists only after the closing stamps have been set on the lines and the header.
            Be.Update(saleOrderDTO);

            ValidDetailBOM(saleOrderDTO);
            //保存后处理编码规则
            SCMVoucherCode.SetVoucherCodeForUpdate(SCMVoucherType.SaleOrder_Type_Code, saleOrderDTO);
            //辅助计量校验，数量和金额
            PriceAmountUtil.ValidateQuantityPriceAmount(saleOrderDTO, Ufida.T.EAP.DataStruct.Entity.BusinessVoucherTypeEnum.SA.SaleOrder, saleOrderDTO.SaleOrderDetails, oldDTO.SaleOrderDetails);
            // Original-currency price checks run only when the SA account option is enabled. The
            // nested option then searches the SaleOrderDetails table definition for a
            // priuserdefdecm column whose expression references OrigPrice. The break leaves only
            // the inner loop. If no column is found, the user-defined check is skipped.
            if (SaleOption.GetBoolAccValue(AccCode.SA, SaleOption.IsValidateOrigPrice))  //原币金额
            {

                PriceAmountUtil.ValidateOrigPriceAmount(saleOrderDTO, Ufida.T.EAP.DataStruct.Entity.BusinessVoucherTypeEnum.SA.SaleOrder, saleOrderDTO.SaleOrderDetails, oldDTO.SaleOrderDetails);

                if (SaleOption.GetBoolAccValue(AccCode.SA, SaleOption.IsValidateUserdefdecm))  //自定义辅助项
                {
                    IVoucherService svVou = ServiceFactory.getService() as IVoucherService;
                    var voucherInfo = svVou.getVoucherInfo("SaleOrder");
                    string columnName = "";
                    foreach (var item in voucherInfo.Tables)
                    {
                        if (item.Name == "SaleOrderDetails")
                        {
                            foreach (var column in item.Columns)
                            {
                                if (column.Name.IndexOf("priuserdefdecm") >= 0 && column.Expression.IndexOf("OrigPrice") >= 0)
                                {
                                    columnName = column.Name;
                                    break;
                                }
                            }

                        }
                    }
                    if (!string.IsNullOrEmpty(columnName))
                    {
                        PriceAmountUtil.ValidateUserDefAmount(saleOrderDTO, Ufida.T.EAP.DataStruct.Entity.BusinessVoucherTypeEnum.SA.SaleOrder, saleOrderDTO.SaleOrderDetails, columnName);
                    }
                }
            }

            //回写来源单据
            if (sourceVoucherType != null)
            {
                if (sourceVoucherType.Equals(VoucherType.SaleQuotation))
                {
                    SaleQuotationBP saleQuotationBP = new SaleQuotationBP();
                    saleQuotationBP.UpdateBack(saleOrderDTO, oldDTO, VoucherType.SaleOrder, BusinessReturnCommandTypeEnum.Update);
                }

                // HasSD is true when at least one non-deleted line still comes from a stock sales
                // report. That value is written back as the report's order status, keyed by the
                // header SourceVoucherId.
                if (sourceVoucherType.Equals(VoucherType.StockSalesReport))
                {
                    bool HasSD = false;
                    foreach (var item in saleOrderDTO.SaleOrderDetails)
                    {
                        if (item.SourceVoucherType != null && item.SourceVoucherType.Equals(VoucherType.StockSalesReport))
                        {
                            if (item.Status != DTOStatus.Deleted)
                            {
                                HasSD = true;
                            }
                        }
                    }
                    IStockSalesReportService svStock = ServiceFactory.getService() as IStockSalesReportService;

                    svStock.UpdateBackStockSalesReportOrderStatus(saleOrderDTO.SourceVoucherId, HasSD, BusinessReturnCommandTypeEnum.Update);
                }
            }

            AccInformationDTO s = SaleOption.GetProperty(string.Empty, SaleOption.OrderUsingQuantityControlTime);
            ICurrentStockContext iContext = ServiceFactory.getService() as ICurrentStockContext;
            // Stock is updated when the control-time option is "0", when no audit is required, or
            // for a revision. For return orders whose return type changed: if the old type was
            // MoneyOnly, stock entries are created for the new order; any other change deletes the
            // old order's entries. Every other case updates the old pair to the new pair.
            if (s.Value == "0" | (!isNeedAudit) || (isNeedAudit && saleOrderDTO.GetFieldValue("IsChanged") != null))
            {
                if (oldSaleOrderDTO.BusinessType.Code == BusinessType.Return.Code)
                {
                    if (oldSaleOrderDTO.ReturnOrderType.Code != currentSaleOrderDTO.ReturnOrderType.Code)
                    {
                        if (oldSaleOrderDTO.ReturnOrderType.Code == ReturnOrderType.MoneyOnly.Code)
                        {
                            iContext.Create(currentSaleOrderDTO);
                        }
                        else
                        {
                            iContext.Delete(oldSaleOrderDTO);
                        }
                    }
                    else
                    {
                        iContext.Update(oldSaleOrderDTO, currentSaleOrderDTO);
                    }
                }
                else
                {
                    iContext.Update(oldSaleOrderDTO, currentSaleOrderDTO);
                }
            }

            // Runs after the stock-context update, with both DTOs, the resolved audit flag and the
            // Update command type.
            QuantityAvailableControl(oldDTO, saleOrderDTO, isNeedAudit, 2,BusinessReturnCommandTypeEnum.Update);

            operationType = SCMEnum.GetEnumValue("OperationType", "Edit");
            // The Edit variance between the old and new order is always added to the collection.
            creditOccupancyBP.CalcVariance(oldDTO, saleOrderDTO, operationType, varianceCollection, CreditCalcOpportunity.All, false);
            //如果变更前的订单是已审核，但由于变更导致变更后的订单不需要审核，直接取消所有授信占用
            if (oldHasCreditOccupanyRecord && isNeedAudit && saleOrderDTO.GetFieldValue("IsChanged")==null)
            {
                saleOrderDTO.HasRecordCredit = false;
                operationType = SCMEnum.GetEnumValue("OperationType", "Audit");
                creditOccupancyBP.CalcVariance(null, saleOrderDTO, operationType, varianceCollection, CreditCalcOpportunity.All, false);
                saleOrderDTO.HasRecordCredit = true;
            }

            creditOccupancyBP.Save(varianceCollection, operationType);

            //变更订阅 计划订单
            bool saveArapSail = false;
            // Receipt records are resaved only if a subscription is new or deleted, or its settle
            // style, bank account, original amount or bill number changed. The loop stops at the
            // first match. Subscriptions is iterated without a null check.
            if (saleOrderDTO.GetFieldValue("IsChanged") != null || !isNeedAudit)
            {
                foreach (var subdto in saleOrderDTO.Subscriptions)
                {
                    if (subdto.Status == DTOStatus.New || subdto.Status == DTOStatus.Deleted)
                    {
                        saveArapSail = true;
                        break;
                    }
                    else
                    {
                        if (subdto.ChangedProperty.Contains(SaleOrderSubscriptionDTO.PROP_IdsettleStyle.ToLower())
                       || subdto.ChangedProperty.Contains(SaleOrderSubscriptionDTO.PROP_IdbankAccount.ToLower())
                       || subdto.ChangedProperty.Contains(SaleOrderSubscriptionDTO.PROP_OrigAmount.ToLower())
                       || subdto.ChangedProperty.Contains(SaleOrderSubscriptionDTO.PROP_BillNo.ToLower())
                       )
                        {
                            saveArapSail = true;
                            break;
                        }
                    }
                }

                if (saveArapSail)
                {
                    try
                    {
                        SaveArapPayment(saleOrderDTO);
                    }
                    catch (BusinessException e)
                    {
                        // The listed error codes are renamed to SA_DisenbleChangeSubscription.
                        // OperatingValue then lists the codes of receipt records tied to this
                        // order, joined by commas, for example "A,B". Any other BusinessException
                        // is rethrown unchanged.
                        switch (e.ErrorCode)
                        {
                            case "ARAP_UA_UsedByIncomeVoucher":
                            case "ARAP_UA_UsedBySaleDeliveryPreReceive":
                            case "ARAP_UA_UsedBySaleInvoicePreReceive":
                            case "ARAP_UA_UsedByReceivePayment":
                            case "ARAP_Bookkeeping_00006":
                            case "ARAP_UA_UsedByStrikeBalance301":
                            case "ARAP_UA_UsedByExchangeAdjust":
                            case "ARAP_ReceivePayment_00016":
                                e.ErrorCode = "SA_DisenbleChangeSubscription";
                                UFTable table = ArapReceivePayment.FindByRelation((object)saleOrderDTO.ID
                                                         , SCMVoucherType.GetVoucherType(SCMVoucherType.SaleOrder_Type_Code)
                                                         , "code", "", 0);

                                if (table != null)
                                {
                                    System.Text.StringBuilder sbCode = new System.Text.StringBuilder();
                                    for (int i = 0; i < table.Count; i++)
                                    {
                                        if (i == 0)
                                        {
                                            sbCode.Append(table[i]["code"]);
                                        }
                                        else
                                        {
                                            sbCode.Append("," + table[i]["code"]?.ToString());
                                        }
                                    }
                                    e.OperatingValue = sbCode.ToString();
                                }
                                throw e;
                            default:
                                throw e;
                        }
                    }
                }
            }

            #region  OSS销售订单，更新协同上游销售订单
            // The upstream collaborating order is updated only when the order code changed and an
            // upstream voucher id is set.
            if (!saleOrderDTO.Code.Equals(oldDTO.Code) && saleOrderDTO.IdCollaborateUpVoucher != null)
            {
                //更新协同上游销售订单，
                UpdateCollaborate(saleOrderDTO);
            }
            #endregion
            #region 如果修订时取消分期收款，应当把分期计划中的取消状态，该状态规则与引用订单一致。如改成先款后货再改为分期收款（不保存再修订）直接跳过分期计划
            if (!isNeedAudit)
            {
                // When no audit is required, the installment plan is deleted unless the receive
                // type code is "04". A null receive type also deletes it.
                if (saleOrderDTO.ReciveType == null || (saleOrderDTO.ReciveType != null && !saleOrderDTO.ReciveType.Code.Equals("04")))
                {
                    SaleOrderInstallmentPlanBP saleOrderInstallmentPlanBP = new SaleOrderInstallmentPlanBP();
                    saleOrderInstallmentPlanBP.DeleteInstallmentPlan(saleOrderDTO.ID);
                }
            }
            if (saleOrderDTO.GetFieldValue("IsChanged") != null || !isNeedAudit)
            {
                // For a revision or an unaudited edit, the installment plan is reset from the
                // order unless the order is Closed. A null VoucherState skips the reset.
                if (saleOrderDTO.VoucherState != null && !saleOrderDTO.VoucherState.Id.Equals(VoucherState.Closed.Id))
                {
                    SaleOrderInstallmentPlanBP saleOrderInstallmentPlanBP = new SaleOrderInstallmentPlanBP();
                    saleOrderInstallmentPlanBP.ResetDTO(saleOrderDTO);
                }
              
            }

            var wfAuditService= ServiceFactory.getService() as IWFAuditService;
            // The workflow is resaved only when an approval process is already running for this
            // order's ID.
            if (wfAuditService.ChecHasInProcess(SCMVoucherType.SaleOrder_Type_Code, saleOrderDTO.ID.ToString())) {
                wfAuditService.WFReSave(saleOrderDTO, SCMVoucherType.SaleOrder_Type_Code);
            }


            #endregion
            //调整相关序列号
            ISerialNumber iSN = ServiceFactory.getService() as ISerialNumber;
            // Serial numbers are adjusted after the order has been persisted.
            iSN.DoSN(saleOrderDTO);
            //调用WMS接口，删除红单，新增蓝单
            if (!isNeedAudit)
            {
                // The old order is sent as a WMS Delete before the new one is sent as a Create, so
                // the external system drops the old data before receiving the new.
                SCMWMS wms = new SCMWMS();
                wms.ExecuteWMSOpt(oldDTO, "SaleOrder", "Delete");
                wms.ExecuteWMSOpt(saleOrderDTO, "SaleOrder", "Create");
            }


            //配送
            if (saleOrderDTO.IsDistributionBlueGenRed && (!isNeedAudit))
            {
                // Distribution vouchers are generated only for blue-generates-red distribution
                // orders that need no audit.
                TransportDistributionGenVoucherSv.GenVoucher(saleOrderDTO);
            }

            // The isCodeExt flag is set before MultiDriversUpdate and the transport service
            // update, so both see it.
            if (this.CheckDistributionToTMS(saleOrderDTO, oldDTO))
            {
                ITransportDistribution siService = ServiceFactory.getService() as ITransportDistribution;
                //为了设置蓝单未点生成按钮产生That.DistributionCode
                saleOrderDTO.SetDynamicFieldValue("isCodeExt", true);
                MultiDriversUpdate(saleOrderDTO, "");
                siService.Update(oldDTO, saleOrderDTO);

            }
        }

        /// <summary>
        /// 导入自定义项时更新销售订单
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        public void UpdateForImportUserDef(SaleOrderDTO saleOrderDTO)
        {
            // Returns immediately unless __UserDefImport__ is true. The import path then skips all
            // of Update's validation and downstream synchronisation, and only syncs references and
            // persists.
            bool IsImportUserDef = false;

            var userDefImport = saleOrderDTO.GetDynamicFieldValue(DynamicProp.__UserDefImport__);
            if (userDefImport != null && (bool)userDefImport)
            {
                IsImportUserDef = true;
            }

            if (!IsImportUserDef)
            {
                return;
            }

            this.ValidateForImportUserDef(saleOrderDTO);

            // As in Update, the old DTO is read from __old_dto__ and passed to
            // SyncReferenceProperty before Be.Update persists.
            SaleOrderDTO oldDTO = saleOrderDTO.GetDynamicFieldValue(DynamicProp.__old_dto__) as SaleOrderDTO;
            SyncReferenceProperty(true, saleOrderDTO, oldDTO);

            Be.Update(saleOrderDTO);
        }
        /// <summary>
        /// Only resolves and stores the audit flag, falling back to SaleOption.NeedAudit for sale
        /// orders rather than the class property. Nothing here throws or rejects the import.
        /// </summary>
        private void ValidateForImportUserDef(SaleOrderDTO saleOrderDTO)
        {
            bool isNeedAudit = saleOrderDTO.GetDynamicFieldValue(SCMEnum.IsNeedAudit) != null ? (bool)saleOrderDTO.GetDynamicFieldValue(SCMEnum.IsNeedAudit) : SaleOption.NeedAudit(VoucherType.SaleOrder);
            saleOrderDTO.SetDynamicFieldValue(SCMEnum.IsNeedAudit, isNeedAudit);
        }
    }
}
