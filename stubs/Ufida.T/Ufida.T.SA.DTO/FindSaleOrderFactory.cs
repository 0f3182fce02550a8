// Stand-in for Ufida.T.SA.DTO.FindSaleOrderFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class FindSaleOrderFactory
    {
        public static dynamic GetFindForSelectionInstance(object code, object destBusiType)
        {
            throw new NotImplementedException();
        }
    }
}
