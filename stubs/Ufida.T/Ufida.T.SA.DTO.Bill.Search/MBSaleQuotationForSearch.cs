// Stand-in for Ufida.T.SA.DTO.Bill.Search.MBSaleQuotationForSearch, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO.Bill.Search
{
    public class MBSaleQuotationForSearch
    {
        public void SetRefPrice(Ufida.T.SA.DTO.SaleQuotationDTO soQuotationDTO)
        {
            throw new NotImplementedException();
        }
    }
}
