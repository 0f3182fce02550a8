// Stand-in for Ufida.T.AA.Interface.PriceStrategy.IPriceStrategyService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface.PriceStrategy
{
    public interface IPriceStrategyService
    {
        bool GetHighestPurchasePrice(Ufida.T.MP.DTO.PartnerDTO partnerDTO, Ufida.T.AA.DTO.InventoryDTO inventoryDTO, Ufida.T.AA.DTO.UnitDTO unitDTO, out decimal? outHighPrice, out string priceSource);

        Ufida.T.AA.DTO.PriceStrategy.PriceTraceDTO GetPurchasePrice(object idpartner, object idinventory, object idunit, object p3, decimal? inventoryCount, object idMarketingOrgan);
    }
}
