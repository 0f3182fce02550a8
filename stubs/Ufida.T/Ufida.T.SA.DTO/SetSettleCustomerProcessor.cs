// Stand-in for Ufida.T.SA.DTO.SetSettleCustomerProcessor, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SetSettleCustomerProcessor
    {
        public void Execute(object totalDto)
        {
            throw new NotImplementedException();
        }
    }
}
