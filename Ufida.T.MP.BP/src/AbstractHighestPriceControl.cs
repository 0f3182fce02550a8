/*
 * Checks prices on suggestions being turned into purchase or outsourcing vouchers against a
 * highest purchase price, and builds a message table of the rows that exceed it.
 * MrpPraHighestPriceControl gets the voucher type from the generic type or from the first row's
 * GenerateVoucher field, and sets the message columns. It then asks the purchase option whether
 * the control is on, lets the subclass's HighestPriceControl fill the rows, and drops any price
 * column the user has no field right to. IsHighestPrice is the per-row test, comparing a formatted
 * price with the formatted limit from the price strategy service. HasAuth maps the voucher type to
 * a detail table prefix for the field-right lookup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.AA.Interface.PriceStrategy;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;
using Ufida.T.PU.Interface;
using Ufida.T.SM.AccountOption.Interface;

namespace Ufida.T.MP.BP
{
    using DTO = Ufida.T.EAP.Domains.DTO;

    /// <summary>
    /// 最高限价控制接口
    /// </summary>
    public abstract class AbstractHighestPriceControl<T> : IHighestPriceControl<T> where T : DTO
    {
        /// <summary>
        /// 最高限价控制
        /// </summary>
        public abstract void HighestPriceControl(IList<T> list, ref UFTable msgUFTable);

        /// <summary>
        /// 最高限价控制MRPPRA
        /// </summary>
        public bool MrpPraHighestPriceControl(IList<T> list, out UFTable msgUFTable, out string controlMode)
        {
            // Stays empty when T is none of the three handled DTO types; then no partner column is
            // added and HasAuth looks for the bare field name with no table prefix.
            string voucherType = string.Empty;

            //消息提示信息
            msgUFTable = new UFTable();
            // The table is created before any return, so callers get an empty table rather than
            // null even on the early exits.
            msgUFTable.DataTable = new DataTable();

            // Null or empty input returns true with mode "NULL" before any service is called.
            if (list == null || list.Count < 1)
            {
                controlMode = "NULL";
                return true;
            }

            T itemDTO = list[0];
            Type type = itemDTO.GetType();
            if (typeof(T) == typeof(PraPurSuggestion2PurOrderDTO))
            {
                voucherType = "PU02";
            }
            else if (typeof(T) == typeof(PraPurSuggestion2PurRequisitionDTO))
            {
                voucherType = "PU01";
            }
            // For MRP suggestions the type is read from the first row only and upper-cased, so
            // every row is treated as generating that same voucher, e.g. "pu02" becomes "PU02".
            if (typeof(T) == typeof(MRPSuggestionDTO))
            {
                voucherType = Convert.ToString(list[0].GetFieldValue("GenerateVoucher")).ToUpper();
            }
            // Columns are added before HighestPriceControl runs, so the subclass fills rows into
            // this shape: RowNo, an optional partner column, then inventory, unit and the three
            // prices.
            msgUFTable.DataTable.Columns.Add("RowNo");

            if (typeof(T) == typeof(PraPurSuggestion2PurOrderDTO))
            {
                //采购订单默认客户上取
                msgUFTable.DataTable.Columns.Add("PartnerName");
            }
            else if (typeof(T) == typeof(PraPurSuggestion2PurRequisitionDTO))
            {
                //采购计划量是指定供应商上取
                msgUFTable.DataTable.Columns.Add("SugPartnerName");
            }
            else if ("PU02".Equals(voucherType, StringComparison.OrdinalIgnoreCase))
            {
                //采购订单默认客户上取
                msgUFTable.DataTable.Columns.Add("PartnerName");
            }
            else if ("PU01".Equals(voucherType, StringComparison.OrdinalIgnoreCase))
            {
                //采购计划量是指定供应商上取
                msgUFTable.DataTable.Columns.Add("PartnerName");
            }
            else if ("OM05".Equals(voucherType, StringComparison.OrdinalIgnoreCase))
            {
                //采委外订单是指定供应商上取
                msgUFTable.DataTable.Columns.Add("PartnerName");
            }
            msgUFTable.DataTable.Columns.Add("InventoryName");
            msgUFTable.DataTable.Columns.Add("UnitName");
            msgUFTable.DataTable.Columns.Add("DiscountPrice");
            msgUFTable.DataTable.Columns.Add("TaxPrice");
            msgUFTable.DataTable.Columns.Add("HighPrice");




            // If the control is switched off, the method returns true with this empty mode, not
            // "NULL".
            controlMode = string.Empty;
            //创建采购订单或计划量时，判断采购选项>最高应付限价参照控制中是否已经启用，若未启用则正常生成采购订单或计划量；
            IPurchaseOption option = ServiceFactory.getService() as IPurchaseOption;
            if (!option.IsHighestPriceControl())
            {
                return true;
            }
            controlMode = option.GetHighestPriceControlMode();

            bool isControlMode = false;


            // Runs the subclass check, which adds message rows through the ref parameter; the
            // right checks below only trim columns and set the mode.
            HighestPriceControl(list, ref msgUFTable);
            string[] controlFields = MPAuthHelper.GetFieldAuth(voucherType);

            // A missing right to either price field sets the mode to "NULL" and makes the method
            // return true even when rows were found; e.g. on PU02 with no right to
            // PurchaseOrderDetails.TaxPrice, the TaxPrice column is dropped.
            if (!HasAuth(controlFields, "DiscountPrice", voucherType))
            {
                if (msgUFTable.DataTable.Columns.Contains("DiscountPrice"))
                {
                    msgUFTable.DataTable.Columns.Remove("DiscountPrice");
                }
                controlMode = "NULL";
                isControlMode = true;
            }
            if (!HasAuth(controlFields, "TaxPrice", voucherType))
            {
                controlMode = "NULL";
                isControlMode = true;
                if (msgUFTable.DataTable.Columns.Contains("TaxPrice"))
                {
                    msgUFTable.DataTable.Columns.Remove("TaxPrice");
                }
                if (msgUFTable.DataTable.Columns.Contains("TaxPrice"))
                {
                    msgUFTable.DataTable.Columns.Remove("TaxPrice");
                }
            }



            // With no offending rows the result is true with mode "NULL"; false comes back only
            // when rows exist, the control is on and both price fields are permitted.
            if (msgUFTable.Count == 0)
            {
                controlMode = "NULL";
                isControlMode = true;
            }

            return isControlMode;
        }

        /// <summary>
        /// 验证最高限价密码
        /// </summary>
        public bool VerfiyHighestPricePassWord(string passWord)
        {

            // Whether the password is accepted is decided by the account option service; this
            // method passes its answer through.
            var accountOptionService = (ServiceFactory.getService() as IAccountOptionService);
            if (accountOptionService.IsValidOfHPPassword(passWord))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 判断是否最高限价
        /// </summary>
        /// <param name="mode">Invoice:开票直接生成采购发票; NoInvoice:开票直接生成采购订单; NoCreate:开票直接生成请购单;</param>
        public static bool IsHighestPrice(FormatPrecisionHelper formatPrecisionHelper, PartnerDTO partnerDTO, InventoryDTO inventoryDTO, UnitDTO unitDTO, decimal? taxPrice, decimal? price, string mode, bool hasTax, out decimal? outHighPrice, out string priceSource)
        {
            var priceStrategyService = (ServiceFactory.getService() as IPriceStrategyService);
            // A partner with no ID is passed on as null, so the limit lookup gets no partner.
            if (partnerDTO == null || partnerDTO.ID == null)
            {
                partnerDTO = null;
            }
            // When the lookup reports failure, false is returned; outHighPrice and priceSource are
            // still assigned by this call.
            if (!priceStrategyService.GetHighestPurchasePrice(partnerDTO, inventoryDTO, unitDTO, out outHighPrice, out priceSource))
            {
                return false;
            }

            if (hasTax)
            {
                // With tax, source "01" compares the tax-inclusive price and "02" the
                // tax-exclusive price; any other source falls through to return false.
                if (priceSource == "01")
                {

                    // Only "NoInvoice" formats the candidate with FormatPrice; other modes use
                    // FormatInvoicePrice, while the limit is always formatted with FormatPrice.
                    // E.g. mode "Invoice" with source "02" compares FormatInvoicePrice(price) with
                    // FormatPrice(outHighPrice).
                    if (mode == "NoInvoice")
                    {//开票直接生成采购订单
                        if (formatPrecisionHelper.FormatPrice(taxPrice) > (formatPrecisionHelper.FormatPrice(outHighPrice)))
                        {
                            return true;
                        }

                    }
                    else
                    {
                        if (formatPrecisionHelper.FormatInvoicePrice(taxPrice) > (formatPrecisionHelper.FormatPrice(outHighPrice)))
                        {
                            return true;
                        }
                    }
                }
                if (priceSource == "02")
                {

                    if (mode == "NoInvoice")
                    {//开票直接生成采购订单
                        if (formatPrecisionHelper.FormatPrice(price) > (formatPrecisionHelper.FormatPrice(outHighPrice)))
                        {
                            return true;
                        }

                    }
                    else
                    {
                        if (formatPrecisionHelper.FormatInvoicePrice(price) > (formatPrecisionHelper.FormatPrice(outHighPrice)))
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {

                // Without tax the price source is not checked and the tax-exclusive price is
                // compared.
                if (mode == "NoInvoice")
                {//开票直接生成采购订单
                    if (formatPrecisionHelper.FormatPrice(price) > (formatPrecisionHelper.FormatPrice(outHighPrice)))
                    {
                        return true;
                    }
                }
                else
                {
                    if (formatPrecisionHelper.FormatInvoicePrice(price) > (formatPrecisionHelper.FormatPrice(outHighPrice)))
                    {
                        return true;
                    }
                }
            }



            return false;
        }

        private static bool HasAuth(string[] controlFields, string comparerValue, string voucherType)
        {
            bool hasAuth = false;
            string tableName = string.Empty;
            // Voucher types other than PU02, PU01 and OM05 leave the prefix empty, so only the
            // bare field name can match.
            switch (voucherType)
            {
                case "PU02":
                    tableName = "PurchaseOrderDetails.";
                    break;
                case "PU01":
                    tableName = "PurchaseRequisitionDetails.";
                    break;
                case "OM05":
                    tableName = "OutSourceOrderDetails.";
                    break;
            }

            // Matching is exact and case-sensitive, e.g. PU02 with DiscountPrice looks for
            // "PurchaseOrderDetails.DiscountPrice" among the granted fields.
            foreach (string controlField in controlFields)
            {
                if (controlField == tableName + comparerValue)
                {
                    hasAuth = true;
                    return hasAuth;
                }
            }

            return hasAuth;
        }        
    }
}
