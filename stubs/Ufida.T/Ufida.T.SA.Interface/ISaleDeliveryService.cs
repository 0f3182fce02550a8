// Stand-in for Ufida.T.SA.Interface.ISaleDeliveryService, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.Interface
{
    public interface ISaleDeliveryService
    {
        dynamic FindHeadDTO(string p0);

        object FindById(string p0);

        void UpdateBackDistributionSaleVoucherInfo(object partCodes, Ufida.T.SA.DTO.DistributionUpdateBackVoucherEntity distributionInfo);

        bool IsExecuting(object orgInv);

        Ufida.T.EAP.Data.UFTable[] FindHistoryPrice(string p0, bool isWithTax);
    }
}
