/*
 * Computes installment-plan totals for sale orders, accumulates arrival quantities per order
 * detail, and runs the checks that guard updating a sale order or building one from source voucher
 * details. ValidateUpdate rejects a missing or closed voucher state, runs IsExecuted only when no
 * audit is needed, and then asks the receive/payment service whether any documents reference the
 * order code. InitQuantityDic creates a zeroed entry per order detail before handing each row to
 * CalQuantityDic, which only adds into an entry that already exists. ConvertFromSourceDetailIds
 * syncs references, converts, validates prices, settles the header data source and voucher code,
 * then syncs again.
 */
namespace Ufida.T.SA.BP {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.DataStruct.Entity;
    using Ufida.T.EAP.Domains;
    using Ufida.T.EAP.ErrorInfo;
    using Ufida.T.SA.DTO;
    using Ufida.T.SCM.Base;
    using Ufida.T.SCM.DTO;
    using Ufida.T.SM.VoucherSetting.DTO;
    using Ufida.T.UA.SA;
    using Ufida.T.UA.SA.SaleOrder.Convertor;
    using Ufida.T.AA.DTO;
    using BP = Ufida.T.UA.SA;

    public partial class SaleOrderBP : AbstractSalesBP<Ufida.T.SA.BE.SaleOrder, SaleOrderDTO, SaleOrderDetailDTO> {
        /// <summary>
        /// Skips deleted details and treats null amounts as zero; a null DTO or no details returns
        /// 0. A closed line counts only what was executed: quantity 10, executed 4, OrigTaxPrice 5
        /// adds 20 rather than its full OrigTaxAmount.
        /// </summary>
        public decimal GetSaleOrderOrigTaxAmountForInstallmentPlan(SaleOrderDTO saleOrderDTO) {
            decimal origTaxAmount = 0M;
            if ((saleOrderDTO != null) && (saleOrderDTO.SaleOrderDetails.Count > 0)) {
                // The list copy gives access to ForEach, and the delegate adds into the captured
                // origTaxAmount.
                Enumerable.ToList<SaleOrderDetailDTO>(saleOrderDTO.SaleOrderDetails).ForEach(delegate (SaleOrderDetailDTO item) {
                    if (item.Status != DTOStatus.Deleted) {
                        if (item.IsClose && (item.ExecutedQuantity.GetValueOrDefault() <= item.Quantity.GetValueOrDefault())) {
                            origTaxAmount += item.ExecutedQuantity.GetValueOrDefault() * item.OrigTaxPrice.GetValueOrDefault();
                        } else {
                            origTaxAmount += item.OrigTaxAmount.GetValueOrDefault();
                        }
                    }
                });
            }
            return origTaxAmount;
        }

        /// <summary>
        /// Rows are positional ArrayLists: column 6 holds the order detail id and only rows whose
        /// column 7 equals code count. Every matching id must be in orderDetailDic, or the indexer
        /// throws KeyNotFoundException.
        /// </summary>
        private static void InitQuantityDic(Dictionary<string, SaleOrderDetailDTO> orderDetailDic, Dictionary<string, Dictionary<string, decimal?>> QuantiyDic, IList arrivalDetailList, string code) {
            foreach (ArrayList detailRow in arrivalDetailList) {
                string orderDetailId = detailRow[6].ToString();
                if (detailRow[7].Equals(code)) {
                    SaleOrderDetailDTO orderDetail = orderDetailDic[orderDetailId];
                    if (QuantiyDic.ContainsKey(orderDetailId)) {
                        CalQuantityDic(QuantiyDic, detailRow, orderDetail);
                    } else {
                        // Both totals start at zero so that CalQuantityDic can add to them.
                        Dictionary<string, decimal?> quantities = new Dictionary<string, decimal?>();
                        quantities.Add("quantity1", new decimal?(0M));
                        quantities.Add("quantity2", new decimal?(0M));
                        QuantiyDic.Add(orderDetailId, quantities);
                        CalQuantityDic(QuantiyDic, detailRow, orderDetail);
                    }
                }
            }
        }

        /// <summary>
        /// The key comes from orderDetail.ID, so it must match the column 6 string that
        /// InitQuantityDic used to create the entry. Columns 3, 4 and 5 hold quantity, second
        /// quantity and base quantity; a blank cell becomes null and adds zero.
        /// </summary>
        private static void CalQuantityDic(Dictionary<string, Dictionary<string, decimal?>> QuantiyDic, ArrayList arrivalDetail, SaleOrderDetailDTO orderDetail) {
            string key = orderDetail.ID.ToString();
            decimal? quantity = string.IsNullOrWhiteSpace(arrivalDetail[3].ToString()) ? null : ((decimal?) arrivalDetail[3]);
            decimal? quantity2 = string.IsNullOrWhiteSpace(arrivalDetail[4].ToString()) ? null : ((decimal?) arrivalDetail[4]);
            decimal? baseQuantity = string.IsNullOrWhiteSpace(arrivalDetail[5].ToString()) ? null : ((decimal?) arrivalDetail[5]);
            // With no ChangeType1, only quantity1 grows, by the column 3 quantity.
            if (orderDetail.Unit.ChangeType1 == null) {
                QuantiyDic[key]["quantity1"] = new decimal?(QuantiyDic[key]["quantity1"].GetValueOrDefault() + quantity.GetValueOrDefault());
            } else if (orderDetail.Unit.ChangeType1.Code == "00") {
                QuantiyDic[key]["quantity1"] = new decimal?(QuantiyDic[key]["quantity1"].GetValueOrDefault() + quantity.GetValueOrDefault());
                QuantiyDic[key]["quantity2"] = new decimal?(QuantiyDic[key]["quantity2"].GetValueOrDefault() + quantity2.GetValueOrDefault());
            } else if (orderDetail.Idunit.ToString() == orderDetail.IdbaseUnit.ToString()) {
                QuantiyDic[key]["quantity1"] = new decimal?(QuantiyDic[key]["quantity1"].GetValueOrDefault() + baseQuantity.GetValueOrDefault());
                decimal? unitExchangeRate = orderDetail.UnitExchangeRate;
                QuantiyDic[key]["quantity2"] = QuantiyDic[key]["quantity2"].GetValueOrDefault() + Ufida.T.UA.SA.UpdateBackUtils.RoundQuantityPrecision((unitExchangeRate == null) ? null : new decimal?(baseQuantity.GetValueOrDefault() / unitExchangeRate.GetValueOrDefault()));
            } else {
                // Here the roles swap: quantity1 gets the converted base quantity and quantity2
                // gets the raw base quantity.
                decimal? unitExchangeRate = orderDetail.UnitExchangeRate;
                QuantiyDic[key]["quantity1"] = QuantiyDic[key]["quantity1"].GetValueOrDefault() + Ufida.T.UA.SA.UpdateBackUtils.RoundQuantityPrecision((unitExchangeRate == null) ? null : new decimal?(baseQuantity.GetValueOrDefault() / unitExchangeRate.GetValueOrDefault()));
                QuantiyDic[key]["quantity2"] = new decimal?(QuantiyDic[key]["quantity2"].GetValueOrDefault() + baseQuantity.GetValueOrDefault());
            }
        }

        private void CheckReicevePayment(SaleOrderDTO saleOrderDTO) {
            // Passing no SaleOrderValidate means a blocking case throws instead of collecting
            // messages.
            this.CheckReicevePayment(saleOrderDTO, null);
        }

        private void CheckReicevePayment(SaleOrderDTO saleOrderDTO, SaleOrderValidate svd) {
            string saleOrderCode;
            Ufida.T.ARAP.Interface.IArapReceivePayment service = ServiceFactory.getService() as Ufida.T.ARAP.Interface.IArapReceivePayment;
            // When the old DTO is stored in "__old_dto__", its code is the one looked up, so a
            // renamed order still finds documents filed under its previous code.
            SaleOrderDTO oldSaleOrderDTO = saleOrderDTO.GetDynamicFieldValue("__old_dto__") as SaleOrderDTO;
            if (oldSaleOrderDTO == null) {
                saleOrderCode = saleOrderDTO.Code;
            } else {
                saleOrderCode = oldSaleOrderDTO.Code;
            }
            // Doubling single quotes keeps the code literal when it is sent to the service as
            // text.
            saleOrderCode = saleOrderCode.Replace("'", "''");
            IList listBySaleOrderOrPurchaseOrder = service.GetListBySaleOrderOrPurchaseOrder("ID,Code", saleOrderCode, true);
            if (listBySaleOrderOrPurchaseOrder.Count > 0) {
                // With an audit process on an unaudited order, changing the code throws SA03082;
                // otherwise the order is only flagged "unnormal".
                if (base.HasAuditProcess && saleOrderDTO.VoucherState.Id.Equals(Ufida.T.SA.DTO.VoucherState.Unaudit.Id)) {
                    if ((oldSaleOrderDTO != null) && (saleOrderDTO.Code != oldSaleOrderDTO.Code)) {
                        throw new BusinessException("SA03082", new object[] { saleOrderDTO.Code });
                    }
                    saleOrderDTO.SetDynamicFieldValue("unnormal", true);
                } else if (svd != null) {
                    foreach (DTO receivePayment in listBySaleOrderOrPurchaseOrder) {
                        svd.AddErrMessage("ARAP01", new object[] { receivePayment.Code });
                    }
                } else {
                    throw new BusinessException("SA03081", new object[] { saleOrderDTO.Code });
                }
            }
        }

        public override void ValidateUpdate(SaleOrderDTO saleOrderDTO) {
            if ((saleOrderDTO.VoucherState == null) || (saleOrderDTO.VoucherState.Id == null)) {
                throw new BusinessException("SA31016");
            }
            if (saleOrderDTO.VoucherState.Id.Equals(Ufida.T.SA.DTO.VoucherState.Closed.Id)) {
                throw new BusinessException("SA03062");
            }
            // A stored IsNeedAudit dynamic field overrides the IsSaleOrderNeedAudit property.
            bool isNeedAudit = (saleOrderDTO.GetDynamicFieldValue(SCMEnum.IsNeedAudit) != null) ? ((bool) saleOrderDTO.GetDynamicFieldValue(SCMEnum.IsNeedAudit)) : this.IsSaleOrderNeedAudit;
            if (!isNeedAudit) {
                this.IsExecuted(saleOrderDTO);
            }
            // The receive/payment check runs whatever the audit setting.
            this.CheckReicevePayment(saleOrderDTO);
        }

        public bool ValidateExecuteExceed(DTO newDTO, DTO oldDTO, VoucherTypeDTO voucherTypeDTO, string operationType) {
            // The factory picks the update-back handler from the new DTO and voucher type, and
            // that handler decides the result.
            return SaleOrderUpdateBackFactory.GetInstance(newDTO, voucherTypeDTO).ValidateExecuteExceed(newDTO, oldDTO, operationType);
        }

        public SaleOrderDTO ConvertFromSourceDetailIds(SaleOrderDTO saleOrderDTO, object[] sourceVoucherDetailIds, VoucherTypeDTO voucherType) {
            // References are synced before conversion so the convertor sees filled reference
            // properties.
            base.SyncReferenceProperty(true, new SaleOrderDTO[] { saleOrderDTO });
            SaleOrderDTO entity = SaleOrderConvertorFactory.GetInstance(voucherType).ConvertFromDetail(saleOrderDTO, sourceVoucherDetailIds);
            BP.PriceAmountUtil.ValidatePriceAmountForConvert<SaleOrderDetailDTO>(entity, BusinessVoucherTypeEnum.SA.SaleOrder, entity.SaleOrderDetails);
            List<string> dataSourceIds = new List<string>();
            // Collects the distinct DataSource ids of the details; exactly one id is copied to the
            // header, while zero or several clear it.
            for (int i = 0; i < entity.SaleOrderDetails.Count; i++) {
                if (!dataSourceIds.Contains(entity.SaleOrderDetails[i].DataSource.Id)) {
                    dataSourceIds.Add(entity.SaleOrderDetails[i].DataSource.Id);
                }
            }
            if (dataSourceIds.Count != 1) {
                entity.DataSource = null;
            } else if (dataSourceIds.Count == 1) {
                entity.DataSource = entity.SaleOrderDetails[0].DataSource;
            }
            new AvailableExistingQuery().SetAvailableExisting(entity, voucherType.Code);
            // A voucher code is generated only when a Clerk with a non-empty Code is set.
            if ((entity.GetFieldValue("Clerk") != null) && !string.IsNullOrEmpty((entity.GetFieldValue("Clerk") as PersonDTO).Code)) {
                entity.Code = SCMVoucherCode.GetVoucherCodeByDTO("SA03", entity);
            }
            // Syncing again fills references on the newly converted entity.
            base.SyncReferenceProperty(true, new SaleOrderDTO[] { entity });
            return entity;
        }
    }
}
