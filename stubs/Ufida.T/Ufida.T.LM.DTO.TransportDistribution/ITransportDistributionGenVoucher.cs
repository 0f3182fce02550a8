// Stand-in for Ufida.T.LM.DTO.TransportDistribution.ITransportDistributionGenVoucher, which no part holds: written from its callers.
using System;

namespace Ufida.T.LM.DTO.TransportDistribution
{
    public interface ITransportDistributionGenVoucher
    {
        void GenVoucher(Ufida.T.SA.DTO.SaleOrderDTO dtoOk);

        void HandleRedVoucherProperty(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO, string p1, Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO2, object p3);
    }
}
