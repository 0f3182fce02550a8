// Stand-in for Ufida.T.SA.DTO.SCMQuantityPriceAlgorithm, which no part holds: a voucher's lines' prices and amounts,
// computed from what each line gives, as the sales vouchers' processes call it.
using System;
using System.Collections;
using System.Linq;
using Ufida.T.SCM.Base;

namespace Ufida.T.SA.DTO
{
    public class SCMQuantityPriceAlgorithm
    {
        private readonly Ufida.T.EAP.Domains.DTO voucher;
        private readonly Func<Ufida.T.EAP.Domains.DTO, IEnumerable> lines;
        private readonly Func<dynamic, dynamic> unitOf;

        public SCMQuantityPriceAlgorithm()
        {
        }

        /// <summary>The voucher, its type, its lines, and the unit that a line of an inventory takes where it names none.</summary>
        public SCMQuantityPriceAlgorithm(Ufida.T.EAP.Domains.DTO dto, string voucherTypeCode, Func<Ufida.T.EAP.Domains.DTO, System.Collections.IEnumerable> p2, Func<dynamic, dynamic> p3)
        {
            voucher = dto;
            lines = p2;
            unitOf = p3;
        }

        /// <summary>Each line: its unit (the inventory's, where none); from its price with tax (else its price without tax, else
        /// its amount with tax) and its tax rate, the other price and its amounts with and without tax and its tax, in the
        /// voucher's currency (Orig*) and in the native one (at the voucher's exchange rate). The head's amounts are their sums.</summary>
        public void Algorithm()
        {
            decimal rate = (decimal?)voucher.GetFieldValue("ExchangeRate") ?? decimal.One;
            decimal origTaxAmount = 0, origAmount = 0;
            foreach (Ufida.T.EAP.Domains.DTO line in lines(voucher))
            {
                object inventory = line.GetFieldValue("Inventory");
                if (line.GetFieldValue("Unit") == null && inventory != null)
                {
                    line.SetFieldValue("Unit", (object)unitOf(inventory));
                }
                decimal? quantity = (decimal?)line.GetFieldValue("Quantity");
                decimal taxRate = (decimal?)line.GetFieldValue("TaxRate") ?? decimal.Zero;
                decimal? taxPrice = (decimal?)line.GetFieldValue("OrigTaxPrice");
                decimal? price = (decimal?)line.GetFieldValue("OrigDiscountPrice");
                decimal? taxAmount = (decimal?)line.GetFieldValue("OrigTaxAmount");
                if (taxPrice == null)
                {
                    taxPrice = price != null ? price * (1 + taxRate) : quantity != null && quantity != 0 ? taxAmount / quantity : null;
                }
                if (taxPrice == null)
                {
                    continue;
                }
                price = price ?? taxPrice / (1 + taxRate);
                taxAmount = SCMFormat.FormatAmount(quantity * taxPrice);
                decimal amount = SCMFormat.FormatAmount(taxAmount / (1 + taxRate));
                Set(line, "Orig", SCMFormat.FormatPrice(taxPrice), SCMFormat.FormatPrice(price), taxAmount.Value, amount);
                Set(line, "", SCMFormat.FormatPrice(taxPrice * rate), SCMFormat.FormatPrice(price * rate),
                    SCMFormat.FormatAmount(taxAmount * rate), SCMFormat.FormatAmount(amount * rate));
                origTaxAmount += taxAmount.Value;
                origAmount += amount;
            }
            voucher.SetFieldValue("OrigTaxAmount", (decimal?)origTaxAmount);
            voucher.SetFieldValue("OrigAmount", (decimal?)origAmount);
            voucher.SetFieldValue("TaxAmount", (decimal?)SCMFormat.FormatAmount(origTaxAmount * rate));
            voucher.SetFieldValue("Amount", (decimal?)SCMFormat.FormatAmount(origAmount * rate));
        }

        private static void Set(Ufida.T.EAP.Domains.DTO line, string prefix, decimal? taxPrice, decimal? price, decimal taxAmount, decimal amount)
        {
            line.SetFieldValue(prefix + "TaxPrice", taxPrice);
            line.SetFieldValue(prefix + "DiscountPrice", price);
            line.SetFieldValue(prefix + "TaxAmount", (decimal?)taxAmount);
            line.SetFieldValue(prefix + "DiscountAmount", (decimal?)amount);
            line.SetFieldValue(prefix + "Tax", (decimal?)(taxAmount - amount));
        }
    }
}
