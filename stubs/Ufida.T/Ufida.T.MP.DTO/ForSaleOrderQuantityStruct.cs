// Stand-in for Ufida.T.MP.DTO.ForSaleOrderQuantityStruct, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class ForSaleOrderQuantityStruct
    {
        public ForSaleOrderQuantityStruct()
        {
        }

        public ForSaleOrderQuantityStruct(ITimeAqOption option)
        {
            throw new NotImplementedException();
        }

        public string GenerateDeductAqSql()
        {
            throw new NotImplementedException();
        }
    }
}
