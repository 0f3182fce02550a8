// Stand-in for Ufida.T.SA.DTO.SetPriceZeroProcessor, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SetPriceZeroProcessor
    {
        public void Execute(object detailDto)
        {
            throw new NotImplementedException();
        }
    }
}
