// Stand-in for Ufida.T.SA.DTO.SaleOrderValidate, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SaleOrderValidate
    {
        public void SetExcutedDetailTable(Dictionary<string, SaleOrderDTO> dtoList)
        {
            throw new NotImplementedException();
        }

        public void IsExecuted(SaleOrderDTO saleOrderDTO)
        {
            throw new NotImplementedException();
        }

        public void Validate()
        {
            throw new NotImplementedException();
        }

        public void AddErrMessage(string p0, object[] p1)
        {
            throw new NotImplementedException();
        }
    }
}
