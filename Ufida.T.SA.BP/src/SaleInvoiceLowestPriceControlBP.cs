/*
 * Checks each detail line of a sale invoice against the lowest guide sale price and returns a pass
 * or fail result, along with a table of the lines that fall below it. Execute first decides
 * whether the invoice's marketing organ is subject to the control. If it is, Execute sets the
 * customer and department fields and builds the table's columns, then asks ControlCurrentPrice
 * about each eligible line. Lines linked to delivery details found by GetSourceDetails may be
 * exempted by CurrentPriceLowerThanSourcePrice, and every remaining offending line is written by
 * AddMessage. The columns Execute adds and the cells AddMessage writes depend on the same
 * multi-unit and multi-currency conditions and must stay aligned.
 */
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface.PriceStrategy;
using Ufida.T.AA.PriceStrategy.BP;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.ErrorInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Data;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Service;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.DTO;
using Ufida.T.SA.BE;
using Ufida.T.EAP.WF.Interface;

namespace Ufida.T.SA.BP
{
    using DTO = Ufida.T.EAP.Domains.DTO;
    /// <summary>
    /// 销售发票最低控制价格控制BP
    /// </summary>
    public class SaleInvoiceLowestPriceControlBP : SALowestPriceControlBP, ILowestPriceControlBP
    {
        /// <summary>
        /// 最低价格控制价格销售发票级控制--table添加行
        /// </summary>
        private void AddMessage(DataTable table, int rowNumber, SaleInvoiceDetailDTO saleInvoiceDetail, decimal? lowestPrice)
        {
            // Reads the invoice price precision account setting. Its value is appended to "f", so
            // every price cell is formatted with that many decimals; for example, a value of 2
            // turns 12.3456 into "12.35".
            IAccountOptionService optionService = ServiceFactory.getService() as IAccountOptionService;
            Ufida.T.SM.AccountInfo.DTO.AccInformationDTO accDTO = optionService.GetAccountInfo("", "InvoicePricePrecision");

            // Cells are written by position, so their order must match the columns Execute adds:
            // row number, inventory code, name, specification and unit, then an optional second
            // unit, two prices and the lowest price.
            DataRow row = table.NewRow();
            row[0] = rowNumber.ToString();
            row[1] = saleInvoiceDetail.Inventory.Code;
            row[2] = saleInvoiceDetail.Inventory.Name;
            row[3] = saleInvoiceDetail.Inventory.Specification;
            row[4] = saleInvoiceDetail.Unit.Name;
            int count = 5;
            DBSession dbSession = DBSessionFactory.getDBSession();
            // This is the same query Execute uses, so the second-unit cell is written exactly when
            // that column exists. A null is still written when the line has no second unit, so the
            // later cells keep their positions.
            if (dbSession.findValue("select id from AA_Unit where isSingleUnit=0") != null)
            {
                if (saleInvoiceDetail.Unit2 != null)
                {
                    row[count++] = saleInvoiceDetail.Unit2.Name;
                }
                else
                {
                    row[count++] = null;
                }
            }
            dbSession.close();
            // With multi-currency, DiscountPrice and TaxPrice are written; otherwise the Orig
            // prices are. This matches both the column pair Execute adds and the prices
            // ControlCurrentPrice compared.
            if (SCMOption.HasMultiCurrency())
            {
                row[count++] = saleInvoiceDetail.DiscountPrice.Value.ToString("f" + accDTO.Value);
                row[count++] = saleInvoiceDetail.TaxPrice.Value.ToString("f" + accDTO.Value);
            }
            else
            {
                row[count++] = saleInvoiceDetail.OrigDiscountPrice.Value.ToString("f" + accDTO.Value);
                row[count++] = saleInvoiceDetail.OrigTaxPrice.Value.ToString("f" + accDTO.Value);
            }
            row[count++] = lowestPrice.Value.ToString("f" + accDTO.Value);
            table.Rows.Add(row);
        }

        /// <summary>最低售价控制用客户</summary>
        protected PartnerDTO tempCustomer;

        /// <summary>最低售价控制用部门</summary>
        protected DepartmentDTO tempDepartment;

        /// <summary>当前销售发票</summary>
        protected SaleInvoiceDTO saleInvoice;

        /// <summary>
        /// 销售发票最低控制价格控制明细级
        /// </summary>
        /// <param name="detailDTO">单据明细</param>
        /// <param name="lowestPriceControlPar">控制参数</param>
        /// <param name="lowestPrice">最低指导价</param>
        /// <returns>是否通过控制</returns>
        protected bool ControlCurrentPrice(DTO detailDTO, int lowestPriceControlPar, out decimal? lowestPrice)
        {
            SaleInvoiceDetailDTO detail = detailDTO as SaleInvoiceDetailDTO;

            // Both flags gate the check below. When invoices need audit and the user lacks the
            // "Amount" field authority on "SA05", the method returns false and the line is never
            // reported.
            bool saleAuditFlag = SaleOption.NeedAudit(VoucherType.SaleInvoice);
            bool amountVision = SCMAuth.IsHaveFieldAuth("SA05", "Amount");

            InventoryDTO inventoryDTO = new InventoryDTO();
            inventoryDTO.ID = detail.Idinventory;
            UnitDTO unitDTO = new UnitDTO();
            unitDTO.ID = detail.Idunit;

            //获取最低指导售价
            IPriceStrategyService iPriceStrategyService = ServiceFactory.getService() as IPriceStrategyService;
            string errMsg;
            // This reads tempDepartment and tempCustomer, so Execute must set them before calling.
            // If the service finds no lowest price, the method returns false, the line passes, and
            // errMsg is dropped.
            if (!iPriceStrategyService.GetLowestSalePriceByTarget(tempDepartment, tempCustomer, inventoryDTO,
                unitDTO, lowestPriceControlPar, detail.Idwarehouse, out lowestPrice, out errMsg, detail.Batch))
            {
                return false;
            }

            //含税单价
            if (SCMOption.IsPriceReportingWithTax())
            {
                if (!amountVision && saleAuditFlag)
                {
                    return false;
                }
                // With multi-currency, TaxPrice is compared; otherwise OrigTaxPrice is. A true
                // result means the line must be reported, e.g. 9.50 against a lowest price of
                // 10.00. If either nullable value is null, the comparison is false and the line
                // passes.
                if (SCMOption.HasMultiCurrency())
                {
                    if (detail.TaxPrice < lowestPrice)
                    {
                        return true;
                    }
                }
                else
                {
                    if (detail.OrigTaxPrice < lowestPrice)
                    {
                        return true;
                    }
                }
            }
            else
            {
                //不含税单价
                if (!amountVision && saleAuditFlag)
                {
                    return false;
                }
                // The branch for prices excluding tax mirrors the one above, using DiscountPrice
                // or OrigDiscountPrice.
                if (SCMOption.HasMultiCurrency())
                {
                    if (detail.DiscountPrice < lowestPrice)
                    {
                        return true;
                    }
                }
                else
                {
                    if (detail.OrigDiscountPrice < lowestPrice)
                    {
                        return true;
                    }
                }

            }



            return false;
        }
        /// <summary>
        /// 比较价格是否低于来源单据
        /// </summary>
        /// <param name="detailDTO">发票明细</param>
        /// <param name="sourceVoucherDetailDTO">来源发货单明细</param>
        /// <returns></returns>
        protected bool CurrentPriceLowerThanSourcePrice(DTO detailDTO, DTO sourceVoucherDetailDTO)
        {
            SaleInvoiceDetailDTO detail = detailDTO as SaleInvoiceDetailDTO;
            SaleDeliveryDetailDTO SourceDetail = sourceVoucherDetailDTO as SaleDeliveryDetailDTO;

            //发票的计价单位与来源发货单的计价单位不同
            if (SourceDetail.Idunit.ToString() != detail.Idunit.ToString())
            {
                // When the pricing units differ, the prices cannot be compared, so the line counts
                // as lower than its source and stays reported. Unit ids are compared as text.
                return true;
            }

            //含税单价
            if (SCMOption.IsPriceReportingWithTax())
            {
                // Both sides use the Orig prices whatever the currency setting. For example, an
                // invoice OrigTaxPrice of 8 against a source of 10 gives true, while equal prices
                // give false and the line is not reported.
                if (detail.OrigTaxPrice < SourceDetail.OrigTaxPrice)
                {
                    return true;
                }


            }
            else
            {
                //不含税单价
                if (detail.OrigDiscountPrice < SourceDetail.OrigDiscountPrice)
                {
                    return true;
                }
            }


            return false;
        }
        /// <summary>
        /// 销售发票最低控制价格控制--表头级
        /// </summary>
        /// <param name="currentVoucherDTO">单据</param>
        /// <param name="table">低于最低售价的明细</param>
        /// <returns>控制结果</returns>
        public SaleControlParameterDTO Execute(SADTO currentVoucherDTO, out DataTable table)
        {
            // When the invoice is not subject to control, this empty table with no columns is
            // returned and the result passes.
            table = new DataTable();
            IPriceStrategyService iPriceStrategyService = ServiceFactory.getService() as IPriceStrategyService;

            saleInvoice = currentVoucherDTO as SaleInvoiceDTO;
            //实现整零换算模式下基本单位不变问题
            new SaleInvoiceBP().SyncReferenceProperty(true, new SaleInvoiceDTO[] { saleInvoice, currentVoucherDTO.GetDynamicFieldValue("__old_dto__") as SaleInvoiceDTO });

            //获取最低指导售价价格控制参数
            int lowestPriceControlPar = iPriceStrategyService.GetLowestSalePriceTarget(saleInvoice.Idcustomer, saleInvoice.Iddepartment);
            // Headquarters always apply the control; other organs apply it only when this account
            // option is on. When the invoice has no marketing organ, no line is checked.
            bool IsBranchSupportLowestPriceControl = SCMOption.GetBoolAccValue("Sys", "IsBranchSupportLowestPriceControl");
            if (currentVoucherDTO.MarketingOrgan != null)
            {
                if (currentVoucherDTO.MarketingOrgan.IsHeaderQuaters || (!currentVoucherDTO.MarketingOrgan.IsHeaderQuaters && IsBranchSupportLowestPriceControl))
                {
                    // ControlCurrentPrice reads these fields for every line, so they must be set
                    // before the loop. The department stays null when the invoice has none.
                    tempCustomer = new PartnerDTO();
                    tempCustomer.ID = saleInvoice.Idcustomer;

                    tempDepartment = null;
                    if (saleInvoice.Iddepartment != null)
                    {
                        tempDepartment = new DepartmentDTO();
                        tempDepartment.ID = saleInvoice.Iddepartment;
                    }

                    // The column order built below must match the positional writes in AddMessage.
                    table = new DataTable();
                    table.Rows.Clear();
                    table.Columns.Clear();
                    DataColumn column1 = new DataColumn();
                    column1.ColumnName = "ClientTip_LowestPriceControlEdit_001";
                    column1.DataType = typeof(string);
                    table.Columns.Add(column1);

                    DataColumn column10 = new DataColumn();
                    column10.ColumnName = "ClientTip_LowestPriceControlEdit_010";
                    column10.DataType = typeof(string);
                    table.Columns.Add(column10);
                    DataColumn column2 = new DataColumn();
                    column2.ColumnName = "ClientTip_LowestPriceControlEdit_002";
                    column2.DataType = typeof(string);
                    table.Columns.Add(column2);
                    DataColumn column11 = new DataColumn();
                    column11.ColumnName = "ClientTip_LowestPriceControlEdit_011";
                    column11.DataType = typeof(string);
                    table.Columns.Add(column11);
                    DataColumn column3 = new DataColumn();
                    column3.ColumnName = "ClientTip_LowestPriceControlEdit_003";
                    column3.DataType = typeof(string);
                    table.Columns.Add(column3);
                    DBSession dbSession = DBSessionFactory.getDBSession();
                    // This runs the same unit query as AddMessage, so the optional second-unit
                    // column appears exactly when AddMessage fills it.
                    if (dbSession.findValue("select id from AA_Unit where isSingleUnit=0") != null)
                    {
                        DataColumn column = new DataColumn();
                        column.ColumnName = "ClientTip_LowestPriceControlEdit_004";
                        column.DataType = typeof(string);
                        table.Columns.Add(column);
                    }
                    dbSession.close();
                    // The price column pair differs by currency mode, but each mode adds two
                    // columns, and the lowest-price column always comes last.
                    if (SCMOption.HasMultiCurrency())
                    {
                        DataColumn column4 = new DataColumn();
                        column4.ColumnName = "ClientTip_LowestPriceControlEdit_005";
                        column4.DataType = typeof(string);
                        table.Columns.Add(column4);
                        DataColumn column5 = new DataColumn();
                        column5.ColumnName = "ClientTip_LowestPriceControlEdit_006";
                        column5.DataType = typeof(string);
                        table.Columns.Add(column5);
                    }
                    else
                    {
                        DataColumn column6 = new DataColumn();
                        column6.ColumnName = "ClientTip_LowestPriceControlEdit_008";
                        column6.DataType = typeof(string);
                        table.Columns.Add(column6);
                        DataColumn column7 = new DataColumn();
                        column7.ColumnName = "ClientTip_LowestPriceControlEdit_009";
                        column7.DataType = typeof(string);
                        table.Columns.Add(column7);
                    }
                    DataColumn column9 = new DataColumn();
                    column9.ColumnName = "ClientTip_LowestPriceControlEdit_007";
                    column9.DataType = typeof(string);
                    table.Columns.Add(column9);

                    Dictionary<string, SaleDeliveryDetailDTO> SourceRelateDetails = null;
                    //查出对应的发货单明细
                    if (saleInvoice.IdsourceVoucherType == null)
                    {
                        SourceRelateDetails = null; ;
                    }
                    else
                    {
                        // GetSourceDetails returns null when no line links to a sale delivery
                        // detail.
                        SourceRelateDetails = GetSourceDetails(saleInvoice);
                    }
                    // Despite its name, this flag ends up true only when at least one source
                    // delivery detail was found.
                    bool SourceRelateDetailsIsNULL = true;//判断有没关联上发货明细
                    if (SourceRelateDetails == null || SourceRelateDetails.Count == 0)
                    {
                        SourceRelateDetailsIsNULL = false;
                    }
                    // When this option is not "1" and source details exist, a line linked to a
                    // delivery detail is reported only if it is also below its source price.
                    // Otherwise every line below the guide price is reported.
                    string HasSourceDocLowestPriceControl = SCMOption.GetAccValue("SA", "HasSourceDocLowestPriceControl");
                    // rowNumber is the reported line number. Every line counts, but deleted lines
                    // give their number back: with lines deleted, B and C, B is reported as 1 and
                    // C as 2. Lines skipped for other reasons keep their number.
                    int rowNumber = 0;
                    foreach (SaleInvoiceDetailDTO detail in saleInvoice.SaleInvoiceDetails)
                    {
                        rowNumber++;
                        // 促销品不需要最低价控制
                        if (((SaDetailDTO)detail).IsPresent || detail.Status == DTOStatus.Delete || !PromotionHelper.IsControlLowPriceForPromotion(detail) || detail.Quantity < 0)
                        {
                            if (detail.Status == DTOStatus.Delete)
                            {
                                rowNumber--;
                            }
                            continue;
                        }
                        //红补冲蓝不进行控制
                        if (detail.RefundDifferenceFlag != null && detail.RefundDifferenceFlag.Id == RefundDifferenceFlag.RefundDifference.Id)
                        {
                            // Lines flagged as refund difference are skipped but, unlike deleted
                            // lines, still use up a row number.
                            continue;
                        }
                        decimal? lowestPrice;
                        // ControlCurrentPrice returns true only when the line's price is below the
                        // guide price, so false means there is nothing to report.
                        if (!ControlCurrentPrice(detail, lowestPriceControlPar, out lowestPrice))
                        {
                            continue;
                        }
                        if (SourceRelateDetailsIsNULL && HasSourceDocLowestPriceControl != "1")
                        {
                            if (SaleOption.IsNotNull(detail.SourceVoucherDetailId))
                            {
                                // The lookup key is the source detail id as text, the same form
                                // GetSourceDetails uses for its keys.
                                SaleDeliveryDetailDTO sourceDetailDTO = SourceRelateDetails[Convert.ToString(detail.SourceVoucherDetailId)];
                                if (CurrentPriceLowerThanSourcePrice(detail, sourceDetailDTO))
                                {
                                    AddMessage(table, rowNumber, detail, lowestPrice);
                                }
                            }
                            else
                            {
                                AddMessage(table, rowNumber, detail, lowestPrice);
                            }
                        }
                        else
                        {
                            AddMessage(table, rowNumber, detail, lowestPrice);
                        }
                    }
                }
            }
            // A non-empty table means at least one line failed. The configured control mode maps
            // Tip to 0, Password to 1 and any other mode to 2.
            SaleControlParameterDTO saleControlParameterDTO = new SaleControlParameterDTO();
            if (table.Rows.Count > 0)
            {
                saleControlParameterDTO.IsPassed = false;
                saleControlParameterDTO.ErrorMessage = "SA09007";
                EnumItem enumItem = SCMOption.LowestSalePriceControlMode();
                if (enumItem.Equals(MinimumSellingPriceControlMode.Tip))
                {
                    saleControlParameterDTO.ControlMode = 0;
                }
                else if (enumItem.Equals(MinimumSellingPriceControlMode.Password))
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
        /// 发货单或者原始发货单单据明细
        /// </summary>        
        /// <param name="sd">单据明细DTO</param>
        public Dictionary<string, SaleDeliveryDetailDTO> GetSourceDetails(SaleInvoiceDTO sd)
        {
            // Returns null when the invoice has no source type, when no line qualifies, or when
            // the source type is neither sale delivery nor original sale delivery.
            if (sd.IdsourceVoucherType != null && sd.IdsourceVoucherType.ToString() != string.Empty)
            {
                List<string> sourceRelateDetailIDList = new List<string>();
                foreach (SaleInvoiceDetailDTO sdDto in sd.SaleInvoiceDetails)
                {
                    if (sdDto.SourceVoucherDetailId != null)
                    {
                        if (sdDto.Quantity >= 0 &&
                            !string.IsNullOrEmpty(sdDto.SourceVoucherDetailId.ToString()))
                        {
                            // Only lines with non-negative quantity and a non-empty source id are
                            // collected. Each id is wrapped in quotes, with embedded quotes
                            // doubled, so it can sit in the SQL IN list.
                            sourceRelateDetailIDList.Add("'" + sdDto.SourceVoucherDetailId.ToString().Replace("'", "''") + "'");
                        }
                    }
                }
                // 当行关联数 == 0时, 不执行下面的判断
                if (sourceRelateDetailIDList.Count == 0)
                {
                    return null;
                }
                string sourceDetailWhereSql = null;
                if (SCMSystem.IdCompare(sd.IdsourceVoucherType, VoucherType.SaleDelivery.ID) ||
                    SCMSystem.IdCompare(sd.IdsourceVoucherType, VoucherType.OrigSaleDelivery.ID))
                {
                    // Appending to a null string yields just the IN clause, e.g.
                    // "[SaleDeliveryDetailDTO].id IN ('a','b')".
                    sourceDetailWhereSql += "[SaleDeliveryDetailDTO].id IN (" + string.Join(",", sourceRelateDetailIDList.ToArray()) + ")";
                    if (sourceDetailWhereSql != null)
                    {

                        // Only the id, unit and the two Orig prices are fetched, which are the
                        // fields CurrentPriceLowerThanSourcePrice reads.
                        IEnumerable sourceDetailEnum = new SaleDeliveryBP().FindDetailList("SaleDeliveryDetailDTO.ID,SaleDeliveryDetailDTO.Idunit,OrigTaxPrice,OrigDiscountPrice", sourceDetailWhereSql);
                        Dictionary<string, SaleDeliveryDetailDTO> SourceRelateDetails = new Dictionary<string, SaleDeliveryDetailDTO>();
                        // Each invoice line is matched against every fetched detail by comparing
                        // ids as text. A delivery detail shared by several lines is added once,
                        // and negative-quantity lines are skipped, as when the ids were collected.
                        foreach (SaleInvoiceDetailDTO this_sdDTO in sd.SaleInvoiceDetails)
                        {
                            //红票不取
                            if (this_sdDTO.Quantity < 0)
                            {
                                continue;
                            }
                            foreach (SaleDeliveryDetailDTO this_sourceDTO in sourceDetailEnum)
                            {
                                if (!Object.Equals(this_sdDTO.SourceVoucherDetailId, null)
                                    && !Object.Equals(this_sourceDTO.ID, null)
                                    && Convert.ToString(this_sdDTO.SourceVoucherDetailId).Equals(Convert.ToString(this_sourceDTO.ID))
                                    && !SourceRelateDetails.ContainsKey(Convert.ToString(this_sourceDTO.ID)))
                                {
                                    SourceRelateDetails.Add(Convert.ToString(this_sourceDTO.ID), this_sourceDTO);
                                }
                            }
                        }
                        return SourceRelateDetails;
                    }
                    return null;
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// 实现流程的顺算和逆算
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="lstExceededLP">key是明细的行号，value是超过标准价的值</param>
        public void LowestPriceControlForWF(DTO dto, Dictionary<int, decimal> lstExceededLP)
        {
        }
    }
}
