/*
 * Checks MRP purchase suggestions against highest-price limits and adds one message row per
 * offending line. Before each check, the line's original-currency prices are converted to
 * native-currency prices and written back onto the DTO, and IsHighestPrice from the base class
 * receives those native values. Deleted lines are skipped and do not advance the row counter.
 */
using System;
using System.Collections.Generic;
using Ufida.T.MP.DTO;
using Ufida.T.SCM.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.BE;

namespace Ufida.T.MP.BP
{
    public class MrpHighestPriceControlForPurchaseOrder : AbstractHighestPriceControl<MRPSuggestionDTO>
    {
        /// <summary>
        /// 转换单价为本位币单价
        /// </summary>
        /// <param name="detailDTO"></param>
        private void FromOriginalityToNative(SCMVoucherDetailBaseDTO detailDTO)
        {
            Ufida.T.AA.DTO.CurrencyDTO curencyDto = detailDTO.GetFieldValue("Currency") as Ufida.T.AA.DTO.CurrencyDTO;
            decimal origTaxPriceValue;
            // A missing or unparsable field leaves the value at 0, because TryParse sets its
            // output to zero on failure.
            decimal.TryParse(Convert.ToString(detailDTO.GetFieldValue("OrigDiscountPrice")), out origTaxPriceValue);
            decimal origPriceValue;
            decimal.TryParse(Convert.ToString(detailDTO.GetFieldValue("OrigTaxPrice")), out origPriceValue);
            decimal? nativePrice = null;
            decimal? nativeTaxPrice = null;
            // A rate of exactly 1 ignores the calculation direction and only formats the prices.
            if (1 == curencyDto.ExchangeRate)
            {
                nativePrice = SCMFormat.FormatPrice(origTaxPriceValue);
                nativeTaxPrice = SCMFormat.FormatPrice(origPriceValue);
            }
            else if ("88".Equals(curencyDto.CalDirection.Id))
            {
                nativePrice = SCMFormat.FormatPrice(origTaxPriceValue * curencyDto.ExchangeRate);
                nativeTaxPrice = SCMFormat.FormatPrice(origPriceValue * curencyDto.ExchangeRate);
            }
            else if ("118".Equals(curencyDto.CalDirection.Id))
            {
                nativePrice = SCMFormat.FormatPrice(origTaxPriceValue / curencyDto.ExchangeRate);
                nativeTaxPrice = SCMFormat.FormatPrice(origPriceValue / curencyDto.ExchangeRate);
            }
            // If the rate is not 1 and the direction matches neither id, both values stay null,
            // and null is written into both native fields.
            detailDTO.SetFieldValue("DiscountPrice", nativePrice);
            detailDTO.SetFieldValue("TaxPrice", nativeTaxPrice);
        }

        /// <summary>
        /// 单价超高限制
        /// </summary>
        /// <param name="list"></param>
        /// <param name="msgUFTable"></param>
        public override void HighestPriceControl(IList<MRPSuggestionDTO> list, ref Ufida.T.EAP.Data.UFTable msgUFTable)
        {
            bool isTaxOn = false;
            bool verificationSuccess = false;
            int i = 1;
            decimal? priceOrByPrice;
            string lineInfo = String.Empty;
            string unitPricePrecision = MPOption.GetUnitPriceDecimalDigits().ToString();//单价小数位数（主库）   
            FormatPrecisionHelper fmth = new FormatPrecisionHelper();
            foreach (var iteam in list)
            {
                if (iteam.Status != DTOStatus.Deleted)
                {
                    // Must run before the reads below, because they take the native prices this
                    // call just wrote.
                    this.FromOriginalityToNative(iteam);
                    // TaxPrice is passed as the price argument and DiscountPrice as the tax price
                    // argument, the same positions where the PRA controls pass their TaxPrice and
                    // Price.
                    decimal? price = iteam.GetFieldValue("TaxPrice") as decimal?;
                    decimal? taxPrice = iteam.GetFieldValue("DiscountPrice") as decimal?;
                    // Whether purchase tax applies is looked up per line from the line's partner
                    // id.
                    isTaxOn = MPOption.HasTaxOnPurchase(iteam.IdPartner);
                    // Only the ID, code and name of the line's inventory are copied into a new
                    // InventoryDTO for the check.
                    Ufida.T.EAP.Domains.DTO tempDTO = iteam.GetFieldValue("Inventory") as Ufida.T.EAP.Domains.DTO;
                    Ufida.T.AA.DTO.InventoryDTO myInventoryDTO = new Ufida.T.AA.DTO.InventoryDTO();
                    myInventoryDTO.ID = tempDTO.ID;
                    myInventoryDTO.Code = tempDTO.Code;
                    myInventoryDTO.Name = tempDTO.Name;
                    if (IsHighestPrice(fmth, iteam.Partner, myInventoryDTO, iteam.Unit, price, taxPrice, "NoInvoice", isTaxOn, out priceOrByPrice, out lineInfo))
                    {
                        verificationSuccess = true;
                    }
                    // The flag is reset after each row, so each line is reported only on its own
                    // result.
                    if (verificationSuccess)
                    {
                        System.Data.DataRow dr = msgUFTable.DataTable.NewRow();
                        dr[0] = i;
                        // Partner is optional here; with no partner, the name column is left
                        // unset.
                        if (iteam.Partner != null)
                        {
                            dr[1] = iteam.Partner.Name;
                        }
                        dr[2] = tempDTO.Name;
                        dr[3] = iteam.Unit.Name;
                        // The table shows the original-currency prices, while the check used the
                        // converted native prices; column 6 holds the priceOrByPrice that
                        // IsHighestPrice returned.
                        dr[4] = iteam.OrigDiscountPrice;
                        dr[5] = iteam.OrigTaxPrice;
                        dr[6] = priceOrByPrice;
                        msgUFTable.DataTable.Rows.Add(dr);
                        verificationSuccess = false;
                    }
                    i++;
                }
            }
        }
    }
}
