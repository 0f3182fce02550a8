// Stand-in for Ufida.T.SA.DTO.MBSaleOrderForSearch, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class MBSaleOrderForSearch
    {
        public void SetRefPrice(SaleOrderDTO soOrderDTO)
        {
            throw new NotImplementedException();
        }
    }
}
