/*
 * Checks each line of a sale order against the lowest allowed sale price and reports the lines
 * priced below it as rows of display strings in a DataTable, then turns the row count into a
 * pass/fail control parameter. Execute builds the table's columns, walks the order lines, skips
 * the ones that need no check, and asks ControlCurrentPrice whether a line breaks the limit.
 * ControlCurrentPrice gets the limit from the price strategy service and compares it with the
 * price that GetComparePrice picks from the tax and currency options. When the order comes from
 * sale quotation lines, GetSourceDetails loads them and CurrentPriceLowerThanSourcePrice decides
 * whether a line is reported. AddMessage fills the cells in the same column order that Execute
 * adds, and LowestPriceControlForWF is a separate path that fills a line-ID-to-excess dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DTO.PagedDTO;
using Ufida.T.EAP.Exceptions;
using Ufida.T.SA.DTO;
using Ufida.T.EAP.Dal;
using Ufida.T.MB.DTO;
using Ufida.T.MB.Interface.BP;
using Ufida.T.SCM.DTO;
using Ufida.T.SCM.DTO.InventoryAccount;
using Ufida.T.SCM.Interface.InventoryAccount;
using Ufida.T.SCM.Base;
using Ufida.T.SA.BE;
using Ufida.T.EAP.PersisterImpl.SqlBuilder;
using Ufida.T.AA.Interface.PriceStrategy;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Dal.NHibernateImpls;
using Ufida.T.AA.DTO;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.AccountOption.Interface;

namespace Ufida.T.SA.BP
{
    using DTO = Ufida.T.EAP.Domains.DTO;
    /// <summary>
    /// Lowest sale price control for sale orders, exposed through ILowestPriceControlBP.
    /// </summary>
    public class SaleOrderLowestPriceControlBP : SALowestPriceControlBP, ILowestPriceControlBP
    {
        /// <summary>
        /// 获取提示信息（对单据详细信息）
        /// </summary>
        private void AddMessage(DataTable table, int rowNumber, SaleOrderDetailDTO saleOrderDetail, decimal? lowestPrice)
        {
            // The price precision option's Value is used as the digit count in an "f" format
            // string, e.g. Value "2" turns 12.3456 into "12.35".
            IAccountOptionService iao = ServiceFactory.getService() as IAccountOptionService;
            AccInformationDTO accInformationDTO = iao.GetAccountInfo("", "PricePrecision");

            // The first five cells are the row number, inventory code, name, specification and
            // unit name, matching columns 001, 010, 002, 011 and 003 that Execute adds in that
            // order.
            DataRow dr = table.NewRow();
            dr[0] = rowNumber.ToString();
            dr[1] = saleOrderDetail.Inventory.Code;
            dr[2] = saleOrderDetail.Inventory.Name;
            dr[3] = saleOrderDetail.Inventory.Specification;
            dr[4] = saleOrderDetail.Unit.Name;
            // Cells after the fixed five are placed by this running index, so each later cell
            // moves right by one when the second-unit column is present.
            int startColumnIndex = 5;
            DBSession dbSession = DBSessionFactory.getDBSession();
            // A non-null result means at least one unit with isSingleUnit=0 exists; Execute runs
            // the same query to decide whether to add column 004, so the row and the table get the
            // same number of cells.
            object aaUnitCount = dbSession.findValue("select id from AA_Unit where isSingleUnit=0");
            if (aaUnitCount != null)
            {
                if (saleOrderDetail.Unit2 != null)
                {
                    dr[startColumnIndex++] = saleOrderDetail.Unit2.Name;
                }
                else
                {
                    // The empty cell keeps the price cells aligned when the line has no second
                    // unit.
                    dr[startColumnIndex++] = null;
                }
            }
            dbSession.close();
            // With multi-currency the DiscountPrice and TaxPrice are shown, otherwise their Orig
            // counterparts, matching columns 005/006 or 008/009; this choice depends only on
            // currency, not on the tax option used by GetComparePrice.
            if (SCMOption.HasMultiCurrency())
            {
                dr[startColumnIndex++] = saleOrderDetail.DiscountPrice.Value.ToString("f" + accInformationDTO.Value);
                dr[startColumnIndex++] = saleOrderDetail.TaxPrice.Value.ToString("f" + accInformationDTO.Value);
            }
            else
            {
                dr[startColumnIndex++] = saleOrderDetail.OrigDiscountPrice.Value.ToString("f" + accInformationDTO.Value);
                dr[startColumnIndex++] = saleOrderDetail.OrigTaxPrice.Value.ToString("f" + accInformationDTO.Value);
            }
            // The last cell, column 007, holds the lowest price from ControlCurrentPrice,
            // formatted with the same precision.
            dr[startColumnIndex++] = lowestPrice.Value.ToString("f" + accInformationDTO.Value);
            table.Rows.Add(dr);
        }

        /// <summary>
        /// 控制单价是否比最低售价低（对单据详细信息）
        /// </summary>
        protected bool ControlCurrentPrice(DTO detailDTO, int lowestPriceControlPar, out decimal? lowestPrice, bool hasAudit, bool IsHasFieldAuth)
        {
            // Returns true only when the line must be reported. It fills stub inventory and unit
            // objects, asks the price service for the lowest price, then compares it with the
            // price chosen by GetComparePrice. For an order being changed, only updated lines
            // whose price fields changed can fail, and only if their price also went down.
            SaleOrderDetailDTO saleOrderDetailDTO = detailDTO as SaleOrderDetailDTO;
            SaleOrderDTO saleOrderDTO = saleOrderDetailDTO.SaleOrder;
            string salePriceComparedUnit;
            // The price service receives an object rather than an ID, so a stub InventoryDTO that
            // carries only the ID is attached when just the ID is set.
            if (saleOrderDetailDTO.Inventory == null && saleOrderDetailDTO.Idinventory != null)
            {
                InventoryDTO inventoryDTO = new InventoryDTO();
                inventoryDTO.ID = saleOrderDetailDTO.Idinventory;
                saleOrderDetailDTO.Inventory = inventoryDTO;
            }

            if (saleOrderDetailDTO.Unit == null && saleOrderDetailDTO.Idunit != null)
            {
                UnitDTO unitDTO = new UnitDTO();
                unitDTO.ID = saleOrderDetailDTO.Idunit;
                saleOrderDetailDTO.Unit = unitDTO;
            }

            IPriceStrategyService priceStrategyService = ServiceFactory.getService() as IPriceStrategyService;
            // When the service finds no lowest price the method returns false, so the line passes;
            // otherwise lowestPrice is set for the comparisons and for AddMessage.
            if (priceStrategyService.GetLowestSalePriceByTarget(saleOrderDTO.Department, saleOrderDTO.Customer,
                                    saleOrderDetailDTO.Inventory, saleOrderDetailDTO.Unit,
                                    lowestPriceControlPar, saleOrderDetailDTO.Idwarehouse, out lowestPrice, out salePriceComparedUnit, saleOrderDetailDTO.Batch))
            {
                // The non-short-circuit & evaluates both flags; a line is left unchecked when the
                // user lacks the field right and sale quotation audit is required.
                if (!IsHasFieldAuth & hasAudit)
                    return false;

                decimal? comparedPrice = default(decimal?);
                decimal? oldComparePrice = default(decimal?);
                SaleOrderDTO oldSaleOrderDTO = saleOrderDTO.GetDynamicFieldValue("__old_dto__") as SaleOrderDTO;//销售单在停用数据时会有oldDto=null
                SaleOrderDetailDTO oldSaleOrderDetailDTO = null;
                if (oldSaleOrderDTO != null)
                {
                    // The old copy of this line is found by ID; the first match wins and stays
                    // null for new lines.
                    foreach (SaleOrderDetailDTO item in oldSaleOrderDTO.SaleOrderDetails)
                    {
                        if (SCMSystem.CompareId(item.ID, saleOrderDetailDTO.ID))
                        {
                            oldSaleOrderDetailDTO = item;
                            break;
                        }
                    }
                }
                GetComparePrice(saleOrderDetailDTO, oldSaleOrderDetailDTO, out comparedPrice, out oldComparePrice);
                // For a changed order, only Update lines are checked, and only when a price,
                // discount or tax property changed. Example: old 10, new 9, lowest 9.5 gives true;
                // old 8, new 9, lowest 9.5 gives false, because the price went up.
                if (Convert.ToBoolean(saleOrderDTO.GetFieldValue("IsChanged")) && saleOrderDetailDTO.Status == DTOStatus.Update)
                {
                    // ChangedProperty is searched with lower-case property names.
                    if (saleOrderDetailDTO.ChangedProperty.Contains("OrigPrice".ToLower()) ||           //无税单价
                        saleOrderDetailDTO.ChangedProperty.Contains("DiscountRate".ToLower()) ||         //折扣率
                        saleOrderDetailDTO.ChangedProperty.Contains("DiscountPrice".ToLower()) ||        //折扣单价
                        saleOrderDetailDTO.ChangedProperty.Contains("TaxRate".ToLower()) ||              //税率
                        saleOrderDetailDTO.ChangedProperty.Contains("TaxPrice".ToLower()) ||             //含税单价
                        saleOrderDetailDTO.ChangedProperty.Contains("DiscountAmount".ToLower()) ||       //折扣额
                        saleOrderDetailDTO.ChangedProperty.Contains("Tax".ToLower()) ||
                        saleOrderDetailDTO.ChangedProperty.Contains("TaxAmount".ToLower()) ||            //税额
                        saleOrderDetailDTO.ChangedProperty.Contains("Discount".ToLower()))               //订单扣率
                    {
                        if (oldSaleOrderDetailDTO != null)
                        {
                            return (comparedPrice < oldComparePrice && comparedPrice < lowestPrice);
                        }

                        // Without an old line there is no earlier price to compare with, so the
                        // changed line is not reported.
                        return false;
                    }
                    return false;
                }
                else
                {
                    // New or not-yet-changed orders use a plain comparison; a lifted decimal?
                    // comparison with a null side is false, so a missing price or limit never
                    // reports the line.
                    return (comparedPrice < lowestPrice);
                }
            }
            return false;
        }

        /// <summary>
        /// 销售订单最低售价控制校验（参数类型以实际情况为准）
        /// </summary>
        /// <param name="currentVoucherDTO">当前单据DTO</param>
        /// <param name="table">返回结果</param>
        public SaleControlParameterDTO Execute(SADTO currentVoucherDTO, out DataTable table)
        {
            // The out table is assigned at the start, so a skipped check returns an empty table
            // and IsPassed becomes true.
            table = new DataTable();
            IPriceStrategyService ip = ServiceFactory.getService() as IPriceStrategyService;
            SaleOrderDTO saleOrderDTO = currentVoucherDTO as SaleOrderDTO;

            #region goto validation
            new SaleOrderBP().
                SyncReferenceProperty(true, saleOrderDTO
                , currentVoucherDTO.GetDynamicFieldValue("__old_dto__") as SaleOrderDTO
                );

            // The lowest price target comes from the order's customer and department IDs and is
            // passed to every ControlCurrentPrice call.
            int lowestPriceControlPar = ip.GetLowestSalePriceTarget(saleOrderDTO.Idcustomer, saleOrderDTO.Iddepartment);
            #region 业务逻辑
            {
                bool isBranchSupportLowestPriceControl = SCMOption.GetBoolAccValue("Sys", "IsBranchSupportLowestPriceControl");

                // The check runs for headquarters, or for a branch when the Sys option
                // IsBranchSupportLowestPriceControl is on; with no marketing organ it does not
                // run, and the order passes.
                if (currentVoucherDTO.MarketingOrgan != null && (currentVoucherDTO.MarketingOrgan.IsHeaderQuaters || (!currentVoucherDTO.MarketingOrgan.IsHeaderQuaters && isBranchSupportLowestPriceControl)))
                {
                    table = new DataTable();
                    table.Rows.Clear();
                    table.Columns.Clear();

                    // The order in which columns are added here sets the cell order AddMessage
                    // writes, so both must change together.
                    DataColumn dc = new DataColumn();
                    dc.ColumnName = "ClientTip_LowestPriceControlEdit_001";
                    dc.DataType = typeof(string);
                    table.Columns.Add(dc);
                    DataColumn dc1 = new DataColumn();
                    dc1.ColumnName = "ClientTip_LowestPriceControlEdit_010";
                    dc1.DataType = typeof(string);
                    table.Columns.Add(dc1);
                    DataColumn dc2 = new DataColumn();
                    dc2.ColumnName = "ClientTip_LowestPriceControlEdit_002";
                    dc2.DataType = typeof(string);
                    table.Columns.Add(dc2);
                    DataColumn dc3 = new DataColumn();
                    dc3.ColumnName = "ClientTip_LowestPriceControlEdit_011";
                    dc3.DataType = typeof(string);
                    table.Columns.Add(dc3);
                    DataColumn dc4 = new DataColumn();
                    dc4.ColumnName = "ClientTip_LowestPriceControlEdit_003";
                    dc4.DataType = typeof(string);
                    table.Columns.Add(dc4);

                    DBSession dbSession = DBSessionFactory.getDBSession();
                    // The same query as in AddMessage; column 004 must come right after the five
                    // fixed columns because AddMessage writes the second unit at index 5.
                    object aaUnitCount = dbSession.findValue("select id from AA_Unit where isSingleUnit=0");
                    dbSession.close();
                    if (aaUnitCount != null)
                    {
                        DataColumn dc11 = new DataColumn();
                        dc11.ColumnName = "ClientTip_LowestPriceControlEdit_004";
                        dc11.DataType = typeof(string);
                        table.Columns.Add(dc11);
                    }

                    if (SCMOption.HasMultiCurrency())
                    {
                        DataColumn dc5 = new DataColumn();
                        dc5.ColumnName = "ClientTip_LowestPriceControlEdit_005";
                        dc5.DataType = typeof(string);
                        table.Columns.Add(dc5);
                        DataColumn dc6 = new DataColumn();
                        dc6.ColumnName = "ClientTip_LowestPriceControlEdit_006";
                        dc6.DataType = typeof(string);
                        table.Columns.Add(dc6);
                    }
                    else
                    {
                        DataColumn dc8 = new DataColumn();
                        dc8.ColumnName = "ClientTip_LowestPriceControlEdit_008";
                        dc8.DataType = typeof(string);
                        table.Columns.Add(dc8);
                        DataColumn dc9 = new DataColumn();
                        dc9.ColumnName = "ClientTip_LowestPriceControlEdit_009";
                        dc9.DataType = typeof(string);
                        table.Columns.Add(dc9);
                    }


                    DataColumn dc7 = new DataColumn();
                    dc7.ColumnName = "ClientTip_LowestPriceControlEdit_007";
                    dc7.DataType = typeof(string);
                    table.Columns.Add(dc7);
                    // Quotation source lines are loaded only when the order has a source voucher
                    // type; GetSourceDetails can still return null or an empty map.
                    Dictionary<string, SaleQuotationDetailDTO> SourceDetails = null;
                    if (saleOrderDTO.IdsourceVoucherType == null)
                    {
                        SourceDetails = null;
                    }
                    else
                    {
                        SourceDetails = GetSourceDetails(saleOrderDTO);
                    }
                    bool IsHaveSourceDetails = true;//默认有源单
                    if (SourceDetails == null || SourceDetails.Count == 0)
                    {
                        IsHaveSourceDetails = false;
                    }
                    bool IsHasFieldAuth = SCMAuth.IsHaveFieldAuth("SA03", "Amount"); //SA03 本位币金额字段是否有表头权限
                    bool hasAudit = SaleOption.NeedAudit(VoucherType.SaleQuotation);

                    // num is the row number shown to the user; lines marked Remove are not
                    // counted, so later lines keep consecutive numbers. The decrement only happens
                    // inside the excluded-or-closed branch.
                    int num = 0;
                    // When this option is "1", every line below the lowest price is reported,
                    // whatever its quotation price.
                    string priceForLowestPriceControl = SCMOption.GetAccValue("SA", "HasSourceDocLowestPriceControl");
                    foreach (SaleOrderDetailDTO detailDTO in saleOrderDTO.SaleOrderDetails)
                    {
                        ++num;
                        if (IsNotNeedLowestPriceControl(detailDTO) || detailDTO.IsClose) //判断规则
                        {
                            //该行被删：计数应减1
                            if (detailDTO.Status == DTOStatus.Remove)
                            {
                                num--;
                                continue;
                            }
                            continue;
                        }

                        // In a changed order, lines still in Normal status are skipped because
                        // they were not edited.
                        if (Convert.ToBoolean(saleOrderDTO.GetFieldValue("IsChanged")) && detailDTO.Status == DTOStatus.Normal)
                        {
                            continue;
                        }

                        // Lines with zero quantity are skipped when the business type code is
                        // "16".
                        if (detailDTO != null && detailDTO.Quantity == 0 && saleOrderDTO.BusinessType != null && !string.IsNullOrEmpty(saleOrderDTO.BusinessType.Code) && saleOrderDTO.BusinessType.Code.Equals("16"))
                        {
                            continue;
                        }

                        // ControlCurrentPrice reads the header through this back reference.
                        detailDTO.SaleOrder = saleOrderDTO;
                        // Stub customer and department objects are attached when only their IDs
                        // are set; after the first line they are no longer null, so this runs
                        // once.
                        if (saleOrderDTO.Customer == null && saleOrderDTO.Idcustomer != null)
                        {
                            PartnerDTO customerDTO = new PartnerDTO();
                            customerDTO.ID = saleOrderDTO.Idcustomer;
                            saleOrderDTO.Customer = customerDTO;
                        }
                        if (saleOrderDTO.Department == null && saleOrderDTO.Iddepartment != null)
                        {
                            DepartmentDTO departmentDTO = new DepartmentDTO();
                            departmentDTO.ID = saleOrderDTO.Iddepartment;
                            saleOrderDTO.Department = departmentDTO;
                        }

                        decimal? lowestPrice = default(decimal?);
                        bool needControl = ControlCurrentPrice(detailDTO, lowestPriceControlPar, out lowestPrice, hasAudit, IsHasFieldAuth);
                        if (!needControl)
                            continue;

                        // With quotation sources and the option not "1", a line that has a source
                        // line is reported only if it is also below its quotation price; a line
                        // without one is reported on the lowest price alone.
                        if (IsHaveSourceDetails && priceForLowestPriceControl != "1")
                        {
                            if (SaleOption.IsNotNull(detailDTO.SourceVoucherDetailId))
                            {
                                if (SourceDetails != null)
                                {
                                    string id = Convert.ToString(detailDTO.SourceVoucherDetailId);
                                    SaleQuotationDetailDTO quotationDetailDTO = SourceDetails[id];
                                    // Example: lowest 9.5, quotation 10, order 9 gives a report;
                                    // an order at 9 against a quotation at 8.5 does not.
                                    if (CurrentPriceLowerThanSourcePrice(detailDTO, quotationDetailDTO))
                                    {
                                        AddMessage(table, num, detailDTO, lowestPrice);
                                    }
                                }

                            }
                            else
                            {
                                AddMessage(table, num, detailDTO, lowestPrice);

                            }

                        }
                        else
                        {
                            AddMessage(table, num, detailDTO, lowestPrice);
                        }
                    }
                }
            }
            #endregion
            #endregion
            // Any reported row fails the check with error code "SA09007"; the option's Tip and
            // Password modes map directly, and any other mode becomes Veto.
            SaleControlParameterDTO dto = new SaleControlParameterDTO();
            if (table.Rows.Count > 0)
            {
                dto.IsPassed = false;
                dto.ErrorMessage = "SA09007";

                EnumItem mode = SCMOption.LowestSalePriceControlMode();
                if (mode.Equals(MinimumSellingPriceControlMode.Tip))
                {
                    dto.ControlMode = ControlMode.Tip;
                }
                else if (mode.Equals(MinimumSellingPriceControlMode.Password))
                {
                    dto.ControlMode = ControlMode.Password;
                }
                else
                {
                    dto.ControlMode = ControlMode.Veto;
                }
            }
            else
            {
                dto.IsPassed = true;
            }

            return dto;
        }

        /// <summary>
        /// 当前的单价小于最低售价（包含源头单据单价）
        /// </summary>
        protected bool CurrentPriceLowerThanSourcePrice(DTO detailDTO, DTO sourceVoucherDetailDTO)
        {
            // Returns true when the quotation line uses a different unit, since its price is not
            // compared then. Otherwise it compares tax-inclusive original prices when prices are
            // quoted with tax, else original discount prices. Example: 9 < 10 gives true, and a
            // null side gives false.
            SaleOrderDetailDTO saleOrderDetailDTO = detailDTO as SaleOrderDetailDTO;
            SaleQuotationDetailDTO saleQuotationDetailDTO = sourceVoucherDetailDTO as SaleQuotationDetailDTO;
            if (saleQuotationDetailDTO.Unit != null && !string.Equals(saleQuotationDetailDTO.Unit.ID.ToString(), saleOrderDetailDTO.Unit.ID.ToString()))
                return true;

            return (SCMOption.IsPriceReportingWithTax() ?
                saleOrderDetailDTO.OrigTaxPrice < saleQuotationDetailDTO.OrigTaxPrice :
                saleOrderDetailDTO.OrigDiscountPrice < saleQuotationDetailDTO.OrigDiscountPrice);
        }

        /// <summary>
        /// Returns a map from quotation line ID text to the quotation line, holding only the ID,
        /// unit ID and two prices. It returns null when the order has no source type, no line has a
        /// source ID, or the source type is not sale quotation.
        /// </summary>
        public Dictionary<string, SaleQuotationDetailDTO> GetSourceDetails(SaleOrderDTO sd)
        {
            if (sd.IdsourceVoucherType != null && sd.IdsourceVoucherType.ToString() != string.Empty)
            {
                List<string> SourceVoucherDetaiIDList = new List<string>();
                foreach (SaleOrderDetailDTO item in sd.SaleOrderDetails)
                {
                    if (item.SourceVoucherDetailId != null && !string.IsNullOrEmpty(item.SourceVoucherDetailId.ToString()))
                    {
                        // Each ID is wrapped in single quotes with inner quotes doubled, e.g. ab'c
                        // becomes 'ab''c', so the value stays inside the SQL literal in the IN
                        // list.
                        SourceVoucherDetaiIDList.Add("'" + item.SourceVoucherDetailId.ToString().Replace("'", "''") + "'");
                    }
                }
                if (SourceVoucherDetaiIDList.Count == 0)
                {
                    return null;
                }
                string wherePart = null;
                // Only sale quotation sources produce a filter; any other type leaves wherePart
                // null and the method returns null.
                if (SCMSystem.IdCompare(sd.IdsourceVoucherType, VoucherType.SaleQuotation.ID))
                {
                    wherePart = "[SaleQuotationDetailDTO].id IN (" + string.Join(",", SourceVoucherDetaiIDList.ToArray()) + ")";
                }
                if (wherePart != null)
                {
                    IList saleQuotationDetails = new SaleQuotationBP().FindDetailList("[SaleQuotationDetailDTO].ID,Unit.ID,OrigTaxPrice,OrigDiscountPrice", wherePart);
                    Dictionary<string, SaleQuotationDetailDTO> SourceDetails = new Dictionary<string, SaleQuotationDetailDTO>();
                    foreach (SaleOrderDetailDTO detailDTO in sd.SaleOrderDetails)
                    {
                        if (SCMSystem.IdCompare(sd.IdsourceVoucherType, VoucherType.SaleQuotation.ID))
                        {
                            object id = detailDTO.SourceVoucherDetailId;
                            detailDTO.SourceVoucherDetailId = id;

                        }
                        else
                        {
                            return null;
                        }
                        // Each order line is matched against every fetched quotation line by ID
                        // text; ContainsKey prevents a duplicate-key exception when several order
                        // lines point to the same quotation line.
                        foreach (SaleQuotationDetailDTO qd in saleQuotationDetails)
                        {
                            if ((detailDTO.SourceVoucherDetailId != null) && (qd.ID != null) && Convert.ToString(detailDTO.SourceVoucherDetailId).Equals(Convert.ToString(qd.ID)))
                            {
                                if (!SourceDetails.ContainsKey(Convert.ToString(qd.ID)))
                                {
                                    SourceDetails.Add(Convert.ToString(qd.ID), qd);
                                }
                            }
                        }
                    }
                    return SourceDetails;
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// 找出超出最低售价的明细（lstExceededLP）
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="lstExceededLP">明细ID-超出量</param>
        public void LowestPriceControlForWF(DTO dto, Dictionary<int, decimal> lstExceededLP)
        {
            // For each line it takes the compare price without an old line, asks
            // GetLowestPriceExceeded for the excess over the lowest price, and records it under
            // the line's integer ID. Lines whose ID is not an integer, or whose excess is null or
            // negative, are left out.
            SaleOrderDTO saleOrderDTO = (SaleOrderDTO)dto;

            if (saleOrderDTO != null && saleOrderDTO.SaleOrderDetails != null && saleOrderDTO.SaleOrderDetails.Count > 0)
            {
                decimal? exceedValue = default(decimal?);
                decimal? comparePrice = default(decimal?);
                decimal? oldComparePrice = default(decimal?);
                foreach (SaleOrderDetailDTO saleOrderDetailDTO in saleOrderDTO.SaleOrderDetails)
                {
                    exceedValue = default(decimal?);
                    comparePrice = default(decimal?);
                    oldComparePrice = default(decimal?);
                    GetComparePrice(saleOrderDetailDTO, null, out comparePrice, out oldComparePrice);
                    exceedValue = GetLowestPriceExceeded(saleOrderDTO.Iddepartment, saleOrderDTO.Department,
                                                    saleOrderDTO.Idcustomer, saleOrderDTO.Customer,
                                                    saleOrderDetailDTO.Inventory,
                                                    saleOrderDetailDTO.Unit, comparePrice,
                                                    saleOrderDetailDTO.Idwarehouse, saleOrderDetailDTO.Batch);
                    int id;

                    if (saleOrderDetailDTO.ID != null && int.TryParse(saleOrderDetailDTO.ID.ToString(), out id))
                    {
                        if (exceedValue.HasValue && exceedValue >= 0)
                        {
                            // Dictionary.Add throws on a duplicate key, so the caller's dictionary
                            // must not already hold this line ID.
                            lstExceededLP.Add(id, exceedValue.Value);
                        }

                    }

                }
            }
        }

        /// <summary>
        /// 通过当前业务参数－是否价格含税，是否多币种 及oldSaleOrderDetailDTO，判断出与自动取得的最低售价比较的价格
        /// </summary>
        /// <param name="saleOrderDetailDTO"></param>
        /// <param name="oldSaleOrderDetailDTO"></param>
        /// <param name="comparePrice"></param>
        private void GetComparePrice(SaleOrderDetailDTO saleOrderDetailDTO, SaleOrderDetailDTO oldSaleOrderDetailDTO,
                    out decimal? comparePrice, out decimal? oldComparePrice)
        {
            // Picks the price field from two options: with tax and multi-currency TaxPrice, with
            // tax only OrigTaxPrice, multi-currency only DiscountPrice, neither OrigDiscountPrice.
            // oldComparePrice stays null when no old line is given, which makes any comparison
            // with it false.
            comparePrice = default(decimal?);
            oldComparePrice = default(decimal?);
            bool isPriceReportingWithTax = SCMOption.IsPriceReportingWithTax();
            bool hasMultiCurrency = SCMOption.HasMultiCurrency();
            if (isPriceReportingWithTax)
            {
                if (hasMultiCurrency)
                {
                    //报价含税及启用多币种,税折后单价－税额  TaxPrice
                    comparePrice = saleOrderDetailDTO.TaxPrice;
                    if (oldSaleOrderDetailDTO != null)
                    {
                        oldComparePrice = oldSaleOrderDetailDTO.TaxPrice;
                    }
                }
                else
                {
                    //报价含税及未启用多币种,税折后原币单价        OrigTaxPrice
                    comparePrice = saleOrderDetailDTO.OrigTaxPrice;
                    if (oldSaleOrderDetailDTO != null)
                    {
                        oldComparePrice = oldSaleOrderDetailDTO.OrigTaxPrice;
                    }
                }
            }
            else//报价不含税
            {
                if (hasMultiCurrency)
                {
                    //报价不含税及启用多币种,折后报价－金额    DiscountPrice
                    comparePrice = saleOrderDetailDTO.DiscountPrice;
                    if (oldSaleOrderDetailDTO != null)
                    {
                        oldComparePrice = oldSaleOrderDetailDTO.DiscountPrice;
                    }
                }
                else
                {
                    //报价不含税及未及用多币种     OrigDiscountPrice   
                    comparePrice = saleOrderDetailDTO.OrigDiscountPrice;
                    if (oldSaleOrderDetailDTO != null)
                    {
                        oldComparePrice = oldSaleOrderDetailDTO.OrigDiscountPrice;
                    }
                }
            }
        }
    }
}
