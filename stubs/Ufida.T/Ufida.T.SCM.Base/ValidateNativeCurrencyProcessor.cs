// Stand-in for Ufida.T.SCM.Base.ValidateNativeCurrencyProcessor, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

using Ufida.T.SCM.BusinessApplication.Processor;

namespace Ufida.T.SCM.Base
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

        public void Execute(Ufida.T.SA.DTO.SaleQuotationDTO transfDTO)
        {
            throw new NotImplementedException();
        }
    }
}
