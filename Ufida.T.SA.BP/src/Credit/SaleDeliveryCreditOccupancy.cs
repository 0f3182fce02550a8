/*
 * Works out how one save, edit, delete, audit or unaudit of a sales delivery note changes credit
 * occupancy, per settlement customer or per clerk. The two overriding entry methods pick an
 * occasion (SAVE, AUDIT or BOTH) and measure the old note, the new note or both. They negate the
 * old figures and add the new ones. The per-note variance methods walk the rows and resolve each
 * row's source order, stock-out or delivery row through instance caches. They also record in
 * working-quantity maps how much of each source row this run moves. Only afterwards do the
 * correction methods read those maps to add rounding adjustments, so call order matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Data;
using Ufida.T.SA.BE;
using Ufida.T.SA.BP;
using Ufida.T.SA.DTO;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.SCM.DTO;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.ST.Interface;
using Ufida.T.SA.DTO.Credit;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.Domains;
using Ufida.T.ST.DTO;
using Ufida.T.BAP.BusinessApplication;
using Ufida.T.BAP.Base;

namespace Ufida.T.SA.BP.Credit
{
    /// <summary>
    /// 销售发货单信用占用
    /// </summary>
    public class SaleDeliveryCreditOccupancy : AbstractCreditOccupancy<SaleDeliveryDTO>
    {
        /// <summary>
        /// Source sales order rows keyed by order row id. SetDicSourceOrderDetailInfo fills it in
        /// one batch, GetSaleOrderDetail adds rows one at a time, and the order correction step
        /// reads it. It is not cleared between runs, so an order row loaded once is reused by later
        /// calls on the same object.
        /// </summary>
        private Dictionary<string, SaleOrderDetailDTO> dicSourceOrderDetailInfo = new Dictionary<string, SaleOrderDetailDTO>();
        /// <summary>
        /// Working quantity per order row id: the net quantity, in the order row's unit, that this
        /// run moves against each order row. The Create cases add a row's current quantity and the
        /// other cases subtract its previous quantity, so passes that add 5 and subtract 3 leave 2.
        /// </summary>
        private Dictionary<string, decimal?> dicOrderDalQuantity = new Dictionary<string, decimal?>();
        /// <summary>
        /// Source stock-out record rows keyed by the delivery row's SourceVoucherDetailId, each
        /// carrying its RDRecord header so that the clerk and settlement customer can be read. Like
        /// the order cache it survives between runs, and the out-unsettled correction walks its
        /// entries.
        /// </summary>
        private Dictionary<string, RDRecordDetailDTO> dicSourceRDRecorderDetailInfo = new Dictionary<string, RDRecordDetailDTO>();
        /// <summary>
        /// Working quantity per stock-out row id, built the same way as the order map. The
        /// stock-out rounding corrections read it to decide whether a row has been fully released.
        /// </summary>
        private Dictionary<string, decimal?> dicRDRecordDalQuantity = new Dictionary<string, decimal?>();
        /// <summary>
        /// Source rows of reversing delivery notes, keyed by the reversing row's
        /// SourceVoucherDetailId. It is filled only in invoice-accounting mode, where the
        /// correction step walks it per customer or per clerk.
        /// </summary>
        private Dictionary<string, SaleDeliveryDetailDTO> dicSourceDeliveryDetailInfo = new Dictionary<string, SaleDeliveryDetailDTO>();
        /// <summary>
        /// Working quantity per source delivery row id for reversing notes. The reversing rows'
        /// quantities are added or subtracted here after conversion into the source row's unit.
        /// </summary>
        private Dictionary<string, decimal?> dicCounteractDeliveryDetailDalQuantity = new Dictionary<string, decimal?>();
        private bool isFromCreditControl = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="oldDto">修改前的dto</param>
        /// <param name="dto">需要占用的dto</param>
        /// <param name="operationType">操作类型</param>
        public SaleDeliveryCreditOccupancy(SaleDeliveryDTO oldDto, SaleDeliveryDTO dto, EnumItem operationType)
        {
            this.OldDTO = oldDto;
            this.CurrentDTO = dto;
            //获取是否需要审核
            string voucherTypecode = ((dto != null ? dto.VoucherDate : oldDto.VoucherDate) < SaleOption.SystemInuseDate) ? VoucherType.OrigSaleDelivery.Code : VoucherType.SaleDelivery.Code;
            // Whether saving needs a later audit is looked up by voucher type. A note dated before
            // SaleOption.SystemInuseDate uses the OrigSaleDelivery code and any other note uses
            // the SaleDelivery code. The new note's date is used when there is a new note,
            // otherwise the old note's, so at least one of the two must be non-null.
            // HasAuditProcess then chooses between SAVE and BOTH in both entry methods and decides
            // which fields the corrections touch.
            this.HasAuditProcess = SaleOption.NeedAudit(voucherTypecode);
            // The flag comes only from a dynamic field on the new note and is false when there is
            // no new note, as happens on delete.
            isFromCreditControl = dto != null && dto.GetDynamicFieldValue("isFromCreditControl") != null && Convert.ToBoolean(dto.GetDynamicFieldValue("isFromCreditControl"));
            VoucherOperationType = operationType;
        }

        /// <summary>
        /// 获取信用额度占用值（按客户）
        /// </summary>
        /// <param name="operationType">操作类型</param>
        /// <returns>需要返回复合客户的信用额度占用值</returns>
        protected override Dictionary<string, CreditOccupancyDTO> GetCreditValueByCustomer(EnumItem operationType)
        {
            // Result map from settlement customer id text to that customer's net change. Every
            // branch uses Dictionary.Add, so each branch adds at most two keys and they must
            // differ.
            Dictionary<string, CreditOccupancyDTO> creditDtoValue = new Dictionary<string, CreditOccupancyDTO>();
            // Both working values start as empty DTOs. Subtracting a variance from the empty one
            // gives its negative, and that is how the old note's share is reversed below.
            CreditOccupancyDTO oldCreditValue = new CreditOccupancyDTO();
            CreditOccupancyDTO currentCreditValue = new CreditOccupancyDTO();

            // The three working-quantity maps are emptied at the start of every run because the
            // Edit branch fills them twice, once from the old note and once from the new one. The
            // correction step at the end then reads their combined totals. The source-row caches
            // are not emptied here, so rows fetched in an earlier call are reused.
            this.dicOrderDalQuantity.Clear();
            this.dicRDRecordDalQuantity.Clear();
            this.dicCounteractDeliveryDetailDalQuantity.Clear();
            // Add: only the new note is measured, and its variance goes whole to its settlement
            // customer, whose id must be set because ToString is called on it.
            if (operationType.Code == OperationType.Add.Code)
            {
                // With an audit process, saving counts only toward the save-time figures. Without
                // one, saving counts toward both save-time and audit-time figures.
                string creditCaculateOccasion = HasAuditProcess ? "SAVE" : "BOTH";
                currentCreditValue = GetCreditVarianceByCustomer(this.CurrentDTO, creditCaculateOccasion);
                creditDtoValue.Add(this.CurrentDTO.IdsettleCustomer.ToString(), currentCreditValue);
            }
            else if (operationType.Code == OperationType.Edit.Code)
            {
                string creditCaculateOccasion = HasAuditProcess ? "SAVE" : "BOTH";
                // The old note's contribution is negated so that, when added to the new note's,
                // the entry holds only the net change.
                oldCreditValue -= this.GetCreditVarianceByCustomer(this.OldDTO, creditCaculateOccasion);
                // The new note is measured after the old one, so its pass adds to working
                // quantities that the old pass has already reduced. The correction step at the end
                // then sees the net change.
                currentCreditValue = this.GetCreditVarianceByCustomer(this.CurrentDTO, creditCaculateOccasion);
                //判断结算客户是否有变化
                object oldCustom = this.OldDTO.IdsettleCustomer;
                object currentCustom = this.CurrentDTO.IdsettleCustomer;
                // Only the negated old value is stamped with the old customer id here. The new
                // value keeps the customer that GetCreditVarianceByCustomer set from the new note.
                oldCreditValue.Idcustomer = this.OldDTO.IdsettleCustomer;
                // The customer ids are compared as lower-case strings. When the customer is the
                // same, the two changes are merged into one entry; otherwise the old customer
                // receives the reversal and the new customer the new amount.
                if (oldCustom.ToString().ToLower() == currentCustom.ToString().ToLower())
                {
                    // Example: old note 500 and new note 800 for the same customer give -500 + 800
                    // = 300, in a single entry keyed by the new note's customer id text.
                    currentCreditValue += oldCreditValue;
                    creditDtoValue.Add(this.CurrentDTO.IdsettleCustomer.ToString(), currentCreditValue);
                }
                else
                {
                    // Example: the same notes moved from customer A to customer B give A -500 and
                    // B +800, so A's occupancy is released and B's is charged.
                    creditDtoValue.Add(this.OldDTO.IdsettleCustomer.ToString(), oldCreditValue);
                    creditDtoValue.Add(this.CurrentDTO.IdsettleCustomer.ToString(), currentCreditValue);
                }
            }
            else if (operationType.Code == OperationType.Delete.Code)
            {
                string creditCaculateOccasion = HasAuditProcess ? "SAVE" : "BOTH";
                // Delete: there is no new note, so the only entry is the old customer's negated
                // variance, which releases what the note held.
                oldCreditValue -= this.GetCreditVarianceByCustomer(this.OldDTO, creditCaculateOccasion);
                oldCreditValue.Idcustomer = this.OldDTO.IdsettleCustomer;
                creditDtoValue.Add(this.OldDTO.IdsettleCustomer.ToString(), oldCreditValue);
            }
            else if (operationType.Code == OperationType.Audit.Code)
            {
                // Audit: measured with the AUDIT occasion whether or not an audit process is
                // configured. Nothing from the old note is subtracted, and only the new note's
                // audit-time variance is recorded.
                currentCreditValue = this.GetCreditVarianceByCustomer(this.CurrentDTO, "AUDIT");
                creditDtoValue.Add(this.CurrentDTO.IdsettleCustomer.ToString(), currentCreditValue);
            }
            else if (operationType.Code == OperationType.UnAudit.Code)
            {
                // Unaudit passes the operation type so that amounts skipped at audit because of
                // recorded credit are still reversed here.
                oldCreditValue -= this.GetCreditVarianceByCustomer(this.OldDTO, "AUDIT", operationType);
                // Unaudit: the old note's audit-time variance is negated under its settlement
                // customer, and the new note is not read.
                oldCreditValue.Idcustomer = this.OldDTO.IdsettleCustomer;
                creditDtoValue.Add(this.OldDTO.IdsettleCustomer.ToString(), oldCreditValue);
            }
            // The rounding corrections are added in place to the entries of creditDtoValue. A
            // customer with no entry in the map receives no correction.
            this.AjdustMistakeByCustomer(creditDtoValue, operationType);
            return creditDtoValue;
        }

        /// <summary>
        /// 获取信用额度占用值（按业务员）
        /// </summary>
        /// <param name="operationType">操作类型</param>
        /// <returns>需要返回复合业务员的信用额度占用值</returns>
        protected override Dictionary<string, CreditOccupancyDTO> GetCreditValueByClerk(EnumItem operationType)
        {
            // Result map from clerk id text to net change. It is built from the negated old-note
            // map and the new-note map, which are filled according to the operation type.
            Dictionary<string, CreditOccupancyDTO> creditDtoValue = new Dictionary<string, CreditOccupancyDTO>();
            Dictionary<string, CreditOccupancyDTO> oldCreditDtoValue = new Dictionary<string, CreditOccupancyDTO>();
            Dictionary<string, CreditOccupancyDTO> currntCreditDtoValue = new Dictionary<string, CreditOccupancyDTO>();

            // Cleared for the same reason as in the customer path, so that the clerk corrections
            // see only this run's quantities.
            this.dicOrderDalQuantity.Clear();
            this.dicRDRecordDalQuantity.Clear();
            this.dicCounteractDeliveryDetailDalQuantity.Clear();
            if (operationType.Code == OperationType.Add.Code)
            {
                string creditCaculateOccasion = HasAuditProcess ? "SAVE" : "BOTH";
                // Add: only the new note's per-clerk figures are taken, and the old map stays
                // empty.
                currntCreditDtoValue = this.GetCreditVarianceByClerk(this.CurrentDTO, creditCaculateOccasion);
            }
            else if (operationType.Code == OperationType.Edit.Code)
            {
                string creditCaculateOccasion = HasAuditProcess ? "SAVE" : "BOTH";
                // Edit: both notes are measured, the old one first, so the working quantities hold
                // the net change by the end.
                oldCreditDtoValue = this.GetCreditVarianceByClerk(this.OldDTO, creditCaculateOccasion);
                currntCreditDtoValue = this.GetCreditVarianceByClerk(this.CurrentDTO, creditCaculateOccasion);
            }
            else if (operationType.Code == OperationType.Delete.Code)
            {
                string creditCaculateOccasion = HasAuditProcess ? "SAVE" : "BOTH";
                oldCreditDtoValue = this.GetCreditVarianceByClerk(this.OldDTO, creditCaculateOccasion);
            }
            else if (operationType.Code == OperationType.Audit.Code)
            {
                // Audit and unaudit mirror the customer path. Both use the AUDIT occasion, and the
                // operation type is passed only for unaudit so that the audit-time skip does not
                // apply.
                currntCreditDtoValue = this.GetCreditVarianceByClerk(this.CurrentDTO, "AUDIT");
            }
            else if (operationType.Code == OperationType.UnAudit.Code)
            {
                oldCreditDtoValue = this.GetCreditVarianceByClerk(this.OldDTO, "AUDIT", operationType);
            }
            if (oldCreditDtoValue != null && oldCreditDtoValue.Count > 0)
            {
                // Each old clerk entry is reversed by subtracting it from a fresh DTO before the
                // new figures are merged in.
                foreach (KeyValuePair<string, CreditOccupancyDTO> kvPair in oldCreditDtoValue)
                {
                    if (!creditDtoValue.ContainsKey(kvPair.Key))
                    {
                        CreditOccupancyDTO tempValue = new CreditOccupancyDTO();
                        // The old clerk amounts are negated the same way the customer figures are,
                        // and the new amounts are added on top for the same clerk.
                        tempValue -= kvPair.Value;
                        // The clerk id is copied onto the negated value so that the entry still
                        // names its clerk.
                        tempValue.Idclerk = kvPair.Value.Idclerk;
                        creditDtoValue.Add(kvPair.Key, tempValue);
                    }
                    else
                    {
                        //同一业务员，直接加增量值
                        creditDtoValue[kvPair.Key] = creditDtoValue[kvPair.Key] - kvPair.Value;
                    }
                }
            }
            // The new figures are then merged by clerk key. Example: clerk A with old 300 and new
            // 500 gives -300 + 500 = 200, while clerk B, found only on the new note, keeps its
            // 500.
            if (currntCreditDtoValue != null && currntCreditDtoValue.Count > 0)
            {
                foreach (KeyValuePair<string, CreditOccupancyDTO> kvPair in currntCreditDtoValue)
                {
                    if (!creditDtoValue.ContainsKey(kvPair.Key))
                    {
                        creditDtoValue.Add(kvPair.Key, kvPair.Value);
                    }
                    else
                    {
                        //同一业务员，直接加增量值
                        creditDtoValue[kvPair.Key] += kvPair.Value;
                    }
                }
            }
            // The corrections are keyed by clerk id, which matches the keys used in this map.
            this.AjdustMistakeByClerk(creditDtoValue, operationType);
            return creditDtoValue;
        }

        /// <summary>
        /// Measures one note's occupancy for its settlement customer. The delivered value not yet
        /// invoiced or settled is summed row by row into countDeliverUnTakeFee. That total is then
        /// combined with the order unsent change, the unpaid settlement amount and the prepayment.
        /// Along the way the method fills the source caches and working-quantity maps that the
        /// correction step reads. In this class operationType is passed only for unaudit.
        /// </summary>
        private CreditOccupancyDTO GetCreditVarianceByCustomer(SaleDeliveryDTO dto, string creditCaculateOccasion, EnumItem operationType = null)
        {
            // Running total of delivered value not yet taken up by invoice or settlement, held as
            // a nullable decimal. A null term in any addition makes the total null.
            decimal? countDeliverUnTakeFee = 0;

            // This service is cast below to IVoucherFindService<RDRecordDTO> and used only to
            // query stock-out rows.
            ISaleDispatch service = ServiceFactory.getService<ISaleDispatch>();
            // These are the instance's old and new notes, not the argument. So the
            // previous-quantity lookups and the reversing check refer to the edit as a whole, even
            // on the old-note pass.
            SaleDeliveryDTO oldDto = this.OldDTO;
            SaleDeliveryDTO currentDto = this.CurrentDTO;
            // Compared below with CreateOperation, UpdateOperation and DeleteOperation. Any other
            // value leaves both quantities of a row at 0.
            string operationStatus = this.GetOperationStatus();
            // One status for the whole note passed in. Inside an update it selects, for every row,
            // between the two quantity rules.
            string detailStatus = GetUpdateStatus(dto);
            //如果开启业务过账模式
            bool hasProcessNode = ServiceFactory.getService<IVoucherTypeService>().IsNeedWorkFlow("SA04");
            SaleDeliveryDetailDTO detail;
            // When billing runs through invoices, delivered but uninvoiced value is counted per
            // row. Otherwise only rows drawn from stock-out records change the unsent value here,
            // and settlement is handled in GetSaleSettleVariance.
            if (this.IsInvoiceAccount)
            {
                for (int i = 0; i < dto.SaleDeliveryDetails.Count; i++)
                {
                    detail = dto.SaleDeliveryDetails[i];
                    // Rows marked deleted are still counted when the whole note is being deleted,
                    // because their old occupancy must be released.
                    if (operationStatus != "DeleteOperation" && detail.Status == DTOStatus.Delete)
                    {
                        continue;
                    }
                    // Reversing note: each row gives back part of a source delivery row, so the
                    // change is worked out on the source row's uninvoiced value rather than on
                    // this row's own amount.
                    if (dto.IsCounteractDelivery)
                    {
                        SaleDeliveryDetailDTO sourceDeliveryDetailInfo = null;
                        //红字发货单的来源发货单行
                        if (this.dicSourceDeliveryDetailInfo.ContainsKey(detail.SourceVoucherDetailId.ToString()))
                        {
                            sourceDeliveryDetailInfo = this.dicSourceDeliveryDetailInfo[detail.SourceVoucherDetailId.ToString()];
                        }
                        else
                        {
                            // The source row may already be attached to the reversing row as a
                            // dynamic field. It is queried only when it is not attached.
                            sourceDeliveryDetailInfo = detail.GetDynamicFieldValue(SCMEnum.DynamicScmSourceDetail) as SaleDeliveryDetailDTO;
                            if (sourceDeliveryDetailInfo == null)
                            {
                                // The query asks for the header clerk and customer, the unit, the
                                // quantities, the invoiced quantity and the prices. Element 0 is
                                // read without a count check, so the source row must exist.
                                sourceDeliveryDetailInfo = (new SaleDeliveryBP()).FindDetailList("SaleDeliveryDetailDTO.ID,SaleDeliveryDetailDTO.SaleDelivery.ID,SaleDeliveryDetailDTO.SaleDelivery.Idclerk,SaleDeliveryDetailDTO.SaleDelivery.IdsettleCustomer,SaleDeliveryDetailDTO.Unit.*,SaleDeliveryDetailDTO.CounteractQuntity,SaleDeliveryDetailDTO.Quantity,SaleDeliveryDetailDTO.InvoiceQuantity,SaleDeliveryDetailDTO.TaxPrice,SaleDeliveryDetailDTO.TaxAmount", " SaleDeliveryDetailDTO.ID=\'" + ToSqlValue(detail.SourceVoucherDetailId) + "\' ")[0] as SaleDeliveryDetailDTO;
                            }
                            // The source row is cached by source detail id, so later calls and the
                            // correction step read the same object.
                            this.dicSourceDeliveryDetailInfo.Add(detail.SourceVoucherDetailId.ToString(), sourceDeliveryDetailInfo);
                        }
                        // A zero working entry is created once per source row so that the updates
                        // below can add to it.
                        if (!this.dicCounteractDeliveryDetailDalQuantity.ContainsKey(sourceDeliveryDetailInfo.ID.ToString()))
                        {
                            this.dicCounteractDeliveryDetailDalQuantity.Add(sourceDeliveryDetailInfo.ID.ToString(), 0);
                        }
                        //nCurrentExecuteQuantity 本单存货数量,需要换算到来源单据上
                        decimal? nCurrentExecuteQuantity = 0;
                        decimal? nCurrentDalNegativeQuantity = 0;
                        // In an update with status Create, the row's previous quantity from the
                        // old note feeds the unsent calculation, and its current quantity is added
                        // to the working total. Otherwise the previous quantity is used for both
                        // and is subtracted. Example: previous 3 and current 5 give +5 in the
                        // Create case and -3 otherwise.
                        if (operationStatus == "UpdateOperation")
                        {
                            if (detailStatus == "Create")
                            {
                                // Quantities are converted from this row's unit into the source
                                // row's unit so that they can be set against the source row's own
                                // quantities.
                                nCurrentExecuteQuantity = this.ConvertQuantityToSource(sourceDeliveryDetailInfo.Unit, detail.Unit, this.GetOldQuantity(oldDto, detail.ID));
                                nCurrentDalNegativeQuantity = this.ConvertQuantityToSource(sourceDeliveryDetailInfo.Unit, detail.Unit, detail.Quantity);
                                this.dicCounteractDeliveryDetailDalQuantity[sourceDeliveryDetailInfo.ID.ToString()] = this.dicCounteractDeliveryDetailDalQuantity[sourceDeliveryDetailInfo.ID.ToString()] + nCurrentDalNegativeQuantity;
                            }
                            else
                            {
                                nCurrentExecuteQuantity = this.ConvertQuantityToSource(sourceDeliveryDetailInfo.Unit, detail.Unit, this.GetOldQuantity(oldDto, detail.ID));
                                nCurrentDalNegativeQuantity = nCurrentExecuteQuantity;
                                this.dicCounteractDeliveryDetailDalQuantity[sourceDeliveryDetailInfo.ID.ToString()] = this.dicCounteractDeliveryDetailDalQuantity[sourceDeliveryDetailInfo.ID.ToString()] - nCurrentDalNegativeQuantity;
                            }
                        }
                        else if (operationStatus == "CreateOperation")
                        {
                            // A new note held nothing before, so only its current quantity counts.
                            nCurrentExecuteQuantity = 0;
                            nCurrentDalNegativeQuantity = this.ConvertQuantityToSource(sourceDeliveryDetailInfo.Unit, detail.Unit, detail.Quantity);
                            this.dicCounteractDeliveryDetailDalQuantity[sourceDeliveryDetailInfo.ID.ToString()] = this.dicCounteractDeliveryDetailDalQuantity[sourceDeliveryDetailInfo.ID.ToString()] + nCurrentDalNegativeQuantity;
                        }
                        else if (operationStatus == "DeleteOperation")
                        {
                            // Delete releases the previous quantity, and the row's current
                            // quantity is not read.
                            nCurrentExecuteQuantity = this.ConvertQuantityToSource(sourceDeliveryDetailInfo.Unit, detail.Unit, this.GetOldQuantity(oldDto, detail.ID));
                            nCurrentDalNegativeQuantity = nCurrentExecuteQuantity;
                            this.dicCounteractDeliveryDetailDalQuantity[sourceDeliveryDetailInfo.ID.ToString()] = this.dicCounteractDeliveryDetailDalQuantity[sourceDeliveryDetailInfo.ID.ToString()] - nCurrentDalNegativeQuantity;
                        }
                        // Absolute values are used because reversed quantities are stored with a
                        // negative sign, as in the example below.
                        decimal counteractQuantity = Math.Abs(sourceDeliveryDetailInfo.CounteractQuntity.GetValueOrDefault());
                        // This row's previous quantity in source units, taken as a positive number
                        // so that it can be removed from the reversed total.
                        decimal deliveryQuantity = Math.Abs(nCurrentExecuteQuantity.GetValueOrDefault());
                        if (oldDto != null && currentDto != null && currentDto.IsCounteractDelivery && !oldDto.IsCounteractDelivery)
                        {
                            // When an ordinary note is turned into a reversing one, its old
                            // quantity was never counted against the source row, so nothing is
                            // added back for it.
                            deliveryQuantity = 0;
                        }
                        // Quantity of the source delivery row treated as already consumed: its
                        // reversed quantity plus its invoiced quantity, less what this note held
                        // before. Example: source Quantity 10, CounteractQuntity -3,
                        // InvoiceQuantity 4, this row previously 2 gives 3 - 2 + 4 = 5.
                        decimal invoicedQuantity = counteractQuantity - deliveryQuantity + sourceDeliveryDetailInfo.InvoiceQuantity.GetValueOrDefault();
                        //先扣减原来的未开票金额，再加上本次变化后的未开票金额
                        countDeliverUnTakeFee = countDeliverUnTakeFee - (sourceDeliveryDetailInfo.Quantity - invoicedQuantity) * sourceDeliveryDetailInfo.TaxPrice.GetValueOrDefault();
                        // The first line removes the source row's previous uninvoiced value and
                        // this line adds the new one. With the numbers above, TaxPrice 10 and a
                        // new reversing quantity of -4: -(10 - 5) * 10 + (10 - (5 + 4)) * 10 = -50
                        // + 10 = -40.
                        countDeliverUnTakeFee = countDeliverUnTakeFee + (sourceDeliveryDetailInfo.Quantity - (invoicedQuantity - nCurrentDalNegativeQuantity)) * sourceDeliveryDetailInfo.TaxPrice.GetValueOrDefault();
                    }
                    else
                    {
                        // Rows with no source, or sourced from a sales order or another delivery,
                        // add their own tax amount as delivered but uninvoiced value. The order
                        // side of such rows is handled separately by
                        // GetOrderUnOutVarianceByCustomer.
                        if (detail.SourceVoucherType == null
                            || detail.SourceVoucherType.Code == VoucherType.SaleOrder.Code
                            || detail.SourceVoucherType.Code == VoucherType.SaleDelivery.Code
                            || detail.SourceVoucherType.Code == VoucherType.OrigSaleDelivery.Code)
                        {
                            // At audit time the amount is skipped only when the SA04 workflow node
                            // is on and the note has already recorded credit. An unaudit always
                            // counts it, so that the earlier occupancy can be reversed.
                            if (creditCaculateOccasion != "AUDIT"
                                    || (creditCaculateOccasion == "AUDIT"
                                            && (!hasProcessNode || (hasProcessNode && !dto.HasRecordCredit)
                                                    || (operationType != null && operationType.Code == OperationType.UnAudit.Code))))
                            {
                                countDeliverUnTakeFee = countDeliverUnTakeFee + detail.TaxAmount;
                            }
                        }
                        else if (detail.SourceVoucherType.Code == VoucherType.OrigSaleOut.Code
                            || detail.SourceVoucherType.Code == VoucherType.SaleOut.Code)
                        {
                            RDRecordDetailDTO rdRecordDetail = null;
                            //来源出库单行
                            if (this.dicSourceRDRecorderDetailInfo.ContainsKey(detail.SourceVoucherDetailId.ToString()))
                            {
                                rdRecordDetail = this.dicSourceRDRecorderDetailInfo[detail.SourceVoucherDetailId.ToString()];
                            }
                            else
                            {
                                rdRecordDetail = detail.GetDynamicFieldValue(SCMEnum.DynamicScmSourceDetail) as RDRecordDetailDTO;
                                // An attached stock-out row without its RDRecord header is queried
                                // again, because the correction step reads the header's clerk and
                                // settlement customer.
                                if (rdRecordDetail == null || rdRecordDetail.RDRecord == null)
                                {
                                    rdRecordDetail = (service as IVoucherFindService<RDRecordDTO>).FindDetailList("RDRecordDetailDTO.ID,RDRecordDetailDTO.RDRecord.ID,RDRecordDetailDTO.RDRecord.Idclerk,RDRecordDetailDTO.RDRecord.IdSettleCustomer,RDRecordDetailDTO.Unit.*,RDRecordDetailDTO.CumulativeSaleDispatchQuantity,RDRecordDetailDTO.Quantity,RDRecordDetailDTO.TaxSalePrice,RDRecordDetailDTO.TaxSaleAmount", " RDRecordDetailDTO.ID=\'" + ToSqlValue(detail.SourceVoucherDetailId) + "\' ")[0] as RDRecordDetailDTO;
                                }
                                // Cached under the source detail id. The correction step later
                                // looks up the working quantity with this same key.
                                this.dicSourceRDRecorderDetailInfo.Add(detail.SourceVoucherDetailId.ToString(), rdRecordDetail);
                            }
                            if (!this.dicRDRecordDalQuantity.ContainsKey(rdRecordDetail.ID.ToString()))
                            {
                                this.dicRDRecordDalQuantity.Add(rdRecordDetail.ID.ToString(), 0);
                            }
                            //nCurrentExecuteQuantity 本单存货数量,需要换算到来源单据上
                            decimal? nCurrentExecuteQuantity = 0;
                            decimal? nCurrentDalNegativeQuantity = 0;
                            if (operationStatus == "UpdateOperation")
                            {
                                if (detailStatus == "Create")
                                {
                                    nCurrentExecuteQuantity = this.ConvertQuantityToSource(rdRecordDetail.Unit, detail.Unit, this.GetOldQuantity(oldDto, detail.ID));
                                    nCurrentDalNegativeQuantity = this.ConvertQuantityToSource(rdRecordDetail.Unit, detail.Unit, detail.Quantity);
                                    this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] = this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] + nCurrentDalNegativeQuantity;
                                }
                                else
                                {
                                    nCurrentExecuteQuantity = this.ConvertQuantityToSource(rdRecordDetail.Unit, detail.Unit, this.GetOldQuantity(oldDto, detail.ID));
                                    nCurrentDalNegativeQuantity = nCurrentExecuteQuantity;
                                    this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] = this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] - nCurrentDalNegativeQuantity;
                                }
                            }
                            else if (operationStatus == "CreateOperation")
                            {
                                nCurrentExecuteQuantity = 0;
                                nCurrentDalNegativeQuantity = this.ConvertQuantityToSource(rdRecordDetail.Unit, detail.Unit, detail.Quantity);
                                this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] = this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] + nCurrentDalNegativeQuantity;
                            }
                            else if (operationStatus == "DeleteOperation")
                            {
                                nCurrentExecuteQuantity = this.ConvertQuantityToSource(rdRecordDetail.Unit, detail.Unit, this.GetOldQuantity(oldDto, detail.ID));
                                nCurrentDalNegativeQuantity = nCurrentExecuteQuantity;
                                this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] = this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] - nCurrentDalNegativeQuantity;
                            }
                            //发货单减少的未发出占额度量
                            Decimal? nCurrentNegativeQty = Convert.ToDecimal(rdRecordDetail.CumulativeSaleDispatchQuantity) - nCurrentExecuteQuantity;
                            if (creditCaculateOccasion != "AUDIT"
                                    || (creditCaculateOccasion == "AUDIT"
                                            && (!hasProcessNode || (hasProcessNode && !dto.HasRecordCredit)
                                                    || (operationType != null && operationType.Code == OperationType.UnAudit.Code))))
                            {
                                // The old unsent value of the stock-out row is swapped for the new
                                // one, and this note's own tax amount is then added. Example:
                                // Quantity 10, cumulative 6, old 2, new 5, TaxSalePrice 8 gives
                                // negative quantity 4 and -(10 - 4) * 8 + (10 - 9) * 8 = -40, then
                                // plus TaxAmount.
                                countDeliverUnTakeFee = countDeliverUnTakeFee - (rdRecordDetail.Quantity - nCurrentNegativeQty) * rdRecordDetail.TaxSalePrice.GetValueOrDefault();
                                countDeliverUnTakeFee = countDeliverUnTakeFee + (rdRecordDetail.Quantity - (nCurrentNegativeQty + nCurrentDalNegativeQuantity)) * rdRecordDetail.TaxSalePrice.GetValueOrDefault();
                                countDeliverUnTakeFee = countDeliverUnTakeFee + detail.TaxAmount;
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < dto.SaleDeliveryDetails.Count; i++)
                {
                    detail = dto.SaleDeliveryDetails[i];
                    if (operationStatus != "DeleteOperation" && detail.Status == DTOStatus.Delete)
                    {
                        continue;
                    }

                    // In this mode, rows with no source type add nothing.
                    if (detail.SourceVoucherType != null)
                    {
                        if (detail.SourceVoucherType.Code == VoucherType.OrigSaleOut.Code
                            || detail.SourceVoucherType.Code == VoucherType.SaleOut.Code)
                        {
                            RDRecordDetailDTO rdRecordDetail = null;
                            //来源出库单行
                            if (this.dicSourceRDRecorderDetailInfo.ContainsKey(detail.SourceVoucherDetailId.ToString()))
                            {
                                rdRecordDetail = this.dicSourceRDRecorderDetailInfo[detail.SourceVoucherDetailId.ToString()];
                            }
                            else
                            {
                                rdRecordDetail = detail.GetDynamicFieldValue(SCMEnum.DynamicScmSourceDetail) as RDRecordDetailDTO;
                                if (rdRecordDetail == null || rdRecordDetail.RDRecord == null)
                                {
                                    rdRecordDetail = (service as IVoucherFindService<RDRecordDTO>).FindDetailList("RDRecordDetailDTO.ID,RDRecordDetailDTO.RDRecord.ID,RDRecordDetailDTO.RDRecord.Idclerk,RDRecordDetailDTO.RDRecord.IdSettleCustomer,RDRecordDetailDTO.Unit.*,RDRecordDetailDTO.CumulativeSaleDispatchQuantity,RDRecordDetailDTO.Quantity,RDRecordDetailDTO.TaxSalePrice,RDRecordDetailDTO.TaxSaleAmount", " RDRecordDetailDTO.ID=\'" + ToSqlValue(detail.SourceVoucherDetailId) + "\' ")[0] as RDRecordDetailDTO;
                                }
                                this.dicSourceRDRecorderDetailInfo.Add(detail.SourceVoucherDetailId.ToString(), rdRecordDetail);
                            }
                            if (!this.dicRDRecordDalQuantity.ContainsKey(rdRecordDetail.ID.ToString()))
                            {
                                this.dicRDRecordDalQuantity.Add(rdRecordDetail.ID.ToString(), 0);
                            }
                            //nCurrentExecuteQuantity 本单存货数量,需要换算到来源单据上
                            decimal? nCurrentExecuteQuantity = 0;
                            decimal? nCurrentDalNegativeQuantity = 0;
                            if (operationStatus == "UpdateOperation")
                            {
                                if (detailStatus == "Create")
                                {
                                    nCurrentExecuteQuantity = this.ConvertQuantityToSource(rdRecordDetail.Unit, detail.Unit, this.GetOldQuantity(oldDto, detail.ID));
                                    nCurrentDalNegativeQuantity = this.ConvertQuantityToSource(rdRecordDetail.Unit, detail.Unit, detail.Quantity);
                                    this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] = this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] + nCurrentDalNegativeQuantity;
                                }
                                else
                                {
                                    nCurrentExecuteQuantity = this.ConvertQuantityToSource(rdRecordDetail.Unit, detail.Unit, this.GetOldQuantity(oldDto, detail.ID));
                                    nCurrentDalNegativeQuantity = nCurrentExecuteQuantity;
                                    this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] = this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] - nCurrentDalNegativeQuantity;
                                }
                            }
                            else if (operationStatus == "CreateOperation")
                            {
                                nCurrentExecuteQuantity = 0;
                                nCurrentDalNegativeQuantity = this.ConvertQuantityToSource(rdRecordDetail.Unit, detail.Unit, detail.Quantity);
                                this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] = this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] + nCurrentDalNegativeQuantity;
                            }
                            else if (operationStatus == "DeleteOperation")
                            {
                                nCurrentExecuteQuantity = this.ConvertQuantityToSource(rdRecordDetail.Unit, detail.Unit, this.GetOldQuantity(oldDto, detail.ID));
                                nCurrentDalNegativeQuantity = nCurrentExecuteQuantity;
                                this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] = this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] - nCurrentDalNegativeQuantity;
                            }
                            //发货单减少的未发出占额度量
                            decimal? nCurrentNegativeQty = Convert.ToDecimal(rdRecordDetail.CumulativeSaleDispatchQuantity) - nCurrentExecuteQuantity;
                            // Same swap of the stock-out row's unsent value as in invoice mode,
                            // but without adding the row's tax amount and without the audit-time
                            // check. This row's tax amount is counted by GetSaleSettleVariance
                            // instead.
                            countDeliverUnTakeFee = countDeliverUnTakeFee - (rdRecordDetail.Quantity - nCurrentNegativeQty) * rdRecordDetail.TaxSalePrice.GetValueOrDefault();
                            countDeliverUnTakeFee = countDeliverUnTakeFee + (rdRecordDetail.Quantity - (nCurrentNegativeQty + nCurrentDalNegativeQuantity)) * rdRecordDetail.TaxSalePrice.GetValueOrDefault();
                        }
                    }
                }
            }
            // One result object per call, stamped with the settlement customer of the note passed
            // in.
            CreditOccupancyDTO custCreditOccupancy = new CreditOccupancyDTO();
            custCreditOccupancy.Customer = dto.SettleCustomer;
            custCreditOccupancy.Idcustomer = dto.IdsettleCustomer;

            // This call also fills the order cache and the order working quantities, which the
            // customer correction reads after all passes.
            decimal? outUnInvoiceAmount = this.GetOrderUnOutVarianceByCustomer(dto, creditCaculateOccasion, operationType);
            decimal lftInvoceOccpValue;
            // Prepayment is left out exactly when IsCalculateCredit says the audit-time figures
            // were already recorded.
            if (!IsCalculateCredit(creditCaculateOccasion, operationType, dto.HasRecordCredit))
            {
                lftInvoceOccpValue = Decimal.Zero;
            }
            else
            {
                // The prepaid amount lowers the occupancy. It is converted to the native currency
                // at two decimals and negated.
                lftInvoceOccpValue = (SCMOperation.FromOriginalityToNative(dto.Idcurrency, dto.Currency, dto.OrigPreReceiveAmount, dto.ExchangeRate, 2)).GetValueOrDefault() * Decimal.MinusOne;
            }
            // In invoice mode this is 0, so only the delivered-uninvoiced total carries the row
            // amounts.
            decimal? noPayRecvAmount = this.GetSaleSettleVariance(dto, creditCaculateOccasion, operationType);

            bool occupancy = IsConsiderOccupancy(dto);

            // The four amounts are passed in a fixed order: order unsent, delivered untaken,
            // unpaid, prepayment. The clerk path calls the same method with zeros in the places it
            // does not fill.
            this.SetCreditDTOVariance(custCreditOccupancy, outUnInvoiceAmount, countDeliverUnTakeFee, noPayRecvAmount, lftInvoceOccpValue, creditCaculateOccasion, occupancy);
            // The caller negates this object for the old note and keeps it as it is for the new
            // note.
            return custCreditOccupancy;
        }

        /// <summary>
        /// 获取信用额度占用变化值（按业务员）
        /// </summary>
        /// <param name="dto">销售发货单DTO</param>
        /// <param name="creditCaculateOccasion">信用计算时机</param>
        /// <param name="operationType">操作类型</param>
        /// <returns>返回按业务员分类的CreditOccupancyDTO</returns>
        private Dictionary<string, CreditOccupancyDTO> GetCreditVarianceByClerk(SaleDeliveryDTO dto, string creditCaculateOccasion, EnumItem operationType = null)
        {
            //生成订单未发货占额
            Dictionary<string, CreditOccupancyDTO> orderUnOutAmount = this.GetOrderUnOutVarianceByClerk(dto, creditCaculateOccasion, operationType);

            // The per-clerk order figures become the starting entries. Each is subtracted from an
            // empty DTO and keyed by clerk id, and the row amounts below are merged into them.
            Dictionary<string, CreditOccupancyDTO> creditDtoValue = new Dictionary<string, CreditOccupancyDTO>();
            foreach (KeyValuePair<string, CreditOccupancyDTO> kvPair in orderUnOutAmount)
            {
                CreditOccupancyDTO credit = new CreditOccupancyDTO();
                credit -= kvPair.Value;
                credit.Idclerk = kvPair.Value.Idclerk;
                creditDtoValue.Add(kvPair.Key, credit);
            }

            // Per-clerk delivered-untaken amount. Each row adds its result under the clerk chosen
            // for it, which may be the source record's clerk rather than the note's.
            Dictionary<string, decimal?> dicResult = new Dictionary<string, decimal?>();
            ISaleDispatch service = ServiceFactory.getService<ISaleDispatch>();
            SaleDeliveryDTO oldDto = this.OldDTO;
            SaleDeliveryDTO currentDto = this.CurrentDTO;
            string operationStatus = this.GetOperationStatus();
            string detailStatus = GetUpdateStatus(dto);
            SaleDeliveryDetailDTO detail;
            if (this.IsInvoiceAccount)
            {
                for (int i = 0; i < dto.SaleDeliveryDetails.Count; i++)
                {
                    detail = dto.SaleDeliveryDetails[i];
                    if (operationStatus != "DeleteOperation" && detail.Status == DTOStatus.Delete)
                    {
                        continue;
                    }
                    // Each row's amount starts at 0 and is then charged to one clerk or split
                    // between two clerks below.
                    decimal? result = new decimal?(0);
                    if (dto.IsCounteractDelivery)
                    {
                        SaleDeliveryDetailDTO sourceDeliveryDetailInfo = null;
                        //红字发货单的来源发货单行
                        if (this.dicSourceDeliveryDetailInfo.ContainsKey(detail.SourceVoucherDetailId.ToString()))
                        {
                            sourceDeliveryDetailInfo = this.dicSourceDeliveryDetailInfo[detail.SourceVoucherDetailId.ToString()];
                        }
                        else
                        {
                            sourceDeliveryDetailInfo = detail.GetDynamicFieldValue(SCMEnum.DynamicScmSourceDetail) as SaleDeliveryDetailDTO;
                            if (sourceDeliveryDetailInfo == null)
                            {
                                sourceDeliveryDetailInfo = (new SaleDeliveryBP()).FindDetailList("SaleDeliveryDetailDTO.ID,SaleDeliveryDetailDTO.SaleDelivery.ID,SaleDeliveryDetailDTO.SaleDelivery.Idclerk,SaleDeliveryDetailDTO.SaleDelivery.IdsettleCustomer,SaleDeliveryDetailDTO.Unit.*,SaleDeliveryDetailDTO.CounteractQuntity,SaleDeliveryDetailDTO.Quantity,SaleDeliveryDetailDTO.InvoiceQuantity,SaleDeliveryDetailDTO.TaxPrice,SaleDeliveryDetailDTO.TaxAmount", " SaleDeliveryDetailDTO.ID=\'" + ToSqlValue(detail.SourceVoucherDetailId) + "\' ")[0] as SaleDeliveryDetailDTO;
                            }
                            this.dicSourceDeliveryDetailInfo.Add(detail.SourceVoucherDetailId.ToString(), sourceDeliveryDetailInfo);
                        }
                        if (!this.dicCounteractDeliveryDetailDalQuantity.ContainsKey(sourceDeliveryDetailInfo.ID.ToString()))
                        {
                            this.dicCounteractDeliveryDetailDalQuantity.Add(sourceDeliveryDetailInfo.ID.ToString(), 0);
                        }
                        // Reversing rows whose source note has no clerk add nothing and do not
                        // touch the working quantity.
                        if (sourceDeliveryDetailInfo.SaleDelivery.Idclerk != null)
                        {
                            //nCurrentExecuteQuantity 本单存货数量,需要换算到来源单据上
                            decimal? nCurrentExecuteQuantity = 0;
                            decimal? nCurrentDalNegativeQuantity = 0;
                            if (operationStatus == "UpdateOperation")
                            {
                                if (detailStatus == "Create")
                                {
                                    nCurrentExecuteQuantity = this.ConvertQuantityToSource(sourceDeliveryDetailInfo.Unit, detail.Unit, this.GetOldQuantity(oldDto, detail.ID));
                                    nCurrentDalNegativeQuantity = this.ConvertQuantityToSource(sourceDeliveryDetailInfo.Unit, detail.Unit, detail.Quantity);
                                    this.dicCounteractDeliveryDetailDalQuantity[sourceDeliveryDetailInfo.ID.ToString()] = this.dicCounteractDeliveryDetailDalQuantity[sourceDeliveryDetailInfo.ID.ToString()] + nCurrentDalNegativeQuantity;
                                }
                                else
                                {
                                    nCurrentExecuteQuantity = this.ConvertQuantityToSource(sourceDeliveryDetailInfo.Unit, detail.Unit, this.GetOldQuantity(oldDto, detail.ID));
                                    nCurrentDalNegativeQuantity = nCurrentExecuteQuantity;
                                    this.dicCounteractDeliveryDetailDalQuantity[sourceDeliveryDetailInfo.ID.ToString()] = this.dicCounteractDeliveryDetailDalQuantity[sourceDeliveryDetailInfo.ID.ToString()] - nCurrentDalNegativeQuantity;
                                }
                            }
                            else if (operationStatus == "CreateOperation")
                            {
                                nCurrentExecuteQuantity = 0;
                                nCurrentDalNegativeQuantity = this.ConvertQuantityToSource(sourceDeliveryDetailInfo.Unit, detail.Unit, detail.Quantity);
                                this.dicCounteractDeliveryDetailDalQuantity[sourceDeliveryDetailInfo.ID.ToString()] = this.dicCounteractDeliveryDetailDalQuantity[sourceDeliveryDetailInfo.ID.ToString()] + nCurrentDalNegativeQuantity;
                            }
                            else if (operationStatus == "DeleteOperation")
                            {
                                nCurrentExecuteQuantity = this.ConvertQuantityToSource(sourceDeliveryDetailInfo.Unit, detail.Unit, this.GetOldQuantity(oldDto, detail.ID));
                                nCurrentDalNegativeQuantity = nCurrentExecuteQuantity;
                                this.dicCounteractDeliveryDetailDalQuantity[sourceDeliveryDetailInfo.ID.ToString()] = this.dicCounteractDeliveryDetailDalQuantity[sourceDeliveryDetailInfo.ID.ToString()] - nCurrentDalNegativeQuantity;
                            }
                            decimal counteractQuantity = Math.Abs(sourceDeliveryDetailInfo.CounteractQuntity.GetValueOrDefault());
                            decimal deliveryQuantity = Math.Abs(nCurrentExecuteQuantity.GetValueOrDefault());
                            if (oldDto != null && currentDto != null && currentDto.IsCounteractDelivery && !oldDto.IsCounteractDelivery)
                            {
                                deliveryQuantity = 0;
                            }
                            decimal invoicedQuantity = counteractQuantity - deliveryQuantity + sourceDeliveryDetailInfo.InvoiceQuantity.GetValueOrDefault();
                            //先扣减原来的未开票金额，再加上本次变化后的未开票金额
                            result = result - (sourceDeliveryDetailInfo.Quantity - invoicedQuantity) * sourceDeliveryDetailInfo.TaxPrice.GetValueOrDefault();
                            result = result + (sourceDeliveryDetailInfo.Quantity - (invoicedQuantity - nCurrentDalNegativeQuantity)) * sourceDeliveryDetailInfo.TaxPrice.GetValueOrDefault();

                            // The released value is charged to the source delivery note's clerk,
                            // not to this note's clerk.
                            if (dicResult.ContainsKey(sourceDeliveryDetailInfo.SaleDelivery.Idclerk.ToString()))
                            {
                                dicResult[sourceDeliveryDetailInfo.SaleDelivery.Idclerk.ToString()] = dicResult[sourceDeliveryDetailInfo.SaleDelivery.Idclerk.ToString()] + result;
                            }
                            else
                            {
                                dicResult.Add(sourceDeliveryDetailInfo.SaleDelivery.Idclerk.ToString(), result);
                            }
                        }
                    }
                    else
                    {
                        if (detail.SourceVoucherType == null
                            || detail.SourceVoucherType.Code == VoucherType.SaleOrder.Code
                            || detail.SourceVoucherType.Code == VoucherType.SaleDelivery.Code
                            || detail.SourceVoucherType.Code == VoucherType.OrigSaleDelivery.Code)
                        {
                            // Rows from orders or other deliveries, or with no source, are charged
                            // to this note's clerk, and they are skipped when the note has no
                            // clerk.
                            if (dto.Idclerk != null)
                            {
                                bool hasProcessNode = ServiceFactory.getService<IVoucherTypeService>().IsNeedWorkFlow("SA04");
                                if (creditCaculateOccasion != "AUDIT"
                                    || (creditCaculateOccasion == "AUDIT"
                                            && (!hasProcessNode || (hasProcessNode && !dto.HasRecordCredit)
                                                    || (operationType != null && operationType.Code == OperationType.UnAudit.Code))))
                                {
                                    // If the audit-time check fails, result stays 0, and the clerk
                                    // key is still added with a zero amount.
                                    result = detail.TaxAmount;
                                }

                                if (dicResult.ContainsKey(dto.Idclerk.ToString()))
                                {
                                    dicResult[dto.Idclerk.ToString()] = dicResult[dto.Idclerk.ToString()] + result;
                                }
                                else
                                {
                                    dicResult.Add(dto.Idclerk.ToString(), result);
                                }
                            }
                        }
                        else if (detail.SourceVoucherType.Code == VoucherType.OrigSaleOut.Code
                            || detail.SourceVoucherType.Code == VoucherType.SaleOut.Code)
                        {
                            RDRecordDetailDTO rdRecordDetail = null;
                            //来源出库单行
                            if (this.dicSourceRDRecorderDetailInfo.ContainsKey(detail.SourceVoucherDetailId.ToString()))
                            {
                                rdRecordDetail = this.dicSourceRDRecorderDetailInfo[detail.SourceVoucherDetailId.ToString()];
                            }
                            else
                            {
                                rdRecordDetail = detail.GetDynamicFieldValue(SCMEnum.DynamicScmSourceDetail) as RDRecordDetailDTO;
                                if (rdRecordDetail == null || rdRecordDetail.RDRecord == null)
                                {
                                    rdRecordDetail = (service as IVoucherFindService<RDRecordDTO>).FindDetailList("RDRecordDetailDTO.ID,RDRecordDetailDTO.RDRecord.ID,RDRecordDetailDTO.RDRecord.Idclerk,RDRecordDetailDTO.RDRecord.IdSettleCustomer,RDRecordDetailDTO.Unit.*,RDRecordDetailDTO.CumulativeSaleDispatchQuantity,RDRecordDetailDTO.Quantity,RDRecordDetailDTO.TaxSalePrice,RDRecordDetailDTO.TaxSaleAmount", " RDRecordDetailDTO.ID=\'" + ToSqlValue(detail.SourceVoucherDetailId) + "\' ")[0] as RDRecordDetailDTO;
                                }
                                this.dicSourceRDRecorderDetailInfo.Add(detail.SourceVoucherDetailId.ToString(), rdRecordDetail);
                            }
                            if (!this.dicRDRecordDalQuantity.ContainsKey(rdRecordDetail.ID.ToString()))
                            {
                                this.dicRDRecordDalQuantity.Add(rdRecordDetail.ID.ToString(), 0);
                            }
                            // This row's own tax amount is kept apart from result, because it may
                            // go to a different clerk than the stock-out row's released value.
                            decimal? taxAmount = detail.TaxAmount;
                            // Stock-out rows whose record has a clerk get the full swap. Otherwise
                            // only this row's tax amount is charged, to this note's clerk.
                            if (rdRecordDetail.RDRecord.Idclerk != null)
                            {
                                //nCurrentExecuteQuantity 本单存货数量,需要换算到来源单据上
                                decimal? nCurrentExecuteQuantity = 0;
                                decimal? nCurrentDalNegativeQuantity = 0;
                                if (operationStatus == "UpdateOperation")
                                {
                                    if (detailStatus == "Create")
                                    {
                                        nCurrentExecuteQuantity = this.ConvertQuantityToSource(rdRecordDetail.Unit, detail.Unit, this.GetOldQuantity(oldDto, detail.ID));
                                        nCurrentDalNegativeQuantity = this.ConvertQuantityToSource(rdRecordDetail.Unit, detail.Unit, detail.Quantity);
                                        this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] = this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] + nCurrentDalNegativeQuantity;
                                    }
                                    else
                                    {
                                        nCurrentExecuteQuantity = this.ConvertQuantityToSource(rdRecordDetail.Unit, detail.Unit, this.GetOldQuantity(oldDto, detail.ID));
                                        nCurrentDalNegativeQuantity = nCurrentExecuteQuantity;
                                        this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] = this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] - nCurrentDalNegativeQuantity;
                                    }
                                }
                                else if (operationStatus == "CreateOperation")
                                {
                                    nCurrentExecuteQuantity = 0;
                                    nCurrentDalNegativeQuantity = this.ConvertQuantityToSource(rdRecordDetail.Unit, detail.Unit, detail.Quantity);
                                    this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] = this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] + nCurrentDalNegativeQuantity;
                                }
                                else if (operationStatus == "DeleteOperation")
                                {
                                    nCurrentExecuteQuantity = this.ConvertQuantityToSource(rdRecordDetail.Unit, detail.Unit, this.GetOldQuantity(oldDto, detail.ID));
                                    nCurrentDalNegativeQuantity = nCurrentExecuteQuantity;
                                    this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] = this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] - nCurrentDalNegativeQuantity;
                                }
                                //发货单减少的未发出占额度量
                                Decimal? nCurrentNegativeQty = (Convert.ToDecimal(rdRecordDetail.CumulativeSaleDispatchQuantity) - nCurrentExecuteQuantity);
                                result = result - (rdRecordDetail.Quantity - nCurrentNegativeQty) * rdRecordDetail.TaxSalePrice.GetValueOrDefault();
                                result = result + (rdRecordDetail.Quantity - (nCurrentNegativeQty + nCurrentDalNegativeQuantity)) * rdRecordDetail.TaxSalePrice.GetValueOrDefault();
                                // When the note's clerk differs from the stock-out clerk, the new
                                // amount goes to the note's clerk, and the released amount goes to
                                // the stock-out clerk.
                                if (dto.Idclerk != null && dto.Idclerk.ToString() == rdRecordDetail.RDRecord.Idclerk.ToString())
                                {
                                    //增加本次占用
                                    result = result + taxAmount;
                                }
                                else if (dto.Idclerk != null)
                                {
                                    if (dicResult.ContainsKey(dto.Idclerk.ToString()))
                                    {
                                        dicResult[dto.Idclerk.ToString()] = dicResult[dto.Idclerk.ToString()] + taxAmount;
                                    }
                                    else
                                    {
                                        dicResult.Add(dto.Idclerk.ToString(), taxAmount);
                                    }
                                }
                                //减少原来单据的影响含税金额
                                if (dicResult.ContainsKey(rdRecordDetail.RDRecord.Idclerk.ToString()))
                                {
                                    // The released stock-out value, plus this row's amount when
                                    // the two clerks match, is charged to the stock-out clerk.
                                    // Example: released -40 and tax 50 with the same clerk give 10
                                    // on one key. With different clerks, the note's clerk gets 50
                                    // and the stock-out clerk gets -40.
                                    dicResult[rdRecordDetail.RDRecord.Idclerk.ToString()] = dicResult[rdRecordDetail.RDRecord.Idclerk.ToString()] + result;
                                }
                                else
                                {
                                    dicResult.Add(rdRecordDetail.RDRecord.Idclerk.ToString(), result);
                                }
                            }
                            else if (dto.Idclerk != null)
                            {
                                //增加本次占用
                                if (dicResult.ContainsKey(dto.Idclerk.ToString()))
                                {
                                    dicResult[dto.Idclerk.ToString()] = dicResult[dto.Idclerk.ToString()] + taxAmount;
                                }
                                else
                                {
                                    dicResult.Add(dto.Idclerk.ToString(), taxAmount);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < dto.SaleDeliveryDetails.Count; i++)
                {
                    detail = dto.SaleDeliveryDetails[i];
                    if (operationStatus != "DeleteOperation" && detail.Status == DTOStatus.Delete)
                    {
                        continue;
                    }
                    decimal? result = new decimal?(0);
                    //没有来源的不占用额度
                    if (detail.SourceVoucherType != null)
                    {
                        // In this mode only stock-out rows count, and only when the stock-out
                        // record has a clerk. The whole swap is charged to that clerk, and no
                        // row's own tax amount is added.
                        if (detail.SourceVoucherType.Code == VoucherType.OrigSaleOut.Code || detail.SourceVoucherType.Code == VoucherType.SaleOut.Code)
                        {
                            RDRecordDetailDTO rdRecordDetail = null;
                            //来源出库单行
                            if (this.dicSourceRDRecorderDetailInfo.ContainsKey(detail.SourceVoucherDetailId.ToString()))
                            {
                                rdRecordDetail = this.dicSourceRDRecorderDetailInfo[detail.SourceVoucherDetailId.ToString()];
                            }
                            else
                            {
                                rdRecordDetail = detail.GetDynamicFieldValue(SCMEnum.DynamicScmSourceDetail) as RDRecordDetailDTO;
                                if (rdRecordDetail == null || rdRecordDetail.RDRecord == null)
                                {
                                    rdRecordDetail = (service as IVoucherFindService<RDRecordDTO>).FindDetailList("RDRecordDetailDTO.ID,RDRecordDetailDTO.RDRecord.ID,RDRecordDetailDTO.RDRecord.Idclerk,RDRecordDetailDTO.RDRecord.IdSettleCustomer,RDRecordDetailDTO.Unit.*,RDRecordDetailDTO.CumulativeSaleDispatchQuantity,RDRecordDetailDTO.Quantity,RDRecordDetailDTO.TaxSalePrice,RDRecordDetailDTO.TaxSaleAmount", " RDRecordDetailDTO.ID=\'" + ToSqlValue(detail.SourceVoucherDetailId) + "\' ")[0] as RDRecordDetailDTO;
                                }
                                this.dicSourceRDRecorderDetailInfo.Add(detail.SourceVoucherDetailId.ToString(), rdRecordDetail);
                            }
                            if (!this.dicRDRecordDalQuantity.ContainsKey(rdRecordDetail.ID.ToString()))
                            {
                                this.dicRDRecordDalQuantity.Add(rdRecordDetail.ID.ToString(), 0);
                            }
                            if (rdRecordDetail.RDRecord.Idclerk != null)
                            {
                                //nCurrentExecuteQuantity 本单存货数量,需要换算到来源单据上
                                decimal? nCurrentExecuteQuantity = 0;
                                decimal? nCurrentDalNegativeQuantity = 0;
                                if (operationStatus == "UpdateOperation")
                                {
                                    if (detailStatus == "Create")
                                    {
                                        nCurrentExecuteQuantity = this.ConvertQuantityToSource(rdRecordDetail.Unit, detail.Unit, this.GetOldQuantity(oldDto, detail.ID));
                                        nCurrentDalNegativeQuantity = this.ConvertQuantityToSource(rdRecordDetail.Unit, detail.Unit, detail.Quantity);
                                        this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] = this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] + nCurrentDalNegativeQuantity;
                                    }
                                    else
                                    {
                                        nCurrentExecuteQuantity = this.ConvertQuantityToSource(rdRecordDetail.Unit, detail.Unit, this.GetOldQuantity(oldDto, detail.ID));
                                        nCurrentDalNegativeQuantity = nCurrentExecuteQuantity;
                                        this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] = this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] - nCurrentDalNegativeQuantity;
                                    }
                                }
                                else if (operationStatus == "CreateOperation")
                                {
                                    nCurrentExecuteQuantity = 0;
                                    nCurrentDalNegativeQuantity = this.ConvertQuantityToSource(rdRecordDetail.Unit, detail.Unit, detail.Quantity);
                                    this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] = this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] + nCurrentDalNegativeQuantity;
                                }
                                else if (operationStatus == "DeleteOperation")
                                {
                                    nCurrentExecuteQuantity = this.ConvertQuantityToSource(rdRecordDetail.Unit, detail.Unit, this.GetOldQuantity(oldDto, detail.ID));
                                    nCurrentDalNegativeQuantity = nCurrentExecuteQuantity;
                                    this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] = this.dicRDRecordDalQuantity[rdRecordDetail.ID.ToString()] - nCurrentDalNegativeQuantity;
                                }
                                //发货单减少的未发出占额度量
                                Decimal? nCurrentNegativeQty = (Convert.ToDecimal(rdRecordDetail.CumulativeSaleDispatchQuantity) - nCurrentExecuteQuantity);
                                result = result - (rdRecordDetail.Quantity - nCurrentNegativeQty) * rdRecordDetail.TaxSalePrice.GetValueOrDefault();
                                result = result + (rdRecordDetail.Quantity - (nCurrentNegativeQty + nCurrentDalNegativeQuantity)) * rdRecordDetail.TaxSalePrice.GetValueOrDefault();
                                if (dicResult.ContainsKey(rdRecordDetail.RDRecord.Idclerk.ToString()))
                                {
                                    dicResult[rdRecordDetail.RDRecord.Idclerk.ToString()] = dicResult[rdRecordDetail.RDRecord.Idclerk.ToString()] + result;
                                }
                                else
                                {
                                    dicResult.Add(rdRecordDetail.RDRecord.Idclerk.ToString(), result);
                                }
                            }
                        }
                    }
                }
            }
            // Each clerk amount is put in the delivered-untaken slot of a new DTO. The order,
            // unpaid and prepayment amounts are passed as 0 and occupancy as false.
            foreach (KeyValuePair<string, decimal?> kvPair in dicResult)
            {
                CreditOccupancyDTO creditOccupancyDTO = new CreditOccupancyDTO();
                creditOccupancyDTO.Clerk = dto.Clerk;
                creditOccupancyDTO.Idclerk = dto.Idclerk;
                // The entry is stamped with the note's own clerk even when its key is the clerk of
                // the source record.
                this.SetCreditDTOVariance(creditOccupancyDTO, 0, kvPair.Value, 0, 0, creditCaculateOccasion, false);
                // An existing entry from the order figures is added to, so each clerk ends with
                // one combined DTO.
                if (creditDtoValue.ContainsKey(kvPair.Key.ToString()))
                {
                    //存在业务员，则直接进行金额相加
                    creditDtoValue[kvPair.Key] += creditOccupancyDTO;
                }
                else
                {
                    creditDtoValue.Add(kvPair.Key, creditOccupancyDTO);
                }
            }
            bool occupancy = IsConsiderOccupancy(dto);
            // Settlement and prepayment are charged only to the note's own clerk and only when
            // occupancy applies to this note.
            if (occupancy && dto.Idclerk != null)
            {
                // Unpaid settlement and prepayment are computed once for the note, not per clerk.
                decimal? noPayRecvAmount = this.GetSaleSettleVariance(dto, creditCaculateOccasion, operationType);
                decimal? leftInvoceOccpValue = (SCMOperation.FromOriginalityToNative(dto.Idcurrency, dto.Currency, dto.OrigPreReceiveAmount, dto.ExchangeRate, 2)).GetValueOrDefault() * Decimal.MinusOne;

                CreditOccupancyDTO tempCreditOccupancyDTO = new CreditOccupancyDTO();
                tempCreditOccupancyDTO.Clerk = dto.Clerk;
                tempCreditOccupancyDTO.Idclerk = dto.Idclerk;

                // Only the unpaid and prepayment slots are filled here. The result is then merged
                // into the note clerk's entry or added as a new one.
                this.SetCreditDTOVariance(tempCreditOccupancyDTO, 0, 0, noPayRecvAmount, leftInvoceOccpValue, creditCaculateOccasion, occupancy);

                if (creditDtoValue.ContainsKey(dto.Idclerk.ToString()))
                {
                    creditDtoValue[dto.Idclerk.ToString()] += tempCreditOccupancyDTO;
                }
                else
                {
                    creditDtoValue.Add(dto.Idclerk.ToString(), tempCreditOccupancyDTO);
                }
            }
            // Keys are clerk id text. The caller negates the whole map for the old note.
            return creditDtoValue;
        }

        /// <summary>
        /// Returns false only for an audit-time calculation with the SA04 workflow node on, credit
        /// already recorded, and an operation that is not an unaudit.
        /// </summary>
        private bool IsCalculateCredit(string creditCaculateOccasion, EnumItem operationType = null, bool hasRecordCredit = false)
        {
            // Examples: occasion SAVE or BOTH gives true. AUDIT with the SA04 node off gives true,
            // and AUDIT with the node on and no recorded credit gives true. AUDIT with the node
            // on, recorded credit and an Audit operation gives false, while the same with an
            // UnAudit operation gives true.
            bool hasProcessNode = ServiceFactory.getService<IVoucherTypeService>().IsNeedWorkFlow("SA04");
            if (creditCaculateOccasion.Equals("AUDIT"))
            {
                if (creditCaculateOccasion.Equals("AUDIT"))
                {
                    if (hasProcessNode)
                    {
                        if (!hasProcessNode || hasRecordCredit)
                        {
                            return (operationType != null && operationType.Code.Equals(OperationType.UnAudit.Code));
                        }
                    }
                    return true;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取信用额度.信用额度影响因素.未发货金额影响（按明细进行）
        /// </summary>
        /// <param name="detail">明细DTO</param>
        /// <param name="operationStatus">操作状态</param>
        /// <param name="updateStatus">更新状态</param>
        /// <param name="isByClerk">按客户还是按业务员</param>
        /// <param name="idClerk">业务员ID</param>
        /// <param name="creditCaculateOccasion">信用计算时机</param>
        /// <param name="operationType">操作类型</param>
        /// <param name="hasRecordCredit">是否已记录信用</param>
        /// <returns>返回额度变化实际数量</returns>
        private decimal? GetOrderUnOutVariance(SaleDeliveryDetailDTO detail, string operationStatus, string updateStatus, bool isByClerk, out object idClerk, string creditCaculateOccasion, EnumItem operationType = null, bool hasRecordCredit = false)
        {
            // Previous row quantities are read from the instance's old note, whichever note is
            // passed in.
            SaleDeliveryDTO oldDto = this.OldDTO;
            // The out parameter is assigned at the start, so it stays null unless a source order
            // row is found.
            idClerk = null;
            decimal? countDeliverUnOrder = 0;
            // A deleted row counts only when the whole note is deleted. A row with no source never
            // affects unsent order amounts.
            if (operationStatus != "DeleteOperation" && detail.Status == DTOStatus.Delete)
            {
                return new decimal?(0);
            }
            if (detail.SourceVoucherType == null)
            {
                return new decimal?(0);
            }
            //如果开启业务过账模式
            bool hasProcessNode = ServiceFactory.getService<IVoucherTypeService>().IsNeedWorkFlow("SA04");
            // Returns null for sources other than sales orders and deliveries, and when a source
            // cannot be found. Such rows contribute 0 and no clerk.
            SaleOrderDetailDTO saleOrderDetail = this.GetSaleOrderDetail(detail);
            if (saleOrderDetail != null)
            {
                decimal? currentExecuteQuantity = 0;
                decimal? currentDalNegativeQuantity = 0;
                // A working entry is created for the order row even when the clerk check below
                // returns early.
                if (!this.dicOrderDalQuantity.ContainsKey(saleOrderDetail.ID.ToString()))
                {
                    this.dicOrderDalQuantity.Add(saleOrderDetail.ID.ToString(), 0);
                }
                // The by-clerk path returns before idClerk is set, so rows from an order without a
                // clerk are left out of the clerk totals.
                if (isByClerk && saleOrderDetail.SaleOrder.Idclerk == null)
                {
                    return new decimal?(0);
                }
                // With isByClerk false, a null order clerk is still copied here, so callers that
                // group by clerk drop the row.
                idClerk = saleOrderDetail.SaleOrder.Idclerk;
                if (operationStatus == "UpdateOperation")
                {
                    if (updateStatus == "Create")
                    {
                        currentExecuteQuantity = this.ConvertQuantityToSource(saleOrderDetail.Unit, detail.Unit, this.GetOldQuantity(oldDto, detail.ID));
                        currentDalNegativeQuantity = this.ConvertQuantityToSource(saleOrderDetail.Unit, detail.Unit, detail.Quantity);
                        // In this update case the working quantity changes only when the
                        // audit-time check passes. The quantities used for the result are taken in
                        // any case.
                        if (creditCaculateOccasion != "AUDIT"
                            || (creditCaculateOccasion == "AUDIT"
                                && (!hasProcessNode || (hasProcessNode && !hasRecordCredit)
                                    || (operationType != null && operationType.Code == OperationType.UnAudit.Code))))
                        {
                            this.dicOrderDalQuantity[saleOrderDetail.ID.ToString()] = this.dicOrderDalQuantity[saleOrderDetail.ID.ToString()] + this.ConvertQuantityToSource(saleOrderDetail.Unit, detail.Unit, detail.Quantity);
                        }
                    }
                    else
                    {
                        currentExecuteQuantity = this.ConvertQuantityToSource(saleOrderDetail.Unit, detail.Unit, this.GetOldQuantity(oldDto, detail.ID));
                        currentDalNegativeQuantity = currentExecuteQuantity;
                        if (creditCaculateOccasion != "AUDIT"
                            || (creditCaculateOccasion == "AUDIT"
                                && (!hasProcessNode || (hasProcessNode && !hasRecordCredit)
                                    || (operationType != null && operationType.Code == OperationType.UnAudit.Code))))
                        {
                            this.dicOrderDalQuantity[saleOrderDetail.ID.ToString()] = this.dicOrderDalQuantity[saleOrderDetail.ID.ToString()] - this.ConvertQuantityToSource(saleOrderDetail.Unit, detail.Unit, detail.Quantity);
                        }
                    }
                }
                else if (operationStatus == "CreateOperation")
                {
                    // A new note held nothing before. When the audit-time check fails, the current
                    // quantity also stays 0 and the row contributes nothing.
                    currentExecuteQuantity = new decimal?(0);
                    if (creditCaculateOccasion != "AUDIT"
                        || (creditCaculateOccasion == "AUDIT"
                            && (!hasProcessNode || (hasProcessNode && !hasRecordCredit)
                                || (operationType != null && operationType.Code == OperationType.UnAudit.Code))))
                    {
                        currentDalNegativeQuantity = this.ConvertQuantityToSource(saleOrderDetail.Unit, detail.Unit, detail.Quantity);
                        this.dicOrderDalQuantity[saleOrderDetail.ID.ToString()] = this.dicOrderDalQuantity[saleOrderDetail.ID.ToString()] + this.ConvertQuantityToSource(saleOrderDetail.Unit, detail.Unit, detail.Quantity);
                    }
                }
                else if (operationStatus == "DeleteOperation")
                {
                    currentExecuteQuantity = this.ConvertQuantityToSource(saleOrderDetail.Unit, detail.Unit, this.GetOldQuantity(oldDto, detail.ID));
                    currentDalNegativeQuantity = currentExecuteQuantity;
                    if (creditCaculateOccasion != "AUDIT"
                        || (creditCaculateOccasion == "AUDIT"
                            && (!hasProcessNode || (hasProcessNode && !hasRecordCredit)
                                || (operationType != null && operationType.Code == OperationType.UnAudit.Code))))
                    {
                        this.dicOrderDalQuantity[saleOrderDetail.ID.ToString()] = this.dicOrderDalQuantity[saleOrderDetail.ID.ToString()] - this.ConvertQuantityToSource(saleOrderDetail.Unit, detail.Unit, detail.Quantity);
                    }
                }
                decimal? nCurrentNegativeQty = 0;
                //订单数量为0时按劳务费用订单处理
                if (saleOrderDetail.Quantity.GetValueOrDefault() == Decimal.Zero)
                {
                    // Zero-quantity order rows go to the labour-cost helper, which gets the order
                    // row, the operation status and the source type code. Other rows pass the
                    // quantity change, in the order row's unit, to the quantity helper.
                    nCurrentNegativeQty = GetChangedAmountForLaborCostOrderUnOutVariance(saleOrderDetail, operationStatus, nCurrentNegativeQty, detail.SourceVoucherType.Code);
                }
                else
                {
                    nCurrentNegativeQty = GetChangedQuantityForOrderUnOutVariance(saleOrderDetail, currentDalNegativeQuantity);
                }
                // A null helper result counts as 0.
                countDeliverUnOrder = nCurrentNegativeQty.GetValueOrDefault();
            }
            // The result is 0 for rows with no order row behind them.
            return countDeliverUnOrder;
        }

        /// <summary>
        /// 获取信用额度.信用额度影响因素.未发货金额影响（按客户进行）
        /// </summary>
        /// <param name="saleDeliveryDTO">销售发货单DTO</param>
        /// <param name="creditCaculateOccasion">信用计算时机</param>
        /// <param name="operationType">操作类型</param>
        /// <returns>返回额度变化数量</returns>
        private decimal? GetOrderUnOutVarianceByCustomer(SaleDeliveryDTO saleDeliveryDTO, string creditCaculateOccasion, EnumItem operationType = null)
        {
            // Both statuses are taken once for the note and shared by every row.
            string operationStatus = this.GetOperationStatus();
            string updateStatus = GetUpdateStatus(saleDeliveryDTO);
            decimal? countDeliverUnOrder = 0;
            //获取对应来源销售订单行表体缓存数据
            this.SetDicSourceOrderDetailInfo(saleDeliveryDTO);
            // Preloading first lets GetSaleOrderDetail find most order rows in the cache instead
            // of querying once per row.
            foreach (SaleDeliveryDetailDTO detail in saleDeliveryDTO.SaleDeliveryDetails)
            {
                object idClerk = null;
                // With isByClerk false, rows count even when their order has no clerk.
                decimal? result = this.GetOrderUnOutVariance(detail, operationStatus, updateStatus, false, out idClerk, creditCaculateOccasion, operationType, saleDeliveryDTO.HasRecordCredit);
                countDeliverUnOrder += result;
            }
            // The result is negated because delivering against an order lowers that order's unsent
            // amount.
            return -countDeliverUnOrder;
        }

        /// <summary>
        /// 获得按业务员统计的订单未发货占额集合
        /// </summary>
        /// <param name="saleDeliveryDTO">发货单DTO</param>
        /// <returns>获得按照业务员统计的DTO</returns>
        private Dictionary<string, CreditOccupancyDTO> GetOrderUnOutVarianceByClerk(SaleDeliveryDTO saleDeliveryDTO, string creditCaculateOccasion, EnumItem operationType = null)
        {
            Dictionary<string, CreditOccupancyDTO> dicCreditOccupancy = new Dictionary<string, CreditOccupancyDTO>();
            string operationStatus = this.GetOperationStatus();
            string updateStatus = GetUpdateStatus(saleDeliveryDTO);
            Dictionary<string, decimal?> dicResult = new Dictionary<string, decimal?>();
            //获取对应来源销售订单行表体缓存数据
            this.SetDicSourceOrderDetailInfo(saleDeliveryDTO);
            foreach (SaleDeliveryDetailDTO detail in saleDeliveryDTO.SaleDeliveryDetails)
            {
                object idClerk = null;
                // This call also uses isByClerk false. Grouping relies on idClerk, which is null
                // for rows with no order and for orders with no clerk, and such rows are dropped.
                decimal? result = this.GetOrderUnOutVariance(detail, operationStatus, updateStatus, false, out idClerk, creditCaculateOccasion, operationType, saleDeliveryDTO.HasRecordCredit);
                if (idClerk != null)
                {
                    if (dicResult.ContainsKey(idClerk.ToString()))
                    {
                        dicResult[idClerk.ToString()] = dicResult[idClerk.ToString()] + result;
                    }
                    else
                    {
                        dicResult.Add(idClerk.ToString(), result);
                    }
                }
            }
            if (dicResult.Count > 0)
            {
                foreach (KeyValuePair<string, decimal?> kvPair in dicResult)
                {
                    CreditOccupancyDTO creditOccupancyDTO = new CreditOccupancyDTO();
                    // SAVE fills only the save-time field, AUDIT fills only the audit-time field,
                    // and BOTH puts the same value in both.
                    if (creditCaculateOccasion == "SAVE")
                    {
                        creditOccupancyDTO.OrderUnOutAmount = (-kvPair.Value);
                        creditOccupancyDTO.OrderUnOutAmountForAudit = Decimal.Zero;
                    }
                    else if (creditCaculateOccasion == "AUDIT")
                    {
                        creditOccupancyDTO.OrderUnOutAmountForAudit = (-kvPair.Value);
                        creditOccupancyDTO.OrderUnOutAmount = Decimal.Zero;
                    }
                    else if (creditCaculateOccasion == "BOTH")
                    {
                        creditOccupancyDTO.OrderUnOutAmount = (-kvPair.Value);
                        creditOccupancyDTO.OrderUnOutAmountForAudit = creditOccupancyDTO.OrderUnOutAmount;
                    }
                    creditOccupancyDTO.Idclerk = kvPair.Key.ToString();
                    dicCreditOccupancy.Add(kvPair.Key.ToString(), creditOccupancyDTO);
                }
            }
            // The map is empty when no row resolves to an order with a clerk.
            return dicCreditOccupancy;
        }

        /// <summary>
        /// 获得结算金额变化：非开票核算时，明细含税金额扣除结算金额、预收金额和折让金额
        /// </summary>
        /// <param name="saleDeliveryDTO">销售发货单DTO</param>
        /// <param name="creditCaculateOccasion">信用计算时机</param>
        /// <param name="operationType">操作类型</param>
        /// <returns>未收款变化金额</returns>
        private decimal? GetSaleSettleVariance(SaleDeliveryDTO saleDeliveryDTO, string creditCaculateOccasion, EnumItem operationType = null)
        {
            // A local marker, not one of the base status strings: it is Delete only when there is
            // an old note and no new one.
            string operationStatus = string.Empty;
            // Deleted rows are skipped unless the new note is null, meaning the whole note is
            // being deleted.
            if (this.CurrentDTO == null && this.OldDTO != null)
            {
                operationStatus = "Delete";
            }

            decimal noPayRecvAmount = 0;

            // In invoice mode the unpaid figure is 0, and the row values are carried by the
            // delivered-uninvoiced total instead.
            if (this.IsInvoiceAccount)
            {
                noPayRecvAmount = 0;
            }
            else
            {
                bool hasProcessNode = ServiceFactory.getService<IVoucherTypeService>().IsNeedWorkFlow("SA04");
                foreach (SaleDeliveryDetailDTO detail in saleDeliveryDTO.SaleDeliveryDetails)
                {
                    if (operationStatus != "Delete" && detail.Status == DTOStatus.Delete)
                    {
                        continue;
                    }
                    // Each row's tax amount counts unless the audit-time check fails, under the
                    // same rule as the row loops above.
                    if (creditCaculateOccasion != "AUDIT" || (creditCaculateOccasion == "AUDIT" && (!hasProcessNode || (hasProcessNode && !saleDeliveryDTO.HasRecordCredit) ||
                        (operationType != null && operationType.Code == OperationType.UnAudit.Code))))
                    {
                        noPayRecvAmount = noPayRecvAmount + detail.TaxAmount.GetValueOrDefault();
                    }
                }
                // The settled amount in native currency, rounded to two decimals.
                decimal productAmount = (SCMOperation.FromOriginalityToNative(saleDeliveryDTO.Idcurrency, saleDeliveryDTO.Currency, saleDeliveryDTO.OrigSettleAmount, saleDeliveryDTO.ExchangeRate, 2)).GetValueOrDefault();
                //预收金额
                decimal deInvoice = (SCMOperation.FromOriginalityToNative(saleDeliveryDTO.Idcurrency, saleDeliveryDTO.Currency, saleDeliveryDTO.OrigPreReceiveAmount, saleDeliveryDTO.ExchangeRate, 2)).GetValueOrDefault();
                //折让金额
                decimal amount = (SCMOperation.FromOriginalityToNative(saleDeliveryDTO.Idcurrency, saleDeliveryDTO.Currency, saleDeliveryDTO.OrigAllowances, saleDeliveryDTO.ExchangeRate, 2)).GetValueOrDefault();
                // Settled, prepaid and allowance amounts together offset the note's tax amount.
                // When they exceed it in absolute value, nothing remains unpaid. Example: tax
                // 1000, settled 300, prepaid 200 and allowance 0 leave 500.
                decimal invoiceAmount = productAmount + deInvoice + amount;
                // Absolute values let reversing notes with negative amounts follow the same rule.
                // Example: tax -600 with settled -200 leaves -400, while settled -700 leaves 0.
                if (Math.Abs(invoiceAmount) > Math.Abs(noPayRecvAmount))
                {
                    noPayRecvAmount = 0;
                }
                else
                {
                    noPayRecvAmount = noPayRecvAmount - invoiceAmount;
                }
            }
            // The value is 0 in invoice mode and otherwise the unpaid remainder computed above.
            return noPayRecvAmount;
        }

        /// <summary>
        /// A null id means a row new to this note and gives 0. Ids are compared case-insensitively.
        /// When a row id is given, oldDto must not be null.
        /// </summary>
        private decimal? GetOldQuantity(SaleDeliveryDTO oldDto, object id)
        {
            if (id == null)
            {
                return Decimal.Zero;
            }
            // Linear scan of the old note. The returned quantity may be null, and a row that is
            // not found gives 0.
            foreach (SaleDeliveryDetailDTO detail in oldDto.SaleDeliveryDetails)
            {
                if (detail.ID.ToString().ToLower() == id.ToString().ToLower())
                {
                    return detail.Quantity;
                }
            }
            return Decimal.Zero;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal. Null gives an
        /// empty string.
        /// </summary>
        private static string ToSqlValue(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 判断缓存是否存在，如果不存在才对字典进行赋值
        /// </summary>
        /// <param name="dto">销售发货单Dto</param>
        private void SetDicSourceOrderDetailInfo(SaleDeliveryDTO dto)
        {
            // Order row ids not already cached are gathered into one comma-separated list, so a
            // single query loads them all.
            StringBuilder orders = new StringBuilder();
            // bp runs the final batch query on order rows, and deliveryBP looks up intermediate
            // delivery rows one at a time.
            SaleOrderBP bp = new SaleOrderBP();
            SaleDeliveryBP deliveryBP = new SaleDeliveryBP();
            SaleOrderDetailDTO sourceOrderDetail = null;
            SaleDeliveryDetailDTO sourceDeliveryDetailInfo = null;
            // Each row leads to at most one order row: one attached to the row, one found through
            // an intermediate delivery, or one queued by id for the batch query.
            foreach (SaleDeliveryDetailDTO detail in dto.SaleDeliveryDetails)
            {
                sourceOrderDetail = null;
                sourceDeliveryDetailInfo = null;
                if (detail.SourceVoucherType != null)
                {
                    // A source order row already attached to the delivery row is cached directly,
                    // with no query.
                    sourceOrderDetail = detail.GetDynamicFieldValue("sourcevouchersaleorderForList") as SaleOrderDetailDTO;
                    if (sourceOrderDetail != null)
                    {
                        if (!this.dicSourceOrderDetailInfo.ContainsKey(sourceOrderDetail.ID.ToString()))
                        {
                            this.dicSourceOrderDetailInfo.Add(sourceOrderDetail.ID.ToString(), sourceOrderDetail);
                        }
                    }
                    else if (detail.SourceVoucherType.Code == VoucherType.SaleDelivery.Code)
                    {
                        sourceOrderDetail = detail.GetDynamicFieldValue("sourcevouchersaleorder") as SaleOrderDetailDTO;
                        if (sourceOrderDetail != null)
                        {
                            if (!this.dicSourceOrderDetailInfo.ContainsKey(sourceOrderDetail.ID.ToString()))
                            {
                                this.dicSourceOrderDetailInfo.Add(sourceOrderDetail.ID.ToString(), sourceOrderDetail);
                            }
                        }
                        else
                        {
                            sourceDeliveryDetailInfo = detail.GetDynamicFieldValue(SCMEnum.DynamicScmSourceDetail) as SaleDeliveryDetailDTO;
                            if (sourceDeliveryDetailInfo == null)
                            {
                                sourceDeliveryDetailInfo = detail.GetDynamicFieldValue("SourceSaleDeliveryForList") as SaleDeliveryDetailDTO;
                            }
                            if (sourceDeliveryDetailInfo == null)
                            {
                                // Only the id and source fields of the intermediate row are
                                // fetched.
                                IList list = deliveryBP.FindDetailList("SaleDeliveryDetailDTO.ID,SaleDeliveryDetailDTO.SourceVoucherType.ID,SaleDeliveryDetailDTO.SourceVoucherType.Code,SaleDeliveryDetailDTO.SourceVoucherDetailId", " SaleDeliveryDetailDTO.ID=\'" + ToSqlValue(detail.SourceVoucherDetailId) + "\' ");
                                if (list.Count == 0)
                                {
                                    // A missing intermediate row ends the whole method, so later
                                    // rows are not examined and the queued batch query is not run.
                                    // GetSaleOrderDetail then loads those order rows one at a
                                    // time.
                                    return;
                                }
                                else
                                {
                                    sourceDeliveryDetailInfo = list[0] as SaleDeliveryDetailDTO;
                                }
                            }

                            // The source type code is compared without regard to case.
                            if (sourceDeliveryDetailInfo.SourceVoucherType != null && sourceDeliveryDetailInfo.SourceVoucherType.Code.Equals(VoucherType.SaleOrder.Code, StringComparison.CurrentCultureIgnoreCase))
                            {
                                if (!this.dicSourceOrderDetailInfo.ContainsKey(sourceDeliveryDetailInfo.SourceVoucherDetailId.ToString()))
                                {
                                    orders.Append(sourceDeliveryDetailInfo.SourceVoucherDetailId);
                                    orders.Append(",");
                                }
                            }
                        }
                    }
                    else if (detail.SourceVoucherType.Code == VoucherType.SaleOrder.Code)
                    {
                        // A row whose order row is already cached needs nothing more.
                        if (this.dicSourceOrderDetailInfo.ContainsKey(detail.SourceVoucherDetailId.ToString()))
                        {
                            continue;
                        }
                        sourceOrderDetail = detail.GetDynamicFieldValue(SCMEnum.DynamicScmSourceDetail) as SaleOrderDetailDTO;
                        // An order row attached as the source detail is not cached here.
                        // GetSaleOrderDetail caches it when it first reads it.
                        if (sourceOrderDetail == null)
                        {
                            orders.Append(detail.SourceVoucherDetailId);
                            orders.Append(",");
                        }
                    }
                }
            }
            if (orders.Length > 0)
            {
                // Trim drops the trailing comma, so 'a,b,' becomes 'a,b'. The same id can be
                // queued twice when rows share an order row, and the check below keeps one cache
                // entry per id.
                IList list = bp.FindDetailList("SaleOrderDetailDTO.ID,SaleOrderDetailDTO.SaleOrder.ID,SaleOrderDetailDTO.SaleOrder.VoucherState,SaleOrderDetailDTO.SaleOrder.IdsettleCustomer,SaleOrderDetailDTO.SaleOrder.Idclerk,SaleOrderDetailDTO.Unit.*,SaleOrderDetailDTO.Quantity,SaleOrderDetailDTO.TaxPrice,SaleOrderDetailDTO.TaxAmount,SaleOrderDetailDTO.DeliveryQuantity,SaleOrderDetailDTO.IsClose,SaleOrderDetailDTO.executedQuantity", " SaleOrderDetailDTO.ID in (" + orders.ToString().Trim(',') + ") ");
                for (int i = 0; i < list.Count; i++)
                {
                    sourceOrderDetail = null;
                    sourceOrderDetail = list[i] as SaleOrderDetailDTO;
                    string key = sourceOrderDetail.ID.ToString();
                    if (!this.dicSourceOrderDetailInfo.ContainsKey(key))
                    {
                        this.dicSourceOrderDetailInfo.Add(key, sourceOrderDetail);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the sales order row behind a delivery row: directly for an order source, or
        /// through an intermediate delivery row for a delivery source. Any other source type, or a
        /// row that cannot be found, gives null. SourceVoucherType must not be null, and every
        /// order row found is kept in dicSourceOrderDetailInfo.
        /// </summary>
        private SaleOrderDetailDTO GetSaleOrderDetail(SaleDeliveryDetailDTO detail)
        {
            SaleOrderDetailDTO saleOrderDetail = null;
            SaleDeliveryDetailDTO sourceDeliveryDetailInfo = null;
            SaleOrderBP bpOrder = new SaleOrderBP();
            SaleDeliveryBP deliveryBP = new SaleDeliveryBP();

            if (detail.SourceVoucherType.Code == VoucherType.SaleDelivery.Code)
            {
                saleOrderDetail = detail.GetDynamicFieldValue("sourcevouchersaleorder") as SaleOrderDetailDTO;
                if (saleOrderDetail != null)
                {
                    // The cached object is preferred over the attached one, so all callers work
                    // with the same instance and the counts set below land on it.
                    if (this.dicSourceOrderDetailInfo.ContainsKey(saleOrderDetail.ID.ToString()))
                    {
                        saleOrderDetail = this.dicSourceOrderDetailInfo[saleOrderDetail.ID.ToString()];
                    }
                    else
                    {
                        this.dicSourceOrderDetailInfo.Add(saleOrderDetail.ID.ToString(), saleOrderDetail);
                    }
                }
                else
                {
                    sourceDeliveryDetailInfo = detail.GetDynamicFieldValue(SCMEnum.DynamicScmSourceDetail) as SaleDeliveryDetailDTO;
                    if (sourceDeliveryDetailInfo == null)
                    {
                        sourceDeliveryDetailInfo = detail.GetDynamicFieldValue("SourceSaleDeliveryForList") as SaleDeliveryDetailDTO;
                    }
                    if (sourceDeliveryDetailInfo == null)
                    {
                        // Same lookup of the intermediate row as in SetDicSourceOrderDetailInfo. A
                        // missing row gives null.
                        IList list = deliveryBP.FindDetailList("SaleDeliveryDetailDTO.ID,SaleDeliveryDetailDTO.SourceVoucherType.ID,SaleDeliveryDetailDTO.SourceVoucherType.Code,SaleDeliveryDetailDTO.SourceVoucherDetailId", " SaleDeliveryDetailDTO.ID=\'" + ToSqlValue(detail.SourceVoucherDetailId) + "\' ");
                        if (list.Count == 0)
                        {
                            return null;
                        }
                        else
                        {
                            sourceDeliveryDetailInfo = list[0] as SaleDeliveryDetailDTO;
                        }
                    }

                    if (sourceDeliveryDetailInfo.SourceVoucherType != null && sourceDeliveryDetailInfo.SourceVoucherType.Code.Equals(VoucherType.SaleOrder.Code, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // An order row already cached for the intermediate row's source is used
                        // without a query.
                        if (this.dicSourceOrderDetailInfo.ContainsKey(sourceDeliveryDetailInfo.SourceVoucherDetailId.ToString()))
                        {
                            saleOrderDetail = this.dicSourceOrderDetailInfo[sourceDeliveryDetailInfo.SourceVoucherDetailId.ToString()];
                        }
                        else
                        {
                            IList list = bpOrder.FindDetailList("SaleOrderDetailDTO.ID,SaleOrderDetailDTO.SaleOrder.ID,SaleOrderDetailDTO.SaleOrder.VoucherState,SaleOrderDetailDTO.SaleOrder.IdsettleCustomer,SaleOrderDetailDTO.SaleOrder.Idclerk,SaleOrderDetailDTO.Unit.*,SaleOrderDetailDTO.Quantity,SaleOrderDetailDTO.TaxPrice,SaleOrderDetailDTO.TaxAmount,SaleOrderDetailDTO.DeliveryQuantity,SaleOrderDetailDTO.IsClose,SaleOrderDetailDTO.executedQuantity", " SaleOrderDetailDTO.ID=\'" + ToSqlValue(sourceDeliveryDetailInfo.SourceVoucherDetailId) + "\' ");
                            if (list.Count == 0)
                            {
                                return null;
                            }
                            else
                            {
                                saleOrderDetail = list[0] as SaleOrderDetailDTO;
                                // Cached under the order row id, which is the intermediate row's
                                // SourceVoucherDetailId.
                                this.dicSourceOrderDetailInfo.Add(sourceDeliveryDetailInfo.SourceVoucherDetailId.ToString(), saleOrderDetail);
                            }
                        }
                    }
                }
            }
            else if (detail.SourceVoucherType.Code == VoucherType.SaleOrder.Code)
            {
                if (this.dicSourceOrderDetailInfo.ContainsKey(detail.SourceVoucherDetailId.ToString()))
                {
                    saleOrderDetail = this.dicSourceOrderDetailInfo[detail.SourceVoucherDetailId.ToString()];
                }
                else
                {
                    saleOrderDetail = detail.GetDynamicFieldValue(SCMEnum.DynamicScmSourceDetail) as SaleOrderDetailDTO;
                    if (saleOrderDetail == null)
                    {
                        // Queried only when neither the cache nor the attached field holds the
                        // row. A missing order row gives null.
                        IList list = bpOrder.FindDetailList("SaleOrderDetailDTO.ID,SaleOrderDetailDTO.SaleOrder.ID,SaleOrderDetailDTO.SaleOrder.VoucherState,SaleOrderDetailDTO.SaleOrder.IdsettleCustomer,SaleOrderDetailDTO.SaleOrder.Idclerk,SaleOrderDetailDTO.Unit.*,SaleOrderDetailDTO.Quantity,SaleOrderDetailDTO.TaxPrice,SaleOrderDetailDTO.TaxAmount,SaleOrderDetailDTO.DeliveryQuantity,SaleOrderDetailDTO.IsClose,SaleOrderDetailDTO.executedQuantity", " SaleOrderDetailDTO.ID=\'" + ToSqlValue(detail.SourceVoucherDetailId) + "\' ");
                        if (list.Count == 0)
                        {
                            return null;
                        }
                        else
                        {
                            saleOrderDetail = list[0] as SaleOrderDetailDTO;
                        }
                    }
                    // Cached under the delivery row's SourceVoucherDetailId, whether the row was
                    // attached or queried.
                    this.dicSourceOrderDetailInfo.Add(detail.SourceVoucherDetailId.ToString(), saleOrderDetail);
                }
            }

            if (saleOrderDetail != null)
            {
                // For zero-quantity orders, the number of deliveries and of returns made against
                // them is counted and stored in dynamic fields for the labour-cost calculation.
                // The source type codes used in the query are those the query itself names.
                if (saleOrderDetail.Quantity.GetValueOrDefault() == Decimal.Zero)
                {
                    //统计订单产生的发货单数量，分两种
                    //1.发货单数
                    //2.发货单对应的退货单数
                    UFDataTable dt = DBSessionFactory.getDBSession().search("select 0 as isReturn, count(1) as saleDeliveryCnt from SA_SaleDelivery_b where SA_SaleDelivery_b.sourceVoucherDetailId = \'" + ToSqlValue(saleOrderDetail.ID) + "\' and SA_SaleDelivery_b.idsourcevouchertype=\'43\' union select 1 as isReturn, count(1) as saleDeliveryCnt from SA_SaleDelivery_b where SA_SaleDelivery_b.sourceVoucherDetailId in (select id from SA_SaleDelivery_b where SA_SaleDelivery_b.sourceVoucherDetailId  = \'" + ToSqlValue(saleOrderDetail.ID) + "\' and SA_SaleDelivery_b.idsourcevouchertype=\'43\')  and SA_SaleDelivery_b.idsourcevouchertype in (\'104\',\'6\')");
                    // Both counts default to 0 when the query returns no row of that kind.
                    int deliveryCount = 0;
                    int returnCount = 0;
                    foreach (UFDataRow dr in dt.getRows())
                    {
                        // Each count row is tagged with isReturn: 0 for deliveries and 1 for
                        // returns. A null count leaves that total at 0.
                        if ("0".Equals(dr.GetValue("isReturn").ToString()))
                        {
                            if (dr.GetValue("saleDeliveryCnt") != null)
                            {
                                deliveryCount = int.Parse(dr.GetValue("saleDeliveryCnt").ToString());
                            }
                        }
                        else
                        {
                            if (dr.GetValue("saleDeliveryCnt") != null)
                            {
                                returnCount = int.Parse(dr.GetValue("saleDeliveryCnt").ToString());
                            }
                        }
                    }
                    // Set on the cached order row each time it is resolved, so the counts follow
                    // the current database rows.
                    saleOrderDetail.SetDynamicFieldValue("canCalcDeliveryData", deliveryCount);
                    saleOrderDetail.SetDynamicFieldValue("canCalcReturnData", returnCount);
                }
            }
            return saleOrderDetail;
        }

        private void AjdustMistakeByCustomer(Dictionary<string, CreditOccupancyDTO> dic, EnumItem operationType)
        {
            // The corrections are applied after the main amounts are built, because they need the
            // working quantities gathered while those amounts were being calculated.
            Dictionary<string, decimal?> dicTmpOrderUnoutAjust = this.GetOrderUnoutMistakeInfoByCustomer(operationType, this.dicSourceOrderDetailInfo, this.dicOrderDalQuantity);
            // The out-unsettled correction reads the stock-out and reversing-delivery caches
            // together with their working quantities, grouped by settlement customer.
            Dictionary<string, decimal?> dicTmpOutUnSettleAjust = this.GetOutUnSettleMistakeInfoByCustomer(operationType);
            this.AjdustMistake(dic, operationType, dicTmpOrderUnoutAjust, dicTmpOutUnSettleAjust);
        }

        private void AjdustMistakeByClerk(Dictionary<string, CreditOccupancyDTO> dic, EnumItem operationType)
        {
            // Same steps, grouped by clerk id, so that the keys match those in the clerk result
            // map.
            Dictionary<string, decimal?> dicTmpOrderUnoutAjust = this.GetOrderUnoutMistakeInfoByClerk(operationType, this.dicSourceOrderDetailInfo, this.dicOrderDalQuantity);
            Dictionary<string, decimal?> dicTmpOutUnSettleAjust = this.GetOutUnSettleMistakeInfoByClerk(operationType);
            this.AjdustMistake(dic, operationType, dicTmpOrderUnoutAjust, dicTmpOutUnSettleAjust);
        }

        private void AjdustMistake(Dictionary<string, CreditOccupancyDTO> dic, EnumItem operationType, Dictionary<string, decimal?> dicTmpOrderUnoutAjust, Dictionary<string, decimal?> dicTmpOutUnSettleAjust)
        {
            // Only customers or clerks already in the result map receive corrections, and a
            // correction under any other key is dropped. Changing fields on the stored DTOs does
            // not alter the dictionary itself, so the loop can update them while iterating.
            foreach (KeyValuePair<string, CreditOccupancyDTO> kvPair in dic)
            {
                if (dicTmpOrderUnoutAjust.ContainsKey(kvPair.Key))
                {
                    // With an audit process, Add, Edit and Delete adjust only the save-time
                    // fields, and Audit or Unaudit adjust only the audit-time fields. Without an
                    // audit process, both sets are adjusted together.
                    if ((this.HasAuditProcess && (operationType.Code != OperationType.Audit.Code)) && (operationType.Code != OperationType.UnAudit.Code))
                    {
                        // Example: with an audit process, an Edit correction of -0.01 changes only
                        // OrderUnOutAmount, while an Audit correction changes only
                        // OrderUnOutAmountForAudit.
                        kvPair.Value.OrderUnOutAmount = kvPair.Value.OrderUnOutAmount + dicTmpOrderUnoutAjust[kvPair.Key];
                    }
                    else  if (!this.HasAuditProcess)
                    {
                        kvPair.Value.OrderUnOutAmount = kvPair.Value.OrderUnOutAmount + dicTmpOrderUnoutAjust[kvPair.Key];
                        kvPair.Value.OrderUnOutAmountForAudit = kvPair.Value.OrderUnOutAmountForAudit + dicTmpOrderUnoutAjust[kvPair.Key];
                    }
                    else
                    {
                        kvPair.Value.OrderUnOutAmountForAudit = kvPair.Value.OrderUnOutAmountForAudit + dicTmpOrderUnoutAjust[kvPair.Key];
                    }
                }
                // The out-unsettled correction follows the same rule for its save-time and
                // audit-time fields.
                if (dicTmpOutUnSettleAjust.ContainsKey(kvPair.Key))
                {
                    if ((this.HasAuditProcess && (operationType.Code != OperationType.Audit.Code)) && (operationType.Code != OperationType.UnAudit.Code))
                    {
                        kvPair.Value.OutUnSettleAmount = kvPair.Value.OutUnSettleAmount + dicTmpOutUnSettleAjust[kvPair.Key];
                    }
                    else if (!this.HasAuditProcess)
                    {
                        kvPair.Value.OutUnSettleAmount = kvPair.Value.OutUnSettleAmount + dicTmpOutUnSettleAjust[kvPair.Key];
                        kvPair.Value.OutUnSettleAmountForAudit = kvPair.Value.OutUnSettleAmountForAudit + dicTmpOutUnSettleAjust[kvPair.Key];
                    }
                    else
                    {
                        kvPair.Value.OutUnSettleAmountForAudit = kvPair.Value.OutUnSettleAmountForAudit + dicTmpOutUnSettleAjust[kvPair.Key];
                    }
                }
            }
        }

        /// <summary>
        /// Adds up rounding corrections per settlement customer over the cached source rows that
        /// have a customer. Reversing-delivery rows are included in invoice mode, and stock-out
        /// rows in either mode. Each cached row's working quantity is looked up by its cache key.
        /// </summary>
        private Dictionary<string, decimal?> GetOutUnSettleMistakeInfoByCustomer(EnumItem operationType)
        {
            Dictionary<string, decimal?> dicTmpOutUnSettleAjust = new Dictionary<string, decimal?>();
            SaleDeliveryDetailDTO sourceDeliveryDetailInfo;
            decimal? nCurrentExecuteQuantityForDelivery;
            if (this.IsInvoiceAccount && this.dicSourceDeliveryDetailInfo.Count > 0)
            {
                foreach (KeyValuePair<string, SaleDeliveryDetailDTO> kvPair in this.dicSourceDeliveryDetailInfo)
                {
                    sourceDeliveryDetailInfo = kvPair.Value;
                    // Rows whose source note has no settlement customer are not corrected.
                    if (sourceDeliveryDetailInfo.SaleDelivery.IdsettleCustomer != null)
                    {
                        nCurrentExecuteQuantityForDelivery = 0;
                        // Audit with an audit process uses the audit variant, and every other case
                        // uses the plain one.
                        if (this.HasAuditProcess && operationType.Code == OperationType.Audit.Code)
                        {
                            nCurrentExecuteQuantityForDelivery = this.GetOutUnSettleMistakeQuantityByCounteractDeliveryDetailForAudit(sourceDeliveryDetailInfo, kvPair.Key);
                        }
                        else
                        {
                            nCurrentExecuteQuantityForDelivery = this.GetOutUnSettleMistakeQuantityByCounteractDeliveryDetail(sourceDeliveryDetailInfo, kvPair.Key);
                        }
                        if (dicTmpOutUnSettleAjust.ContainsKey(sourceDeliveryDetailInfo.SaleDelivery.IdsettleCustomer.ToString()))
                        {
                            dicTmpOutUnSettleAjust[sourceDeliveryDetailInfo.SaleDelivery.IdsettleCustomer.ToString()] = dicTmpOutUnSettleAjust[sourceDeliveryDetailInfo.SaleDelivery.IdsettleCustomer.ToString()] + nCurrentExecuteQuantityForDelivery;
                        }
                        else
                        {
                            dicTmpOutUnSettleAjust.Add(sourceDeliveryDetailInfo.SaleDelivery.IdsettleCustomer.ToString(), nCurrentExecuteQuantityForDelivery);
                        }
                    }
                }
            }
            RDRecordDetailDTO rdRecordDetail;
            // Stock-out source rows are corrected in both accounting modes, grouped by the
            // stock-out record's settlement customer.
            if (dicSourceRDRecorderDetailInfo.Count > 0)
            {
                foreach (KeyValuePair<string, RDRecordDetailDTO> kvPair in this.dicSourceRDRecorderDetailInfo)
                {
                    rdRecordDetail = kvPair.Value;
                    if (rdRecordDetail.RDRecord.IdSettleCustomer != null)
                    {
                        nCurrentExecuteQuantityForDelivery = 0;
                        if (this.HasAuditProcess && operationType.Code == OperationType.Audit.Code)
                        {
                            nCurrentExecuteQuantityForDelivery = GetOutUnSettleMistakeQuantityByRDRecordDetailForAudit(rdRecordDetail, kvPair.Key);
                        }
                        else
                        {
                            nCurrentExecuteQuantityForDelivery = GetOutUnSettleMistakeQuantityByRDRecordDetail(rdRecordDetail, kvPair.Key);
                        }
                        if (dicTmpOutUnSettleAjust.ContainsKey(rdRecordDetail.RDRecord.IdSettleCustomer.ToString()))
                        {
                            dicTmpOutUnSettleAjust[rdRecordDetail.RDRecord.IdSettleCustomer.ToString()] = dicTmpOutUnSettleAjust[rdRecordDetail.RDRecord.IdSettleCustomer.ToString()] + nCurrentExecuteQuantityForDelivery;
                        }
                        else
                        {
                            dicTmpOutUnSettleAjust.Add(rdRecordDetail.RDRecord.IdSettleCustomer.ToString(), nCurrentExecuteQuantityForDelivery);
                        }
                    }
                }
            }
            return dicTmpOutUnSettleAjust;
        }

        /// <summary>
        /// Same walk as the customer version, but grouped by the source note's or stock-out
        /// record's clerk instead of its settlement customer.
        /// </summary>
        private Dictionary<string, decimal?> GetOutUnSettleMistakeInfoByClerk(EnumItem operationType)
        {
            Dictionary<string, decimal?> dicTmpOutUnSettleAjust = new Dictionary<string, decimal?>();
            SaleDeliveryDetailDTO sourceDeliveryDetailInfo;
            decimal? nCurrentExecuteQuantityForDelivery;
            if (this.IsInvoiceAccount && this.dicSourceDeliveryDetailInfo.Count > 0)
            {
                foreach (KeyValuePair<string, SaleDeliveryDetailDTO> kvPair in this.dicSourceDeliveryDetailInfo)
                {
                    sourceDeliveryDetailInfo = kvPair.Value;
                    if (sourceDeliveryDetailInfo.SaleDelivery.Idclerk != null)
                    {
                        nCurrentExecuteQuantityForDelivery = 0;
                        if (this.HasAuditProcess && operationType.Code == OperationType.Audit.Code)
                        {
                            nCurrentExecuteQuantityForDelivery = this.GetOutUnSettleMistakeQuantityByCounteractDeliveryDetailForAudit(sourceDeliveryDetailInfo, kvPair.Key);
                        }
                        else
                        {
                            nCurrentExecuteQuantityForDelivery = this.GetOutUnSettleMistakeQuantityByCounteractDeliveryDetail(sourceDeliveryDetailInfo, kvPair.Key);
                        }
                        if (dicTmpOutUnSettleAjust.ContainsKey(sourceDeliveryDetailInfo.SaleDelivery.Idclerk.ToString()))
                        {
                            dicTmpOutUnSettleAjust[sourceDeliveryDetailInfo.SaleDelivery.Idclerk.ToString()] = dicTmpOutUnSettleAjust[sourceDeliveryDetailInfo.SaleDelivery.Idclerk.ToString()] + nCurrentExecuteQuantityForDelivery;
                        }
                        else
                        {
                            dicTmpOutUnSettleAjust.Add(sourceDeliveryDetailInfo.SaleDelivery.Idclerk.ToString(), nCurrentExecuteQuantityForDelivery);
                        }
                    }
                }
            }
            RDRecordDetailDTO rdRecordDetail;
            if (dicSourceRDRecorderDetailInfo.Count > 0)
            {
                foreach (KeyValuePair<string, RDRecordDetailDTO> kvPair in this.dicSourceRDRecorderDetailInfo)
                {
                    rdRecordDetail = kvPair.Value;
                    if (rdRecordDetail.RDRecord.Idclerk != null)
                    {
                        nCurrentExecuteQuantityForDelivery = 0;
                        if (this.HasAuditProcess && operationType.Code == OperationType.Audit.Code)
                        {
                            nCurrentExecuteQuantityForDelivery = GetOutUnSettleMistakeQuantityByRDRecordDetailForAudit(rdRecordDetail, kvPair.Key);
                        }
                        else
                        {
                            nCurrentExecuteQuantityForDelivery = GetOutUnSettleMistakeQuantityByRDRecordDetail(rdRecordDetail, kvPair.Key);
                        }
                        if (dicTmpOutUnSettleAjust.ContainsKey(rdRecordDetail.RDRecord.Idclerk.ToString()))
                        {
                            dicTmpOutUnSettleAjust[rdRecordDetail.RDRecord.Idclerk.ToString()] = dicTmpOutUnSettleAjust[rdRecordDetail.RDRecord.Idclerk.ToString()] + nCurrentExecuteQuantityForDelivery;
                        }
                        else
                        {
                            dicTmpOutUnSettleAjust.Add(rdRecordDetail.RDRecord.Idclerk.ToString(), nCurrentExecuteQuantityForDelivery);
                        }
                    }
                }
            }
            return dicTmpOutUnSettleAjust;
        }

        /// <summary>
        /// Returns a money amount for one stock-out row: the rounding gap between quantity times
        /// price and the stored tax amount, or 0 when no correction applies. detailKey must have an
        /// entry in dicRDRecordDalQuantity.
        /// </summary>
        private decimal? GetOutUnSettleMistakeQuantityByRDRecordDetail(RDRecordDetailDTO rdRecordDetail, object detailKey)
        {
            decimal? nCurrentExecuteQuantityForDelivery = 0;
            decimal? counteractQuantityForDecimal;
            decimal? deliveryQuantityForDecimal;
            // The two cases below depend on whether any quantity has been dispatched from the
            // stock-out row so far.
            if (rdRecordDetail.CumulativeSaleDispatchQuantity.GetValueOrDefault() == Decimal.Zero)
            {
                counteractQuantityForDecimal = this.dicRDRecordDalQuantity[detailKey.ToString()];
                // When nothing has yet been dispatched from the stock-out row, a correction is
                // made only if this run changed its working quantity, or if that quantity is null.
                if (counteractQuantityForDecimal.GetValueOrDefault() != Decimal.Zero || !counteractQuantityForDecimal.HasValue)
                {
                    deliveryQuantityForDecimal = rdRecordDetail.Quantity * rdRecordDetail.TaxSalePrice.GetValueOrDefault();

                    // The difference between quantity times price and the stored tax amount is the
                    // rounding gap. It is added so that the occupancy of a fully used row ends at
                    // exactly zero. Example: 3 * 3.33 = 9.99 against a stored 10.00 gives an
                    // adjustment of -0.01.
                    counteractQuantityForDecimal = deliveryQuantityForDecimal - rdRecordDetail.TaxSaleAmount.GetValueOrDefault();
                    nCurrentExecuteQuantityForDelivery = counteractQuantityForDecimal;
                }
            }
            else
            {
                // Example: a cumulative quantity of 3 and a working quantity of -3 from deleting
                // this note sum to 0, so the gap is taken.
                deliveryQuantityForDecimal = rdRecordDetail.CumulativeSaleDispatchQuantity.GetValueOrDefault();
                decimal? tempCounteractQuantityForDecimal = this.dicRDRecordDalQuantity[detailKey.ToString()];

                counteractQuantityForDecimal = deliveryQuantityForDecimal + tempCounteractQuantityForDecimal;

                // The correction applies only when this run brings the row's cumulative dispatched
                // quantity back to zero, that is, when the row becomes fully released.
                if (counteractQuantityForDecimal == Decimal.Zero)
                {
                    decimal? nCurrentNegativeQty = -(rdRecordDetail.Quantity);

                    deliveryQuantityForDecimal = rdRecordDetail.TaxSalePrice;
                    // Example: Quantity 3, TaxSalePrice 3.33, TaxSaleAmount 10.00 gives -9.99 +
                    // 10.00 = 0.01, which cancels the rounding left by the quantity-times-price
                    // amounts.
                    counteractQuantityForDecimal = (nCurrentNegativeQty * deliveryQuantityForDecimal.GetValueOrDefault()) + rdRecordDetail.TaxSaleAmount.GetValueOrDefault();
                    nCurrentExecuteQuantityForDelivery = counteractQuantityForDecimal;
                }
            }
            return nCurrentExecuteQuantityForDelivery;
        }

        /// <summary>
        /// The same rounding correction for the source delivery row of a reversing note, using
        /// TaxPrice and TaxAmount instead of the stock-out prices.
        /// </summary>
        private decimal? GetOutUnSettleMistakeQuantityByCounteractDeliveryDetail(SaleDeliveryDetailDTO counteractDeliveryDetail, object detailKey)
        {
            decimal? nCurrentExecuteQuantityForDelivery = 0;
            decimal? counteractQuantityForDecimal;
            decimal? deliveryQuantityForDecimal;
            // For a reversed source delivery row, both reversed and invoiced quantity count as
            // consumed. The rounding correction is applied only when their total, together with
            // this run's change, reaches zero.
            if (counteractDeliveryDetail.CounteractQuntity.GetValueOrDefault() == Decimal.Zero)
            {
                // Neither reversed nor invoiced yet: the gap is taken when this run changed the
                // row at all, as in the stock-out case.
                if (counteractDeliveryDetail.InvoiceQuantity.GetValueOrDefault() == Decimal.Zero)
                {
                    counteractQuantityForDecimal = dicCounteractDeliveryDetailDalQuantity[detailKey.ToString()];
                    if ((counteractQuantityForDecimal.GetValueOrDefault() != Decimal.Zero || !counteractQuantityForDecimal.HasValue))
                    {
                        //红字发货单来源行的金额
                        deliveryQuantityForDecimal = counteractDeliveryDetail.Quantity * counteractDeliveryDetail.TaxPrice.GetValueOrDefault();

                        counteractQuantityForDecimal = deliveryQuantityForDecimal - counteractDeliveryDetail.TaxAmount.GetValueOrDefault();
                        nCurrentExecuteQuantityForDelivery = counteractQuantityForDecimal;
                    }
                }
                else
                {
                    // Invoiced but not reversed. Example: InvoiceQuantity 4 and a working quantity
                    // of -4 sum to 0, so -Quantity * TaxPrice + TaxAmount is returned.
                    deliveryQuantityForDecimal = counteractDeliveryDetail.InvoiceQuantity.GetValueOrDefault() + counteractDeliveryDetail.CounteractQuntity.GetValueOrDefault();
                    decimal? tempCounteractQuantityForDecimal = this.dicCounteractDeliveryDetailDalQuantity[detailKey.ToString()];

                    counteractQuantityForDecimal = deliveryQuantityForDecimal + tempCounteractQuantityForDecimal;

                    if (counteractQuantityForDecimal == Decimal.Zero)
                    {
                        decimal? nCurrentNegativeQty = -(counteractDeliveryDetail.Quantity);

                        deliveryQuantityForDecimal = counteractDeliveryDetail.TaxPrice;
                        counteractQuantityForDecimal = (nCurrentNegativeQty * deliveryQuantityForDecimal.GetValueOrDefault()) + counteractDeliveryDetail.TaxAmount.GetValueOrDefault();
                        nCurrentExecuteQuantityForDelivery = counteractQuantityForDecimal;
                    }
                }
            }
            else
            {
                // Already reversed: the reversed quantity, the invoiced quantity and this run's
                // change are summed, and the gap is taken only when they come to zero.
                deliveryQuantityForDecimal = counteractDeliveryDetail.InvoiceQuantity.GetValueOrDefault() + counteractDeliveryDetail.CounteractQuntity.GetValueOrDefault();
                decimal? tempCounteractQuantityForDecimal = this.dicCounteractDeliveryDetailDalQuantity[detailKey.ToString()];

                counteractQuantityForDecimal = deliveryQuantityForDecimal + tempCounteractQuantityForDecimal;

                if (counteractQuantityForDecimal == Decimal.Zero)
                {
                    decimal? nCurrentNegativeQty = -(counteractDeliveryDetail.Quantity);

                    deliveryQuantityForDecimal = counteractDeliveryDetail.TaxPrice;
                    counteractQuantityForDecimal = (nCurrentNegativeQty * deliveryQuantityForDecimal.GetValueOrDefault()) + counteractDeliveryDetail.TaxAmount.GetValueOrDefault();
                    nCurrentExecuteQuantityForDelivery = counteractQuantityForDecimal;
                }
            }
            return nCurrentExecuteQuantityForDelivery;
        }

        /// <summary>
        /// Audit-time variant for a stock-out row, used when an audit process exists and the
        /// operation is Audit. detailKey must have a working entry.
        /// </summary>
        private decimal? GetOutUnSettleMistakeQuantityByRDRecordDetailForAudit(RDRecordDetailDTO rdRecordDetail, object detailKey)
        {
            decimal? counteractQuantityForDecimal;
            decimal? nCurrentExecuteQuantityForDelivery = 0;
            decimal? deliveryQuantityForDecimal;
            decimal? nCurrentNegativeQty;
            deliveryQuantityForDecimal = rdRecordDetail.CumulativeSaleDispatchQuantity.GetValueOrDefault();
            decimal? tempDeliveryQuantityForDecimal = dicRDRecordDalQuantity[detailKey.ToString()];
            // At audit the stock-out row's cumulative quantity already includes this note, so this
            // run's working quantity is subtracted before testing for zero.
            nCurrentNegativeQty = deliveryQuantityForDecimal - tempDeliveryQuantityForDecimal;

            counteractQuantityForDecimal = nCurrentNegativeQty;
            // A cumulative quantity equal to the working quantity means only this note has
            // dispatched from the row. The gap is then taken, provided the working quantity is not
            // zero.
            if (counteractQuantityForDecimal == Decimal.Zero)
            {
                tempDeliveryQuantityForDecimal = dicRDRecordDalQuantity[detailKey.ToString()];
                if (tempDeliveryQuantityForDecimal != Decimal.Zero)
                {
                    deliveryQuantityForDecimal = rdRecordDetail.Quantity * rdRecordDetail.TaxSalePrice.GetValueOrDefault();
                    counteractQuantityForDecimal = deliveryQuantityForDecimal - rdRecordDetail.TaxSaleAmount.GetValueOrDefault();
                    nCurrentExecuteQuantityForDelivery = counteractQuantityForDecimal;
                }
            }
            else
            {
                // Adding the working quantity back gives the cumulative quantity again, so this
                // branch corrects only when that quantity comes to zero.
                deliveryQuantityForDecimal = nCurrentNegativeQty;
                decimal? tempCounteractQuantityForDecimal = this.dicRDRecordDalQuantity[detailKey.ToString()];
                counteractQuantityForDecimal = deliveryQuantityForDecimal + tempCounteractQuantityForDecimal;

                if (counteractQuantityForDecimal == Decimal.Zero)
                {
                    nCurrentNegativeQty = -(rdRecordDetail.Quantity);

                    deliveryQuantityForDecimal = rdRecordDetail.TaxSalePrice;
                    counteractQuantityForDecimal = (nCurrentNegativeQty * deliveryQuantityForDecimal.GetValueOrDefault()) + rdRecordDetail.TaxSaleAmount.GetValueOrDefault();
                    nCurrentExecuteQuantityForDelivery = counteractQuantityForDecimal;
                }
            }
            return nCurrentExecuteQuantityForDelivery;
        }

        /// <summary>
        /// Audit-time variant for a reversing note's source delivery row. It starts from the
        /// reversed quantity less this run's working quantity.
        /// </summary>
        private decimal? GetOutUnSettleMistakeQuantityByCounteractDeliveryDetailForAudit(SaleDeliveryDetailDTO counteractDeliveryDetail, object detailKey)
        {
            decimal? counteractQuantityForDecimal;
            decimal? nCurrentExecuteQuantityForDelivery = 0;
            decimal? deliveryQuantityForDecimal;
            decimal? nCurrentNegativeQty;
            deliveryQuantityForDecimal = counteractDeliveryDetail.CounteractQuntity.GetValueOrDefault();
            decimal? tempDeliveryQuantityForDecimal = dicCounteractDeliveryDetailDalQuantity[detailKey.ToString()];
            nCurrentNegativeQty = deliveryQuantityForDecimal - tempDeliveryQuantityForDecimal;

            counteractQuantityForDecimal = nCurrentNegativeQty;

            //没有冲减且没有发票数量的时候
            if (counteractQuantityForDecimal == Decimal.Zero && counteractDeliveryDetail.InvoiceQuantity.GetValueOrDefault() == Decimal.Zero)
            {
                tempDeliveryQuantityForDecimal = dicCounteractDeliveryDetailDalQuantity[detailKey.ToString()];
                if (tempDeliveryQuantityForDecimal != Decimal.Zero)
                {
                    //红字发货单来源行的金额
                    deliveryQuantityForDecimal = counteractDeliveryDetail.Quantity * counteractDeliveryDetail.TaxPrice.GetValueOrDefault();

                    counteractQuantityForDecimal = deliveryQuantityForDecimal - counteractDeliveryDetail.TaxAmount.GetValueOrDefault();
                    nCurrentExecuteQuantityForDelivery = counteractQuantityForDecimal;
                }
            }
            else
            {
                // The reversed quantity less the working quantity, plus the working quantity again
                // and the invoiced quantity, leaves reversed plus invoiced. The gap is taken when
                // that sum is zero.
                deliveryQuantityForDecimal = counteractDeliveryDetail.InvoiceQuantity.GetValueOrDefault() + nCurrentNegativeQty;
                decimal? tempCounteractQuantityForDecimal = this.dicCounteractDeliveryDetailDalQuantity[detailKey.ToString()];

                counteractQuantityForDecimal = deliveryQuantityForDecimal + tempCounteractQuantityForDecimal;

                if (counteractQuantityForDecimal == Decimal.Zero)
                {
                    nCurrentNegativeQty = -(counteractDeliveryDetail.Quantity);

                    deliveryQuantityForDecimal = counteractDeliveryDetail.TaxPrice;
                    counteractQuantityForDecimal = (nCurrentNegativeQty * deliveryQuantityForDecimal.GetValueOrDefault()) + counteractDeliveryDetail.TaxAmount.GetValueOrDefault();
                    nCurrentExecuteQuantityForDelivery = counteractQuantityForDecimal;
                }
            }
            return nCurrentExecuteQuantityForDelivery;
        }
    }
}
