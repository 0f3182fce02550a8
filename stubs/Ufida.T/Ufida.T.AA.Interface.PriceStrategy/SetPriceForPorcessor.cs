// Stand-in for Ufida.T.AA.Interface.PriceStrategy.SetPriceForPorcessor, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface.PriceStrategy
{
    public class SetPriceForPorcessor
    {
        /// <summary>Gives the returned price the price found's list price (its unit price, else the price found) where it
        /// has none.</summary>
        public void Execute(Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO priceTraceDTODTO, ReturnPriceEntity newDTO, string invoiceTypeID)
        {
            if (string.IsNullOrEmpty(newDTO.UnitPrice))
            {
                newDTO.UnitPrice = Convert.ToString(priceTraceDTODTO.UnitPrice ?? (decimal?)priceTraceDTODTO.LastPrice);
            }
        }
    }
}
