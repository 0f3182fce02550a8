// Stand-in for Ufida.T.Process.Base.TaxRateChangeProcessor, which no part holds: written from its callers.
using System;

namespace Ufida.T.Process.Base
{
    public class TaxRateChangeProcessor
    {
        public void Execute(Request request2)
        {
            throw new NotImplementedException();
        }
    }
}
