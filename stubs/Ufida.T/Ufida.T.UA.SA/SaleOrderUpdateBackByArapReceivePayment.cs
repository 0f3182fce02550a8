// Stand-in for Ufida.T.UA.SA.SaleOrderUpdateBackByArapReceivePayment, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.SA
{
    public class SaleOrderUpdateBackByArapReceivePayment
    {
        public void AddPreReceive(Ufida.T.SA.DTO.ArapReceivePaymentDTO arpDTO)
        {
            throw new NotImplementedException();
        }

        public void DeletePreReceive(Ufida.T.SA.DTO.ArapReceivePaymentDTO arpDTO)
        {
            throw new NotImplementedException();
        }

        public void ReCalculatePreReceive(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            throw new NotImplementedException();
        }
    }
}
