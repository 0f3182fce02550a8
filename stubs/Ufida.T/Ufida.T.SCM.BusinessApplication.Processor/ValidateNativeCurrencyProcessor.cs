// Stand-in for Ufida.T.SCM.BusinessApplication.Processor.ValidateNativeCurrencyProcessor, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SCM.BusinessApplication.Processor
{
    public class ValidateNativeCurrencyProcessor
    {
        public ValidateNativeCurrencyProcessor()
        {
        }

        public ValidateNativeCurrencyProcessor(Dictionary<string, object> p0)
        {
            throw new NotImplementedException();
        }

        public void Execute()
        {
            throw new NotImplementedException();
        }
    }
}
