/*
 * Checks PRA purchase suggestions bound for purchase orders against highest-price limits and
 * appends a message row for each line that exceeds them. Prices are used as stored on the
 * suggestion, with no currency conversion. Deleted lines are skipped and do not take a row number.
 */
using System;
using System.Collections.Generic;
using Ufida.T.MP.DTO;
using Ufida.T.SCM.DTO;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.BE;
using Ufida.T.AA.DTO;

namespace Ufida.T.MP.BP
{
    public class PraHighestPriceControlForPurchaseOrder : AbstractHighestPriceControl<PraPurSuggestion2PurOrderDTO>
    {
        /// <summary>
        /// 单价超高限制
        /// </summary>
        /// <param name="list"></param>
        /// <param name="msgUFTable"></param>
        public override void HighestPriceControl(IList<PraPurSuggestion2PurOrderDTO> list, ref Ufida.T.EAP.Data.UFTable msgUFTable)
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
                    // Purchase tax is looked up per line from its partner id, and the line's
                    // inventory is then reduced to ID, code and name for the check.
                    isTaxOn = MPOption.HasTaxOnPurchase(iteam.Idpartner);
                    Ufida.T.EAP.Domains.DTO tempDTO = iteam.GetFieldValue("Inventory") as Ufida.T.EAP.Domains.DTO;
                    Ufida.T.AA.DTO.InventoryDTO myInventoryDTO = new Ufida.T.AA.DTO.InventoryDTO();
                    myInventoryDTO.ID = tempDTO.ID;
                    myInventoryDTO.Code = tempDTO.Code;
                    myInventoryDTO.Name = tempDTO.Name;
                    // TaxPrice and Price are passed in that order, with the fixed literal
                    // "NoInvoice" as the seventh argument; the flag is reset after the row is
                    // added.
                    if (IsHighestPrice(fmth, iteam.Partner, myInventoryDTO, iteam.Unit, iteam.TaxPrice, iteam.Price, "NoInvoice", isTaxOn, out priceOrByPrice, out lineInfo))
                    {
                        verificationSuccess = true;
                    }
                    if (verificationSuccess)
                    {
                        System.Data.DataRow dr = msgUFTable.DataTable.NewRow();
                        dr[0] = i;
                        // The partner name is read directly, so a reported line must have a
                        // Partner.
                        dr[1] = iteam.Partner.Name;
                        dr[2] = tempDTO.Name;
                        dr[3] = iteam.Unit.Name;
                        // Columns 4 and 5 hold Price and TaxPrice, and column 6 holds the value
                        // IsHighestPrice returned through priceOrByPrice.
                        dr[4] = iteam.Price;
                        dr[5] = iteam.TaxPrice;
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
