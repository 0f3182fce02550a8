/*
 * Works out how much credit a sale order occupies, as signed changes keyed by settle customer ID
 * and by clerk ID. The constructor stores the old and current orders, the audit setting and the
 * operation type. Every later method reads these. GetCreditValueByCustomer and
 * GetCreditValueByClerk choose, for each operation, which order to measure and which occasion
 * string ("SAVE", "AUDIT" or "BOTH") to pass to GetCreditVariance. GetCreditVariance fills only
 * the two order-unshipped amounts, using either the open value of the rows or a walk over
 * downstream delivery and sale-out rows. SpecialCaculateCreditValue then adjusts the result
 * dictionary for earnest money.
 */
using System;
using System.Collections.Generic;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DBLayer;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.EAP.MetaData;
using Ufida.T.SA.BE;
using Ufida.T.SA.BP.Credit;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.Credit;
using Ufida.T.SA.Interface;
using Ufida.T.SA.Interface.Credit;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.DTO;
using Ufida.T.ST.DTO;
using Ufida.T.ST.Interface;
using Ufida.T.BAP.Base;
using System.Data;
using Ufida.T.SM.VoucherSetting.Interface;
using System.Linq;
using System.Web.Script.Serialization;
using System.Collections;
using Ufida.T.SA.Log;

namespace Ufida.T.SA.BP.Credit
{
    /// <summary>
    /// Results are differences, built with the unary minus and subtraction that CreditOccupancyDTO
    /// supports. Callers negate or subtract whole DTOs to turn per-order totals into signed
    /// changes.
    /// </summary>
    public class SaleOrderCreditOccupancy : AbstractCreditOccupancy<SaleOrderDTO>
    {
        /// <summary>
        /// HasAuditProcess is read once here from the sale order audit option. Each later choice
        /// between "SAVE" and "BOTH" therefore uses the setting in force when this object was
        /// built. Delete and unaudit read only OldDTO, edit reads both orders, and the other
        /// operations read CurrentDTO.
        /// </summary>
        public SaleOrderCreditOccupancy(SaleOrderDTO oldDto, SaleOrderDTO dto, EnumItem operationType)
        {
            OldDTO = oldDto;
            CurrentDTO = dto;
            HasAuditProcess = SaleOption.NeedAudit(VoucherType.SaleOrder.Code);
            VoucherOperationType = operationType;
        }

        /// <summary>
        /// Stamps the settle customer, not the ordering customer, onto the variance, so it agrees
        /// with the IdsettleCustomer keys that GetCreditValueByCustomer writes.
        /// </summary>
        private CreditOccupancyDTO GetCreditVarianceByCustomer(SaleOrderDTO dto, string creditCaculateOccasion, EnumItem operationType = null)
        {
            var dtoVariance = new CreditOccupancyDTO();
            var creditVariance = this.GetCreditVariance(dto, creditCaculateOccasion, operationType);
            creditVariance.Customer = dto.SettleCustomer;
            creditVariance.Idcustomer = dto.IdsettleCustomer;
            return creditVariance;
        }

        /// <summary>
        /// "SAVE" fills only OrderUnOutAmount and "AUDIT" at most OrderUnOutAmountForAudit; "BOTH"
        /// fills both. Any other string leaves both at the DTO defaults. All receipt, outbound,
        /// settle, income and expense figures are zeroed at the end, so an order counts toward
        /// credit only through its unshipped amounts.
        /// </summary>
        private CreditOccupancyDTO GetCreditVariance(SaleOrderDTO dto, string creditCaculateOccasion, EnumItem operationType = null)
        {
            CreditOccupancyDTO creditVariance = new CreditOccupancyDTO();
            // Saving records the open order value and adds nothing to the audited figure.
            if (creditCaculateOccasion == "SAVE")
            {
                creditVariance.OrderUnOutAmount = GetCreditValueByDto(dto);
                creditVariance.OrderUnOutAmountForAudit = 0;
            }

            if (creditCaculateOccasion == "AUDIT")
            {
                // Under workflow for voucher type code SA03, the audited amount is taken only when
                // the order has not yet recorded credit, or when unauditing so the reversal
                // matches. Otherwise both amounts keep their defaults.
                bool isNeedWorkFlow = (ServiceFactory.getService() as IVoucherTypeService).IsNeedWorkFlow("SA03");
                if (!isNeedWorkFlow || (isNeedWorkFlow && !dto.HasRecordCredit) || (operationType != null && operationType.Code == OperationType.UnAudit.Code))
                {
                    creditVariance.OrderUnOutAmountForAudit = GetCreditValueByDto(dto);
                    creditVariance.OrderUnOutAmount = 0;
                }
            }

            if (creditCaculateOccasion == "BOTH")
            {
                // isRowClose becomes true when an edit flips the close flag of at least one
                // existing row.
                bool isRowClose = false;
                creditVariance.OrderUnOutAmount = GetCreditValueByDto(dto);
                if (OldDTO != null && CurrentDTO != null)
                {
                    // A row counts only if it has an ID, its change list names "isclose", and its
                    // IsClose differs from the old row matched by string-compared ID. New rows
                    // without an ID never set the flag.
                    CurrentDTO.SaleOrderDetails.ToList().ForEach(item =>
                    {
                        if (item.ID != null && item.ChangedProperty != null)
                        {
                            if (item.ChangedProperty.ToArray().ToList().Exists(it => it != null && it.ToString().Equals("isclose")))
                            {
                                var oldItem = OldDTO.SaleOrderDetails.FirstOrDefault(m => m.ID.ToString().Equals(item.ID.ToString()));
                                if (oldItem != null && oldItem.IsClose == !item.IsClose)
                                {
                                    isRowClose = true;
                                }
                            }
                        }
                    });
                }
                // This tests the constructor's operation type, not the operationType parameter.
                // Whole-order close or open walks downstream vouchers for all flagged rows. A row
                // toggled during an edit uses the overload that compares rows with OldDTO.
                // Otherwise the audit amount copies the saved amount.
                if (VoucherOperationType.Code == OperationType.Close.Code || VoucherOperationType.Code == OperationType.Open.Code)
                {
                    creditVariance.OrderUnOutAmountForAudit = GetCreditValueByBackwardVoucher(dto);
                }
                else if (isRowClose)
                {
                    creditVariance.OrderUnOutAmountForAudit = GetCreditValueByBackwardVoucher(dto, isRowClose);
                }
                else
                {
                    creditVariance.OrderUnOutAmountForAudit = creditVariance.OrderUnOutAmount;
                }
            }
            creditVariance.OutUnSettleAmount = 0;
            creditVariance.SaleSettleAmount = 0;
            creditVariance.ReceiveUnCancelAmount = 0;
            creditVariance.IncomeUnSettleAmount = 0;
            creditVariance.OutUnSettleAmountForAudit = 0;
            creditVariance.SaleSettleAmountForAudit = 0;
            creditVariance.ReceiveUnCancelAmountForAudit = 0;
            creditVariance.IncomeUnSettleAmountForAudit = 0;
            creditVariance.ExpenseSettleAmount = 0;
            creditVariance.ExpenseSettleAmountForAudit = 0;
            return creditVariance;
        }

        /// <summary>
        /// For each row, sums the tax amount not yet used by delivery or sale-out vouchers that
        /// have recorded credit, and negates rows being closed. Example: TaxAmount 1000, TaxPrice
        /// 10, Quantity 100, deliveries converting to 30 order units with DeliveryQuantity 30. The
        /// row gives 1000 - 30*10 = 700, or -700 if its change list names "isclose" and IsClose is
        /// true.
        /// </summary>
        private decimal GetCreditValueByBackwardVoucher(SaleOrderDTO saleOrderDTO)
        {
            decimal ret = 0;
            var operationStatus = this.GetOperationStatus();
            bool isRowClose = false;
            // When any row names "isclose" in its change list, only those rows are summed below;
            // otherwise every row is.
            saleOrderDTO.SaleOrderDetails.ToList().ForEach(item =>
            {
                if (item.ChangedProperty != null && item.ChangedProperty.Contains("isclose"))
                {
                    isRowClose = true;
                }
            });
            if (saleOrderDTO.SaleOrderDetails != null && saleOrderDTO.SaleOrderDetails.Count > 0)
            {
                foreach (SaleOrderDetailDTO item in saleOrderDTO.SaleOrderDetails)
                {
                    if (isRowClose == true && (item.ChangedProperty == null || !item.ChangedProperty.Contains("isclose")))
                    {
                        continue;
                    }

                    // Rows marked deleted are skipped, except during a delete operation, where
                    // they still count toward the value being removed.
                    if (operationStatus == "DeleteOperation" || item.Status != DTOStatus.Delete)
                    {
                        decimal amount = 0;
                        var deliveryDetails = GetExecDeliveryDetails(item);
                        var saleOutDetails = GetExecSaleOutDetails(item);
                        // With no recorded downstream rows, the whole tax amount is still open.
                        if ((deliveryDetails == null || deliveryDetails.Count <= 0)
                            && (saleOutDetails == null || saleOutDetails.Count <= 0))
                        {
                            amount = item.TaxAmount ?? 0;
                        }
                        if (deliveryDetails != null && deliveryDetails.Count > 0)
                        {
                            // A row delivered in full, with DeliveryQuantity at least a non-null
                            // Quantity, occupies nothing. Otherwise the delivered value at the
                            // order's tax price is subtracted.
                            if ((item.DeliveryQuantity ?? 0) >= item.Quantity && item.Quantity != null)
                            {
                                amount = 0;
                            }
                            else
                            {
                                amount = (item.TaxAmount ?? 0) - this.GetDeliveryDetailExecEffectAmount(item, deliveryDetails);
                            }
                        }
                        // Sale-out is checked after delivery. When both exist, the sale-out result
                        // replaces the delivery result rather than adding to it.
                        if (saleOutDetails != null && saleOutDetails.Count > 0)
                        {
                            if ((item.SaleOutQuantity ?? 0) >= item.Quantity && item.Quantity != null)
                            {
                                amount = 0;
                            }
                            else
                            {
                                amount = (item.TaxAmount ?? 0) - this.GetSaleOutDetailExecEffectAmount(item, saleOutDetails);
                            }
                        }

                        // A close releases the open value by flipping its sign. A reopen (IsClose
                        // false) keeps it positive so the value is occupied again.
                        if (item.ChangedProperty != null && item.ChangedProperty.Contains("isclose"))
                        {
                            if (item.IsClose == true)
                            {
                                amount = -amount;
                            }
                        }
                        ret = ret + amount;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Used when an edit toggles row close flags. Returns zero when the order carries no
        /// "__old_dto__" dynamic field, even though the rows below are compared with the OldDTO
        /// property. A row is skipped when its close flag equals that of its old row. Rows with no
        /// ID, or with no matching old row, still contribute.
        /// </summary>
        private decimal GetCreditValueByBackwardVoucher(SaleOrderDTO saleOrderDTO, bool isRowClose)
        {
            decimal ret = 0;

            var operationStatus = this.GetOperationStatus();
            if (saleOrderDTO.GetDynamicFieldValue("__old_dto__") == null)
            {
                return Decimal.Zero;
            }
            if (saleOrderDTO.SaleOrderDetails != null && saleOrderDTO.SaleOrderDetails.Count > 0)
            {
                foreach (SaleOrderDetailDTO item in saleOrderDTO.SaleOrderDetails)
                {
                    if (operationStatus == "DeleteOperation" || item.Status != DTOStatus.Delete)
                    {
                        if (item.ID != null)
                        {
                            var oldItem = OldDTO.SaleOrderDetails.FirstOrDefault(it => it.ID.ToString().Equals(item.ID.ToString()));
                            if (oldItem != null && oldItem.IsClose == item.IsClose)
                            {
                                continue;
                            }
                        }

                        decimal amount = 0;
                        var deliveryDetails = GetExecDeliveryDetails(item);
                        var saleOutDetails = GetExecSaleOutDetails(item);
                        if ((deliveryDetails == null || deliveryDetails.Count <= 0)
                            && (saleOutDetails == null || saleOutDetails.Count <= 0))
                        {
                            amount = item.TaxAmount ?? 0;
                        }
                        if (deliveryDetails != null && deliveryDetails.Count > 0)
                        {
                            if ((item.DeliveryQuantity ?? 0) >= item.Quantity && item.Quantity != null)
                            {
                                amount = 0;
                            }
                            else
                            {
                                amount = (item.TaxAmount ?? 0) - this.GetDeliveryDetailExecEffectAmount(item, deliveryDetails);
                            }
                        }
                        if (saleOutDetails != null && saleOutDetails.Count > 0)
                        {
                            if ((item.SaleOutQuantity ?? 0) >= item.Quantity && item.Quantity != null)
                            {
                                amount = 0;
                            }
                            else
                            {
                                amount = (item.TaxAmount ?? 0) - this.GetSaleOutDetailExecEffectAmount(item, saleOutDetails);
                            }
                        }

                        // Here the sign depends only on the new IsClose, with no check of the
                        // change list, unlike the other overload.
                        if (item.IsClose == true)
                        {
                            ret = ret - amount;
                        }
                        else
                        {
                            ret = ret + amount;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Finds delivery rows made directly from this order row, or from a delivery that was
        /// itself made from this order row. Only deliveries whose HasRecordCredit is 1 are kept.
        /// Only the listed fields are loaded, and unit and quantity are what the valuation below
        /// reads.
        /// </summary>
        private IList GetExecDeliveryDetails(SaleOrderDetailDTO saleOrderDetailDTO)
        {
            var saleDelivery = new SaleDeliveryBP();
            var fields = " SaleDeliveryDetailDTO.ID,SaleDeliveryDetailDTO.idsourcevouchertype, SaleDeliveryDetailDTO.SaleDelivery.ID, SaleDeliveryDetailDTO.SaleDelivery.VoucherState, SaleDeliveryDetailDTO.SaleDelivery.IdsettleCustomer, SaleDeliveryDetailDTO.SaleDelivery.Idclerk, SaleDeliveryDetailDTO.Unit.*, SaleDeliveryDetailDTO.quantity, SaleDeliveryDetailDTO.taxPrice, SaleDeliveryDetailDTO.taxAmount ";
            var conditionWhereSql = string.Format(" ((idsourcevouchertype = {0} AND sourceVoucherDetailId = {1}) OR (idsourcevouchertype = {2} AND sourceVoucherDetailId IN (SELECT id FROM SA_SaleDelivery_b WHERE idsourcevouchertype = {0} AND sourceVoucherDetailId = {1}))) AND ISNULL(SaleDelivery.HasRecordCredit, 0) = '1' ", VoucherType.SaleOrder.ID, saleOrderDetailDTO.ID, VoucherType.SaleDelivery.ID);
            return saleDelivery.FindDetailList(fields, conditionWhereSql);
        }

        /// <summary>
        /// Finds stock record rows made directly from this order row, plus sale-out or distribution
        /// rows whose SourceOrderDetailId points to it. Only records whose HasRecordCredit is 1 are
        /// kept. The list feeds GetSaleOutDetailExecEffectAmount.
        /// </summary>
        private IList GetExecSaleOutDetails(SaleOrderDetailDTO saleOrderDetailDTO)
        {
            var saleDispatch = ServiceFactory.getService() as ISaleDispatch;
            var fields = " RDRecordDetailDTO.ID, RDRecordDetailDTO.RDRecord.ID, RDRecordDetailDTO.RDRecord.Idclerk, RDRecordDetailDTO.RDRecord.IdSettleCustomer, RDRecordDetailDTO.Unit.*, RDRecordDetailDTO.CumulativeSaleDispatchQuantity, RDRecordDetailDTO.Quantity, RDRecordDetailDTO.TaxSalePrice, RDRecordDetailDTO.TaxSaleAmount ";
            var conditionWhereSql = string.Format(" ((idsourcevouchertype = {0} AND sourceVoucherDetailId = {1}) OR (idsourcevouchertype IN ({2}, {3}) AND SourceOrderDetailId = {1})) AND ISNULL(RDRecord.HasRecordCredit, 0) = '1' ", VoucherType.SaleOrder.ID, saleOrderDetailDTO.ID, VoucherType.SaleOut.ID, VoucherType.Distribution.ID);
            return saleDispatch.FindDetailList(fields, conditionWhereSql);
        }

        /// <summary>
        /// Values each delivery row at the order row's tax price, after converting its quantity
        /// into the order row's unit, so the delivery's own price never matters. Example: a
        /// delivery converting to 2 order units at TaxPrice 50 adds 100. A null converted quantity
        /// or price adds zero.
        /// </summary>
        private decimal GetDeliveryDetailExecEffectAmount(SaleOrderDetailDTO saleOrderDetailDTO, IList saleDeliveryDetails)
        {
            decimal amount = 0;
            if (saleDeliveryDetails != null && saleDeliveryDetails.Count > 0)
            {
                foreach (var saleDeliveryDetail in saleDeliveryDetails)
                {
                    var tempDetail = saleDeliveryDetail as SaleDeliveryDetailDTO;
                    amount = amount + ((ConvertQuantityToSource(saleOrderDetailDTO.Unit, tempDetail.Unit, tempDetail.Quantity) ?? 0) * (saleOrderDetailDTO.TaxPrice ?? 0));
                }
            }
            return amount;
        }

        /// <summary>
        /// Same valuation as for deliveries. The TaxSaleAmount loaded by the query is not read;
        /// only the converted quantity times the order tax price is used.
        /// </summary>
        private decimal GetSaleOutDetailExecEffectAmount(SaleOrderDetailDTO saleOrderDetailDTO, IList saleOutDetails)
        {
            decimal amount = 0;
            if (saleOutDetails != null && saleOutDetails.Count > 0)
            {
                foreach (var saleOutDetail in saleOutDetails)
                {
                    var tempDetail = saleOutDetail as RDRecordDetailDTO;
                    amount = amount + ((ConvertQuantityToSource(saleOrderDetailDTO.Unit, tempDetail.Unit, tempDetail.Quantity)
                        ?? 0) * (saleOrderDetailDTO.TaxPrice ?? 0));
                }
            }
            return amount;
        }

        /// <summary>
        /// Sums the value each row still has open. For a positive row that is TaxAmount minus
        /// ExecutedQuantity*TaxPrice, never below zero and zero when closed. Example: TaxAmount
        /// 1000, TaxPrice 10, ExecutedQuantity 40 gives 600. Because the result is nullable, an
        /// open positive row with a null TaxAmount makes the whole sum null.
        /// </summary>
        private decimal? GetCreditValueByDto(SaleOrderDTO dto)
        {
            decimal? ret = 0;
            var operationStatus = this.GetOperationStatus();
            foreach (SaleOrderDetailDTO item in dto.SaleOrderDetails)
            {
                // Same deleted-row rule as the backward walk: deleted rows count only when the
                // operation itself is a delete.
                if (operationStatus == "DeleteOperation" || item.Status != DTOStatus.Delete)
                {
                    var amount = item.TaxAmount;
                    // Executed value is priced at the order's tax price; a null in either factor
                    // makes it zero.
                    var excutedAmount = (item.ExecutedQuantity * item.TaxPrice) ?? 0;
                    // Negative (return) rows add their amount unchanged when nothing has executed.
                    // Otherwise they add executed minus amount. Example: amount -500 with 200
                    // executed gives 700.
                    if (amount < 0)
                    {
                        if (excutedAmount == 0)
                        {
                            ret = ret + amount;
                        }
                        else
                        {
                            ret = ret + (excutedAmount - amount);
                        }
                    }
                    else
                    {
                        // Execution that reaches or passes the ordered quantity sets amount to the
                        // executed value, so the difference below is zero. The non-zero test keeps
                        // rows where both quantities are zero out of this case.
                        if (((item.Quantity ?? 0) != 0 || (item.ExecutedQuantity ?? 0) != 0)
                            && (item.ExecutedQuantity ?? 0) >= item.Quantity)
                        {
                            amount = excutedAmount;
                        }

                        // Over-executed and closed rows add nothing, so a positive row never
                        // lowers the total.
                        if (amount - excutedAmount < 0 || item.IsClose)
                        {
                            ret = ret + 0;
                        }
                        else
                        {
                            ret = ret + (amount - excutedAmount);
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns an empty dictionary when the order has no clerk, so clerk credit is left alone.
        /// Otherwise it returns one entry keyed by the clerk ID string.
        /// </summary>
        private Dictionary<string, CreditOccupancyDTO> GetCreditVarianceByClerk(SaleOrderDTO dto, string creditCaculateOccasion, EnumItem operationType = null)
        {
            var ret = new Dictionary<string, CreditOccupancyDTO>();
            if (dto.Idclerk != null)
            {
                var dtoVariance = new CreditOccupancyDTO();
                dtoVariance = this.GetCreditVariance(dto, creditCaculateOccasion, operationType);
                dtoVariance.Clerk = dto.Clerk;
                dtoVariance.Idclerk = dto.Idclerk;
                ret.Add(dto.Idclerk.ToString(), dtoVariance);
            }
            return ret;
        }

        /// <summary>
        /// Each branch returns signed changes keyed by settle customer ID string. Add is positive,
        /// delete and unaudit are negated, edit is the difference, close negates the two order
        /// amounts, and open and audit are positive. An unrecognised operation returns an empty
        /// dictionary.
        /// </summary>
        protected override Dictionary<string, CreditOccupancyDTO> GetCreditValueByCustomer(EnumItem operationType)
        {
            var ret = new Dictionary<string, CreditOccupancyDTO>();
            CreditOccupancyDTO old = null;
            CreditOccupancyDTO cur = null;
            if (operationType.Code == OperationType.Add.Code)
            {
                cur = this.GetCreditVarianceByCustomer(CurrentDTO, HasAuditProcess ? "SAVE" : "BOTH");
                ret.Add(CurrentDTO.IdsettleCustomer.ToString(), cur);
            }
            else if (operationType.Code == OperationType.Delete.Code)
            {
                old = this.GetCreditVarianceByCustomer(OldDTO, HasAuditProcess ? "SAVE" : "BOTH");
                old = -old;
                ret.Add(OldDTO.IdsettleCustomer.ToString(), old);
            }
            else if (operationType.Code == OperationType.Edit.Code)
            {
                // Customer IDs are compared as lower-cased strings. When the settle customer
                // changed, the old customer is released by the full old value and the new one is
                // charged the full new value, rather than by a difference.
                if (OldDTO.IdsettleCustomer.ToString().ToLower() == CurrentDTO.IdsettleCustomer.ToString().ToLower())
                {
                    // An "IsChanged" field on the current order forces "BOTH" even under an audit
                    // process, so the audited figure moves too. Old and new always use the same
                    // occasion, so their difference stays consistent.
                    old = this.GetCreditVarianceByCustomer(OldDTO, HasAuditProcess && CurrentDTO.GetFieldValue("IsChanged") == null ? "SAVE" : "BOTH");
                    cur = this.GetCreditVarianceByCustomer(CurrentDTO, HasAuditProcess && CurrentDTO.GetFieldValue("IsChanged") == null ? "SAVE" : "BOTH");
                    cur = cur - old;
                    ret.Add(CurrentDTO.IdsettleCustomer.ToString(), cur);
                }
                else
                {
                    old = this.GetCreditVarianceByCustomer(OldDTO, HasAuditProcess && CurrentDTO.GetFieldValue("IsChanged") == null ? "SAVE" : "BOTH");
                    cur = this.GetCreditVarianceByCustomer(CurrentDTO, HasAuditProcess && CurrentDTO.GetFieldValue("IsChanged") == null ? "SAVE" : "BOTH");
                    old = -old;
                    ret.Add(OldDTO.IdsettleCustomer.ToString(), old);
                    ret.Add(CurrentDTO.IdsettleCustomer.ToString(), cur);
                }
            }
            else if (operationType.Code == OperationType.Close.Code)
            {
                // Close measures the current order and negates only the two order amounts. When
                // the constructor's operation type is also Close, the audit amount comes from the
                // backward-voucher walk, which already signs rows by their close flag.
                cur = this.GetCreditVarianceByCustomer(CurrentDTO, "BOTH");
                cur.OrderUnOutAmount = 0 - cur.OrderUnOutAmount;
                cur.OrderUnOutAmountForAudit = 0 - cur.OrderUnOutAmountForAudit;
                ret.Add(CurrentDTO.IdsettleCustomer.ToString(), cur);
            }
            else if (operationType.Code == OperationType.Open.Code)
            {
                cur = this.GetCreditVarianceByCustomer(CurrentDTO, "BOTH");
                ret.Add(CurrentDTO.IdsettleCustomer.ToString(), cur);
            }
            else if (operationType.Code == OperationType.Audit.Code)
            {
                cur = this.GetCreditVarianceByCustomer(CurrentDTO, "AUDIT");
                ret.Add(CurrentDTO.IdsettleCustomer.ToString(), cur);
            }
            else if (operationType.Code == OperationType.UnAudit.Code)
            {
                // Passing the operation type lets the "AUDIT" branch fill the amount even when
                // workflow and recorded credit would skip it. The negation then reverses what
                // audit added.
                old = this.GetCreditVarianceByCustomer(OldDTO, "AUDIT", operationType);
                old = -old;
                ret.Add(OldDTO.IdsettleCustomer.ToString(), old);
            }
            return ret;
        }

        /// <summary>
        /// Adds earnest money to ReceiveUnCancelAmountForAudit of each entry in the map built by
        /// the methods above, which works for both customer and clerk maps. With an audit process
        /// it acts only on Audit. Without one it acts on Add and Edit; other operations run the
        /// loop with no effect.
        /// </summary>
        public override void SpecialCaculateCreditValue(Dictionary<string, CreditOccupancyDTO> creditValue, EnumItem operationType)
        {
            if (HasAuditProcess && operationType.Code != OperationType.Audit.Code)
            {
                return;
            }

            // Nothing to adjust when the new original-currency earnest money is zero and the old
            // side is absent or also has zero earnest money. The old side is tested on
            // EarnestMoney, not OrigEarnestMoney.
            if (OldDTO == null && (CurrentDTO.OrigEarnestMoney ?? 0) == 0)
            {
                return;
            }
            if (OldDTO != null && (OldDTO.EarnestMoney ?? 0) == 0 && (CurrentDTO.OrigEarnestMoney ?? 0) == 0)
            {
                return;
            }

            // These keys match the string IDs used as dictionary keys. The customer key comes from
            // IdsettleCustomer, like the keys GetCreditValueByCustomer writes.
            var curCustomer = CurrentDTO.Idcustomer == null ? string.Empty : CurrentDTO.IdsettleCustomer.ToString();
            var curCerky = CurrentDTO.Idclerk == null ? string.Empty : CurrentDTO.Idclerk.ToString();

            var oldCustomer = OldDTO == null || OldDTO.Idcustomer == null ? string.Empty : OldDTO.IdsettleCustomer.ToString();
            var oldClerk = OldDTO == null || OldDTO.Idclerk == null ? string.Empty : OldDTO.Idclerk.ToString();

            // Only the current earnest money is converted to native currency with the current
            // order's currency and rate. The old amount is used as stored in EarnestMoney.
            var tempEarnestMoney = SCMOperation.FromOriginalityToNative(CurrentDTO.Currency, CurrentDTO.OrigEarnestMoney, CurrentDTO.ExchangeRate, 2);

            foreach (var item in creditValue)
            {
                // Add and Audit add the converted earnest money to every entry.
                if (operationType.Code == OperationType.Add.Code || operationType.Code == OperationType.Audit.Code)
                {
                    var creditDto = item.Value;
                    creditDto.ReceiveUnCancelAmountForAudit = creditDto.ReceiveUnCancelAmountForAudit + tempEarnestMoney;
                }
                else if (operationType.Code == OperationType.Edit.Code)
                {
                    // Edit assigns rather than adds, starting from ReceiveUnCancelAmount, which
                    // GetCreditVariance zeroed. A key only on the old side therefore gets minus
                    // the old earnest money. Example: old 200, new 300 for the same customer gives
                    // 0 + 300 - 200 = 100, and a new-only key gets 300.
                    if (((item.Key.ToLower() == oldCustomer.ToLower() && item.Key.ToLower() != curCustomer.ToLower())
                        || (item.Key.ToLower() == oldClerk.ToLower() && item.Key.ToLower() != curCerky.ToLower())))
                    {
                        var creditDto = item.Value;
                        creditDto.ReceiveUnCancelAmountForAudit = item.Value.ReceiveUnCancelAmount - OldDTO.EarnestMoney;
                    }
                    else if ((item.Key.ToLower() == oldCustomer.ToLower()
                              && item.Key.ToLower() == curCustomer.ToLower())
                             || (item.Key.ToLower() == oldClerk.ToLower()
                                 && item.Key.ToLower() == curCerky.ToLower()))
                    {
                        var creditDto = item.Value;
                        creditDto.ReceiveUnCancelAmountForAudit = (item.Value.ReceiveUnCancelAmount + tempEarnestMoney) - OldDTO.EarnestMoney;
                    }
                    else if ((item.Key.ToLower() == curCustomer.ToLower()
                              && item.Key.ToLower() != oldCustomer.ToLower())
                             || (item.Key.ToLower() == curCerky.ToLower()
                                 && item.Key.ToLower() != oldClerk.ToLower()))
                    {
                        var creditDto = item.Value;
                        creditDto.ReceiveUnCancelAmountForAudit = item.Value.ReceiveUnCancelAmount + tempEarnestMoney;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the customer version with clerk-keyed maps. Delete, close and unaudit negate
        /// only the two order amounts, not the whole DTO. An unrecognised operation returns null
        /// instead of an empty dictionary.
        /// </summary>
        protected override Dictionary<string, CreditOccupancyDTO> GetCreditValueByClerk(EnumItem operationType)
        {
            Dictionary<string, CreditOccupancyDTO> old = null;
            Dictionary<string, CreditOccupancyDTO> cur = null;
            string creditType = HasAuditProcess ? "SAVE" : "BOTH";

            if (operationType.Code == OperationType.Add.Code)
            {
                return this.GetCreditVarianceByClerk(CurrentDTO, creditType);
            }
            else if (operationType.Code == OperationType.Delete.Code)
            {
                old = this.GetCreditVarianceByClerk(OldDTO, creditType);
                foreach (var item in old)
                {
                    item.Value.OrderUnOutAmount = 0 - item.Value.OrderUnOutAmount;
                    item.Value.OrderUnOutAmountForAudit = 0 - item.Value.OrderUnOutAmountForAudit;
                }
                return old;
            }
            else if (operationType.Code == OperationType.Edit.Code)
            {
                old = this.GetCreditVarianceByClerk(OldDTO, HasAuditProcess && CurrentDTO.GetFieldValue("IsChanged") == null ? "SAVE" : "BOTH");
                cur = this.GetCreditVarianceByClerk(CurrentDTO, HasAuditProcess && CurrentDTO.GetFieldValue("IsChanged") == null ? "SAVE" : "BOTH");
                // Merges the maps. A clerk on both sides gets current minus old, and a clerk only
                // on the old side gets the old value negated. A clerk only on the current side
                // keeps the full current value, so a clerk change releases the old clerk and
                // charges the new one.
                foreach (var item in old)
                {
                    CreditOccupancyDTO v;
                    cur.TryGetValue(item.Key, out v);
                    if (v != null)
                    {
                        cur[item.Key] = v - item.Value;
                    }
                    else
                    {
                        cur.Add(item.Key, -item.Value);
                    }
                }
                return cur;
            }
            else if (operationType.Code == OperationType.Close.Code)
            {
                cur = this.GetCreditVarianceByClerk(CurrentDTO, "BOTH");
                foreach (var item in cur)
                {
                    item.Value.OrderUnOutAmount = 0 - item.Value.OrderUnOutAmount;
                    item.Value.OrderUnOutAmountForAudit = 0 - item.Value.OrderUnOutAmountForAudit;
                }
                return cur;
            }
            else if (operationType.Code == OperationType.Open.Code)
            {
                return this.GetCreditVarianceByClerk(CurrentDTO, "BOTH");
            }
            else if (operationType.Code == OperationType.Audit.Code)
            {
                return this.GetCreditVarianceByClerk(CurrentDTO, "AUDIT");
            }
            else if (operationType.Code == OperationType.UnAudit.Code)
            {
                old = this.GetCreditVarianceByClerk(OldDTO, "AUDIT", operationType);
                foreach (var item in old)
                {
                    item.Value.OrderUnOutAmount = 0 - item.Value.OrderUnOutAmount;
                    item.Value.OrderUnOutAmountForAudit = 0 - item.Value.OrderUnOutAmountForAudit;
                }
                return old;
            }
            return null;
        }
    }
}
