// Stand-in for Ufida.T.SCM.Base.ValidateBaseInfoAuthProcessor, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SCM.Base
{
    public class ValidateBaseInfoAuthProcessor
    {
        public ValidateBaseInfoAuthProcessor()
        {
        }

        public ValidateBaseInfoAuthProcessor(Dictionary<string, object> p0)
        {
            throw new NotImplementedException();
        }

        public void Execute()
        {
            throw new NotImplementedException();
        }

        public void Execute(Ufida.T.SA.DTO.SaleQuotationDTO _dto)
        {
            throw new NotImplementedException();
        }
    }
}
