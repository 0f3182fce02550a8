/*
 * Applies the lowest selling price check to sale quotations. Execute builds a message table whose
 * columns depend on the multi-unit and currency settings, walks the quotation rows and asks
 * ControlCurrentPrice whether each row is below its lowest price. Each row that is gets a table
 * row through AddMessage, and any such row makes the returned result fail with a control mode
 * taken from the account option. LowestPriceControlForWF instead collects, for each row id, how
 * far the row falls short, using the inherited GetLowestPriceExceeded. GetComparePrice picks the
 * row price both paths compare against.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface.PriceStrategy;
using Ufida.T.CS.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DTO.Interface;
using Ufida.T.SA.BE;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.DTO;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.UA.SA;

namespace Ufida.T.SA.BP
{
    /// <summary>
    /// 将销售报价单的最低售价管控逻辑独立出来不与销售发货单同一个类进行处理
    /// </summary>
    public class SaleQuotationLowestPriceControlBP : SALowestPriceControlBP, ILowestPriceControlBP
    {
        #region --报价--
        #region --控制最低售价--

        /// <summary>
        /// Writes one message row by position: row number, then inventory code, name and
        /// specification, then unit, an optional second-unit column, two prices and the lowest
        /// price. This order must stay in step with the columns Execute adds. Null row prices print
        /// as zero, while lowestPrice must have a value.
        /// </summary>
        private void AddMessage(DataTable table, int rowNumber,
            SaleQuotationDetailDTO saleQuotationDetail, decimal? lowestPrice)
        {
            AccInformationDTO accountPricePrecision =
                (ServiceFactory.getService() as IAccountOptionService).GetAccountInfo("", "PricePrecision");

            DataRow row = table.NewRow();
            row[0] = rowNumber.ToString();//行号
            row[1] = saleQuotationDetail.Inventory.Code;//存货编码
            row[2] = saleQuotationDetail.Inventory.Name;//存货名称
            row[3] = saleQuotationDetail.Inventory.Specification;//规格型号
            row[4] = saleQuotationDetail.Unit.Name;//主计量单位
            int i = 5;
            var session = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession();
            // This repeats the query Execute uses to decide on the second-unit column, so the
            // indexes line up only while both queries return the same answer.
            if (session.findValue("select id from AA_Unit where isSingleUnit=0") != null)
            {
                if (saleQuotationDetail.Unit2 != null)
                {
                    row[i++] = saleQuotationDetail.Unit2.Name;//辅助计量单位
                }
                else
                {
                    row[i++] = null;//辅助计量单位
                }
            }
            session.close();
            if (SCMOption.HasMultiCurrency())//不启用多币种
            {
                row[i++] = saleQuotationDetail.DiscountPrice.GetValueOrDefault().ToString("f" + accountPricePrecision.Value);//含税单价
                row[i++] = saleQuotationDetail.TaxPrice.GetValueOrDefault().ToString("f" + accountPricePrecision.Value);//无税单价
            }
            else
            {
                row[i++] = saleQuotationDetail.OrigDiscountPrice.GetValueOrDefault().ToString("f" + accountPricePrecision.Value);//原币含税单价
                row[i++] = saleQuotationDetail.OrigTaxPrice.GetValueOrDefault().ToString("f" + accountPricePrecision.Value);//原币无税单价
            }
            row[i++] = lowestPrice.Value.ToString("f" + accountPricePrecision.Value);//最低销售价
            table.Rows.Add(row);
        }

        /// <summary>
        /// 判断当前报价明细行是否需要表管控
        /// </summary>
        /// <param name="detailDTO"></param>
        /// <param name="lowestPriceControlPar">最低售价管控参数</param>
        /// <returns></returns>
        protected bool ControlCurrentPrice(Ufida.T.EAP.Domains.DTO detailDTO, int lowestPriceControlPar, out decimal? lowestPrice, bool hasAudit, bool IsHasFieldAuth)
        {
            // Returns true only when the service finds a lowest price, the row's compare price is
            // strictly below it, and the audit skip case does not apply. The header is read
            // through currentDetail.SaleQuotation, which Execute sets just before the call.
            SaleQuotationDetailDTO currentDetail = detailDTO as SaleQuotationDetailDTO;
            SaleQuotationDTO VoucherDTO = currentDetail.SaleQuotation;
            //最低售价管控处理
            if (currentDetail.IsPromotionPresent)
            {
                // Promotion gift rows are never flagged and report a lowest price of zero.
                lowestPrice = 0.00m;
                return false;
            }
            string compareFormula;
            //下面这段代码是为了兼容存货档案同步的历史数据
            if ((currentDetail.Inventory == null) && (currentDetail.Idinventory != null))
            {
                // When only the id is known, an object holding just that id is attached so the
                // service lookup can still run.
                InventoryDTO inv = new InventoryDTO();
                inv.ID = currentDetail.Idinventory;
                currentDetail.Inventory = inv;
            }
            if ((currentDetail.Unit == null) && (currentDetail.Idunit != null))
            {
                UnitDTO unit = new UnitDTO();
                unit.ID = currentDetail.Idunit;
                currentDetail.Unit = unit;
            }
            IPriceStrategyService _service = ServiceFactory.getService() as IPriceStrategyService;
            bool getServicesResult = false;
            if (null != currentDetail.Inventory)
            {
                getServicesResult = _service.GetLowestSalePriceByTarget(VoucherDTO.Department, VoucherDTO.Customer,
                                               currentDetail.Inventory, currentDetail.Unit,
                                               lowestPriceControlPar, currentDetail.Idwarehouse,
                                               out lowestPrice, out compareFormula, currentDetail.Batch);
            }
            else
            {
                // Without inventory no lookup happens, so getServicesResult stays false and the
                // row is not flagged.
                lowestPrice = 0.00m;
            }
            if (getServicesResult)
            {
                decimal? comparePrice = GetComparePrice(currentDetail);
                // When quotations need audit and the user lacks the SA01 Amount field right, the
                // row is never flagged, whatever its price.
                if (!IsHasFieldAuth && hasAudit)
                {
                    return false;
                }
                else
                {
                    // The comparison is strict: compare 8 against lowest 10 flags the row, but 10
                    // against 10 does not. A null compare price counts as 0, so it is flagged
                    // against any positive lowest price.
                    if (Convert.ToDecimal(comparePrice.GetValueOrDefault()) < Convert.ToDecimal(lowestPrice.GetValueOrDefault()))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 最低销售价格控制逻辑
        /// </summary>
        /// <param name="currentVoucherDTO">单据DTO</param>
        /// <returns></returns>
        /// <param name="table"></param>
        public SaleControlParameterDTO Execute(SADTO currentVoucherDTO, out DataTable table)
        {
            // The out table is always a fresh instance. When the check does not run, callers
            // receive it with no columns and no rows.
            table = new DataTable();
            IPriceStrategyService _service = ServiceFactory.getService() as IPriceStrategyService;
            //销售报价
            SaleQuotationDTO saleQuotationDTO = currentVoucherDTO as SaleQuotationDTO;

            // 多维度订货需要通过行号匹配折扣行：未保存数据
            new SaleQuotation().SyncReferenceProperties(true, saleQuotationDTO, currentVoucherDTO.GetDynamicFieldValue("__old_dto__") as SaleQuotationDTO);
            // The target is computed once from the header customer and department and reused for
            // every row.
            int lowestPriceControlPar = _service.GetLowestSalePriceTarget(saleQuotationDTO.Idcustomer, saleQuotationDTO.Iddepartment);
            bool isBranchSupportLowestPriceControl = SCMOption.GetBoolAccValue("Sys", "IsBranchSupportLowestPriceControl");
            if (currentVoucherDTO.MarketingOrgan != null)
            {
                // The check runs only when a marketing organ is set and it is either headquarters
                // or a branch with the IsBranchSupportLowestPriceControl option on. Otherwise no
                // rows are added and the result passes.
                if (currentVoucherDTO.MarketingOrgan.IsHeaderQuaters || (!currentVoucherDTO.MarketingOrgan.IsHeaderQuaters && isBranchSupportLowestPriceControl))//销售总部或者分支机构启用且开启分支机构最低售价管控
                {
                    table = new DataTable();
                    table.Rows.Clear();
                    table.Columns.Clear();
                    // Column order here must match the indexes AddMessage writes.
                    DataColumn dc0 = new DataColumn();
                    dc0.ColumnName = "ClientTip_LowestPriceControlEdit_001";//行号
                    dc0.DataType = typeof(string);
                    table.Columns.Add(dc0);
                    DataColumn dc2 = new DataColumn();
                    dc2.ColumnName = "ClientTip_LowestPriceControlEdit_010";//存货编码
                    dc2.DataType = typeof(string);
                    table.Columns.Add(dc2);
                    DataColumn dc3 = new DataColumn();
                    dc3.ColumnName = "ClientTip_LowestPriceControlEdit_002";//存货名称
                    dc3.DataType = typeof(string);
                    table.Columns.Add(dc3);
                    DataColumn dc4 = new DataColumn();
                    dc4.ColumnName = "ClientTip_LowestPriceControlEdit_011";//规格型号
                    dc4.DataType = typeof(string);
                    table.Columns.Add(dc4);
                    DataColumn dc5 = new DataColumn();
                    dc5.ColumnName = "ClientTip_LowestPriceControlEdit_003";//计量单位
                    dc5.DataType = typeof(string);
                    table.Columns.Add(dc5);
                    var unitSession = DBSessionFactory.getDBSession();
                    // This is the same multi-unit query as in AddMessage; both must agree or the
                    // price columns shift.
                    bool hasMultiUnit = unitSession.findValue("select id from AA_Unit where isSingleUnit=0") != null;
                    unitSession.close();
                    if (hasMultiUnit)
                    {
                        DataColumn dc_Unit2 = new DataColumn();
                        dc_Unit2.ColumnName = "ClientTip_LowestPriceControlEdit_004";//辅助计量单位
                        dc_Unit2.DataType = typeof(string);
                        table.Columns.Add(dc_Unit2);
                    }
                    if (SCMOption.HasMultiCurrency())//不启用多币种
                    {
                        DataColumn dc6 = new DataColumn();
                        dc6.ColumnName = "ClientTip_LowestPriceControlEdit_005";//含税单价
                        dc6.DataType = typeof(string);
                        table.Columns.Add(dc6);
                        DataColumn dc7 = new DataColumn();
                        dc7.ColumnName = "ClientTip_LowestPriceControlEdit_006";//无税单价
                        dc7.DataType = typeof(string);
                        table.Columns.Add(dc7);
                    }
                    else
                    {
                        DataColumn dc8 = new DataColumn();
                        dc8.ColumnName = "ClientTip_LowestPriceControlEdit_008";//原币含税单价
                        dc8.DataType = typeof(string);
                        table.Columns.Add(dc8);
                        DataColumn dc9 = new DataColumn();
                        dc9.ColumnName = "ClientTip_LowestPriceControlEdit_009";//原币无税单价
                        dc9.DataType = typeof(string);
                        table.Columns.Add(dc9);
                    }
                    DataColumn dc10 = new DataColumn();
                    dc10.ColumnName = "ClientTip_LowestPriceControlEdit_007";//最低售价
                    dc10.DataType = typeof(string);
                    table.Columns.Add(dc10);

                    // These two values go to ControlCurrentPrice as its field-right and audit
                    // flags.
                    var hasStockLowestPriceField = SCMAuth.IsHaveFieldAuth("SA01", "Amount");
                    var needSaleAudit = SaleOption.NeedAudit(VoucherType.SaleQuotation);

                    // number is the displayed row number. Deleted rows are not counted, but rows
                    // skipped by the promotion rule are. For rows A normal, B deleted, C
                    // promotion-excluded and D normal, A is shown as 1 and D as 3.
                    int number = 0;
                    foreach (SaleQuotationDetailDTO detail in saleQuotationDTO.SaleQuotationDetails)
                    {
                        number++;
                        if (detail.Status == DTOStatus.Delete
                            || !PromotionHelper.IsControlLowPriceForPromotion(detail))
                        {
                            if (detail.Status == DTOStatus.Delete)
                            {
                                number--;
                            }
                            continue;//如果当前行是待删除状态
                        }
                        if (null != saleQuotationDTO.Customer || null == saleQuotationDTO.Idcustomer)
                        {
                        }
                        else
                        {
                            // If the header has only a customer id, an object holding just that id
                            // is attached so ControlCurrentPrice can pass it to the price service.
                            // The department below is handled the same way.
                            PartnerDTO partner = new PartnerDTO();
                            partner.ID = saleQuotationDTO.Idcustomer;
                            saleQuotationDTO.Customer = partner;
                        }
                        if (null != saleQuotationDTO.Department || null == saleQuotationDTO.Iddepartment)
                        {
                        }
                        else
                        {
                            DepartmentDTO department = new DepartmentDTO();
                            department.ID = saleQuotationDTO.Iddepartment;
                            saleQuotationDTO.Department = department;
                        }
                        // ControlCurrentPrice reads the header through this reference.
                        detail.SaleQuotation = saleQuotationDTO;
                        decimal? lowestPrice;

                        if (ControlCurrentPrice(detail, lowestPriceControlPar, out lowestPrice, needSaleAudit, hasStockLowestPriceField))
                        {
                            AddMessage(table, number, detail, lowestPrice);
                        }
                    }
                }
            }
            var result = new SaleControlParameterDTO();
            if (table.Rows.Count > 0)
            {
                result.IsPassed = false;
                // A failing result carries message code SA09007 and a mode taken from the lowest
                // price control option; any mode other than Tip or Password becomes Mandatory.
                result.ErrorMessage = "SA09007";
                var mode = SCMOption.LowestSalePriceControlMode();
                if (mode.Equals(MinimumSellingPriceControlMode.Tip))
                {
                    result.ControlMode = SaleControlMode.Tip;
                }
                else if (mode.Equals(MinimumSellingPriceControlMode.Password))
                {
                    result.ControlMode = SaleControlMode.Password;
                }
                else
                {
                    result.ControlMode = SaleControlMode.Mandatory;
                }
            }
            else
            {
                result.IsPassed = true;
            }
            return result;
        }

        #region --单据行loop检查是否超过最低售价--

        /// <summary>
        /// Adds one entry, keyed by row id, for each quotation row that has an integer id and a
        /// shortfall of zero or more. Rows with no lowest price also get zero and are added. Rows
        /// are not filtered by status or promotion here, and no warehouse or batch is passed,
        /// unlike in ControlCurrentPrice. An id already in the dictionary makes Add throw.
        /// </summary>
        public void LowestPriceControlForWF(Ufida.T.EAP.Domains.DTO dto, Dictionary<int, decimal> lstExceededLP)
        {
            SaleQuotationDTO voucherDTO = (SaleQuotationDTO)dto;
            // A null quotation, or one with no rows, adds nothing.
            if (voucherDTO != null && voucherDTO.SaleQuotationDetails != null && voucherDTO.SaleQuotationDetails.Count > 0)
            {
                decimal? detailCompareExceeded;
                decimal? detailComparePrice;

                foreach (SaleQuotationDetailDTO detailDTO in voucherDTO.SaleQuotationDetails)
                {
                    detailComparePrice = GetComparePrice(detailDTO);
                    detailCompareExceeded = GetLowestPriceExceeded(
                        voucherDTO.Iddepartment, voucherDTO.Department,
                        voucherDTO.Idcustomer, voucherDTO.Customer,
                        detailDTO.Inventory, detailDTO.Unit,
                        detailComparePrice);

                    int value;
                    // For example, lowest 10 with compare price 9 gives 1, so the row is added;
                    // compare price 11 gives -1, so it is not.
                    if (detailDTO.ID != null && int.TryParse(detailDTO.ID.ToString(), out value) && detailCompareExceeded.HasValue && detailCompareExceeded >= decimal.Zero)
                    {
                        // 修改明细行
                        lstExceededLP.Add(value, (detailCompareExceeded ?? decimal.Zero));
                    }
                }
            }
        }

        /// <summary>
        /// With the price-with-tax option the row's TaxPrice field is used, otherwise
        /// DiscountPrice. HasMultiCurrency true picks the plain field and false picks the Orig one.
        /// Execute and LowestPriceControlForWF both compare against this value.
        /// </summary>
        private decimal? GetComparePrice(SaleQuotationDetailDTO saleQuotationDetailDTO)
        {
            decimal? comparePrice = null;
            bool hasMultiCurrency = SCMOption.HasMultiCurrency();
            if (SCMOption.IsPriceReportingWithTax())
            {
                comparePrice = hasMultiCurrency ? saleQuotationDetailDTO.TaxPrice : saleQuotationDetailDTO.OrigTaxPrice;
            }
            else
            {
                comparePrice = hasMultiCurrency ? saleQuotationDetailDTO.DiscountPrice : saleQuotationDetailDTO.OrigDiscountPrice;
            }
            return comparePrice;
        }
        #endregion
        #endregion
        #endregion
    }
}
