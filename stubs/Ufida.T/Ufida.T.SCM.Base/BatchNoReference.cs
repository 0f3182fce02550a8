// Stand-in for the supply chain's batch reference (batch stock lookup by warehouse and batch), which no part holds; no batch stock is kept.
using System;
using System.Collections.Generic;

namespace Ufida.T.SCM.Base
{
    public static class BatchNoReference
    {
        public static Dictionary<string, object> BatchValidate(Ufida.T.AA.DTO.BatchDispatchDTO batchDispatch)
        {
            throw new NotImplementedException();
        }
    }
}
