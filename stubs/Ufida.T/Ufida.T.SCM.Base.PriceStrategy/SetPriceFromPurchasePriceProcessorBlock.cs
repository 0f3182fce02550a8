// Stand-in for Ufida.T.SCM.Base.PriceStrategy.SetPriceFromPurchasePriceProcessorBlock, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base.PriceStrategy
{
    public class SetPriceFromPurchasePriceProcessorBlock
    {
        public void Execute(Ufida.T.Process.Base.Request request)
        {
            throw new NotImplementedException();
        }
    }
}
