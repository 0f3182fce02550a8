// Stand-in for Ufida.T.SA.DTO.CustomerInventoryCodeProcessor, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class CustomerInventoryCodeProcessor
    {
        public void Execute(object detailDto)
        {
            throw new NotImplementedException();
        }
    }
}
