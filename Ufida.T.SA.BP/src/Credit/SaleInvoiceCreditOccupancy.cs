/*
 * Works out how a sale invoice changes credit occupancy, both per settle customer and per clerk,
 * for add, edit, delete, audit and unaudit operations. GetCreditValueByCustomer and
 * GetCreditValueByClerk are the entry points. They call the per-invoice calculators once for each
 * DTO involved. The old invoice's result is negated and the current invoice's result is added, so
 * only the net change is reported. Two fields are shared state. dicSourceSaleDeliveryInfo caches
 * the source delivery details and is never cleared here. dicSaleInvoiceDalQuantity holds each
 * delivery detail's quantity change; it is cleared at the start of each entry point and then
 * summed over both calculator calls. After the clerk result is merged, AjdustMistakeByClerk reads
 * both dictionaries to add rounding corrections for delivery lines whose invoiced quantity drops
 * to zero or is first set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.CodeBehind._System;
using Ufida.T.CodeBehind._System.Collections;
using Ufida.T.SA.BE;
using Ufida.T.SCM.Base;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.Credit;
using Ufida.T.EAP.Domains;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.Aop;
using Ufida.T.AA.Interface;
using Ufida.T.AA.DTO;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.EAP.MQ;
using Ufida.T.SCM.DTO;
using Ufida.T.ARAP.Interface;
using Ufida.T.SCM.Interface;
using Ufida.T.EAP.Data;

namespace Ufida.T.SA.BP.Credit
{
    /// <summary>
    /// 销售模块信用占用处理类
    /// </summary>
    public class SaleInvoiceCreditOccupancy : AbstractCreditOccupancy<SaleInvoiceDTO>
    {
        /// <summary>
        /// 是否启用工作流
        /// </summary>
        private bool hasEnableWF;

        /// <summary>
        /// 发货单明细ID,对应的发货单明细DTO集合
        /// </summary>
        private Dictionary<string, SaleDeliveryDetailDTO> dicSourceSaleDeliveryInfo = new Dictionary<string, SaleDeliveryDetailDTO>();

        /// <summary>
        /// 发货单结算数量与发票结算数量的差异
        /// </summary>
        private Dictionary<string, decimal?> dicSaleInvoiceDalQuantity = new Dictionary<string, decimal?>();

        /// <summary>
        /// 销售发票的构造函数
        /// </summary>
        /// <param name="oldDto">当前操作修改前的DTO</param>
        /// <param name="dto">当前操作的DTO</param>
        /// <param name="operationType">操作类型</param>
        public SaleInvoiceCreditOccupancy(SaleInvoiceDTO oldDto, SaleInvoiceDTO dto,EnumItem operationType)
		{
            // Which DTO is read depends on the operation. Add and audit use only CurrentDTO,
            // delete and unaudit use only OldDTO, and edit uses both. GetSaleSettleVariance treats
            // a null CurrentDTO with a non-null OldDTO as a whole-invoice delete.
            OldDTO = oldDto;
            CurrentDTO = dto;

            // HasAuditProcess picks the occasion string used for add, edit and delete: "SAVE" when
            // auditing is required, otherwise "BOTH". It also decides which out-unsettled fields
            // AjdustMistake corrects, and whether the audit variant of the rounding correction is
            // used.
            HasAuditProcess = SaleOption.NeedAudit(VoucherType.SaleInvoice.Code);

            IVoucherTypeService voucherTypeService = ServiceFactory.getService() as IVoucherTypeService;

            // hasEnableWF is read only inside the AUDIT-occasion guard. With workflow on, an
            // invoice that already has HasRecordCredit is skipped at audit time unless the
            // operation is unaudit.
            hasEnableWF = voucherTypeService.IsNeedWorkFlow(VoucherType.SaleInvoice.Code);
            VoucherOperationType = operationType;
        }

        /// <summary>
        /// 设置销售发票的核销差异对应的值
        /// </summary>
        /// <param name="dto"> 需要计算的销售发票DTO </param>
        /// <param name="creditCaculateOccasion">计入信用占用的时机</param>
        /// <param name="operationType">操作类型</param>
        /// <returns>
        /// 信用核销差异值
        /// </returns>
        private decimal? GetSaleSettleVariance(SaleInvoiceDTO dto, string creditCaculateOccasion,EnumItem operationType=null)
        {
            // Invoices that IsConsiderOccupancy rejects contribute no settle variance at all,
            // whatever their amounts.
            if (!IsConsiderOccupancy(dto))
            {

                return decimal.Zero;
            }

            // The "Delete" status only decides whether detail rows already marked Delete still
            // count. When the whole invoice is gone (no CurrentDTO), every row of the old invoice
            // is summed.
            string operationStatus = string.Empty;
            if (null == CurrentDTO && null != OldDTO)
            {
                operationStatus = "Delete";
            }

            decimal saleSettleVariance = decimal.Zero;

            // Without invoice accounting the variance stays zero, and the guarded block below is
            // never reached.
            if (IsInvoiceAccount == false)
            {
                saleSettleVariance = decimal.Zero;
            }
            else
            {
                //如果工作流按保存的时机计算信用，则审核保存时这个不去更新，而是在工作流处理业务，去做更新
                //1.计算核销差异时，由于审核通过的情况下才会记账，所有在非工作流或按保存生成的情况下，这个差异在审核通过的情况下，一直都是0，所有在这边不需要更新的
                //2.在启用工作流的情况下，如果生成时机按保存计算的情况下，在审核保存的情况下，核销差异是不需要去更新的，这个会在工作流里面处理业务
                //3.反审核情况下的核销差异是需要更新的
                //4.未审核情况下的核销差异是需要更新的
                if ((creditCaculateOccasion != "AUDIT")
                    || (creditCaculateOccasion == "AUDIT" && (!hasEnableWF || (hasEnableWF && (!dto.HasRecordCredit || operationType != null && operationType.Code == OperationType.UnAudit.Code)))))
                {
                    // The guard above lets the sum run when the occasion is not AUDIT. At AUDIT it
                    // runs only if workflow is off, the invoice has not yet recorded credit, or
                    // the operation is unaudit. This matches the four rules in the comment above.
                    foreach (SaleInvoiceDetailDTO saleInvoiceDetailDTO in dto.SaleInvoiceDetails)
                    {
                        if (operationStatus == "Delete" || saleInvoiceDetailDTO.Status != DTOStatus.Delete)
                        {
                            // A null TaxAmount counts as zero. Rows removed in an edit (Status
                            // Delete) are left out unless the whole invoice is being deleted.
                            saleSettleVariance += saleInvoiceDetailDTO.TaxAmount.GetValueOrDefault();
                        }
                    }
                    // Each original-currency amount is converted to native currency and rounded to
                    // 2 decimals. A null result from the conversion becomes zero, so missing
                    // amounts never make the total null.
                    decimal settleAmount = SCMOperation.FromOriginalityToNative(dto.Idcurrency, dto.OrigSettleAmount, dto.ExchangeRate,2)??decimal.Zero;
                    decimal preReceiveAmount = SCMOperation.FromOriginalityToNative(dto.Idcurrency, dto.OrigPreReceiveAmount, dto.ExchangeRate, 2) ?? decimal.Zero;
                    decimal allowances = SCMOperation.FromOriginalityToNative(dto.Idcurrency, dto.OrigAllowances, dto.ExchangeRate, 2) ?? decimal.Zero;
                    // settleVariance is the part of the invoice already covered: settled amount
                    // plus pre-receive offset plus allowances.
                    decimal settleVariance = settleAmount + preReceiveAmount + allowances;//开单金额 -(结算金额+预收抵扣+折让)
                    // Signs are compared by absolute value, so red (negative) invoices work the
                    // same way. Example: details total 1000, settled 300, pre-receive 200,
                    // allowances 0 gives 1000 - 500 = 500. If 1200 had been settled, 1200 > 1000
                    // and the variance is clamped to 0.
                    if (Math.Abs(settleVariance) > Math.Abs(saleSettleVariance))
                    {
                        saleSettleVariance = decimal.Zero;
                    }
                    else
                    {
                        saleSettleVariance = saleSettleVariance - settleVariance;
                    }
                }
            }

            return saleSettleVariance;
        }

        /// <summary>
        /// 根据客户属性设置计算信用占用信息
        /// </summary>
        /// <param name="dto">销售发票DTO</param>
        /// <param name="creditCaculateOccasion">计入信用占用的时机</param>
        /// <param name="operationType">操作类型</param>
        /// <returns>销售发票占用信息</returns>
        private CreditOccupancyDTO GetCreditVarianceByCustomer(SaleInvoiceDTO dto, string creditCaculateOccasion,EnumItem operationType=null)
        {
            // Starts at zero and only ever decreases below. Each invoiced source line lowers the
            // customer's "shipped but not settled" amount by the value this invoice settles.
            decimal? outUnSettleAmount = decimal.Zero;
            CreditOccupancyDTO creditOccupancyDTO = new CreditOccupancyDTO();
            SaleDeliveryBP bp = new SaleDeliveryBP();
          
            //修改前的DTO
            SaleInvoiceDTO oldDto = this.OldDTO;
            //修改后的DTO
            SaleInvoiceDTO newDto = this.CurrentDTO;
            //操作状态
            string operationStatus = GetOperationStatus();
             //更新状态
            String updateStatus = GetUpdateStatus(dto);
            // Source delivery detail IDs are gathered first so that all of them can be fetched in
            // one query instead of one query per row.
            List<string> detailIds = new List<string>();
            foreach (SaleInvoiceDetailDTO saleInvoiceDetail in dto.SaleInvoiceDetails)
            {
                if (saleInvoiceDetail.SourceVoucherDetailId != null)
                {
                    detailIds.Add(saleInvoiceDetail.SourceVoucherDetailId.ToString());
                }
            }
            if (detailIds.Count > 0)
            {
                string columns = "SaleDeliveryDetailDTO.ID,"
                    + "SaleDeliveryDetailDTO.SourceVoucherType.ID,"
                    + "SaleDeliveryDetailDTO.SourceVoucherType.Code,"
                    + "SaleDeliveryDetailDTO.SaleDelivery.ID,"
                    + "SaleDeliveryDetailDTO.SaleDelivery.Idclerk,"
                    + "SaleDeliveryDetailDTO.SaleDelivery.VoucherDate,"
                    + "SaleDeliveryDetailDTO.SaleDelivery.isNoArapBookkeeping,"
                    + "SaleDeliveryDetailDTO.SaleDelivery.IdsettleCustomer,"
                    + "SaleDeliveryDetailDTO.Unit.*,"
                    + "SaleDeliveryDetailDTO.CounteractQuntity,"
                    + "SaleDeliveryDetailDTO.Quantity,"
                    + "SaleDeliveryDetailDTO.InvoiceQuantity,"
                    + "SaleDeliveryDetailDTO.TaxPrice,"
                    + "SaleDeliveryDetailDTO.TaxAmount,"
                    + "SaleDeliveryDetailDTO.invoiceQuantity";
                // Builds an IN list by joining the IDs with quote-comma-quote; for example IDs a
                // and b give "SaleDeliveryDetailDTO.ID in('a','b')".
                string filter = "SaleDeliveryDetailDTO.ID in('" + String.Join("','", detailIds.ToArray()) + "')";
                SaleDeliveryDetailDTO[] details = bp.FindDetailList(columns, filter);
                foreach (SaleDeliveryDetailDTO detaildto in details)
                {
                    // The first loaded copy of a delivery detail is kept. Because the cache is not
                    // cleared, an edit reuses the rows loaded for OldDTO when CurrentDTO is
                    // processed.
                    if (detaildto.ID != null && !dicSourceSaleDeliveryInfo.ContainsKey(detaildto.ID.ToString()))
                    {
                        dicSourceSaleDeliveryInfo.Add(detaildto.ID.ToString(), detaildto);
                    }
                }
            }

            foreach(SaleInvoiceDetailDTO detailDTO in dto.SaleInvoiceDetails)
            {
                // Skips deleted rows and rows with no source voucher type. When the account is not
                // invoice-based, it skips every row.
                if (!(detailDTO.Status == DTOStatus.Delete || detailDTO.IdsourceVoucherType == null || (!IsInvoiceAccount)))
                {
                    // The unit is loaded when only its ID is known, because
                    // ConvertQuantityToSource needs both the source unit and the invoice unit.
                    if (detailDTO.Unit == null && detailDTO.Idunit != null)
                    {
                        detailDTO.Unit = ServiceFactory.getService<IUnitService>().FindById(detailDTO.Idunit);
                    }
                    // The source delivery detail is taken from the cache filled above.
                    SaleDeliveryDetailDTO sourceDetail = null;
                    if (dicSourceSaleDeliveryInfo.ContainsKey(detailDTO.SourceVoucherDetailId.ToString()))
                    {
                        sourceDetail = dicSourceSaleDeliveryInfo[detailDTO.SourceVoucherDetailId.ToString()];
                    }
                    // Each delivery detail gets a zero starting entry, so the additions and
                    // subtractions below always find a key.
                    if (!dicSaleInvoiceDalQuantity.ContainsKey(sourceDetail.ID.ToString()))
                    {
                        dicSaleInvoiceDalQuantity.Add(sourceDetail.ID.ToString(), decimal.Zero);
                    }
                    decimal? tmpQty = decimal.Zero;
                    // The invoice quantity is converted to the delivery line's unit before it is
                    // stored. An edit of a new row adds the current quantity; an edit of an
                    // existing row subtracts the old quantity.
                    if (operationStatus == "UpdateOperation")//修改操作
                    {
                        if (updateStatus == "Create")//之前是新建，则现在的为：之前的结算数量+变化量
                        {
                            this.ConvertQuantityToSource(sourceDetail.Unit, detailDTO.Unit, GetOldQuantity(oldDto, detailDTO.ID));
                            // For rows that are new in this edit, the current quantity in source
                            // units is this row's change, and it is added to the delivery line's
                            // running delta.
                            tmpQty = this.ConvertQuantityToSource(sourceDetail.Unit, detailDTO.Unit, detailDTO.Quantity);
                            dicSaleInvoiceDalQuantity[sourceDetail.ID.ToString()] = dicSaleInvoiceDalQuantity[sourceDetail.ID.ToString()] + tmpQty;
                        }
                        else//否则，之前为：之前的结算数量-变化量
                        {
                            // GetOldQuantity returns zero when the row is not in OldDTO, so rows
                            // missing from the old invoice subtract nothing.
                            tmpQty = this.ConvertQuantityToSource(sourceDetail.Unit, detailDTO.Unit, GetOldQuantity(oldDto, detailDTO.ID));
                            dicSaleInvoiceDalQuantity[sourceDetail.ID.ToString()] = dicSaleInvoiceDalQuantity[sourceDetail.ID.ToString()] - tmpQty;
                        }
                    }
                    else if (operationStatus == "CreateOperation")//新建操作
                    {
                        // On create, the whole converted quantity is newly invoiced against the
                        // delivery line.
                        tmpQty = this.ConvertQuantityToSource(sourceDetail.Unit, detailDTO.Unit, detailDTO.Quantity);
                        dicSaleInvoiceDalQuantity[sourceDetail.ID.ToString()] = dicSaleInvoiceDalQuantity[sourceDetail.ID.ToString()] + tmpQty;
                    }
                    else if (operationStatus == "DeleteOperation")//删除操作
                    {
                        // On delete, the old quantity is removed from the delivery line's delta.
                        tmpQty = this.ConvertQuantityToSource(sourceDetail.Unit, detailDTO.Unit, GetOldQuantity(oldDto, detailDTO.ID));
                        dicSaleInvoiceDalQuantity[sourceDetail.ID.ToString()] = dicSaleInvoiceDalQuantity[sourceDetail.ID.ToString()] - tmpQty;
                    }

                    // This is the same AUDIT and workflow guard as in GetSaleSettleVariance.
                    // Outside it, the quantity delta is still recorded but the amount is not
                    // changed.
                    if (creditCaculateOccasion != "AUDIT"
                   || (creditCaculateOccasion == "AUDIT" && (!hasEnableWF || (hasEnableWF && (!dto.HasRecordCredit || operationType != null && operationType.Code == OperationType.UnAudit.Code)))))
                    {
                        // A delivery line with zero quantity (an amount-only line) releases its
                        // whole TaxAmount.
                        if (sourceDetail.Quantity.GetValueOrDefault() == decimal.Zero)
                        {
                            outUnSettleAmount = outUnSettleAmount - sourceDetail.TaxAmount;
                        }
                        else if (
                                 ((sourceDetail.TaxAmount > decimal.Zero)
                                 && (sourceDetail.InvoiceQuantity.GetValueOrDefault() * sourceDetail.TaxPrice > sourceDetail.TaxAmount))
                                 ||
                                  ((sourceDetail.TaxAmount < decimal.Zero)
                                  && (sourceDetail.InvoiceQuantity.GetValueOrDefault() * sourceDetail.TaxPrice < sourceDetail.TaxAmount))
                                )
                        {
                            // Example: TaxAmount 100, TaxPrice 10, InvoiceQuantity 12, tmpQty 5.
                            // Since 120 > 100, the release is 100 - (12 - 5) * 10 = 30, not 50. A
                            // null TaxPrice or TaxAmount makes the lifted arithmetic null.
                            outUnSettleAmount = outUnSettleAmount - (sourceDetail.TaxAmount - (sourceDetail.InvoiceQuantity.GetValueOrDefault() - tmpQty) * sourceDetail.TaxPrice);
                        }
                        else
                        {
                            // Normal case: the release is this invoice's quantity times the
                            // delivery tax price; for example 5 * 10 gives -50.
                            outUnSettleAmount = outUnSettleAmount - tmpQty * sourceDetail.TaxPrice;
                        }
                    }
                }
            }
            // The customer dimension is keyed on the settle customer, not on the delivery's
            // customer.
            creditOccupancyDTO.Customer = dto.SettleCustomer;
            creditOccupancyDTO.Idcustomer = dto.IdsettleCustomer;

            bool isConsiderOccupancy = IsConsiderOccupancy(dto);
            // The settle variance and pre-receive amount are worked out once for the whole invoice
            // header, after the per-row out-unsettled total.
            decimal? prereceiveAmount = GetSaleSettleVariance(dto, creditCaculateOccasion, operationType);

            // Pre-receive is converted to native currency, rounded to 2 decimals and negated, so
            // an applied pre-receipt lowers occupancy.
            decimal? advancesReceiveAmount = (SCMOperation.FromOriginalityToNative(dto.Idcurrency, dto.OrigPreReceiveAmount, dto.ExchangeRate, 2) ?? decimal.Zero) * decimal.MinusOne;

            // The out-unsettled total, settle variance and negated pre-receive are passed to the
            // base helper. The first amount is zero, and isConsiderOccupancy goes along with them.
            SetCreditDTOVariance(creditOccupancyDTO, decimal.Zero, outUnSettleAmount, prereceiveAmount, advancesReceiveAmount, creditCaculateOccasion, isConsiderOccupancy);
            return creditOccupancyDTO;
        }

        /// <summary>
        /// 根据销售人员属性设置计算信用占用信息
        /// </summary>
        /// <param name="dto">销售发票DTO</param>
        /// <param name="creditCaculateOccasion">计入信用占用的时机</param>
        /// <param name="operationType">操作类型</param>
        /// <returns>销售发票占用信息</returns>
        private Dictionary<string, CreditOccupancyDTO> GetCreditVarianceByClerk(SaleInvoiceDTO dto, string creditCaculateOccasion, EnumItem operationType = null)
        {
            // Holds the result keyed by clerk ID string. Out-unsettled amounts go to the
            // delivery's clerk, while settle variance and pre-receive go to the invoice's clerk or
            // the pre-receive voucher's salesman.
            Dictionary<string, CreditOccupancyDTO> dicTmpCaculate = new Dictionary<string, CreditOccupancyDTO>();

            // Sums the out-unsettled change for each delivery clerk ID before the totals are
            // turned into CreditOccupancyDTOs.
            Dictionary<string, decimal?> dicTmpOutUnSettleAjust = new Dictionary<string, decimal?>();

            SaleDeliveryBP bp = new SaleDeliveryBP();

            //修改前的DTO
            SaleInvoiceDTO oldDto = this.OldDTO;
            //修改后的DTO
            SaleInvoiceDTO newDto = this.CurrentDTO;

            //操作状态
            string operationStatus = GetOperationStatus();
            //更新状态
            String updateStatus = GetUpdateStatus(dto);


            // Unlike the customer path, rows count here if they have either a source voucher type
            // or a source detail ID.
            foreach (SaleInvoiceDetailDTO detailDTO in dto.SaleInvoiceDetails)
            {
                if(detailDTO.Status != DTOStatus.Delete)
                {
                    if (detailDTO.IdsourceVoucherType != null || detailDTO.SourceVoucherDetailId != null)
                    {
                        if (IsInvoiceAccount)
                        {
                            SaleDeliveryDetailDTO sourceDetail=null;

                            // When the customer path ran first in the same operation, the cache
                            // already holds the row. Otherwise the row is fetched alone and cached
                            // for the correction step.
                            if (dicSourceSaleDeliveryInfo.ContainsKey(detailDTO.SourceVoucherDetailId.ToString()))
                            { 
                                sourceDetail = dicSourceSaleDeliveryInfo[detailDTO.SourceVoucherDetailId.ToString()];
                            }
                            else
                            {
                                string strCols = "SaleDeliveryDetailDTO.ID,"
                                    + "SaleDeliveryDetailDTO.SourceVoucherType.ID,"
                                    + "SaleDeliveryDetailDTO.SourceVoucherType.Code,"
                                    + "SaleDeliveryDetailDTO.SaleDelivery.ID,"
                                    + "SaleDeliveryDetailDTO.SaleDelivery.Idclerk,"
                                    + "SaleDeliveryDetailDTO.SaleDelivery.VoucherDate,"
                                    + "SaleDeliveryDetailDTO.SaleDelivery.isNoArapBookkeeping,"
                                    + "SaleDeliveryDetailDTO.SaleDelivery.IdsettleCustomer,"
                                    + "SaleDeliveryDetailDTO.Unit.*,"
                                    + "SaleDeliveryDetailDTO.CounteractQuntity,"
                                    + "SaleDeliveryDetailDTO.Quantity,"
                                    + "SaleDeliveryDetailDTO.InvoiceQuantity,"
                                    + "SaleDeliveryDetailDTO.TaxPrice,"
                                    + "SaleDeliveryDetailDTO.TaxAmount";
                                // The query filters on a single ID, and element 0 is taken as that
                                // row.
                                sourceDetail = bp.FindDetailList(strCols, " SaleDeliveryDetailDTO.ID='" + detailDTO.SourceVoucherDetailId.ToString() + "' ")[0] as SaleDeliveryDetailDTO;

                                if (sourceDetail != null)
                                {
                                    dicSourceSaleDeliveryInfo.Add(detailDTO.SourceVoucherDetailId.ToString(), sourceDetail);
                                }
                            }


                            // Ensures a zero starting delta, as in the customer path. Both paths
                            // write to the same dictionary, which each entry point clears first.
                            if (!dicSaleInvoiceDalQuantity.ContainsKey(sourceDetail.ID.ToString()))
                            {
                                dicSaleInvoiceDalQuantity.Add(sourceDetail.ID.ToString(), decimal.Zero);
                            }
                            // Delivery lines with no clerk change neither the quantity delta nor
                            // any clerk's amount.
                            if (sourceDetail.SaleDelivery.Idclerk != null)
                            {
                                decimal? tmpQty = decimal.Zero;

                                // Same quantity bookkeeping as the customer path: add the current
                                // converted quantity for new rows and on create, and subtract the
                                // old quantity for existing rows and on delete.
                                if (operationStatus == "UpdateOperation")//修改操作
                                {
                                    if (updateStatus == "Create")//之前是新建，则现在的为：之前的结算数量+变化量
                                    {
                                        this.ConvertQuantityToSource(sourceDetail.Unit, detailDTO.Unit, GetOldQuantity(oldDto, detailDTO.ID));
                                        tmpQty = this.ConvertQuantityToSource(sourceDetail.Unit, detailDTO.Unit, detailDTO.Quantity);
                                        dicSaleInvoiceDalQuantity[sourceDetail.ID.ToString()] = dicSaleInvoiceDalQuantity[sourceDetail.ID.ToString()] + tmpQty;
                                    }
                                    else//否则，之前为：之前的结算数量-变化量
                                    {
                                        tmpQty = this.ConvertQuantityToSource(sourceDetail.Unit, detailDTO.Unit, GetOldQuantity(oldDto, detailDTO.ID));
                                        dicSaleInvoiceDalQuantity[sourceDetail.ID.ToString()] = dicSaleInvoiceDalQuantity[sourceDetail.ID.ToString()] - tmpQty;
                                    }
                                }
                                else if (operationStatus == "CreateOperation")//新建操作
                                {
                                    tmpQty = this.ConvertQuantityToSource(sourceDetail.Unit, detailDTO.Unit, detailDTO.Quantity);
                                    dicSaleInvoiceDalQuantity[sourceDetail.ID.ToString()] = dicSaleInvoiceDalQuantity[sourceDetail.ID.ToString()] + tmpQty;
                                }
                                else if (operationStatus == "DeleteOperation")//删除操作
                                {
                                    tmpQty = this.ConvertQuantityToSource(sourceDetail.Unit, detailDTO.Unit, GetOldQuantity(oldDto, detailDTO.ID));
                                    dicSaleInvoiceDalQuantity[sourceDetail.ID.ToString()] = dicSaleInvoiceDalQuantity[sourceDetail.ID.ToString()] - tmpQty;
                                }

                                // This amount starts at zero, so it stays zero when the AUDIT
                                // guard below blocks it. The quantity delta above has already been
                                // recorded either way.
                                decimal? tmpAmount = decimal.Zero;

                                if (creditCaculateOccasion != "AUDIT"
                                        || (creditCaculateOccasion == "AUDIT" && (!hasEnableWF || (hasEnableWF && (!dto.HasRecordCredit || operationType != null && operationType.Code == OperationType.UnAudit.Code)))))
                                {
                                    // The clerk path releases only tmpQty * TaxPrice. It has no
                                    // zero-quantity or over-invoiced branch like the customer
                                    // path. Example: 5 * 10 gives -50.
                                    tmpAmount = tmpAmount - tmpQty * sourceDetail.TaxPrice;
                                }


                                // Amounts from several invoice rows that share a delivery clerk
                                // are summed under that clerk's ID.
                                if (dicTmpOutUnSettleAjust.ContainsKey(sourceDetail.SaleDelivery.Idclerk.ToString()))
                                {
                                    dicTmpOutUnSettleAjust[sourceDetail.SaleDelivery.Idclerk.ToString()] = dicTmpOutUnSettleAjust[sourceDetail.SaleDelivery.Idclerk.ToString()] + tmpAmount;
                                }
                                else
                                {
                                    dicTmpOutUnSettleAjust.Add(sourceDetail.SaleDelivery.Idclerk.ToString(), tmpAmount);
                                }
                            }

                        }

                    }
                }

            }
            // Each delivery clerk's summed amount becomes a DTO that carries only the
            // out-unsettled change. The settle and pre-receive amounts passed are zero, and the
            // flag is false.
            foreach (KeyValuePair<string, decimal?> itemDic in dicTmpOutUnSettleAjust)
            {
                CreditOccupancyDTO creditOccupancyDTOClerk = new CreditOccupancyDTO();
                creditOccupancyDTOClerk.Clerk = dto.Clerk;
                creditOccupancyDTOClerk.Idclerk = dto.Idclerk;
                SetCreditDTOVariance(creditOccupancyDTOClerk, decimal.Zero, itemDic.Value, decimal.Zero, decimal.Zero, creditCaculateOccasion, false);
                if (dicTmpCaculate.ContainsKey(itemDic.Key.ToString()))
                {
                    // Merges with any entry already under this key using CreditOccupancyDTO's +
                    // operator.
                    dicTmpCaculate[itemDic.Key] += creditOccupancyDTOClerk;
                }
                else
                {
                    dicTmpCaculate.Add(itemDic.Key.ToString(), creditOccupancyDTOClerk);
                }
            }
            // Settle variance and pre-receive are attributed only when the invoice counts toward
            // occupancy.
            bool isConsiderOccupancy = IsConsiderOccupancy(dto);

            if (isConsiderOccupancy)
            {
                // The invoice's own clerk receives the settle variance and negated pre-receive.
                // The + operator folds these into any out-unsettled entry already held for that
                // clerk.
                if (dto.Idclerk != null)
                {
                    decimal? prereceiveAmount = GetSaleSettleVariance(dto, creditCaculateOccasion, operationType);
                    decimal? advancesReceiveAmount = (SCMOperation.FromOriginalityToNative(dto.Idcurrency, dto.OrigPreReceiveAmount, dto.ExchangeRate, 2) ?? decimal.Zero) * decimal.MinusOne;


                    CreditOccupancyDTO creditOccupancyDTOClerk = new CreditOccupancyDTO();
                    creditOccupancyDTOClerk.Clerk = dto.Clerk;
                    creditOccupancyDTOClerk.Idclerk = dto.Idclerk;
                    SetCreditDTOVariance(creditOccupancyDTOClerk, decimal.Zero, decimal.Zero, prereceiveAmount, advancesReceiveAmount, creditCaculateOccasion, isConsiderOccupancy);
                    if (dicTmpCaculate.ContainsKey(dto.Idclerk.ToString()))
                    {
                        dicTmpCaculate[dto.Idclerk.ToString()] += creditOccupancyDTOClerk;
                    }
                    else
                    {
                        dicTmpCaculate.Add(dto.Idclerk.ToString(), creditOccupancyDTOClerk);
                    }
                }

                // Each pre-receive line is traced back to its receive/payment voucher. Its amount
                // is charged to that voucher's person, but only if the person is flagged as a
                // salesman.
                decimal tmpPreAmount = decimal.Zero;
                UFTable table = null;
                IArapReceivePayment arapReceivePayment = ServiceFactory.getService() as IArapReceivePayment;
                foreach (SaleInvoicePreReceiveDTO preReceiveDTO in dto.SaleInvoicePreReceives)
                {
                    // The filter is built by concatenating the voucher ID. Only the idperson
                    // column is requested.
                    table = arapReceivePayment.FindTable("idperson", " ArapReceivePaymentDTO.ID='" + preReceiveDTO.VoucherID + "' and ArapReceivePaymentDTO.Person.IsSalesman=1 ");
                    if (table.Count > 0)
                    {
                        // Row 0, column 0 holds the salesman's person ID, which is used as the
                        // clerk key.
                        string idClerk = table.DataTable.Rows[0][0].ToString();
                        // The cancel amount is converted to native currency with the invoice's
                        // rate, rounded to 2 decimals, and made zero when null.
                        decimal nCancelAmount = SCMOperation.FromOriginalityToNative(dto.Idcurrency, preReceiveDTO.OrigCancelAmount, dto.ExchangeRate,2)??decimal.Zero;
                        tmpPreAmount = nCancelAmount;
                        if (dicTmpCaculate.ContainsKey(idClerk))
                        {
                            // For an existing clerk, ReceiveUnCancelAmount is replaced, not added
                            // to, by the negated cancel amount. This is skipped when auditing is
                            // required and the occasion is AUDIT.
                            if(!(HasAuditProcess && creditCaculateOccasion == "AUDIT"))
                            {
                                CreditOccupancyDTO cTemp = dicTmpCaculate[idClerk];
                                cTemp.ReceiveUnCancelAmount = tmpPreAmount * decimal.MinusOne;
                                dicTmpCaculate[idClerk] = cTemp;
                            }
                        }
                        else
                        {
                            // A salesman seen only through a pre-receive gets a new DTO with a
                            // bare PersonDTO holding just the ID. Only the negated cancel amount
                            // is set on it.
                            CreditOccupancyDTO creditOccupancyDTOClerkTemp = new CreditOccupancyDTO();
                            creditOccupancyDTOClerkTemp.Clerk = new PersonDTO();
                            creditOccupancyDTOClerkTemp.Idclerk = idClerk;
                            creditOccupancyDTOClerkTemp.Clerk.ID = creditOccupancyDTOClerkTemp.Idclerk;
                            SetCreditDTOVariance(creditOccupancyDTOClerkTemp, decimal.Zero, decimal.Zero, decimal.Zero, tmpPreAmount * decimal.MinusOne, creditCaculateOccasion, isConsiderOccupancy);
                            dicTmpCaculate.Add(idClerk, creditOccupancyDTOClerkTemp);
                        }
                    }
                }
            }
            return dicTmpCaculate;
        }

        /// <summary>
        /// 获取以客户为维度的对象的计算信息
        /// </summary>
        /// <param name="operationType">操作类型</param>
        /// <returns>返回客户对应的信用信息的信息</returns>
        protected override Dictionary<string, CreditOccupancyDTO> GetCreditValueByCustomer(EnumItem operationType)
        {
            // Stays empty when the account is not invoice-based, or when the operation code
            // matches none of the five branches.
            Dictionary<string, CreditOccupancyDTO> creditOccupancyDTODicResult = new Dictionary<string, CreditOccupancyDTO>();
            CreditOccupancyDTO creditOccupancyDTOCompare = new CreditOccupancyDTO();
            CreditOccupancyDTO creditOccupancyDTOCurrent = new CreditOccupancyDTO();

            if (IsInvoiceAccount)
            {
                // Clears last run's quantity deltas so that they do not mix into this operation.
                // The source-delivery cache is kept.
                dicSaleInvoiceDalQuantity.Clear();

                if (operationType.Code == OperationType.Add.Code)//添加
                {
                    // For a new invoice, only the current DTO is calculated; the occasion is
                    // "SAVE" with auditing, otherwise "BOTH".
                    creditOccupancyDTOCurrent = GetCreditVarianceByCustomer(CurrentDTO, HasAuditProcess ? "SAVE" : "BOTH");
                    creditOccupancyDTODicResult.Add(CurrentDTO.IdsettleCustomer.ToString(), creditOccupancyDTOCurrent);
                }
                else if (operationType.Code == OperationType.Edit.Code)//修改
                {
                    // The old invoice is negated by subtracting it from an empty DTO. Idcustomer
                    // is then set on the result explicitly.
                    creditOccupancyDTOCompare = creditOccupancyDTOCompare - GetCreditVarianceByCustomer(OldDTO, HasAuditProcess ? "SAVE" : "BOTH");
                    creditOccupancyDTOCurrent = GetCreditVarianceByCustomer(CurrentDTO, HasAuditProcess ? "SAVE" : "BOTH");
                    creditOccupancyDTOCompare.Idcustomer = OldDTO.IdsettleCustomer;
                    // Customer IDs are compared as lower-case strings. The same customer gets one
                    // net entry, current + (-old). A changed customer gets a reversal for the old
                    // one and the full amount for the new one.
                    if (OldDTO.IdsettleCustomer.ToString().ToLower() == CurrentDTO.IdsettleCustomer.ToString().ToLower())
                    {
                        creditOccupancyDTOCurrent = creditOccupancyDTOCurrent + creditOccupancyDTOCompare;
                        creditOccupancyDTODicResult.Add(CurrentDTO.IdsettleCustomer.ToString(), creditOccupancyDTOCurrent);
                    }
                    else
                    {
                        creditOccupancyDTODicResult.Add(OldDTO.IdsettleCustomer.ToString(), creditOccupancyDTOCompare);
                        creditOccupancyDTODicResult.Add(CurrentDTO.IdsettleCustomer.ToString(), creditOccupancyDTOCurrent);
                    }
                }
                else if (operationType.Code == OperationType.Delete.Code)//删除
                {
                    // Delete only reverses what the old invoice occupied, under its settle
                    // customer.
                    creditOccupancyDTOCompare = creditOccupancyDTOCompare - GetCreditVarianceByCustomer(OldDTO, HasAuditProcess ? "SAVE" : "BOTH");
                    creditOccupancyDTOCompare.Idcustomer = OldDTO.IdsettleCustomer;
                    creditOccupancyDTODicResult.Add(OldDTO.IdsettleCustomer.ToString(), creditOccupancyDTOCompare);
                }
                else if (operationType.Code == OperationType.Audit.Code)//审核
                {
                    // Audit calculates the current invoice with the "AUDIT" occasion. No operation
                    // type is passed, so under workflow an invoice with HasRecordCredit is left
                    // out of the guarded amounts.
                    creditOccupancyDTOCurrent = GetCreditVarianceByCustomer(CurrentDTO, "AUDIT"); ;
                    creditOccupancyDTODicResult.Add(CurrentDTO.IdsettleCustomer.ToString(), creditOccupancyDTOCurrent);
                }
                else if (operationType.Code == OperationType.UnAudit.Code)//弃审
                {
                    // Unaudit passes operationType, and the UnAudit code lets the guarded amounts
                    // through even when the invoice has already recorded credit. The result is
                    // then negated.
                    creditOccupancyDTOCompare = creditOccupancyDTOCompare - GetCreditVarianceByCustomer(OldDTO, "AUDIT", operationType);
                    creditOccupancyDTOCompare.Idcustomer = OldDTO.IdsettleCustomer;
                    creditOccupancyDTODicResult.Add(OldDTO.IdsettleCustomer.ToString(), creditOccupancyDTOCompare);
                }
            }

            return creditOccupancyDTODicResult;
        }

        /// <summary>
        /// 获取以销售人员为维度的对象的计算信息
        /// </summary>
        /// <param name="operationType">操作类型</param>
        /// <returns>返回销售人员对应的信用信息的信息</returns>
        protected override Dictionary<string, CreditOccupancyDTO> GetCreditValueByClerk(EnumItem operationType)
        {
            // Returns an empty dictionary when the account is not invoice-based.
            Dictionary<string, CreditOccupancyDTO> creditOccupancyDTODicResult = new Dictionary<string, CreditOccupancyDTO>();
            if (IsInvoiceAccount)
            {
                // Clearing here means the correction step sees only the deltas from the calls
                // below. For an edit, the old and current calls add into the same entries.
                dicSaleInvoiceDalQuantity.Clear();
                Dictionary<string, CreditOccupancyDTO> creditOccupancyDTODicCompare = new Dictionary<string, CreditOccupancyDTO>();
                Dictionary<string, CreditOccupancyDTO> creditOccupancyDTODicCurrent = new Dictionary<string, CreditOccupancyDTO>();
                if (operationType.Code == OperationType.Add.Code)//添加
                {
                    creditOccupancyDTODicCurrent = GetCreditVarianceByClerk(CurrentDTO, HasAuditProcess ? "SAVE" : "BOTH");
                }
                else if (operationType.Code == OperationType.Edit.Code)//修改
                {
                    // Edit calculates both versions. Clerks from the old invoice are reversed, and
                    // clerks from the current one are added.
                    creditOccupancyDTODicCompare = GetCreditVarianceByClerk(OldDTO, HasAuditProcess ? "SAVE" : "BOTH");
                    creditOccupancyDTODicCurrent = GetCreditVarianceByClerk(CurrentDTO, HasAuditProcess ? "SAVE" : "BOTH");
                }
                else if (operationType.Code == OperationType.Delete.Code)//删除
                {
                    creditOccupancyDTODicCompare = GetCreditVarianceByClerk(OldDTO, HasAuditProcess ? "SAVE" : "BOTH");
                }
                else if (operationType.Code == OperationType.Audit.Code)//审核
                {
                    // Audit uses the "AUDIT" occasion without an operation type, as on the
                    // customer side.
                    creditOccupancyDTODicCurrent = GetCreditVarianceByClerk(CurrentDTO,"AUDIT"); ;
                }
                else if (operationType.Code == OperationType.UnAudit.Code)//弃审
                {
                    // Unaudit passes operationType so the workflow guard lets already-credited
                    // amounts be reversed.
                    creditOccupancyDTODicCompare = GetCreditVarianceByClerk(OldDTO, "AUDIT",operationType);
                }

                // Old-side entries go into the result negated. An entry for a new key is built as
                // an empty DTO minus the value, with Idclerk copied across.
                if (creditOccupancyDTODicCompare != null && creditOccupancyDTODicCompare.Count > 0)
                {
                    foreach (KeyValuePair<string, CreditOccupancyDTO> itemDic in creditOccupancyDTODicCompare)
                    {
                        if (!creditOccupancyDTODicResult.ContainsKey(itemDic.Key))
                        {
                            CreditOccupancyDTO creditOccupancyDTOTemp = new CreditOccupancyDTO();
                            creditOccupancyDTOTemp = creditOccupancyDTOTemp - itemDic.Value;
                            creditOccupancyDTOTemp.Idclerk = itemDic.Value.Idclerk;
                            creditOccupancyDTODicResult.Add(itemDic.Key, creditOccupancyDTOTemp);
                        }
                        else
                        {
                            creditOccupancyDTODicResult[itemDic.Key] = creditOccupancyDTODicResult[itemDic.Key] - itemDic.Value;
                        }
                    }
                }
                // Current-side entries are added with +, so a clerk found on both sides ends up
                // with the net change.
                if (creditOccupancyDTODicCurrent != null && creditOccupancyDTODicCurrent.Count > 0)
                {
                    foreach (KeyValuePair<string, CreditOccupancyDTO> itemDic in creditOccupancyDTODicCurrent)
                    {
                        if (!creditOccupancyDTODicResult.ContainsKey(itemDic.Key))
                        {
                            creditOccupancyDTODicResult.Add(itemDic.Key, itemDic.Value);
                        }
                        else
                        {
                            creditOccupancyDTODicResult[itemDic.Key] = creditOccupancyDTODicResult[itemDic.Key] + itemDic.Value;
                        }
                    }
                }

                // Rounding corrections run only after the net result is built, so they apply to
                // the merged per-clerk DTOs.
                AjdustMistakeByClerk(creditOccupancyDTODicResult, operationType);

            }
            return creditOccupancyDTODicResult;
        }

        /// <summary>
        /// 获取修改前发票明细的数量
        /// </summary>
        /// <param name="oldDto">修改前的销售发票</param>
        /// <param name="id">发票明细ID</param>
        /// <returns>数量</returns>
        private decimal? GetOldQuantity(SaleInvoiceDTO oldDto, Object id)
        {
            // A null detail ID (a row not yet saved) is treated as having old quantity zero.
            if (id == null)
            {
                return decimal.Zero;
            }
            // Detail IDs are matched as lower-case strings. A row that is not in the old invoice
            // returns zero, and a matching row with null Quantity returns null.
            foreach (SaleInvoiceDetailDTO detailDTO in oldDto.SaleInvoiceDetails)
            {
                if (detailDTO.ID.ToString().ToLower() == id.ToString().ToLower())
                    return detailDTO.Quantity;
            }


            return decimal.Zero;
        }

        /// <summary>
        /// 根据客户纬度矫正控制器
        /// </summary>
        /// <param name="dic">计算的字典</param>
        /// <param name="operationType">操作类型</param>
        private void AjdustMistakeByCustomer(Dictionary<string, CreditOccupancyDTO> dic, EnumItem operationType)
        {
            //对出库未结算的额度矫正
            Dictionary<string, decimal?> dicTmpOutUnSettleAjust = GetOutUnSettleMistakeInfoByCustomer(operationType);
            // Builds the per-customer correction amounts from the shared dictionaries, then
            // applies them to the matching entries.
            AjdustMistake(dic, operationType, dicTmpOutUnSettleAjust);
        }

        /// <summary>
        /// 根据销售人员纬度矫正控制器
        /// </summary>
        /// <param name="dic">计算的字典</param>
        /// <param name="operationType">操作类型</param>
        private void AjdustMistakeByClerk(Dictionary<string, CreditOccupancyDTO> dic, EnumItem operationType)
        {
            //对出库未结算的额度矫正
            Dictionary<string, decimal?> dicTmpOutUnSettleAjust = GetOutUnSettleMistakeInfoByClerk(operationType);
            // The same two steps keyed by delivery clerk. GetCreditValueByClerk calls this after
            // merging old and current.
            AjdustMistake(dic, operationType, dicTmpOutUnSettleAjust);
        }

        /// <summary>
        /// 获取以客户为纬度的出库未结算矫正对象
        /// </summary>
        /// <param name="operationType">操作类型</param>
        /// <returns>返回客户对应的信用信息的信息</returns>
        private Dictionary<string, decimal?> GetOutUnSettleMistakeInfoByCustomer(EnumItem operationType)
        {
            // Holds correction amounts keyed by settle customer ID string.
            Dictionary<string, decimal?> dicRs = new Dictionary<string, decimal?>();

            // Both dictionaries must already hold data from the calculators for this operation, so
            // this must not run before them.
            if (dicSourceSaleDeliveryInfo.Count > 0)
            {
                foreach (KeyValuePair<string, SaleDeliveryDetailDTO> itemDic in dicSourceSaleDeliveryInfo)
                {
                    SaleDeliveryDetailDTO saleDeliveryDetail = itemDic.Value;

                    // Delivery lines sourced from a sale-out (SaleOut or OrigSaleOut) get no
                    // correction. Lines with no source type, or any other source type, are
                    // checked.
                    if (saleDeliveryDetail.SourceVoucherType == null || (!(saleDeliveryDetail.SourceVoucherType.Code == VoucherType.OrigSaleOut.Code || saleDeliveryDetail.SourceVoucherType.Code == VoucherType.SaleOut.Code)))
                    {
                        if (saleDeliveryDetail.SaleDelivery.IdsettleCustomer != null)
                        {
                            decimal? tmpAmount = decimal.Zero;
                            // Only an audit under an audit process uses the audit variant. Every
                            // other operation, including unaudit, uses the standard check.
                            if (HasAuditProcess && operationType.Code == OperationType.Audit.Code)
                            {
                                tmpAmount = GetOutUnSettleMistakeQuantityByDeliveryDetailForAudit(saleDeliveryDetail, itemDic.Key.ToString());
                            }
                            else
                            {
                                tmpAmount = GetOutUnSettleMistakeQuantityByDeliveryDetail(saleDeliveryDetail, itemDic.Key.ToString());
                            }

                            // Corrections from several delivery lines of the same settle customer
                            // are summed.
                            if (dicRs.ContainsKey(saleDeliveryDetail.SaleDelivery.IdsettleCustomer.ToString()))
                            {
                                dicRs[saleDeliveryDetail.SaleDelivery.IdsettleCustomer.ToString()] = dicRs[saleDeliveryDetail.SaleDelivery.IdsettleCustomer.ToString()] + tmpAmount;
                            }
                            else
                            {
                                dicRs.Add(saleDeliveryDetail.SaleDelivery.IdsettleCustomer.ToString(), tmpAmount);
                            }
                        }
                    }
                }
            }
            return dicRs;
        }

        /// <summary>
        /// 获取以销售人员为纬度的出库未结算矫正对象
        /// </summary>
        /// <param name="operationType">操作类型</param>
        /// <returns>返回销售人员对应的信用信息的信息</returns>
        private Dictionary<string, decimal?> GetOutUnSettleMistakeInfoByClerk(EnumItem operationType)
        {
            // Holds correction amounts keyed by delivery clerk ID string, matching the keys of
            // dicTmpOutUnSettleAjust in GetCreditVarianceByClerk.
            Dictionary<string, decimal?> dicRs = new Dictionary<string, decimal?>();

            if (dicSourceSaleDeliveryInfo.Count > 0)
            {
                foreach (KeyValuePair<string, SaleDeliveryDetailDTO> itemDic in dicSourceSaleDeliveryInfo)
                {
                    SaleDeliveryDetailDTO saleDeliveryDetail = itemDic.Value;

                    // Same source-type filter as the customer version: sale-out-sourced delivery
                    // lines are left out.
                    if (saleDeliveryDetail.SourceVoucherType == null || (!(saleDeliveryDetail.SourceVoucherType.Code == VoucherType.OrigSaleOut.Code || saleDeliveryDetail.SourceVoucherType.Code == VoucherType.SaleOut.Code)))
                    {
                        if (saleDeliveryDetail.SaleDelivery.Idclerk != null)
                        {
                            decimal? tmpAmount = decimal.Zero;
                            // The audit variant is chosen the same way as on the customer side.
                            if (HasAuditProcess && operationType.Code == OperationType.Audit.Code)
                            {
                                tmpAmount = GetOutUnSettleMistakeQuantityByDeliveryDetailForAudit(saleDeliveryDetail, itemDic.Key.ToString());
                            }
                            else
                            {
                                tmpAmount = GetOutUnSettleMistakeQuantityByDeliveryDetail(saleDeliveryDetail, itemDic.Key.ToString());
                            }

                            // Corrections for delivery lines that share a clerk are summed.
                            if (dicRs.ContainsKey(saleDeliveryDetail.SaleDelivery.Idclerk.ToString()))
                            {
                                dicRs[saleDeliveryDetail.SaleDelivery.Idclerk.ToString()] = dicRs[saleDeliveryDetail.SaleDelivery.Idclerk.ToString()] + tmpAmount;
                            }
                            else
                            {
                                dicRs.Add(saleDeliveryDetail.SaleDelivery.Idclerk.ToString(),  tmpAmount);
                            }
                        }
                    }
                }
            }
            return dicRs;
        }

        /// <summary>
        /// 根据发货单获取出库未结算矫正发票金额
        /// </summary>
        /// <param name="saleDeliveryDetail">发货单明细</param>
        /// <param name="detailKey">发货单明细的ID</param>
        /// <returns>出库未结算矫正发票金额</returns>
        private decimal? GetOutUnSettleMistakeQuantityByDeliveryDetail(SaleDeliveryDetailDTO saleDeliveryDetail, string detailKey)
        {
            // Returns zero unless this operation changed the delivery line's invoiced quantity.
            decimal? outUnSettleMistakeInvoiceAmount = decimal.Zero;

            if (dicSaleInvoiceDalQuantity.ContainsKey(detailKey))
            {
                // The line had nothing invoiced or counteracted before, and this operation changes
                // that. The rounding gap between Quantity*TaxPrice and TaxAmount is added.
                // Example: 3 * 33.33 - 100 = -0.01.
                if (saleDeliveryDetail.InvoiceQuantity.GetValueOrDefault() == decimal.Zero && saleDeliveryDetail.CounteractQuntity.GetValueOrDefault() == decimal.Zero)
                {
                    if (dicSaleInvoiceDalQuantity[detailKey] != decimal.Zero)
                    {
                        outUnSettleMistakeInvoiceAmount = (saleDeliveryDetail.Quantity * saleDeliveryDetail.TaxPrice.GetValueOrDefault()) - saleDeliveryDetail.TaxAmount.GetValueOrDefault();
                    }
                }
                else
                {
                    // The total after the operation is invoiced + counteracted + this operation's
                    // delta.
                    decimal? tmpQty = saleDeliveryDetail.InvoiceQuantity.GetValueOrDefault() + saleDeliveryDetail.CounteractQuntity.GetValueOrDefault();

                    tmpQty = tmpQty + dicSaleInvoiceDalQuantity[detailKey];


                    // If the total falls to zero, the gap is reversed with the opposite sign.
                    // Example: invoiced 5, counteracted 0, delta -5 gives 0, so the correction is
                    // 100 - 3 * 33.33 = +0.01 for the figures above.
                    if (tmpQty == decimal.Zero)
                    {
                        outUnSettleMistakeInvoiceAmount = (-saleDeliveryDetail.Quantity * saleDeliveryDetail.TaxPrice.GetValueOrDefault()) + saleDeliveryDetail.TaxAmount.GetValueOrDefault();
                    }
                }
            }
            return outUnSettleMistakeInvoiceAmount;
        }

        /// <summary>
        /// 根据发货单获取出库未结算矫正发票金额(审核时调用的方法)
        /// </summary>
        /// <param name="saleDeliveryDetail">发货单明细</param>
        /// <param name="detailKey">发货单明细的ID</param>
        /// <returns>出库未结算矫正发票金额</returns>
        private decimal? GetOutUnSettleMistakeQuantityByDeliveryDetailForAudit(SaleDeliveryDetailDTO saleDeliveryDetail, string detailKey)
        {
            // This is the audit-time version of the check above. Here the counteracted quantity is
            // compared against this operation's delta.
            decimal? outUnSettleMistakeInvoiceAmount = decimal.Zero;
            // tmp is the counteracted quantity minus this operation's delta.
            decimal? tmp = saleDeliveryDetail.CounteractQuntity.GetValueOrDefault() - dicSaleInvoiceDalQuantity[detailKey.ToString()];
            if (dicSaleInvoiceDalQuantity.ContainsKey(detailKey))
            {
                // With nothing invoiced: if counteracted equals the delta and the delta is not
                // zero, the positive gap is added, as in the first branch of the standard check.
                if (saleDeliveryDetail.InvoiceQuantity.GetValueOrDefault() == decimal.Zero)
                {
                    if (tmp == decimal.Zero)
                    {
                        if (dicSaleInvoiceDalQuantity[detailKey] != decimal.Zero)
                        {
                            outUnSettleMistakeInvoiceAmount = (saleDeliveryDetail.Quantity * saleDeliveryDetail.TaxPrice.GetValueOrDefault()) - saleDeliveryDetail.TaxAmount.GetValueOrDefault();
                        }
                    }
                    else
                    {
                        // Here invoiced is zero and the delta cancels out, so tmpQty1 equals the
                        // counteracted quantity. Example: counteracted 0, delta 4 gives tmp -4,
                        // then 0 - 4 + 4 = 0, so the negative correction applies.
                        decimal? tmpQty1 = saleDeliveryDetail.InvoiceQuantity.GetValueOrDefault() + tmp;
                        tmpQty1 = tmpQty1 + dicSaleInvoiceDalQuantity[detailKey];

                        if (tmpQty1 == decimal.Zero)
                        {
                            outUnSettleMistakeInvoiceAmount = (-saleDeliveryDetail.Quantity * saleDeliveryDetail.TaxPrice.GetValueOrDefault()) + saleDeliveryDetail.TaxAmount.GetValueOrDefault();
                        }
                    }
                }
                else //发票数量不为空,正常流程
                {
                    // The delta cancels out here too, so the test is invoiced + counteracted == 0.
                    // Example: invoiced 5, counteracted -5.
                    decimal? tmpQty = saleDeliveryDetail.InvoiceQuantity.GetValueOrDefault() + tmp;
                    tmpQty = tmpQty + dicSaleInvoiceDalQuantity[detailKey];

                    if (tmpQty == decimal.Zero)
                    {
                        outUnSettleMistakeInvoiceAmount = (-saleDeliveryDetail.Quantity * saleDeliveryDetail.TaxPrice.GetValueOrDefault()) + saleDeliveryDetail.TaxAmount.GetValueOrDefault();
                    }
                }
            }
            return outUnSettleMistakeInvoiceAmount;
        }

        /// <summary>
        /// 出库未结算矫正公共部分
        /// </summary>
        /// <param name="dic">计算的字典</param>
        /// <param name="operationType">操作类型</param>
        /// <param name="dicTmpOutUnSettleAjust">出库未结算矫正值得字典</param>
        private void AjdustMistake(Dictionary<string, CreditOccupancyDTO> dic, EnumItem operationType, Dictionary<string, decimal?> dicTmpOutUnSettleAjust)
        {
            // Only result entries whose key also has a correction are changed. Corrections for
            // keys not in the result are dropped.
            foreach (KeyValuePair<string, CreditOccupancyDTO> itemDic in dic)
            {
                if (dicTmpOutUnSettleAjust.ContainsKey(itemDic.Key))
                {
                    // When auditing is required, save-time operations (anything but audit or
                    // unaudit) correct only OutUnSettleAmount.
                    if (HasAuditProcess && operationType.Code != OperationType.Audit.Code && operationType.Code != OperationType.UnAudit.Code)
                    {
                        itemDic.Value.OutUnSettleAmount = itemDic.Value.OutUnSettleAmount + dicTmpOutUnSettleAjust[itemDic.Key];
                    }
                    else if (!HasAuditProcess)
                    {
                        itemDic.Value.OutUnSettleAmount = itemDic.Value.OutUnSettleAmount + dicTmpOutUnSettleAjust[itemDic.Key];
                        itemDic.Value.OutUnSettleAmountForAudit = itemDic.Value.OutUnSettleAmountForAudit + dicTmpOutUnSettleAjust[itemDic.Key];
                    }
                    else
                    {
                        // When auditing is required, audit and unaudit correct only the audit-time
                        // amount.
                        itemDic.Value.OutUnSettleAmountForAudit = itemDic.Value.OutUnSettleAmountForAudit + dicTmpOutUnSettleAjust[itemDic.Key];
                    }
                }
            }
        }
 
    }
}
