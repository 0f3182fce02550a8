// Stand-in for Ufida.T.SA.DTO.B2BGetRetrunOrderExecuteQuantity, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class B2BGetRetrunOrderExecuteQuantity
    {
        public void UpdateStockQuantity()
        {
            throw new NotImplementedException();
        }
    }
}
