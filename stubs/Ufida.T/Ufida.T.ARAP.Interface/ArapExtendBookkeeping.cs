// Stand-in for the receivables module's bookkeeping of sales vouchers (IArapExtendBookkeeping), which no part holds: the
// receivables module isn't here, so no delivery is booked (as AbstractSalesBP.DoAccount books nothing) and no advance
// receipt is kept.
using System.Collections.Generic;

namespace Ufida.T.ARAP.Interface
{
    public class ArapExtendBookkeeping : IArapExtendBookkeeping
    {
        /// <summary>The advance receipts that the delivery may settle against: none is kept.</summary>
        public List<Ufida.T.SA.DTO.SaleDeliveryPreReceiveDTO> FindAdvNew(object dto, Dictionary<string, string> voucherTypeDic)
        {
            return new List<Ufida.T.SA.DTO.SaleDeliveryPreReceiveDTO>();
        }

        /// <summary>Books the changed delivery again: none was booked, so nothing changes.</summary>
        public void Modify(object saleDeliveryDTO)
        {
        }
    }
}
