// Stand-in for Ufida.T.MP.DTO.ReCalculateLaborPriceByWorkAmountBlock, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class ReCalculateLaborPriceByWorkAmountBlock
    {
        public void Execute(Ufida.T.Process.Base.Request request)
        {
            throw new NotImplementedException();
        }
    }
}
