// Stand-in for Ufida.T.SA.DTO.SCMSerialNumber, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SCMSerialNumber
    {
        public static void SetSnDetailListToVoucherDetail(SaleDeliveryDetailDTO detail, object temp)
        {
            throw new NotImplementedException();
        }
    }
}
