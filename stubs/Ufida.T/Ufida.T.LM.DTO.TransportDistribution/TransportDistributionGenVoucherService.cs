// Stand-in for the logistics module's generation of distribution vouchers (ITransportDistributionGenVoucher), which no
// part holds: it keeps, in memory, the orders that it is asked to make distribution vouchers for; the distribution
// vouchers themselves belong to the logistics module, which isn't here.
using System.Collections.Generic;

namespace Ufida.T.LM.DTO.TransportDistribution
{
    public class TransportDistributionGenVoucherService : ITransportDistributionGenVoucher
    {
        /// <summary>The orders handed over, with what was asked.</summary>
        public readonly List<object[]> Handed = new List<object[]>();

        public void GenVoucher(Ufida.T.SA.DTO.SaleOrderDTO dtoOk)
        {
            Handed.Add(new object[] { "GenVoucher", dtoOk });
        }

        /// <summary>A red (return) voucher's distribution properties: only an order generated from a distribution has them.</summary>
        public void HandleRedVoucherProperty(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO, string p1, Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO2, object p3)
        {
            Handed.Add(new object[] { "HandleRedVoucherProperty", saleOrderDTO, p1 });
        }

        /// <summary>The same for a delivery.</summary>
        public void HandleRedVoucherProperty(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO, string p1, Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO2)
        {
            Handed.Add(new object[] { "HandleRedVoucherProperty", saleDeliveryDTO, p1 });
        }
    }
}
