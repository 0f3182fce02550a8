// Stand-in for Ufida.T.ARAP.Interface.IArapExtendBookkeeping, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.ARAP.Interface
{
    public interface IArapExtendBookkeeping
    {
        List<Ufida.T.SA.DTO.SaleDeliveryPreReceiveDTO> FindAdvNew(object dto, Dictionary<string, string> voucherTypeDic);

        void Modify(object saleDeliveryDTO);
    }
}
