/*
 * Reverses the audit of a sale delivery voucher, edits a voucher without business-control checks,
 * and builds filtered queries for voucher lists, detail pages and history prices. Unaudit runs as
 * one ordered pipeline. Validations come first. Drafts, member-payment links and
 * logistics/distribution records are then unwound, and some logistics states still throw at that
 * stage. After base.Be.Unaudit, stock, credit, bookkeeping, cost, B2B and stock-request follow-ups
 * are reversed. Modify saves the DTO, then notifies receivables and, for self distribution, the
 * transport service, passing the snapshot held in the "__old_dto__" dynamic field. The query
 * methods rewrite OQL text before passing it on: virtual filter fields become real column
 * conditions, stock quantity columns become null literals, and data-authority conditions are
 * added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Ufida.T.SA.DTO;
using Ufida.T.SA.BE;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SA.DTO.StockDispatch;
using Ufida.T.ST.DTO.StockOut;
using Ufida.T.ST.DTO.StockBase;
using Ufida.T.EAP.DataStruct.Entity;
using Ufida.T.SM.Interface.DTO.OnLine;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.SA.DTO.SaleConsignSettle;
using Ufida.T.SM.Interface;
using Ufida.T.SM.Interface.DTO.Management;
using Ufida.T.ST.Interface;
using Ufida.T.SA.DTO.Transfer;
using Ufida.T.CS.DTO.SDTransfer;
using Ufida.T.SA.BP.Credit;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.Data;
using Ufida.T.Business.Scheme.DTO;
using Ufida.T.RE.DTO;
using Ufida.T.SA.DTO.Credit;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.GL.VO.Notify;
using Ufida.T.MB.DTO;

using Ufida.T.SCM.DTO;
using Ufida.T.ST.DTO;
using System.Text.RegularExpressions;
using Ufida.T.BAP.BusinessApplication.DataAuth;
using static Ufida.T.SCM.Base.SCMEnum;
using static Ufida.T.SA.DTO.SaleOrderDTO_X;
using Ufida.T.EAP.Domains;
using Ufida.T.LM.DTO.TransportDistribution;
using Ufida.T.LM.Interface;
using Ufida.T.ARAP.Interface;
using Ufida.T.SCM.DTO.DistributionOrder;
using Ufida.T.ST.DTO.StockPurchaseOrder;
using Ufida.T.ST.DTO.StockSaleOrder;
using Ufida.T.SCM.DataAuth;
using Ufida.T.SCM.DTO.Base;
using Ufida.T.B2B.Interface.DocumentMerge;
using static Ufida.T.AA.DTO.GrossProfitArchiveDTO_X;
using Ufida.T.SA.BP.Report;
using Ufida.T.SA.DTO.Report;
using Ufida.T.AA.Interface.PriceStrategy;
using Ufida.T.SA.DTO.Price;

using scm = Ufida.T.SCM.Base.SCMExt;
using sca = Ufida.T.SCM.Base.SCMAuth;
using Ufida.T.SCM.DTO.SaleConsign;
using Ufida.T.AA.DTO;

using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Contexts;
using Ufida.T.EAP.Dal;
using Ufida.T.PR.DTO;
using Ufida.T.SA.DTO.SaleReturn;
using Ufida.T.AA.DTO.Config;
using Ufida.T.AA.Interface.AccountConfig;
using Ufida.T.PU.DTO.PurchaseArrivalVoucher;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Platform;
using Ufida.T.BAP.BusinessApplication.Auth;
using Ufida.T.SCM.BusinessApplication.BOTP;
using Ufida.T.SM.VoucherSetting.DTO.Property;
using Ufida.T.EAP.Domains.EntityOperate;
using Ufida.T.SCM.DTO.Stock;
using Ufida.T.ST.DTO.StockRequest;
using Ufida.T.ST.DTO.SpecialBusiness;
using Ufida.T.MB.DTO.PriceSetting;
using Ufida.T.ST.Interface.BusinessValidate;

namespace Ufida.T.SA.BP
{
    public partial class SaleDeliveryBP : AbstractSalesBP<SaleDelivery, SaleDeliveryDTO, SaleDeliveryDetailDTO>
    {
        /// <summary>
        /// Unaudits one sale delivery voucher. Checks run before any record is touched, and the
        /// reversal steps follow in a fixed order. The DTO is changed in place: the IsNeedAudit
        /// dynamic field, virtual quantities, dispatcher, logistics status, delivery time and the
        /// credit flag may all be rewritten.
        /// </summary>
        public override void Unaudit(SaleDeliveryDTO saleDeliveryDTO)
        {
            // Return-related validation runs first with the "Unaudit" operation name, before the
            // downstream-reference check.
            var validate = new SaleDeliveryValidate();
            validate.ValidateSaleReturn(saleDeliveryDTO, "Unaudit");
            //销售下级单据是否参照了该销货单
            CheckHadSaleDeliveryFromSaleDispatch(saleDeliveryDTO, "unaudit");

            //不校验弃审后的单据是否还需要审核
            saleDeliveryDTO.SetDynamicFieldValue(SCMEnum.IsNeedAudit, true);

            // Becomes true only for a common-type voucher whose source is a sale dispatch or
            // period-start sale dispatch voucher. In that case the current-stock update near the
            // end is skipped.
            bool isNotAutoStockOrderForExceptionalCase = false;

            ValidateUnaudit(saleDeliveryDTO);

            // Whether the audit process is linked for the sale dispatch voucher type. A false
            // value, together with IsAutoGenerateSaleOut, also triggers the per-line effectiveness
            // check below.
            bool isSAProcessLink = this.BusinessContext.AuditProcessTable[BusinessVoucherTypeEnum.ST.SaleDispatchVoucher];

            //是否需要弃审有效性校验
            if (this.BusinessContext.AccountInfo.HasSAProcessMerge || (saleDeliveryDTO.IsAutoGenerateSaleOut && !isSAProcessLink)) //走序时达销售发货流程时亦需要校验
            {
                // Runs for every detail line before any draft, link or distribution record is
                // changed, so a failing line stops the unaudit early.
                foreach (SaleDeliveryDetailDTO estDetailDTO in saleDeliveryDTO.SaleDeliveryDetails)
                {
                    OffEffectiveValidate(estDetailDTO, "Unaudit");
                }
            }

            // Captured on entry and written back after base.Be.Unaudit and the promotion step. The
            // sale-out handling at the end then sees the value the voucher came in with.
            bool autoGenerateSaleOut = saleDeliveryDTO.IsAutoGenerateSaleOut;

            // Only a voucher linked to a collaborating downstream draft has such a draft to
            // delete.
            if (saleDeliveryDTO.IdCollaborateDownDraftVoucher != null)
            {
                DeleteDraft(saleDeliveryDTO);
            }

            // All three must hold: the out-stock state is present, auto sale-out is on, and the
            // state id equals UnStockOut (compared as strings). Only then are the dispatch drafts
            // generated from this voucher removed.
            if (saleDeliveryDTO.IsSaleOut != null
                && saleDeliveryDTO.IsAutoSaleOut
                && saleDeliveryDTO.IsSaleOut.Id.ToString() == VoucherOutStockState.UnStockOut.Id.ToString())
            {
                var receiveAndSend = ServiceFactory.getService() as ISaleDispatch;
                receiveAndSend.DeleteDraftBySourceVoucher(saleDeliveryDTO);
            }

            //销货单启用独立序时达后弃审时，虚拟数量和虚拟金额在弃审时清空（销货单生成出库单时使用了虚拟库存，并未校验销货单本身）
            if (saleDeliveryDTO.IsBeforeSystemInuse && SCMOption.NoDispatchSaleDelivery == 1)
            {
                // Each detail's virtual base quantity and amount are set to null, and the detail
                // is assigned back at the same index.
                for (int i = 0; i < saleDeliveryDTO.SaleDeliveryDetails.Count; i++)
                {
                    SaleDeliveryDetailDTO detialDTO = saleDeliveryDTO.SaleDeliveryDetails[i];
                    detialDTO.VirtualBaseQuantity = null;
                    detialDTO.VirtualBaseAmount = null;
                    saleDeliveryDTO.SaleDeliveryDetails[i] = detialDTO;
                }
            }

            // Runs after all validations and draft clean-up, and before the member-payment links
            // and logistics data are cleared.
            SaleConcurrencyControl(saleDeliveryDTO);

            // 删除收款单与销售票的关系数据
            SaleIOUBP iouBP = new SaleIOUBP();
            iouBP.ClearSaleIOU(saleDeliveryDTO);

            //责任人是否核算过司机工资或做过收款，提示“已核算过司机工资或做过收款，不能进行此操作”。
            if (SCMTransportDistributionHelper.RedCannotDeleteUnaudit(saleDeliveryDTO))
            {
                throw new Exception("已核算过司机工资或做过收款，不能进行此操作");
            }

            //派车单关联单据“物流状态”为“待配送/部分签收/全拒收/待下次配送/已签收','' ”系统提示“待配送/部分签收/全拒收/待下次配送/已签收”的单据不能弃审！
            if (SCMTransportDistributionHelper.BlueCannotDeleteUnaudit(saleDeliveryDTO))
            {
                throw new Exception("物流状态为【待配送/部分签收/全拒收/待下次配送/已签收】时销货单不能弃审！");
            }
            #region 物流版差异化处理
            //如果配送模式为自配送，调用派车单接口弃审配送单
            if (CheckDistributionToTMS(saleDeliveryDTO, null))
            {
                // CheckDistributionVoucherStatus decides whether the dispatch record may be
                // unaudited. Otherwise the else branch throws, and nothing after this block runs.
                if (CheckDistributionVoucherStatus(saleDeliveryDTO))
                {
                    // For business type id "65", the dispatcher and dispatch time are cleared. The
                    // logistics status is reset only when the source voucher type is empty or is
                    // "43" or "19".
                    if (scm.ToStr(saleDeliveryDTO.IdbusinessType, "") == "65")
                    {
                        saleDeliveryDTO.IdCarDispatcher = null;
                        saleDeliveryDTO.DispatchTime = null;

                        if (SCMValidate.ObjectIsnullOrEmpty(saleDeliveryDTO.IdsourceVoucherType)
                            || scm.ToStr(saleDeliveryDTO.IdsourceVoucherType, "") == "43"
                            || scm.ToStr(saleDeliveryDTO.IdsourceVoucherType, "") == "19")
                        {
                            // A common business type goes back to UnShip, and any other type to
                            // StatusEmpty. For example, a common voucher that was shipped reads
                            // UnShip afterwards.
                            saleDeliveryDTO.LogisticsStatus = saleDeliveryDTO.BusinessType.Code == SaleDeliveryBusinessType.Common.Code ? SCMEnum.LogisticsStatus.UnShip : SCMEnum.LogisticsStatus.StatusEmpty;
                            IList<String> vouchers = new List<String>() { saleDeliveryDTO.Code };
                            // MustUpdateField names LogisticsStatus only, so the write-back
                            // touches that field. It sends an empty LogisticsStatus and the
                            // recomputed value in TCLogisticsStatus, for this single voucher code.
                            DistributionUpdateBackVoucherEntity entity = new DistributionUpdateBackVoucherEntity()
                            {
                                MustUpdateField = new List<string>()
                            };
                            entity.MustUpdateField.Add("LogisticsStatus");
                            entity.LogisticsStatus = "";
                            entity.TCLogisticsStatus = saleDeliveryDTO.LogisticsStatus;
                            saleDispatchSvc.UpdateBackDistributionSaleVoucherInfo(vouchers, entity);
                        }
                    }

                    //弃审负单后清空送达时间
                    if (scm.ToStr(saleDeliveryDTO.IdbusinessType, "") == "66"
                     && saleDeliveryDTO.LogisticsStatus.Id == SCMEnum.LogisticsStatus.CancelReturn.Id)
                    {
                        // Cleared only for business type id "66" when the status is CancelReturn.
                        // Other types keep their delivery time.
                        saleDeliveryDTO.DeliveryTime = null;

                    }
                    // The transport service is called after the DTO fields above are adjusted, so
                    // it receives the cleared dispatcher, status and time.
                    var distributionSvc = ServiceFactory.getService() as ITransportDistribution;
                    distributionSvc.UnAudit(saleDeliveryDTO);
                }
                else
                {
                    throw new Exception("当前自配送单据物流状态为不可弃审状态！");
                }
            }
            #endregion

            //弃审单据时如果物流模式为“自配送”，则将订单上的“配送部门、配送负责人、配送方式”带入配送单并弃审
            SCMTransportDistributionHelper.UnauditHandleProperty(saleDeliveryDTO, "104");

            // Serial numbers are unaudited right after the voucher itself.
            base.Be.Unaudit(saleDeliveryDTO);
            var serialSvc = ServiceFactory.getService() as ISerialNumber;
            serialSvc.UnAuditSN(saleDeliveryDTO);

            #region 收款单参照销货单时，弃审调用促销

            // isAmountBySaleDelivery gates both the member-points removal and the promotion-count
            // update.
            if (isAmountBySaleDelivery)
            {
                // 删除积分  
                // 期初代码时3.52 老货单是不需要删除积分的
                if (saleDeliveryDTO.IdMember != null && saleDeliveryDTO.Member != null
                    && !saleDeliveryDTO.IsBeforeSystemInuse)
                {
                    // Points are removed only when a member id and member object exist, the
                    // voucher is not marked IsBeforeSystemInuse, and ThisBalanceIntegral is set.
                    if (saleDeliveryDTO.ThisBalanceIntegral != null)
                        DeleteMemberIntergral(saleDeliveryDTO);
                }

                SaleDeliveryDTO another = null;
                // The snapshot from "__old_dto__" is passed with the current DTO and the "unaudit"
                // operation. The as cast yields null when the stored value is not a
                // SaleDeliveryDTO.
                another = saleDeliveryDTO.GetDynamicFieldValue("__old_dto__") as SaleDeliveryDTO;
                PromotionHelper.UpdateUsePromotionTimes(saleDeliveryDTO, another, "unaudit", VoucherType.SaleDelivery.Code.ToString());
            }
            #endregion

            // Restores the flag captured on entry, in case the intervening calls changed it.
            saleDeliveryDTO.IsAutoGenerateSaleOut = autoGenerateSaleOut;

            if (saleDeliveryDTO.SourceVoucherType != null)
            {
                // Both the ordinary and the period-start sale dispatch voucher types count as a
                // dispatch source here.
                if (saleDeliveryDTO.SourceVoucherType.Code == BusinessVoucherTypeEnum.ST.SaleDispatchVoucher ||
                    saleDeliveryDTO.SourceVoucherType.Code == BusinessVoucherTypeEnum.ST.PeriodStartSaleDispatchVoucher)
                {
                    if (saleDeliveryDTO.BusinessType.Code == SaleDeliveryBusinessType.Common.Code)
                        isNotAutoStockOrderForExceptionalCase = true;
                }
            }

            // Current stock is recomputed unless the dispatch-sourced common case was detected
            // above.
            if (!isNotAutoStockOrderForExceptionalCase)
                QuantityCurrentStock(null, saleDeliveryDTO, "Unaudit");

            if (SCMOption.HasSAProcessMerge())
            {
                // Runs only when the process-merge option is on. The IsControl dynamic field is
                // passed through unchanged.
                QuantityAvailableControl(saleDeliveryDTO, null, true, saleDeliveryDTO.GetDynamicFieldValue("IsControl"), "Unaudit");
            }

            //非序时达处理有记录授信
            if (saleDeliveryDTO.HasRecordCredit)
            {
                // CalcVariance fills creditOccupancyDTOs with the UnAudit operation at
                // BeforeUnAudit timing. Save persists that list. The voucher is then marked
                // DoNotRecordCredit, so a second unaudit skips this block. int.Parse requires the
                // ID to be an integer string.
                EnumItem operationType = SCMEnum.GetEnumValue("OperationType", "UnAudit");
                var creditBP = new CreditOccupancyBP();
                List<CreditOccupancyDTO> creditOccupancyDTOs = new List<CreditOccupancyDTO>();
                //恢复额度和占用比较
                // 出库单弃审时不会占用授信 改为用销货单弃审进行额度恢复（出库单弃审会带走占用额度和历史占用）
                creditBP.CalcVariance(saleDeliveryDTO, null,
                    operationType, creditOccupancyDTOs, CreditCalcOpportunity.BeforeUnAudit, false);
                // 本张单据直接比较占用
                creditBP.Save(creditOccupancyDTOs, operationType);
                //把是否有记录额度回写
                base.Be.UpdateHasRecordCreditValue(int.Parse(saleDeliveryDTO.ID.ToString()), SCMOption.HasRecordCredit.DoNotRecordCredit);
            }

            #region 期初回账
            //期初回账
            SDBookKeepingHolder.BookKeeping(saleDeliveryDTO, OperateType.UnAudit);
            //销货单生成出库单时弃审销货单，需要将销售出库单和出库报关单一起弃审
            if (saleDeliveryDTO.IsAutoGenerateSaleOut)
            {
                AutoGenerateSaleOutHolder.Execute(saleDeliveryDTO, null, OperateType.UnAudit);
            }
            #endregion

            // 弃审归集成本
            if (HasAudit(saleDeliveryDTO))
            {
                var sendOutGoodsBookCostService = ServiceFactory.getService() as ISendOutGoodsBookCost;
                sendOutGoodsBookCostService.UnDoAccount(saleDeliveryDTO);
            }


            //B2B表体上的执行信息更新
            new B2BGetExecuteQuantityBySaleDelivery(saleDeliveryDTO.ID).UpdateStockQuantity();

            //弃审删除订单自动生成的草稿
            if (SCMOption.GetBoolAccValue("SA", "IsModifyStockOrder"))
            {
                DeleteAutoGenerateDraft(saleDeliveryDTO);
            }


            // The stock-request auto-transfer reversal is the last step of the unaudit.
            UnauditStockRequestAutoTransfer(saleDeliveryDTO);
        }



        /// <summary>
        /// 修改,不校验业务控制
        /// </summary>
        /// <param name="saleDeliveryDTO"></param>
        public void Modify(SaleDeliveryDTO saleDeliveryDTO)
        {
            // The source-order check runs before any field is changed. Changer, ChangerId and
            // ChangeDate are then stamped from the current user.
            base.Be.MustHasSourceOrder(saleDeliveryDTO);
            saleDeliveryDTO.Changer = UserInfo.PersonName;
            saleDeliveryDTO.ChangerId = UserInfo.UserID;
            // A voucher with any collaboration state is rejected with SA3704 before anything is
            // saved.
            if (saleDeliveryDTO.CollaborateState != null)//协同源单
            {
                throw new BusinessException("SA3704");
            }

            // The receivable maturity is validated only when "recivingmaturity" is among the
            // changed properties. Other edits skip that check.
            if (saleDeliveryDTO.ChangedProperty.Contains("recivingmaturity") && !CheckRecivingMaturity(saleDeliveryDTO))
            {
                throw new BusinessException("SA04922");
            }
            // ChangeDate is set to the later of the login date and the voucher date. For example,
            // login on the 5th with a voucher dated the 8th gives the 8th, and login on the 10th
            // gives the 10th.
            if (DateTime.Compare(UserInfo.LoginDate, saleDeliveryDTO.VoucherDate) <= 0)//登录日期比业务日期早
                saleDeliveryDTO.ChangeDate = saleDeliveryDTO.VoucherDate;
            else
                saleDeliveryDTO.ChangeDate = UserInfo.LoginDate;

            //同步表身合同交货日期到表头
            if (saleDeliveryDTO != null && saleDeliveryDTO.SaleDeliveryDetails != null && saleDeliveryDTO.SaleDeliveryDetails.Count > 0)
            {
                // The first detail's date is the reference. Any detail that differs clears the
                // header date and stops the loop.
                DateTime? deliveryDate = saleDeliveryDTO.SaleDeliveryDetails[0].DeliveryDate;
                bool isEqual = true;
                foreach (SaleDeliveryDetailDTO item in saleDeliveryDTO.SaleDeliveryDetails)
                {
                    if (item.DeliveryDate != deliveryDate)
                    {
                        saleDeliveryDTO.DeliveryDate = null;
                        isEqual = false;
                        break;
                    }
                }

                // The header takes the shared date only when every detail matches and the header
                // is still empty. A header that already has a date keeps it.
                if (saleDeliveryDTO.DeliveryDate == null && isEqual)
                {
                    saleDeliveryDTO.DeliveryDate = deliveryDate;
                }
            }


            // The DTO is persisted before receivables and distribution are informed, so those
            // services work with the saved data.
            new NewDTOPersister().SaveMultilayer(saleDeliveryDTO);

            // 影响应收
            var arapModifySvc = ServiceFactory.getService() as IArapExtendBookkeeping;
            arapModifySvc.Modify(saleDeliveryDTO);

            //销货单的物流模式为自配送，销货单修改后传递数据到派车单
            if (CheckDistributionToTMS(saleDeliveryDTO, null))
            {
                SaleDeliveryDTO OldSaleDeliveryDTO = null;
                // The previous snapshot is read from "__old_dto__". It is passed to the transport
                // service together with the edited DTO.
                OldSaleDeliveryDTO = saleDeliveryDTO.GetDynamicFieldValue("__old_dto__") as SaleDeliveryDTO;
                //自配送派车处理
                var distributionSvc = ServiceFactory.getService() as ITransportDistribution;
                distributionSvc.Update(OldSaleDeliveryDTO, saleDeliveryDTO);
            }
        }

        //检查配送日期大于最小应收账期
        private bool CheckRecivingMaturity(SaleDeliveryDTO saleDeliveryDTO)
        {
            EnumItem salerCreditItem = SCMCredit.GetSalerCreditControlRange(); //业务员的额度口径
            EnumItem customerCreitItem = SCMCredit.GetCustomerCreditContolRange();//客户的额度口径

            // A credit scope counts as day-based when it is CreditDays or Both. Customer and clerk
            // scopes are checked independently.
            bool isCustomerCreditByDays = customerCreitItem.Code.Equals(SCMEnum.CreditControlScope.CreditDays.Code);
            bool isCustomerCreditByRateAndDays = customerCreitItem.Code.Equals(SCMEnum.CreditControlScope.Both.Code);
            bool isSalerCreditByDays = salerCreditItem.Code.Equals(SCMEnum.CreditControlScope.CreditDays.Code);
            bool isSalerCreditByRateAndDays = salerCreditItem.Code.Equals(SCMEnum.CreditControlScope.Both.Code);

            bool isValid = true;
            //配送日期是否晚于销货日期
            if (saleDeliveryDTO.RecivingMaturity != null &&
                 saleDeliveryDTO.RecivingMaturity != DateTime.MinValue)
            {
                // For example, a voucher dated the 10th with a maturity of the 8th fails here.
                if (saleDeliveryDTO.RecivingMaturity < saleDeliveryDTO.VoucherDate)
                {
                    isValid = false;
                }

                if (isCustomerCreditByDays || isCustomerCreditByRateAndDays
                    || isSalerCreditByDays || isSalerCreditByRateAndDays)
                {
                    if (isCustomerCreditByDays || isCustomerCreditByRateAndDays)
                    {
                        // The minimum is looked up by settle customer. For example, a minimum of
                        // the 15th against a maturity of the 12th fails. A null minimum imposes
                        // nothing.
                        DateTime? customerMatrity = this.GetCustomerMinRecivingMaturity(saleDeliveryDTO.IdsettleCustomer);
                        if (customerMatrity != null
                            && customerMatrity > saleDeliveryDTO.RecivingMaturity)
                        {
                            isValid = false;
                        }
                    }

                    if (isSalerCreditByDays || isSalerCreditByRateAndDays)
                    {
                        // The same rule applies to the clerk's minimum, looked up by Idclerk.
                        // Either failure makes the result false.
                        DateTime? clerkMatrity = this.GetClerkMinRecivingMaturity(saleDeliveryDTO.Idclerk);
                        if (clerkMatrity != null
                            && clerkMatrity > saleDeliveryDTO.RecivingMaturity)
                        {
                            isValid = false;
                        }
                    }
                }
            }
            return isValid;
        }
        #region 保存获取最小收款账期
        /// <summary>
        /// Wraps SaleControlBP with a null second argument and converts the raw result to a
        /// nullable date.
        /// </summary>
        private DateTime? GetCustomerMinRecivingMaturity(object settleCustomerId)
        {
            SaleControlBP bp = new SaleControlBP();
            object result = bp.GetCustomerMinRecivingMaturity(settleCustomerId, null);
            return ConvertObjectToDateTime(result);
        }

        /// <summary>
        /// Same lookup as the customer variant, keyed by clerk id.
        /// </summary>
        private DateTime? GetClerkMinRecivingMaturity(object clerkId)
        {
            SaleControlBP bp = new SaleControlBP();
            object result = bp.GetClerkMinRecivingMaturity(clerkId, null);
            return ConvertObjectToDateTime(result);
        }

        /// <summary>
        /// Null and DBNull both map to null. Any other value goes through Convert.ToDateTime, which
        /// throws when the value cannot be read as a date.
        /// </summary>
        private DateTime? ConvertObjectToDateTime(object objValue)
        {
            DateTime? dateTimeValue;
            if (objValue == null || objValue == DBNull.Value)
            {
                dateTimeValue = null;
            }
            else
            {
                dateTimeValue = Convert.ToDateTime(objValue);
            }
            return dateTimeValue;
        }

        #endregion

        /// <summary>
        /// Single quotes in the id are doubled before it is embedded in the filter. The first
        /// column of the first row is returned as text, and when no row matches,
        /// UA_Common_Biz_Voucher_006 is thrown.
        /// </summary>
        private string FindsaleDeliveryTs(object id)
        {
            UFTable ufTable = base.Be.FindTable("SaleDeliveryDTO.ts", "SaleDeliveryDTO.ID='" + id.ToString().Replace("'", "''") + "'");
            if (ufTable.Count > 0)
            {
                return ufTable.DataTable.Rows[0][0].ToString();
            }
            throw new BusinessException("UA_Common_Biz_Voucher_006");
        }

        /// <summary>
        /// 获取单据缓存，解决弃审时不判断ts
        /// </summary>
        /// <param name="saleDeliveryDTO"></param>
        /// <param name="oldSaleDeliveryDTO"></param>
        /// <returns></returns>
        private SaleDeliveryDTO GetOldDTO(SaleDeliveryDTO saleDeliveryDTO, SaleDeliveryDTO oldSaleDeliveryDTO)
        {
            //确保新旧DTO的差异化控制
            var isControl = saleDeliveryDTO.GetDynamicFieldValue("IsControl");
            // The IsControl and IsNeedAudit dynamic fields are copied from the new DTO onto the
            // old one, so both copies carry the same control flags.
            var isAuditVoucher = saleDeliveryDTO.GetDynamicFieldValue(SCMEnum.IsNeedAudit);
            oldSaleDeliveryDTO.SetDynamicFieldValue("IsControl", isControl);
            oldSaleDeliveryDTO.SetDynamicFieldValue(SCMEnum.IsNeedAudit, isAuditVoucher);

            // Ts is copied only when all four conditions hold: no auto sale-out, no delivery-order
            // auto stock order, no process merge, and IsNoArapBookkeeping. Otherwise the old copy
            // keeps its own timestamp.
            if (!saleDeliveryDTO.IsAutoGenerateSaleOut    //该属性不需要调回DTO
                //销售订单按关联组织传递销售出库单开关
                && !SCMOption.IsDeliveryOrderAutoStockOrder
                //使用业财一体化
                && !SCMOption.HasSAProcessMerge()
                //业务线有无应收回账
                && saleDeliveryDTO.IsNoArapBookkeeping
                )
            {
                oldSaleDeliveryDTO.Ts = saleDeliveryDTO.Ts;
            }
            return oldSaleDeliveryDTO;
        }


        /// <summary>
        /// 已核算过责任人工资或收款，不能弃审
        /// </summary>
        /// <param name="saleDeliveryDTO"></param>
        /// <returns></returns>
        private bool CannotDeleteUnaudit(SaleDeliveryDTO saleDeliveryDTO)
        {
            // Returns SelfDistributionVoucherDisabled only when transport distribution is enabled
            // and the mode is self distribution. A null mode, or the option off, gives false.
            if (SCMOption.IsUseTransportDistribution)
            {
                if (saleDeliveryDTO.DistributionMode?.Id == DistributionMode.SelfDistribution.Id)
                {
                    //已核算过责任人工资或收款，不能弃审
                    return saleDeliveryDTO.SelfDistributionVoucherDisabled;
                }
            }

            return false;
        }

        /// <summary>
        /// 判断“当前单据物流模式不为自配送，或配送类型不是负单”
        /// </summary>
        /// <param name="saleDeliveryDTO"></param>
        /// <returns></returns>
        private bool IsNotSelfDistributionRedVoucher(SaleDeliveryDTO saleDeliveryDTO)
        {
            // With the option off, the result is always true. With it on, the result is true when
            // the mode is not self distribution (a null mode included) or the business type id is
            // not "66".
            if (SCMOption.IsUseTransportDistribution)
            {
                return saleDeliveryDTO.DistributionMode?.Id != DistributionMode.SelfDistribution.Id
                    || SCMExt.ToStr(saleDeliveryDTO.IdbusinessType, "") != "66";
            }

            return true;
        }


        /// <summary>
        /// 判断“当前单据物流模式不是自配送，且配送类型是负单，且是自配送的异常扣货情况”（T+中配送区分物流公司和T+中的物流公司，除了自配送，全走右键）
        /// </summary>
        /// <param name="saleDeliveryDTO"></param>
        /// <returns></returns>
        private bool IsNotAutoStockOrderForExceptionalCase(SaleDeliveryDTO saleDeliveryDTO)
        {
            // Any business type other than "66" returns false at once.
            if (SCMExt.ToStr(saleDeliveryDTO.IdbusinessType, "") != "66")
                return false;

            // For type "66", the IsNoAutoSaleOutForReturn option alone makes the result true.
            if (SCMOption.IsNoAutoSaleOutForReturn)
                return true;

            // Otherwise the result is true only when transport distribution is on and the mode is
            // self distribution. Since the type is already "66", the helper returns false exactly
            // in that case.
            if (!IsNotSelfDistributionRedVoucher(saleDeliveryDTO))
                return true;

            return false;
        }

        public override UFTable FindPage(out int totalCount, out int totalPage, string whereOql, int currentPage, int pageSize, string selectFields, string aggregateField)
        {
            // The virtual CollaborateInfo filters are rewritten first, and voucher-head
            // data-authority conditions for SA/SA04 are added after that.
            whereOql = ReplaceWhereOql(whereOql);
            whereOql = SCMAuthBP.GetVoucherHeadAuthSql(whereOql, "SA", "SA04");

            return base.Be.FindPage(out totalCount, out totalPage, whereOql, currentPage, pageSize, selectFields, aggregateField);
        }

        protected override string ReplaceWhereOql(string whereOql)
        {
            // The base rewrite runs first. Then CollaborateInfo '00'/'01' is expanded into column
            // conditions, for both the SaleDeliveryDTO and SaleDelivery aliases.
            whereOql = base.ReplaceWhereOql(whereOql);
            // '00' means no collaborate voucher code and a null state. '01' is its complement: a
            // non-empty code or a non-null state.
            whereOql = Regex.Replace(whereOql,
                "SaleDeliveryDTO.CollaborateInfo='00'",
                "(isnull(SaleDeliveryDTO.collaboratevouchercode, '') = '' and SaleDeliveryDTO.CollaborateState is null)");
            whereOql = Regex.Replace(whereOql,
                "SaleDeliveryDTO.CollaborateInfo='01'",
                "(isnull(SaleDeliveryDTO.collaboratevouchercode, '') <> '' or SaleDeliveryDTO.CollaborateState is not null)");

            whereOql = Regex.Replace(whereOql,
               "SaleDelivery.CollaborateInfo='00'",
               "(isnull(SaleDelivery.collaboratevouchercode, '') = '' and SaleDelivery.CollaborateState is null)");
            whereOql = Regex.Replace(whereOql,
                "SaleDelivery.CollaborateInfo='01'",
                "(isnull(SaleDelivery.collaboratevouchercode, '') <> '' or SaleDelivery.CollaborateState is not null)");

            return whereOql;
        }

        protected override string ReplaceSelectFields(string selectFields)
        {
            // The available and existing stock quantity columns are replaced by null literals
            // under the same alias. Callers keep the column names, but no stock values are
            // queried.
            selectFields = selectFields.Replace("SaleDeliveryDTO.SaleDeliveryDetails.AvailableQuantity", "null as AvailableQuantity");
            selectFields = selectFields.Replace("SaleDeliveryDTO.SaleDeliveryDetails.ExistingQuantity", "null as ExistingQuantity");
            selectFields = selectFields.Replace("SaleDeliveryDTO.SaleDeliveryDetails.AvailableCompositionQuantity", "null as AvailableCompositionQuantity");
            selectFields = selectFields.Replace("SaleDeliveryDTO.SaleDeliveryDetails.ExistingCompositionQuantity", "null as ExistingCompositionQuantity");

            return selectFields;
        }

        /// <summary>
        /// 历史价格查询专用接口
        /// </summary>
        /// <param name="whereOqlExt">whereOql格式进行与运算</param>
        /// <param name="selectField"></param>
        /// <returns></returns>
        public UFTable[] FindHistoryPrice(string whereOqlExt, string selectField = "")
        {
            //获取表头和表身过滤条件
            string orgwhereOql = whereOqlExt.Split(new string[] { "+" }, StringSplitOptions.RemoveEmptyEntries)[0];
            // whereOqlExt must contain two non-empty parts separated by "+": the first is the
            // voucher filter and the second the price filter. With fewer parts, the [1] index
            // throws.
            string priceWhereOql = whereOqlExt.Split(new string[] { "+" }, StringSplitOptions.RemoveEmptyEntries)[1];

            //查看价格是否有权限
            bool hasSeePriceAuth = sca.HaveFucAuth("AA4001", "Read");

            List<string> whereOqlList = new List<string>();
            List<string> priceWhereOqlList = new List<string>();

            //数据权限过滤条件
            string queryWhereFromAuth = new DataAuthSqlBuilder().GetDataAuthSql("SA", "SA04", "FindDetail");
            if (!string.IsNullOrEmpty(queryWhereFromAuth))
                whereOqlList.Add(queryWhereFromAuth);

            //原始表头和表身条件
            if (!string.IsNullOrEmpty(orgwhereOql))
            {
                whereOqlList.Add(orgwhereOql);
                priceWhereOqlList.Add(priceWhereOql);
            }

            //默认（如果原始条件没有）过滤控制
            whereOqlList.Add("SaleDeliveryDetailDTO.IsPresent = 0 ");
            whereOqlList.Add("SaleDeliveryDetailDTO.Quantity > 0 ");


            orgwhereOql = string.Join(" And ", whereOqlList.ToArray());
            // Newest vouchers come first, and the detail code descending breaks ties.
            orgwhereOql += " order by SaleDelivery.CreatedTime desc,SaleDeliveryDetailDTO.Code desc ";

            //获取历史价格数据
            UFTable result = base.Be.FindDetailPageSelectField(out int totalCount, out int totalPage, orgwhereOql, 0, 10, selectField);
            UFTable priceResult = new UFTable();
            // An explicit selectField suppresses the price query. The second table is then
            // returned empty.
            if (string.IsNullOrWhiteSpace(selectField) && hasSeePriceAuth)
            {
                var invPriceSvc = ServiceFactory.getService() as IPriceStrategyService;
                var prices = invPriceSvc.FindInvPriceDTOValue(string.Join(" And ", priceWhereOqlList.ToArray()));
                if (prices.Count > 0)
                    priceResult = new UFTable(prices);
            }

            // Index 0 holds the voucher lines and index 1 holds the price rows, which may be an
            // empty table.
            return new UFTable[] { result, priceResult };
        }

        /// <summary>
        /// 历史价格查询专用接口
        /// </summary>
        /// <param name="whereOqlExt">whereOql格式进行与运算</param>
        /// <param name="isMergeByTaxPrice"></param>
        /// <returns></returns>
        public UFTable[] FindHistoryPrice(string whereOqlExt, bool isMergeByTaxPrice)
        {
            //获取表头和表身过滤条件
            string orgwhereOql = whereOqlExt.Split(new string[] { "+" }, StringSplitOptions.RemoveEmptyEntries)[0];
            // Same "+"-separated input contract as the other overload. This one also excludes
            // lines whose RefundDifferenceFlag is not Normal.
            string priceWhereOql = whereOqlExt.Split(new string[] { "+" }, StringSplitOptions.RemoveEmptyEntries)[1];
            List<string> whereOqlList = new List<string>();
            List<string> priceWhereOqlList = new List<string>();

            //数据权限过滤条件
            string queryWhereFromAuth = new DataAuthSqlBuilder().GetDataAuthSql("SA", "SA04", "FindDetail");
            if (!string.IsNullOrEmpty(queryWhereFromAuth))
                whereOqlList.Add(queryWhereFromAuth);

            //原始表头和表身条件
            if (!string.IsNullOrEmpty(orgwhereOql))
            {
                whereOqlList.Add(orgwhereOql);
                priceWhereOqlList.Add(priceWhereOql);
            }

            //默认（如果原始条件没有）过滤控制
            whereOqlList.Add("SaleDeliveryDetailDTO.IsPresent = 0 ");
            whereOqlList.Add("SaleDeliveryDetailDTO.RefundDifferenceFlag = " + DTO.RefundDifferenceFlag.Normal.Id + " ");
            whereOqlList.Add("SaleDeliveryDetailDTO.Quantity > 0 ");
            orgwhereOql = string.Join(" And ", whereOqlList.ToArray());
            //获取历史价格数据
            string queryOql = new SqlWhereBuilder().GetPriceQuerySql(orgwhereOql, isMergeByTaxPrice, "SaleDelivery", true, "OrigDiscountPrice", "OrigTaxPrice", 10);
            UFTable result = DBSessionFactory.getDBSession().findTable(queryOql);
            // The price table is built from the price filter list only; it stays empty when the
            // voucher filter was empty.
            UFTable priceResult = this.GetPriceTable(priceWhereOqlList);
            return new UFTable[] { result, priceResult };
        }

        public UFTable FindPageSelectField(out int totalCount, out int totalPage, string whereOql, int currentPage, int pageSize, string selectFieldOql, string aggregateFields)
        {
            //加入追销
            whereOql = whereOql.Replace("SaleDeliveryDetailDTO.SourceVoucherType.Code='SA04'"
                , "(SaleDeliveryDetailDTO.SourceVoucherType.Code='SA04' OR SaleDeliveryDetailDTO.SourceVoucherType.Code='SYS0921') ");
            whereOql = whereOql.Replace("SaleDeliveryDetailDTO.SourceVoucherType.Code='ST1021'"
                , "(SaleDeliveryDetailDTO.SourceVoucherType.Code='ST1021' OR SaleDeliveryDetailDTO.SourceVoucherType.Code='SYS0932')");
            // Detail-level data-authority conditions are added, and SaleDelivery.CreatedTime is
            // always appended to the selected fields.
            whereOql = SCMAuthBP.GetVoucherDetailAuthSql(whereOql, "SA", "SA04");
            selectFieldOql += ",SaleDelivery.CreatedTime";
            return ((AbsSABEBase<SaleDeliveryDTO, SaleDeliveryDetailDTO>)base.Be).FindDetailPageSelectField(out totalCount, out totalPage, whereOql, currentPage, pageSize, selectFieldOql, aggregateFields, new SaleDeliveryDetailDTO());
        }

        /// <summary>
        /// 配送行账回写
        /// </summary>
        /// <param name="saleDeliveryDTO"></param>
        public void UpdateBack(SaleDeliveryDTO saleDeliveryDTO)
        {
            // Passes the whole voucher to base.Be.UpdateBack.
            base.Be.UpdateBack(saleDeliveryDTO);
        }
        /// <summary>
        /// 在不指定存储过程、不指定代理类的情况下进行业务关联性数据的持久化
        /// </summary>
        public void ARAPUpdateBack(SaleDeliveryDTO saleDeliveryDTO)
        {
            // Saves the DTO with NewDTOPersister.SaveMultilayer, the same call Modify uses,
            // without the validations or service notifications that Modify adds.
            NewDTOPersister persister = new NewDTOPersister();
            persister.SaveMultilayer(saleDeliveryDTO);
        }
        /// <summary>
        /// 配送行账回写
        /// </summary>
        /// <param name="saleDeliveryDetails"></param>
        /// <param name="voucherType"></param>
        public void UpdateBack(IList<SaleDeliveryDetailDTO> saleDeliveryDetails, VoucherTypeDTO voucherType)
        {
            // Passes the detail lines and voucher type to base.Be.UpdateBack.
            base.Be.UpdateBack(saleDeliveryDetails, voucherType);
        }
        /// <summary>
        /// 配送行账回写
        /// </summary>
        /// <param name="saleDeliveryDetails"></param>
        public void UpdateBack(IList<SaleDeliveryDetailDTO> saleDeliveryDetails)
        {
            // Passes only the detail lines to base.Be.UpdateBack, with no voucher type.
            base.Be.UpdateBack(saleDeliveryDetails);
        }
    }
}
