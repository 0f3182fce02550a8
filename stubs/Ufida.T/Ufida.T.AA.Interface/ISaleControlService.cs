// Stand-in for Ufida.T.AA.Interface.ISaleControlService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface ISaleControlService
    {
        Ufida.T.AA.DTO.SalePromotionInfoDTO GetSinglePromotionPresentInfo(Ufida.T.EAP.Domains.DTO newSaleDTO, string promotionVoucherID);

        void LowestSalePriceControlForImport(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);

        void CreditControlNoInteractive(object voucherDTO, object code);
    }
}
