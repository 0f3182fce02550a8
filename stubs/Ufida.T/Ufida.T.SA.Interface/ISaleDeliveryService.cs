// Stand-in for Ufida.T.SA.Interface.ISaleDeliveryService, which no part holds: the sale delivery service (written from
// its callers), which 006's SaleDeliveryBP implements.
using System;

namespace Ufida.T.SA.Interface
{
    public interface ISaleDeliveryService
    {
        dynamic FindHeadDTO(object id);

        Ufida.T.SA.DTO.SaleDeliveryDTO FindById(object id);

        void UpdateBackDistributionSaleVoucherInfo(object partCodes, Ufida.T.SA.DTO.DistributionUpdateBackVoucherEntity distributionInfo);

        bool IsExecuting(object orgInv);

        Ufida.T.EAP.Data.UFTable[] FindHistoryPrice(string p0, bool isWithTax);
    }
}
