/*
 * Checks a sale delivery voucher against lowest-sale-price rules and lists the lines that break
 * them in a DataTable of display strings. Execute builds the table's columns from account options
 * (auxiliary units, multi-currency, invoice type) and then walks the detail lines. For each line,
 * ControlCurrentPrice asks the price strategy service for the lowest price and compares it with
 * the line's price. When source-document control applies, a failing line is kept only if
 * CurrentPriceLowerThanSourcePrice also finds it below its source sales order line, and AddMessage
 * writes each kept line as a row. GetSourceDetails must run before the loop, because it fills
 * SaleOrderDetailId on the delivery lines, and Execute uses that value as the dictionary key.
 * LowestPriceControlForWF is a separate path that only collects the per-line amounts returned by
 * the inherited GetLowestPriceExceeded.
 */
using Ufida.T.AA.DTO;
using Ufida.T.AA.FI.DTO;
using Ufida.T.AA.Interface.PriceStrategy;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Domains;
using Ufida.T.GL.DTO;
using Ufida.T.SA.BE;
using Ufida.T.SA.BP.ForWF.QueryCondition;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.ForWF;
using Ufida.T.SA.Interface;
using Ufida.T.SA.Interface.ForWF;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.SCM.DTO;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.ST.DTO;
using Ufida.T.ST.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Ufida.T.SA.BP
{
    using DTO = Ufida.T.EAP.Domains.DTO;
    /// <summary>
    /// Lowest-price check for sale deliveries. IsNotNeedLowestPriceControl and
    /// GetLowestPriceExceeded are not declared in this class and come from SALowestPriceControlBP.
    /// </summary>
    public class SaleDeliveryLowestPriceControlBP : SALowestPriceControlBP, ILowestPriceControlBP
    {
        /// <summary>
        /// Appends one display row for a reported line, filling cells strictly by position so that
        /// they line up with the columns Execute created. rowNumber is the voucher line number
        /// counted in Execute. lowestPrice is read with .Value in every branch, so it must carry a
        /// value when this is called. Every price cell is a string formatted with the account's
        /// PricePrecision option.
        /// </summary>
        protected void AddMessage(DataTable table, int rowNumber, SaleDeliveryDetailDTO saleDeliveryDetail, decimal? lowestPrice, SaleDeliveryDTO saleDelivery)
        {
            // Price precision feeds the "f" format, so a value of 2 renders 12.5 as "12.50".
            AccInformationDTO accInformationDTO = (ServiceFactory.getService() as SM.AccountOption.Interface.IAccountOptionService).GetAccountInfo(string.Empty, "PricePrecision");
            // The first five cells are always the row number, inventory code, inventory name,
            // specification and unit name, matching the five fixed columns Execute adds first.
            DataRow row = table.NewRow();
            row[0] = rowNumber.ToString();
            row[1] = saleDeliveryDetail.Inventory.Code;
            row[2] = saleDeliveryDetail.Inventory.Name;
            row[3] = saleDeliveryDetail.Inventory.Specification;
            row[4] = saleDeliveryDetail.Unit.Name;
            int column = 5;
            // A session is opened only for the auxiliary-unit query and is closed before any price
            // cell is written.
            DBSession session = DBSessionFactory.getDBSession();
            // Must match the auxiliary-unit column test in Execute, because values are written by
            // position; a mismatch shifts every following cell one column.
            if (session.findValue("select id from AA_Unit where isSingleUnit=0") != null)
            {
                if (saleDeliveryDetail.Unit2 != null)
                {
                    row[column++] = saleDeliveryDetail.Unit2.Name;
                }
                else
                {
                    // A null cell still advances the column index, so a line without a second unit
                    // keeps the later cells in place.
                    row[column++] = null;
                }
            }
            session.close();
            if (SCMOption.HasMultiCurrency())
            {
                // The currency branch writes DiscountPrice and TaxPrice, the other branch the Orig
                // prices; column count and order must mirror the columns built in Execute for the
                // same invoice type.
                row[column++] = saleDeliveryDetail.DiscountPrice.GetValueOrDefault().ToString("f" + accInformationDTO.Value);
                // A null invoice type takes the same path as a Receipt: only the price and the
                // lowest price are written. Any other invoice type adds the tax price between
                // them. For example, with multi-currency on and a non-receipt invoice, the row
                // ends DiscountPrice, TaxPrice, lowest price.
                if ((saleDelivery.InvoiceType != null) && (saleDelivery.InvoiceType.Id != SaleDeliveryInvoiceType.Receipt.Id))
                {
                    row[column++] = saleDeliveryDetail.TaxPrice.GetValueOrDefault().ToString("f" + accInformationDTO.Value);
                    row[column++] = lowestPrice.Value.ToString("f" + accInformationDTO.Value);
                }
                else
                {
                    row[column++] = lowestPrice.Value.ToString("f" + accInformationDTO.Value);
                }
            }
            else
            {
                // Without multi-currency, the original-currency prices are shown instead of the
                // local ones.
                row[column++] = saleDeliveryDetail.OrigDiscountPrice.GetValueOrDefault().ToString("f" + accInformationDTO.Value);
                if ((saleDelivery.InvoiceType != null) && (saleDelivery.InvoiceType.Id != SaleDeliveryInvoiceType.Receipt.Id))
                {
                    row[column++] = saleDeliveryDetail.OrigTaxPrice.GetValueOrDefault().ToString("f" + accInformationDTO.Value);
                    row[column++] = lowestPrice.Value.ToString("f" + accInformationDTO.Value);
                }
                else
                {
                    row[column++] = lowestPrice.Value.ToString("f" + accInformationDTO.Value);
                }
            }
            // The row is added only after every cell is set, so the table never holds a
            // half-filled row.
            table.Rows.Add(row);
        }

        /// <summary>
        /// Returns true when the line should be reported as below the lowest price. It returns
        /// false when the price strategy finds no lowest price for the line, or when the audit-time
        /// rule skips it. The detail's SaleDelivery must already point to its header, because
        /// Department and Customer are read from it; Execute sets this before each call. Inventory
        /// and Unit on the detail may be replaced by stubs as a side effect. salePriceControlPar is
        /// the target Execute obtained once per voucher.
        /// </summary>
        protected bool ControlCurrentPrice(DTO detailDTO, int salePriceControlPar, out decimal? lowestPrice, bool hasAudit, bool isHasFieldAuth)
        {
            #region [限制参数为2]
            // A plain "as" cast is used, so a detail of another type turns into a null reference
            // on the next line instead of an invalid cast.
            SaleDeliveryDetailDTO deliveryDetailDTO = detailDTO as SaleDeliveryDetailDTO;
            SaleDeliveryDTO deliveryDTO = deliveryDetailDTO.SaleDelivery;

            string strSalesType;
            // The price strategy lookup needs Inventory and Unit objects; stubs carrying only the
            // ID are filled in when only the ID is loaded.
            if (deliveryDetailDTO.Inventory == null && deliveryDetailDTO.Idinventory != null)
            {
                InventoryDTO inventory = new InventoryDTO();
                inventory.ID = deliveryDetailDTO.Idinventory;
                deliveryDetailDTO.Inventory = inventory;
            }
            if (deliveryDetailDTO.Unit == null && deliveryDetailDTO.Idunit != null)
            {
                UnitDTO unit = new UnitDTO();
                unit.ID = deliveryDetailDTO.Idunit;
                deliveryDetailDTO.Unit = unit;
            }

            // The lowest price is looked up from the header's department and customer, plus the
            // line's inventory, unit, warehouse and batch. The lowestPrice out value is whatever
            // the service returns, even when the call reports no match.
            if ((ServiceFactory.getService() as IPriceStrategyService).GetLowestSalePriceByTarget(
                deliveryDTO.Department,
                deliveryDTO.Customer,
                deliveryDetailDTO.Inventory,
                 deliveryDetailDTO.Unit,
                salePriceControlPar,
                deliveryDetailDTO.Idwarehouse,
                out lowestPrice, out strSalesType, deliveryDetailDTO.Batch))
            {
                // The tax-inclusive or tax-exclusive price is compared, depending on the
                // price-reporting option.
                decimal? currencyPrice = GetComparePrice(deliveryDetailDTO);
                // Without amount field rights, and when control happens at audit time, the check
                // is skipped for this line and it always passes.
                if (!isHasFieldAuth && hasAudit)
                {
                    return false;
                }

                // Missing prices count as zero, so a line with no price is reported as long as the
                // lowest price is positive.
                if (currencyPrice.GetValueOrDefault() < lowestPrice.GetValueOrDefault())
                {
                    // The comparison is strictly less than. For example, a price of 9.50 against a
                    // lowest price of 10.00 is reported, while 10.00 against 10.00 is not.
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else { return false; }
            #endregion
        }

        /// <summary>
        /// Decides whether a delivery line is priced below the sales order line it came from, using
        /// original-currency prices. The order line is expected to come from GetSourceDetails,
        /// which loads only its ID, Unit.ID, OrigTaxPrice and OrigDiscountPrice. Both Unit objects
        /// must be non-null, because their IDs are read directly.
        /// </summary>
        protected bool CurrentPriceLowerThanSourcePrice(DTO detailDTO, DTO sourceVoucherDetailDTO)
        {
            #region [当前单价小于源头单据单价]
            SaleDeliveryDetailDTO deliveryDetailDTO = detailDTO as SaleDeliveryDetailDTO;
            SaleOrderDetailDTO sourceDetailDTO = sourceVoucherDetailDTO as SaleOrderDetailDTO;

            // A unit change makes prices incomparable, so the line is treated as lower than its
            // source and gets reported.
            if (!object.Equals(sourceDetailDTO.Unit.ID, deliveryDetailDTO.Unit.ID))
            {
                return true;
            }

            // The same tax-reporting option as in GetComparePrice decides between the
            // tax-inclusive and tax-exclusive original prices. For example, a delivery
            // OrigTaxPrice of 8 against an order OrigTaxPrice of 10 returns true.
            if (SCMOption.IsPriceReportingWithTax())
            {
                decimal? deliveryPrice = deliveryDetailDTO.OrigTaxPrice;
                decimal? orderPrice = sourceDetailDTO.OrigTaxPrice;
                // Both prices must have values; a missing price on either side never counts as
                // lower.
                if ((deliveryPrice < orderPrice) && (deliveryPrice.HasValue && orderPrice.HasValue))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // This is the tax-exclusive branch. It keeps the same rule that both prices must
                // be present.
                decimal? deliveryPrice = deliveryDetailDTO.OrigDiscountPrice;
                decimal? orderPrice = sourceDetailDTO.OrigDiscountPrice;
                if ((deliveryPrice < orderPrice) && (deliveryPrice.HasValue && orderPrice.HasValue))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            #endregion
        }

        /// <summary>
        /// Runs the lowest-price check for a whole delivery voucher and returns the pass/fail
        /// result. The out table is always assigned. When the check does not apply, the table stays
        /// empty and the result passes. Rows in the table are the lines that failed, in voucher
        /// order.
        /// </summary>
        public SaleControlParameterDTO Execute(SADTO currentVoucherDTO, out DataTable table)
        {
            table = new DataTable();
            IPriceStrategyService priceStrategyService = ServiceFactory.getService() as IPriceStrategyService;
            SaleDeliveryDTO currentSaleOrder = currentVoucherDTO as SaleDeliveryDTO;
            // Reference properties are synchronised on both the current voucher and the copy held
            // in the "__old_dto__" dynamic field, before any of them are read below.
            new SaleDeliveryBP().SyncReferenceProperty(true, new SaleDeliveryDTO[] { currentSaleOrder, currentVoucherDTO.GetDynamicFieldValue("__old_dto__") as SaleDeliveryDTO });

            // The control target is resolved once from the header's customer and department IDs,
            // and the same value is passed to every line's lookup.
            int salePriceControlPar = priceStrategyService.GetLowestSalePriceTarget(currentSaleOrder.Idcustomer, currentSaleOrder.Iddepartment);
            bool isBranchSupportLowestPriceControl = SCMOption.GetBoolAccValue("Sys", "IsBranchSupportLowestPriceControl");
            // Headquarters organisations are always checked, branches only when the branch option
            // is on. A voucher with no marketing organisation skips the check and passes.
            if (currentVoucherDTO.MarketingOrgan != null && (currentVoucherDTO.MarketingOrgan.IsHeaderQuaters || (!currentVoucherDTO.MarketingOrgan.IsHeaderQuaters && isBranchSupportLowestPriceControl)))
            {
                // Vouchers whose source type is itself a sale delivery are not checked at all.
                if (!SCMSystem.IdCompare(currentSaleOrder.IdsourceVoucherType, VoucherType.SaleDelivery.ID))
                {
                    table = new DataTable();
                    table.Rows.Clear();
                    table.Columns.Clear();

                    // The numeric suffixes in the column names do not follow the column order
                    // (code is _010 but comes second). Only the order in which columns are added
                    // decides where AddMessage's cells land.
                    DataColumn columnRowNumber = new DataColumn();
                    columnRowNumber.ColumnName = "ClientTip_LowestPriceControlEdit_001";
                    columnRowNumber.DataType = typeof(string);
                    table.Columns.Add(columnRowNumber);

                    DataColumn columnInventoryCode = new DataColumn();
                    columnInventoryCode.ColumnName = "ClientTip_LowestPriceControlEdit_010";
                    columnInventoryCode.DataType = typeof(string);
                    table.Columns.Add(columnInventoryCode);

                    DataColumn columnInventoryName = new DataColumn();
                    columnInventoryName.ColumnName = "ClientTip_LowestPriceControlEdit_002";
                    columnInventoryName.DataType = typeof(string);
                    table.Columns.Add(columnInventoryName);

                    DataColumn columnSpecification = new DataColumn();
                    columnSpecification.ColumnName = "ClientTip_LowestPriceControlEdit_011";
                    columnSpecification.DataType = typeof(string);
                    table.Columns.Add(columnSpecification);

                    DataColumn columnUnit = new DataColumn();
                    columnUnit.ColumnName = "ClientTip_LowestPriceControlEdit_003";
                    columnUnit.DataType = typeof(string);
                    table.Columns.Add(columnUnit);

                    // This column is added only when some unit is not single, matching the same
                    // query in AddMessage; if the two conditions ever diverge, row values shift
                    // into the wrong columns.
                    DBSession unitSession = DBSessionFactory.getDBSession();
                    if (unitSession.findValue("select id from AA_Unit where isSingleUnit=0") != null)
                    {
                        DataColumn columnAuxiliaryUnit = new DataColumn();
                        columnAuxiliaryUnit.ColumnName = "ClientTip_LowestPriceControlEdit_004";
                        columnAuxiliaryUnit.DataType = typeof(string);
                        table.Columns.Add(columnAuxiliaryUnit);
                    }
                    unitSession.close();

                    // Each branch adds one or two price columns, and the lowest-price column
                    // always comes last. Counting the five fixed columns and the optional
                    // auxiliary unit, the table has 7 to 9 columns. For example, single units
                    // only, no multi-currency and a Receipt invoice gives 7 columns.
                    if (SCMOption.HasMultiCurrency())
                    {
                        DataColumn columnPriceCurrency = new DataColumn();
                        columnPriceCurrency.ColumnName = "ClientTip_LowestPriceControlEdit_005";
                        columnPriceCurrency.DataType = typeof(string);
                        table.Columns.Add(columnPriceCurrency);

                        if ((currentSaleOrder.InvoiceType != null) && (currentSaleOrder.InvoiceType.Id != SaleDeliveryInvoiceType.Receipt.Id))
                        {
                            DataColumn columnTaxPriceCurrency = new DataColumn();
                            columnTaxPriceCurrency.ColumnName = "ClientTip_LowestPriceControlEdit_006";
                            columnTaxPriceCurrency.DataType = typeof(string);
                            table.Columns.Add(columnTaxPriceCurrency);
                        }
                    }
                    else
                    {
                        DataColumn columnPriceCurrency = new DataColumn();
                        columnPriceCurrency.ColumnName = "ClientTip_LowestPriceControlEdit_008";
                        columnPriceCurrency.DataType = typeof(string);
                        table.Columns.Add(columnPriceCurrency);

                        if ((currentSaleOrder.InvoiceType != null) && (currentSaleOrder.InvoiceType.Id != SaleDeliveryInvoiceType.Receipt.Id))
                        {
                            DataColumn columnTaxPriceCurrency = new DataColumn();
                            columnTaxPriceCurrency.ColumnName = "ClientTip_LowestPriceControlEdit_009";
                            columnTaxPriceCurrency.DataType = typeof(string);
                            table.Columns.Add(columnTaxPriceCurrency);
                        }
                    }

                    // The lowest price is the last column in every layout, matching the last cell
                    // AddMessage writes.
                    DataColumn columnLowestPrice = new DataColumn();
                    columnLowestPrice.ColumnName = "ClientTip_LowestPriceControlEdit_007";
                    columnLowestPrice.DataType = typeof(string);
                    table.Columns.Add(columnLowestPrice);

                    // Source lines are fetched only when the voucher has a source type. A null or
                    // empty result turns off the source-price comparison for every line.
                    Dictionary<string, SaleOrderDetailDTO> sourceSaleOrderDetails = null;
                    if (currentSaleOrder.IdsourceVoucherType != null)
                    {
                        sourceSaleOrderDetails = GetSourceDetails(currentSaleOrder);
                    }

                    bool isSourceVoucherNotNull = true;
                    if (null == sourceSaleOrderDetails || sourceSaleOrderDetails.Count == 0)
                    {
                        isSourceVoucherNotNull = false;
                    }
                    int rowNumber = 0;
                    // 是否审核时控制
                    bool hasAudit = SaleOption.NeedAudit(VoucherType.SaleDelivery);
                    // The option is read as a string, and only the exact value "1" turns
                    // source-document control off.
                    string hasSourceDocLowestPriceControl = SCMOption.GetAccValue("SA", "HasSourceDocLowestPriceControl");

                    // The field right on the amount is passed to ControlCurrentPrice, where it
                    // combines with hasAudit to decide whether a line is checked.
                    bool f_Amount = SCMAuth.IsHaveFieldAuth("SA04", "Amount");

                    foreach (SaleDeliveryDetailDTO productDetail in currentSaleOrder.SaleDeliveryDetails)
                    {
                        // Row numbers count every line, including skipped ones, so they match the
                        // line numbers the user sees on the voucher.
                        rowNumber++;

                        if (IsNotNeedLowestPriceControl(productDetail))
                        {
                            if (productDetail.Status == DTOStatus.Deleted)
                            {
                                // Deleted lines are not shown on the voucher, so they are taken
                                // back out of the count.
                                rowNumber--;
                            }
                            continue;
                        }

                        // Refund-difference lines are never checked, but they keep their row
                        // number.
                        if ((productDetail.RefundDifferenceFlag != null) && (productDetail.RefundDifferenceFlag.Id == RefundDifferenceFlag.RefundDifference.Id))
                        {
                            continue;
                        }

                        // The back-reference is set so that ControlCurrentPrice can reach the
                        // header's department and customer through the detail.
                        productDetail.SaleDelivery = currentSaleOrder;
                        decimal? lowestPrice;

                        // The price strategy lookup reads Customer and Department objects, so
                        // stubs holding only the ID are attached when only the ID is loaded.
                        if (null == currentSaleOrder.Customer && null != currentSaleOrder.Idcustomer)
                        {
                            PartnerDTO partner = new PartnerDTO();
                            partner.ID = currentSaleOrder.Idcustomer;
                            currentSaleOrder.Customer = partner;
                        }
                        if (null == currentSaleOrder.Department && null != currentSaleOrder.Iddepartment)
                        {
                            DepartmentDTO dept = new DepartmentDTO();
                            dept.ID = currentSaleOrder.Iddepartment;
                            currentSaleOrder.Department = dept;
                        }
                        // ControlCurrentPrice runs first. The source-order comparison below can
                        // only narrow the lines it reports, never add to them.
                        if (ControlCurrentPrice(productDetail, salePriceControlPar, out lowestPrice, hasAudit, f_Amount))
                        {
                            #region 判断是否下游单据低于上游单据单价
                            // When source-document control is not switched off ("1"), a line below
                            // the lowest price is reported only if it is also below its source
                            // order price; lines without a source are reported as usual.
                            if (isSourceVoucherNotNull && hasSourceDocLowestPriceControl != "1")
                            {
                                // The test uses SourceVoucherDetailId, but the lookup key is
                                // SaleOrderDetailId, which GetSourceDetails set. For a sale-out
                                // source, that key is the order line reached through the sale-out
                                // line.
                                if (SaleOption.IsNotNull(productDetail.SourceVoucherDetailId))
                                {
                                    // A linked line whose source order line was not found is not
                                    // reported at all.
                                    if (sourceSaleOrderDetails.ContainsKey(Convert.ToString(productDetail.SaleOrderDetailId)))
                                    {
                                        SaleOrderDetailDTO saleOrderDetailDTO = sourceSaleOrderDetails[Convert.ToString(productDetail.SaleOrderDetailId)];
                                        if (CurrentPriceLowerThanSourcePrice(productDetail, saleOrderDetailDTO))
                                        {
                                            AddMessage(table, rowNumber, productDetail, lowestPrice, currentSaleOrder);
                                        }
                                    }
                                }
                                else
                                {
                                    AddMessage(table, rowNumber, productDetail, lowestPrice, currentSaleOrder);
                                }
                            }
                            else
                            {
                                AddMessage(table, rowNumber, productDetail, lowestPrice, currentSaleOrder);
                            }
                            #endregion
                        }
                    }
                }
            }
            // The table is empty when the check was skipped, so those vouchers also pass.
            SaleControlParameterDTO saleControlParameterDTO = new SaleControlParameterDTO();
            // Any reported row fails the check; the account option then picks the response: 0 tips
            // only, 1 asks for a password, anything else blocks.
            if (table.Rows.Count > 0)
            {
                saleControlParameterDTO.IsPassed = false;
                // The error is returned as a message code rather than text.
                saleControlParameterDTO.ErrorMessage = "SA09007";
                EnumItem controlMode = SCMOption.LowestSalePriceControlMode();
                if (controlMode.Equals(MinimumSellingPriceControlMode.Tip))
                {
                    saleControlParameterDTO.ControlMode = 0;
                }
                else if (controlMode.Equals(MinimumSellingPriceControlMode.Password))
                {
                    saleControlParameterDTO.ControlMode = 1;
                }
                else
                {
                    saleControlParameterDTO.ControlMode = 2;
                }
            }
            else
            {
                saleControlParameterDTO.IsPassed = true;
            }
            return saleControlParameterDTO;
        }

        /// <summary>
        /// Maps sales order line ID strings to the order lines that the delivery lines trace back
        /// to. It returns null when the voucher has no source type or no usable source line IDs. It
        /// also returns null when any sale-out-sourced line cannot be traced to a sales order. Only
        /// sales order and sale-out sources produce a dictionary. Delivery lines get
        /// SaleOrderDetailId written as they are processed.
        /// </summary>
        public Dictionary<string, SaleOrderDetailDTO> GetSourceDetails(SaleDeliveryDTO sd)
        {
            if (sd.IdsourceVoucherType != null && sd.IdsourceVoucherType.ToString() != string.Empty)
            {
                List<string> sourceVoucherDetailIDs = new List<string>();
                foreach (SaleDeliveryDetailDTO detail in sd.SaleDeliveryDetails)
                {
                    // Lines with negative quantity, such as returns, are left out of the source
                    // lookup here and below.
                    if (detail.SourceVoucherDetailId != null && detail.Quantity >= 0 && !string.IsNullOrEmpty(detail.SourceVoucherDetailId.ToString()))
                    {
                        // Single quotes are doubled because the ID is placed inside a SQL string
                        // literal.
                        sourceVoucherDetailIDs.Add("'" + detail.SourceVoucherDetailId.ToString().Replace("'", "''") + "'");
                    }
                }
                if (sourceVoucherDetailIDs.Count == 0)
                {
                    return null;
                }
                string condition = null;
                if (SCMSystem.IdCompare(sd.IdsourceVoucherType, VoucherType.SaleOrder.ID))
                {
                    // For example, two source IDs a and b give the condition
                    // "[SaleOrderDetailDTO].id IN ('a','b')".
                    condition = "[SaleOrderDetailDTO].id IN (" + string.Join(",", sourceVoucherDetailIDs.ToArray()) + ")";
                }
                else if (SCMSystem.IdCompare(sd.IdsourceVoucherType, VoucherType.SaleOut.ID))
                {
                    // For a sale-out source, the sale-out lines' own source lines are taken as the
                    // order lines.
                    condition = "[SaleOrderDetailDTO].id IN (select sourceVoucherDetailId from ST_RDRecord_b where ID IN (" + string.Join(",", sourceVoucherDetailIDs.ToArray()) + "))";
                }

                if (condition != null)
                {
                    // Only the fields read by CurrentPriceLowerThanSourcePrice are loaded, plus
                    // the ID used as the dictionary key.
                    IList sourceVoucherDetails = new SaleOrderBP().FindDetailList("[SaleOrderDetailDTO].ID,Unit.ID,OrigTaxPrice,OrigDiscountPrice", condition);
                    Dictionary<string, SaleOrderDetailDTO> dic = new Dictionary<string, SaleOrderDetailDTO>();
                    foreach (SaleDeliveryDetailDTO productDetail in sd.SaleDeliveryDetails)
                    {
                        // Negative-quantity lines are skipped here as in the ID collection, so
                        // they get no SaleOrderDetailId and no dictionary entry.
                        if (productDetail.Quantity < 0)
                        {
                            continue;
                        }
                        if (SCMSystem.IdCompare(sd.IdsourceVoucherType, VoucherType.SaleOrder.ID))
                        {
                            // SaleOrderDetailId is filled here as a side effect; Execute later
                            // uses it as the key into the returned dictionary.
                            productDetail.SaleOrderDetailId = productDetail.SourceVoucherDetailId;
                        }
                        else if (SCMSystem.IdCompare(sd.IdsourceVoucherType, VoucherType.SaleOut.ID))
                        {
                            // The dispatch lookup uses the delivery line's existing
                            // SaleOrderDetailId. When that is null, the list stays empty, the new
                            // empty RDRecordDetailDTO has no source type, and the whole method
                            // returns null.
                            ISaleDispatch dispatch = ServiceFactory.getService() as ISaleDispatch;

                            IList dispatchSources = new List<object>();
                            RDRecordDetailDTO dispatchSourceDTO = new RDRecordDetailDTO();
                            if (productDetail.SaleOrderDetailId != null)
                            {
                                // Only the first dispatch line found for this order line is used.
                                dispatchSources = dispatch.FindDetailList("IdsourceVoucherType,SourceVoucherDetailId", " SourceVoucherDetailId='" + Convert.ToString(productDetail.SaleOrderDetailId).Replace("'", "''") + "' ");
                            }
                            if (dispatchSources.Count > 0)
                            {
                                dispatchSourceDTO = dispatchSources[0] as RDRecordDetailDTO;
                            }
                            // Tracing succeeds only when the first dispatch line found was itself
                            // created from a sales order. Its source line ID then becomes the key
                            // for this delivery line.
                            if (dispatchSourceDTO.IdsourceVoucherType != null && SCMSystem.IdCompare(dispatchSourceDTO.IdsourceVoucherType, VoucherType.SaleOrder.ID))
                            {
                                productDetail.SaleOrderDetailId = dispatchSourceDTO.SourceVoucherDetailId;
                            }
                            else
                            {
                                // If any line cannot be traced back to a sales order, the whole
                                // result becomes null, and Execute then checks no line against a
                                // source price.
                                return null;
                            }
                        }
                        else
                        {
                            return null;
                        }


                        // Each delivery line scans the whole loaded list, so the cost grows with
                        // delivery lines times order lines.
                        foreach (SaleOrderDetailDTO saleOrderDetailDTO in sourceVoucherDetails)
                        {
                            // Each order line is added once, even when several delivery lines
                            // point to it.
                            if (productDetail.SaleOrderDetailId != null && saleOrderDetailDTO.ID != null && Convert.ToString(productDetail.SaleOrderDetailId).Equals(Convert.ToString(saleOrderDetailDTO.ID)) && !dic.ContainsKey(Convert.ToString(saleOrderDetailDTO.ID)))
                            {
                                dic.Add(Convert.ToString(saleOrderDetailDTO.ID), saleOrderDetailDTO);
                            }

                        }
                    }
                    // The dictionary can be empty when none of the loaded order lines match a
                    // delivery line. Execute treats an empty dictionary the same as null.
                    return dic;
                }

            }
            return null;
        }

        /// <summary>
        /// Workflow path that records, for each delivery line with a numeric ID, the amount
        /// GetLowestPriceExceeded returns. It builds no table and reads no marketing-organisation
        /// or audit options. The hard cast throws on a DTO of another type, so the null test only
        /// covers a null argument. Both the ID and the object forms of department and customer are
        /// passed, so no stubs are attached here.
        /// </summary>
        public void LowestPriceControlForWF(DTO dto, Dictionary<int, decimal> lstExceededLP)
        {
            SaleDeliveryDTO sd = (SaleDeliveryDTO)dto;
            if (sd != null && sd.SaleDeliveryDetails != null && sd.SaleDeliveryDetails.Count > 0)
            {
                foreach (SaleDeliveryDetailDTO deliveryDetailDTO in sd.SaleDeliveryDetails)
                {
                    decimal? exceedLP = null;
                    // The compare price follows the same tax-reporting option as the main check,
                    // and may be null when the line has no price.
                    decimal? comparePrice = GetComparePrice(deliveryDetailDTO);
                    exceedLP = GetLowestPriceExceeded(sd.Iddepartment, sd.Department, sd.Idcustomer, sd.Customer, deliveryDetailDTO.Inventory, deliveryDetailDTO.Unit, comparePrice, deliveryDetailDTO.Idwarehouse, deliveryDetailDTO.Batch);
                    int detailId = 0;
                    // Only lines with a numeric ID and a non-negative shortfall are recorded;
                    // Dictionary.Add throws if the same detail ID occurs twice.
                    if (deliveryDetailDTO.ID != null && int.TryParse(deliveryDetailDTO.ID.ToString(), out detailId) && exceedLP.HasValue && exceedLP >= 0)
                    {
                        lstExceededLP.Add(detailId, exceedLP.GetValueOrDefault());
                    }
                }
            }
        }

        /// <summary>
        /// Picks the price compared with the lowest price: the tax-exclusive DiscountPrice or the
        /// tax-inclusive TaxPrice, depending on the price-reporting option. These are not the Orig
        /// prices that CurrentPriceLowerThanSourcePrice compares. The result can be null, which
        /// ControlCurrentPrice counts as zero.
        /// </summary>
        private decimal? GetComparePrice(SaleDeliveryDetailDTO saleDeliveryDetailDTO)
        {
            if (!SCMOption.IsPriceReportingWithTax())
            {
                return saleDeliveryDetailDTO.DiscountPrice;
            }
            else
            {
                return saleDeliveryDetailDTO.TaxPrice;
            }
        }

    }
}
