// Stand-in for Ufida.T.SCM.Base.SetFreeitemsProcessor, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

using Ufida.T.SCM.BusinessApplication.Processor;

namespace Ufida.T.SCM.Base
{
    public class SetFreeitemsProcessor
    {
        public SetFreeitemsProcessor()
        {
        }

        public SetFreeitemsProcessor(Dictionary<string, object> p0)
        {
            throw new NotImplementedException();
        }

        public void Execute()
        {
            throw new NotImplementedException();
        }

        public void Execute(Ufida.T.SA.DTO.SaleQuotationDetailDTO _dtoDetailBase, Ufida.T.SA.DTO.SaleQuotationDetailDTO _dtoDetail)
        {
            throw new NotImplementedException();
        }
    }
}
