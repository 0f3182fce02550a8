/*
 * Works out how much credit a sales outbound record (RDRecordDTO) occupies or releases, per settle
 * customer or per clerk, through the two overrides GetCreditValueByCustomer and
 * GetCreditValueByClerk. Each override picks the old record, the current record or both, depending
 * on the operation type, and derives two amounts for each. The first is the change in
 * ordered-but-not-shipped amount, found by tracing each detail line back through its source chain
 * to a sale order line. The second is the outbound-unsettled amount, summed from tax-inclusive
 * sale amounts. Quantities per order line build up in dicOrderDalQuantity, which each override
 * clears first, and order lines are cached in dicSourceOrderDetailInfo; a final adjustment step
 * reads both. The constructor needs at least one of the two records to be non-null.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Ufida.T.SA.DTO.Credit;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.ST.DTO;
using Ufida.T.ST.Interface;
using Ufida.T.DI.DTO;
using Ufida.T.DI.Interface;
using Ufida.T.SA.BE;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.BAP.BusinessApplication;
using Ufida.T.BAP.Base;

namespace Ufida.T.SA.BP.Credit
{
    /// <summary>
    /// 销售出库单信用额度占用
    /// </summary>
    public class SaleOutCreditOccupancy : AbstractCreditOccupancy<RDRecordDTO>
    {
        /// <summary>
        /// Caches sale order lines by the source detail id taken from an outbound line. Only lines
        /// that were found are stored, so a miss is queried again next time. The cache is never
        /// cleared, so it lives as long as this instance.
        /// </summary>
        private Dictionary<string, SaleOrderDetailDTO> dicSourceOrderDetailInfo = new Dictionary<string, SaleOrderDetailDTO>();

        /// <summary>
        /// Net change in order-unit quantity per sale order line id, added to or subtracted from by
        /// GetOrderUnOutVariance. It is cleared at the start of each GetCreditValueBy… call and
        /// then handed to the adjustment step.
        /// </summary>
        private Dictionary<string, decimal?> dicOrderDalQuantity = new Dictionary<string, decimal?>();

        /// <summary>
        /// Resolved once, when the instance is created; used to load an intermediate outbound
        /// detail when a line's source detail is not already attached as a dynamic field.
        /// </summary>
        private ISaleDispatch saleDispath = EAP.Aop.ServiceFactory.getService<ISaleDispatch>() as ISaleDispatch;

        /// <summary>
        /// Resolved once, when the instance is created; used to load a distribution detail when a
        /// line points to one through its source.
        /// </summary>
        private IDistributionVoucherService distributionService = EAP.Aop.ServiceFactory.getService<IDistributionVoucherService>() as IDistributionVoucherService;

        private SaleOrderBP saleOrderBP = new SaleOrderBP();

        /// <summary>
        /// At least one of oldDto and dto must be non-null, because the voucher type code is read
        /// from dto or, failing that, from oldDto.
        /// </summary>
        public SaleOutCreditOccupancy(RDRecordDTO oldDto, RDRecordDTO dto, EAP.Domains.EnumItem operationType)
        {
            // The header's SourceVoucherType being null is used as the signal that the detail
            // references have not been loaded yet; SyncUnitAndSourchVoucherType then fills Unit
            // and SourceVoucherType on each detail line.
            if (dto != null && dto.SourceVoucherType == null)
            {
                SyncUnitAndSourchVoucherType(dto);
            }
            if (oldDto != null && oldDto.SourceVoucherType == null)
            {
                SyncUnitAndSourchVoucherType(oldDto);
            }
            this.OldDTO = oldDto;
            this.CurrentDTO = dto;
            // The code is taken from the current record when there is one, so Delete, where dto is
            // null, falls back to the old record.
            string voucherTypeCode = string.Empty;
            if (dto != null)
            {
                // VoucherType is filled from IdvoucherType only when the reference is missing but
                // the id is present. If both are null, reading .Code on the next line fails.
                if (dto.VoucherType == null && dto.IdvoucherType != null)
                {
                    SyncVoucherType(dto);
                }
                voucherTypeCode = dto.VoucherType.Code;
            }
            else
            {
                if (oldDto.VoucherType == null && oldDto.IdvoucherType != null)
                {
                    SyncVoucherType(oldDto);
                }
                voucherTypeCode = oldDto.VoucherType.Code;
            }
            // HasAuditProcess later decides whether save-time amounts go into the plain fields
            // ("SAVE") or into both the plain and ForAudit fields ("BOTH").
            this.HasAuditProcess = SaleOption.NeedAudit(voucherTypeCode);
            this.VoucherOperationType = operationType;
        }

        /// <summary>
        /// Loads the header's VoucherType reference through SyncReferenceHelper, mapping
        /// VoucherTypeDTO onto the VoucherType property, so that the constructor can read its Code.
        /// </summary>
        private void SyncVoucherType(RDRecordDTO dto)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            properties.Add("VoucherTypeDTO", "VoucherType");
            List<EAP.Domains.DTO> list = new List<EAP.Domains.DTO>();
            list.Add(dto);
            SyncReferenceHelper.SyncReferenceProperty(list, properties, new AbstractSyncReference());
        }

        /// <summary>
        /// Fills the Unit and SourceVoucherType references on every detail line, not on the header.
        /// Later code needs them: GetOrderUnOutVariance skips lines without SourceVoucherType, and
        /// unit conversion uses detail.Unit.
        /// </summary>
        private void SyncUnitAndSourchVoucherType(RDRecordDTO dto)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            properties.Add("UnitDTO", "Unit");
            properties.Add("VoucherTypeDTO", "SourceVoucherType");

            IList<EAP.Domains.DTO> dtolist = new List<EAP.Domains.DTO>();
            foreach (RDRecordDetailDTO detail in dto.RDRecordDetails)
            {
                dtolist.Add(detail);
            }
            SyncReferenceHelper.SyncReferenceProperty(dtolist, properties, new AbstractSyncReference());
        }

        /// <summary>
        /// Returns one detail line's effect on its sale order line's unshipped figure and updates
        /// dicOrderDalQuantity for that line. It returns 0 when the line is Removed, has no source
        /// voucher type or traces to no order line. With isByClerk it also returns 0 when that
        /// order has no clerk. idClerk is set from the order whenever an order line is found and
        /// that early exit is not taken.
        /// </summary>
        private decimal? GetOrderUnOutVariance(RDRecordDetailDTO detail, string operationStatus, string updateStatus, bool isByClerk, out object idClerk)
        {
            RDRecordDTO oldDto = this.OldDTO;
            RDRecordDTO curDto = this.CurrentDTO;
            idClerk = null;
            decimal? result = 0;

            if (detail.Status == EAP.Domains.DTOStatus.Removed)
            {
                return 0;
            }
            if (detail.SourceVoucherType == null)
            {
                return 0;
            }
            //获取订单行
            SaleOrderDetailDTO orderdetail = GetSaleOrderDetail(detail);
            if (orderdetail != null)
            {
                // Seeds the running total at 0 the first time an order line is seen, so the += and
                // -= below never start from a missing key.
                if (!this.dicOrderDalQuantity.ContainsKey(orderdetail.ID.ToString()))
                {
                    dicOrderDalQuantity.Add(orderdetail.ID.ToString(), 0);
                }

                decimal? changeQuantityOld = 0;
                decimal? tmpQuantity = 0;

                if (isByClerk && orderdetail.SaleOrder.Idclerk == null)
                {
                    return 0;
                }
                else
                {
                    idClerk = orderdetail.SaleOrder.Idclerk;
                }

                // Quantities are converted into the order line's unit before they are combined.
                // For example, a create that converts to 10 moves the order line's total from 0 to
                // 10, and deleting that line later subtracts 10 again.
                if (operationStatus == "UpdateOperation")
                {
                    // updateStatus comes from GetUpdateStatus for the record being processed.
                    // "Create" adds the line's current quantity; any other value subtracts the
                    // quantity the same line id had in OldDTO.
                    if (updateStatus == "Create")
                    {
                        changeQuantityOld = ConvertQuantityToSource(orderdetail.Unit, detail.Unit, GetOldQuantity(oldDto, detail.ID));
                        tmpQuantity = ConvertQuantityToSource(orderdetail.Unit, detail.Unit, detail.Quantity);
                        dicOrderDalQuantity[orderdetail.ID.ToString()] = dicOrderDalQuantity[orderdetail.ID.ToString()] + tmpQuantity;
                    }
                    else
                    {
                        changeQuantityOld = ConvertQuantityToSource(orderdetail.Unit, detail.Unit, GetOldQuantity(oldDto, detail.ID));
                        tmpQuantity = changeQuantityOld;
                        dicOrderDalQuantity[orderdetail.ID.ToString()] = dicOrderDalQuantity[orderdetail.ID.ToString()] - changeQuantityOld;
                    }
                }
                else if (operationStatus == "CreateOperation")
                {
                    changeQuantityOld = 0;
                    tmpQuantity = ConvertQuantityToSource(orderdetail.Unit, detail.Unit, detail.Quantity);
                    dicOrderDalQuantity[orderdetail.ID.ToString()] = dicOrderDalQuantity[orderdetail.ID.ToString()] + tmpQuantity;
                }
                else if (operationStatus == "DeleteOperation")
                {
                    changeQuantityOld = ConvertQuantityToSource(orderdetail.Unit, detail.Unit, GetOldQuantity(oldDto, detail.ID));
                    tmpQuantity = changeQuantityOld;
                    dicOrderDalQuantity[orderdetail.ID.ToString()] = dicOrderDalQuantity[orderdetail.ID.ToString()] - changeQuantityOld;
                }
                // The signed quantity chosen above, tmpQuantity, is turned into the returned
                // variance by GetChangedQuantityForOrderUnOutVariance.
                result = GetChangedQuantityForOrderUnOutVariance(orderdetail, tmpQuantity);
            }
            return result;
        }

        /// <summary>
        /// Sums the per-line variances for every detail without grouping by clerk and returns the
        /// negated total. Callers negate it again, so details giving 30 and -10 yield -20 here and
        /// OrderUnOutAmount ends up as 20.
        /// </summary>
        private decimal? GetOrderUnOutVarianceByCustomer(RDRecordDTO rdRecordDTO)
        {
            string operationStatus = base.GetOperationStatus();
            string updateStatus = GetUpdateStatus(rdRecordDTO);
            decimal? outVariance = 0;
            RDRecordDetailDTO[] details = rdRecordDTO.RDRecordDetails;
            object idClerk = null;
            foreach (RDRecordDetailDTO detail in details)
            {
                outVariance = outVariance + GetOrderUnOutVariance(detail, operationStatus, updateStatus, false, out idClerk);
            }
            return -outVariance;
        }

        /// <summary>
        /// Groups per-line variances by the clerk on each sale order. Lines whose order has no
        /// clerk return a null idClerk and are left out. Each group becomes a CreditOccupancyDTO:
        /// SetCreditDTOVariance receives the summed variance as the first amount, zeros for the
        /// others, and the occasion. The entry is keyed by the clerk id's string form.
        /// </summary>
        private Dictionary<string, CreditOccupancyDTO> GetOrderUnOutVarianceByClerk(RDRecordDTO rdRecordDTO, string creditCaculateOccasion)
        {
            Dictionary<string, CreditOccupancyDTO> dic = new Dictionary<string, CreditOccupancyDTO>();
            string operationStatus = GetOperationStatus();
            string updateStatus = GetUpdateStatus(rdRecordDTO);
            Dictionary<object, decimal?> dicValue = new Dictionary<object, decimal?>();
            var saleOrderBP = (EAP.Aop.ServiceFactory.getService<ISaleOrderBP>());
            RDRecordDetailDTO[] details = rdRecordDTO.RDRecordDetails;
            foreach (RDRecordDetailDTO detail in details)
            {
                object idClerk = null;
                decimal? outVariance = GetOrderUnOutVariance(detail, operationStatus, updateStatus, true, out idClerk);
                if (idClerk != null)
                {
                    // Lines from different orders that share a clerk are added together here, so
                    // one clerk gets one entry.
                    if (dicValue.ContainsKey(idClerk))
                    {
                        dicValue[idClerk] = dicValue[idClerk] + outVariance;
                    }
                    else
                    {
                        dicValue.Add(idClerk, outVariance);
                    }
                }
            }
            if (dicValue.Count > 0)
            {
                foreach (KeyValuePair<object, decimal?> item in dicValue)
                {
                    CreditOccupancyDTO dto = new CreditOccupancyDTO()
                    {
                        Idclerk = item.Key
                    };
                    SetCreditDTOVariance(dto, item.Value, 0, 0, 0, creditCaculateOccasion, false);
                    dic.Add(item.Key.ToString(), dto);
                }
            }
            return dic;
        }

        /// <summary>
        /// Finds the line with the same id in the old record by comparing strings without regard to
        /// case. It returns 0 when id is null or no old line matches, so a line that is new in this
        /// edit counts as having had no old quantity.
        /// </summary>
        private decimal? GetOldQuantity(RDRecordDTO oldDto, object id)
        {
            if (id == null)
            {
                return 0;
            }
            foreach (RDRecordDetailDTO detail in oldDto.RDRecordDetails)
            {
                if (detail.ID.ToString().ToLower() == id.ToString().ToLower())
                {
                    return detail.Quantity;
                }
            }
            return 0;
        }

        /// <summary>
        /// Follows the line's source chain down to a sale order line. A source of type "19" or
        /// "121" is replaced by its source outbound detail. Then a source of type "75" is replaced
        /// by its distribution detail. Only when the resulting source type is "43" is its
        /// SourceVoucherDetailId used as the order line id. Any other chain returns null.
        /// </summary>
        private SaleOrderDetailDTO GetSaleOrderDetail(RDRecordDetailDTO detail)
        {
            SaleOrderDetailDTO curDetail = null;
            string UFIDAPUSubId = null;
            EAP.Domains.DTO currdto = detail;
            VoucherDetailAdapter adapter = new VoucherDetailAdapter(currdto);
            if (currdto != null)
            {
                if (SCMSystem.IdCompare(adapter.IdsourceVoucherType, "19") || SCMSystem.IdCompare(adapter.IdsourceVoucherType, "121"))
                {
                    // The source detail may already be attached as a dynamic field. Only when it
                    // is not is it loaded by id, and the adapter is rebuilt so the next checks
                    // read the new detail's source.
                    var liDetail = currdto.GetDynamicFieldValue(SCMEnum.DynamicScmSourceDetail) as RDRecordDetailDTO;
                    if (liDetail == null)
                    {
                        var list = this.saleDispath.FindDetailList("RDRecordDetailDTO.ID,RDRecordDetailDTO.IdSourceVoucherType,RDRecordDetailDTO.SourceVoucherDetailID", " RDRecordDetailDTO.ID='" + adapter.SourceVoucherDetailId.ToString().Replace("'", "''") + "' ");
                        liDetail = list[0] as RDRecordDetailDTO;
                    }

                    currdto = liDetail;
                    adapter = new VoucherDetailAdapter(currdto);
                }
                if (SCMSystem.IdCompare(adapter.IdsourceVoucherType, "75"))
                {
                    var distributionDetail = currdto.GetDynamicFieldValue(SCMEnum.DynamicScmSourceDetail) as DistributionDetailDTO;
                    if (distributionDetail == null)
                    {
                        var list = this.distributionService.FindDetailList("DistributionDetailDTO.ID,DistributionDetailDTO.IdSourceVoucherType,DistributionDetailDTO.SourceVoucherDetailID", " DistributionDetailDTO.ID='" + adapter.SourceVoucherDetailId.ToString().Replace("'", "''") + "' ");
                        distributionDetail = list[0] as DistributionDetailDTO;
                    }
                    currdto = distributionDetail;
                    adapter = new VoucherDetailAdapter(currdto);
                }
                if (SCMSystem.IdCompare(adapter.IdsourceVoucherType, "43"))
                {
                    UFIDAPUSubId = adapter.SourceVoucherDetailId.ToString();
                }
                // Single quotes in the id are doubled so the id stays inside the quoted literal of
                // the where clause.
                if (!string.IsNullOrWhiteSpace(UFIDAPUSubId))
                {
                    if (dicSourceOrderDetailInfo.ContainsKey(UFIDAPUSubId))
                    {
                        curDetail = dicSourceOrderDetailInfo[UFIDAPUSubId];
                    }
                    else
                    {
                        string fields = "SaleOrderDetailDTO.ID,SaleOrderDetailDTO.SaleOrder.ID,SaleOrderDetailDTO.SaleOrder.IdsettleCustomer,SaleOrderDetailDTO.SaleOrder.Idclerk,SaleOrderDetailDTO.Unit.*," +
                           "SaleOrderDetailDTO.Quantity,SaleOrderDetailDTO.TaxPrice,SaleOrderDetailDTO.TaxAmount,SaleOrderDetailDTO.SaleOutQuantity,SaleOrderDetailDTO.IsClose,SaleOrderDetailDTO.executedQuantity";
                        string whereSql = " SaleOrderDetailDTO.ID='" + UFIDAPUSubId.Replace("'", "''") + "' ";
                        IList lists = null;
                        // When an audited voucher type is deleted, the order line is read through
                        // FindList, which uses the session returned by getUserCtrlTranSession.
                        // Every other case goes through saleOrderBP directly.
                        if (HasAuditProcess && GetOperationStatus().Equals("DeleteOperation", StringComparison.CurrentCultureIgnoreCase))
                        {
                            lists = FindList(fields, whereSql);
                        }
                        else
                        {
                            lists = saleOrderBP.FindDetailList(fields, whereSql);
                        }
                        if (lists.Count > 0)
                        {
                            curDetail = lists[0] as SaleOrderDetailDTO;
                        }

                        // Only lines that were found are cached, so an id that found no order line
                        // is looked up again on the next call.
                        if (curDetail != null)
                        {
                            dicSourceOrderDetailInfo.Add(UFIDAPUSubId, curDetail);
                        }
                    }
                }
            }
            return curDetail;
        }

        /// <summary>
        /// Sums TaxSaleAmount, with null counted as 0, over lines that are not Removed and do not
        /// come from a sale delivery. For example, lines of 100, null and 50, where the 50 came
        /// from a delivery, give 100.
        /// </summary>
        private decimal? GetOutUnSettleAmountVariance(RDRecordDTO dto)
        {
            decimal? result = 0;
            decimal outForTax = 0;
            foreach (RDRecordDetailDTO childDetail in dto.RDRecordDetails)
            {
                if (childDetail.Status == EAP.Domains.DTOStatus.Removed || IsFromSaleDelivery(childDetail))
                {
                    continue;
                }
                outForTax = childDetail.TaxSaleAmount ?? 0;
                result = result + outForTax;
            }
            return result;
        }

        /// <summary>
        /// Builds one customer's occupancy from a single record. "SAVE" fills only the plain
        /// order-unshipped and outbound-unsettled fields, "AUDIT" fills only their ForAudit
        /// counterparts, and "BOTH" copies the same values into both. Every other amount is set to
        /// 0.
        /// </summary>
        private CreditOccupancyDTO GetCreditVarianceByCustomer(RDRecordDTO dto, string creditCaculateOccasion, EAP.Domains.EnumItem operationType = null)
        {
            CreditOccupancyDTO detailDTO = new CreditOccupancyDTO();
            detailDTO.Customer = dto.SettleCustomer;
            detailDTO.Idcustomer = dto.IdSettleCustomer;
            if (creditCaculateOccasion == "SAVE")
            {
                detailDTO.OrderUnOutAmount = -this.GetOrderUnOutVarianceByCustomer(dto);
                detailDTO.OrderUnOutAmountForAudit = 0;
                detailDTO.OutUnSettleAmount = GetOutUnSettleAmountVariance(dto);
                detailDTO.OutUnSettleAmountForAudit = 0;
            }
            else if (creditCaculateOccasion == "AUDIT")
            {
                // With the workflow on, audit amounts are filled only when the record has no
                // credit recorded yet or when this is an unaudit. Otherwise the two audit pairs
                // are left as the new DTO holds them.
                bool isneedwf = (EAP.Aop.ServiceFactory.getService<Ufida.T.SM.VoucherSetting.Interface.IVoucherTypeService>() as Ufida.T.SM.VoucherSetting.Interface.IVoucherTypeService).IsNeedWorkFlow("ST1021");
                if (!isneedwf || (isneedwf && (!dto.HasRecordCredit || (operationType != null && operationType.Code == OperationType.UnAudit.Code))))
                {
                    detailDTO.OrderUnOutAmountForAudit = -this.GetOrderUnOutVarianceByCustomer(dto);
                    detailDTO.OrderUnOutAmount = 0;
                    detailDTO.OutUnSettleAmountForAudit = GetOutUnSettleAmountVariance(dto);
                    detailDTO.OutUnSettleAmount = 0;
                }
            }
            else if (creditCaculateOccasion == "BOTH")
            {
                detailDTO.OrderUnOutAmount = -this.GetOrderUnOutVarianceByCustomer(dto);
                detailDTO.OrderUnOutAmountForAudit = detailDTO.OrderUnOutAmount;

                detailDTO.OutUnSettleAmount = GetOutUnSettleAmountVariance(dto);
                detailDTO.OutUnSettleAmountForAudit = detailDTO.OutUnSettleAmount;
            }
            detailDTO.SaleSettleAmount = 0;
            detailDTO.ReceiveUnCancelAmount = 0;
            detailDTO.IncomeUnSettleAmount = 0;
            detailDTO.SaleSettleAmountForAudit = 0;
            detailDTO.ReceiveUnCancelAmountForAudit = 0;
            detailDTO.IncomeUnSettleAmountForAudit = 0;
            detailDTO.ExpenseSettleAmount = 0;
            detailDTO.ExpenseSettleAmountForAudit = 0;
            return detailDTO;
        }

        /// <summary>
        /// Builds occupancy per clerk. The order-unshipped part goes to the clerk on each source
        /// sale order. The outbound-unsettled part goes to the clerk on the outbound record itself.
        /// When both clerks are the same, the two parts are merged into one entry with +=.
        /// </summary>
        private Dictionary<string, CreditOccupancyDTO> GetCreditVarianceByClerk(RDRecordDTO dto, string creditCaculateOccasion, EAP.Domains.EnumItem operationType = null)
        {
            Dictionary<string, CreditOccupancyDTO> dicOrderUnOutVariance = this.GetOrderUnOutVarianceByClerk(dto, creditCaculateOccasion);
            Dictionary<string, CreditOccupancyDTO> dic = new Dictionary<string, CreditOccupancyDTO>();

            foreach (KeyValuePair<string, CreditOccupancyDTO> item in dicOrderUnOutVariance)
            {
                CreditOccupancyDTO detailDTO = new CreditOccupancyDTO();
                detailDTO.Clerk = null;
                detailDTO.Idclerk = item.Value.Idclerk;
                // Each entry starts as a new DTO and subtracts the grouped order figures from it,
                // keeping the clerk id set on the line above.
                detailDTO -= item.Value;
                dic.Add(item.Key, detailDTO);
            }

            // A record without its own clerk adds no outbound-unsettled entry; only the
            // order-based entries remain.
            if (dto.Idclerk != null)
            {
                CreditOccupancyDTO detailDTO = new CreditOccupancyDTO();
                detailDTO.Clerk = null;
                detailDTO.Idclerk = dto.Idclerk;
                detailDTO.OrderUnOutAmount = 0;
                detailDTO.OrderUnOutAmountForAudit = 0;
                if (creditCaculateOccasion == "SAVE")
                {
                    detailDTO.OutUnSettleAmount = GetOutUnSettleAmountVariance(dto);
                    detailDTO.OutUnSettleAmountForAudit = 0;
                }
                else if (creditCaculateOccasion == "AUDIT")
                {
                    bool isneedwf = (EAP.Aop.ServiceFactory.getService<Ufida.T.SM.VoucherSetting.Interface.IVoucherTypeService>() as Ufida.T.SM.VoucherSetting.Interface.IVoucherTypeService).IsNeedWorkFlow("ST1021");
                    if (!isneedwf || (isneedwf && (!dto.HasRecordCredit || (operationType != null && operationType.Code == OperationType.UnAudit.Code))))
                    {
                        detailDTO.OutUnSettleAmountForAudit = GetOutUnSettleAmountVariance(dto);
                        detailDTO.OutUnSettleAmount = 0;
                    }
                }
                else if (creditCaculateOccasion == "BOTH")
                {
                    detailDTO.OutUnSettleAmount = GetOutUnSettleAmountVariance(dto);
                    detailDTO.OutUnSettleAmountForAudit = detailDTO.OutUnSettleAmount;
                }
                detailDTO.SaleSettleAmount = 0;
                detailDTO.ReceiveUnCancelAmount = 0;
                detailDTO.IncomeUnSettleAmount = 0;
                detailDTO.SaleSettleAmountForAudit = 0;
                detailDTO.ReceiveUnCancelAmountForAudit = 0;
                detailDTO.IncomeUnSettleAmountForAudit = 0;
                detailDTO.ExpenseSettleAmount = 0;
                detailDTO.ExpenseSettleAmountForAudit = 0;
                // Keys are the clerk id's string form, the same form used by
                // GetOrderUnOutVarianceByClerk, so matching clerks merge here instead of raising a
                // duplicate-key error.
                if (dic.ContainsKey(dto.Idclerk.ToString()))
                {
                    dic[dto.Idclerk.ToString()] += detailDTO;
                }
                else
                {
                    dic.Add(dto.Idclerk.ToString(), detailDTO);
                }
            }
            return dic;
        }

        /// <summary>
        /// Reports whether a line ultimately comes from a source of type "104" or "6". For a source
        /// of type "75" it checks the distribution detail's own source type, loading that detail by
        /// id when it is not attached.
        /// </summary>
        private bool IsFromSaleDelivery(RDRecordDetailDTO detail)
        {
            if (detail.IdsourceVoucherType != null)
            {
                object sourceType = detail.IdsourceVoucherType.ToString();
                if (SCMSystem.IdCompare(sourceType, "75"))
                {
                    var lilist = ((RDRecordDetailDTO)detail).GetDynamicFieldValue(SCMEnum.DynamicScmSourceDetail) as DistributionDetailDTO;
                    if (lilist == null)
                    {
                        var list = this.distributionService.FindDetailList("DistributionDetailDTO.ID,DistributionDetailDTO.IdSourceVoucherType,DistributionDetailDTO.SourceVoucherDetailID", " DistributionDetailDTO.ID='" + detail.SourceVoucherDetailId.ToString().Replace("'", "''") + "' ");
                        lilist = list[0] as DistributionDetailDTO;
                    }
                    //获取来源单据
                    sourceType = lilist.IdsourceVoucherType;
                }
                if (SCMSystem.IdCompare(sourceType, "104") || SCMSystem.IdCompare(sourceType, "6"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// For Add, Edit and Delete the occasion is "SAVE" with an audit process and "BOTH" without
        /// one; Audit and UnAudit always use "AUDIT". Any other operation code leaves the map
        /// empty, and it still goes through the adjustment.
        /// </summary>
        protected override Dictionary<string, CreditOccupancyDTO> GetCreditValueByCustomer(EAP.Domains.EnumItem operationType)
        {
            Dictionary<string, CreditOccupancyDTO> dicAllOccupancy = new Dictionary<string, CreditOccupancyDTO>();
            CreditOccupancyDTO dtoOld = new CreditOccupancyDTO();
            CreditOccupancyDTO dtoCur = new CreditOccupancyDTO();
            // Cleared so that the per-order-line totals reflect only this call's records before
            // the adjustment reads them.
            this.dicOrderDalQuantity.Clear();
            if (operationType.Code == OperationType.Add.Code)
            {
                dtoCur = GetCreditVarianceByCustomer(CurrentDTO, this.HasAuditProcess ? "SAVE" : "BOTH");
                dicAllOccupancy.Add(CurrentDTO.IdSettleCustomer.ToString(), dtoCur);
            }
            else if (operationType.Code == OperationType.Edit.Code)
            {
                // The old record's figures are subtracted from an empty DTO so that they count as
                // a release. Idcustomer is set right after because this DTO was not built from the
                // record.
                dtoOld -= GetCreditVarianceByCustomer(OldDTO, this.HasAuditProcess ? "SAVE" : "BOTH");
                dtoCur = GetCreditVarianceByCustomer(CurrentDTO, this.HasAuditProcess ? "SAVE" : "BOTH");
                dtoOld.Idcustomer = OldDTO.IdSettleCustomer;
                // Customer ids are compared as lower-cased strings. The same customer gets a
                // single net entry; a changed customer gets a release entry for the old one and an
                // occupancy entry for the new one.
                if (OldDTO.IdSettleCustomer.ToString().ToLower() == CurrentDTO.IdSettleCustomer.ToString().ToLower())
                {
                    dtoCur += dtoOld;
                    dicAllOccupancy.Add(CurrentDTO.IdSettleCustomer.ToString(), dtoCur);
                }
                else
                {
                    dicAllOccupancy.Add(OldDTO.IdSettleCustomer.ToString(), dtoOld);
                    dicAllOccupancy.Add(CurrentDTO.IdSettleCustomer.ToString(), dtoCur);
                }
            }
            else if (operationType.Code == OperationType.Delete.Code)
            {
                dtoOld -= GetCreditVarianceByCustomer(OldDTO, this.HasAuditProcess ? "SAVE" : "BOTH");
                dtoOld.Idcustomer = OldDTO.IdSettleCustomer;
                dicAllOccupancy.Add(OldDTO.IdSettleCustomer.ToString(), dtoOld);
            }
            else if (operationType.Code == OperationType.Audit.Code)
            {
                dtoCur = GetCreditVarianceByCustomer(CurrentDTO, "AUDIT");
                dicAllOccupancy.Add(CurrentDTO.IdSettleCustomer.ToString(), dtoCur);
            }
            else if (operationType.Code == OperationType.UnAudit.Code)
            {
                // operationType is passed through so that the UnAudit clause of the workflow
                // condition can apply while the old record's audit figures are reversed.
                dtoOld -= GetCreditVarianceByCustomer(OldDTO, "AUDIT", operationType);
                dtoOld.Idcustomer = OldDTO.IdSettleCustomer;
                dicAllOccupancy.Add(OldDTO.IdSettleCustomer.ToString(), dtoOld);
            }
            this.AjdustMistakeByCustomer(dicAllOccupancy, operationType);
            return dicAllOccupancy;
        }


        /// <summary>
        /// Uses the same choice of records and occasions as the customer version. Each old clerk
        /// entry is subtracted from the running map, and each new clerk entry is added to it, so an
        /// edit that keeps the same clerk nets out.
        /// </summary>
        protected override Dictionary<string, CreditOccupancyDTO> GetCreditValueByClerk(EAP.Domains.EnumItem operationType)
        {
            Dictionary<string, CreditOccupancyDTO> dicAllOccupancy = new Dictionary<string, CreditOccupancyDTO>();
            Dictionary<string, CreditOccupancyDTO> dicAllOcOld = new Dictionary<string, CreditOccupancyDTO>();
            Dictionary<string, CreditOccupancyDTO> dicAllOcNew = new Dictionary<string, CreditOccupancyDTO>();
            this.dicOrderDalQuantity.Clear();
            if (operationType.Code == OperationType.Add.Code)
            {
                dicAllOcNew = GetCreditVarianceByClerk(CurrentDTO, this.HasAuditProcess ? "SAVE" : "BOTH");
            }
            else if (operationType.Code == OperationType.Edit.Code)
            {
                dicAllOcOld = GetCreditVarianceByClerk(OldDTO, this.HasAuditProcess ? "SAVE" : "BOTH");
                dicAllOcNew = GetCreditVarianceByClerk(CurrentDTO, this.HasAuditProcess ? "SAVE" : "BOTH");
            }
            else if (operationType.Code == OperationType.Delete.Code)
            {
                dicAllOcOld = GetCreditVarianceByClerk(OldDTO, this.HasAuditProcess ? "SAVE" : "BOTH");
            }
            else if (operationType.Code == OperationType.Audit.Code)
            {
                dicAllOcNew = GetCreditVarianceByClerk(CurrentDTO, "AUDIT");
            }
            else if (operationType.Code == OperationType.UnAudit.Code)
            {
                dicAllOcOld = GetCreditVarianceByClerk(OldDTO, "AUDIT", operationType);
            }
            if (dicAllOcOld != null && dicAllOcOld.Count > 0)
            {
                foreach (KeyValuePair<string, CreditOccupancyDTO> item in dicAllOcOld)
                {
                    if (!dicAllOccupancy.ContainsKey(item.Key))
                    {
                        CreditOccupancyDTO dto = new CreditOccupancyDTO();
                        // A clerk seen only in the old record gets a new DTO with the old figures
                        // subtracted, and its Idclerk is copied because that DTO started empty.
                        dto -= item.Value;
                        dto.Idclerk = item.Value.Idclerk;
                        dicAllOccupancy.Add(item.Key, dto);
                    }
                    else
                    {
                        dicAllOccupancy[item.Key] = dicAllOccupancy[item.Key] - item.Value;
                    }
                }
            }

            if (dicAllOcNew != null && dicAllOcNew.Count > 0)
            {
                foreach (KeyValuePair<string, CreditOccupancyDTO> item in dicAllOcNew)
                {
                    if (!dicAllOccupancy.ContainsKey(item.Key))
                    {
                        // The new-record DTO is stored as it is, not copied, so the later
                        // adjustment changes that object directly.
                        dicAllOccupancy.Add(item.Key, item.Value);
                    }
                    else
                    {
                        dicAllOccupancy[item.Key] += item.Value;
                    }
                }
            }
            this.AjdustMistakeByClerk(dicAllOccupancy, operationType);
            return dicAllOccupancy;
        }

        /// <summary>
        /// Gets per-customer adjustments from the order-line cache and the net quantities gathered
        /// in this call, then applies them to the map's order-unshipped amounts.
        /// </summary>
        private void AjdustMistakeByCustomer(Dictionary<string, CreditOccupancyDTO> dic, EAP.Domains.EnumItem operationType)
        {
            Dictionary<string, decimal?> dicTmpOrderUnOutAjustQuantity = this.GetOrderUnoutMistakeInfoByCustomer(operationType, dicSourceOrderDetailInfo, dicOrderDalQuantity);
            AjdustMistake(dic, operationType, dicTmpOrderUnOutAjustQuantity);
        }

        private void AjdustMistakeByClerk(Dictionary<string, CreditOccupancyDTO> dic, EAP.Domains.EnumItem operationType)
        {
            Dictionary<string, decimal?> dicTmpOrderUnOutAjustQuantity = this.GetOrderUnoutMistakeInfoByClerk(operationType, dicSourceOrderDetailInfo, dicOrderDalQuantity);
            AjdustMistake(dic, operationType, dicTmpOrderUnOutAjustQuantity);
        }

        /// <summary>
        /// Only entries whose key is also in the adjustment map change. The loop changes the DTOs'
        /// properties and not the dictionary, so enumerating it stays valid. For example, with an
        /// audit process and a Save-type operation, an adjustment of 3 moves OrderUnOutAmount from
        /// 20 to 23. Audit and UnAudit change only the ForAudit field, and without an audit process
        /// both fields move.
        /// </summary>
        private void AjdustMistake(Dictionary<string, CreditOccupancyDTO> dic, EAP.Domains.EnumItem operationType, Dictionary<string, decimal?> dicTmpOrderUnOutAjustQuantity)
        {
            foreach (KeyValuePair<string, CreditOccupancyDTO> item in dic)
            {
                if (dicTmpOrderUnOutAjustQuantity.ContainsKey(item.Key))
                {
                    if (this.HasAuditProcess)
                    {
                        if (operationType.Code != OperationType.Audit.Code && operationType.Code != OperationType.UnAudit.Code)
                        {
                            item.Value.OrderUnOutAmount = item.Value.OrderUnOutAmount + dicTmpOrderUnOutAjustQuantity[item.Key];
                        }
                        else
                        {
                            item.Value.OrderUnOutAmountForAudit = item.Value.OrderUnOutAmountForAudit + dicTmpOrderUnOutAjustQuantity[item.Key];
                        }
                    }
                    else
                    {
                        item.Value.OrderUnOutAmount = item.Value.OrderUnOutAmount + dicTmpOrderUnOutAjustQuantity[item.Key];
                        item.Value.OrderUnOutAmountForAudit = item.Value.OrderUnOutAmountForAudit + dicTmpOrderUnOutAjustQuantity[item.Key];
                    }
                }
            }
        }

        /// <summary>
        /// Runs the order-line query on the session from getUserCtrlTranSession. If no session can
        /// be obtained it returns null without querying. Once a session is held, its command
        /// parameters are cleared and it is closed in every case, including when the query throws.
        /// </summary>
        private IList FindList(string sql, string whereSql)
        {
            EAP.Dal.DBSession dBSession = null;
            IList list = null;
            try
            {
                dBSession = EAP.Dal.DBSessionFactory.getUserCtrlTranSession();
            }
            catch { return list; }


            try
            {
                list = saleOrderBP.FindDetailList(dBSession, sql, whereSql);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                dBSession.Command.Parameters.Clear();
                dBSession.close();
            }
            return list;
        }
    }
}
