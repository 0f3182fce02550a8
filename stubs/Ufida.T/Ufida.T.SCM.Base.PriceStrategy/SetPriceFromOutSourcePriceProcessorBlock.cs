// Stand-in for Ufida.T.SCM.Base.PriceStrategy.SetPriceFromOutSourcePriceProcessorBlock, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base.PriceStrategy
{
    public class SetPriceFromOutSourcePriceProcessorBlock
    {
        public void Execute(Ufida.T.Process.Base.Request request)
        {
            throw new NotImplementedException();
        }
    }
}
