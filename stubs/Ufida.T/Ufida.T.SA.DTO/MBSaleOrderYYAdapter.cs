// Stand-in for Ufida.T.SA.DTO.MBSaleOrderYYAdapter, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class MBSaleOrderYYAdapter
    {
        public SaleOrderDTO Request(SaleOrderDTO redOrigDto)
        {
            throw new NotImplementedException();
        }
    }
}
