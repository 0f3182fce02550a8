// Stand-in for Ufida.T.SA.DTO.MBSaleOrderBPForValidate, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class MBSaleOrderBPForValidate
    {
        public void Validate(SaleOrderDTO soDto)
        {
            throw new NotImplementedException();
        }

        public bool IsExit(string externalCode, bool p1)
        {
            throw new NotImplementedException();
        }
    }
}
