// Stand-in for Ufida.T.BAP.Base.VoucherAPI.SaleOrderExternalVoucherQuery, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.BAP.Base.VoucherAPI
{
    public class SaleOrderExternalVoucherQuery
    {
        public SaleOrderExternalVoucherQuery()
        {
        }

        public SaleOrderExternalVoucherQuery(string whereSql, IList<Ufida.T.SA.DTO.SeachItemDTO> queryParam)
        {
            throw new NotImplementedException();
        }

        public dynamic QueryExecutingUFTable()
        {
            throw new NotImplementedException();
        }
    }
}
