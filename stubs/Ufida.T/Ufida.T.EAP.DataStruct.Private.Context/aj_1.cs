// Stand-in for Ufida.T.EAP.DataStruct.Private.Context.aj<T>, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.DataStruct.Private.Context
{
    public class aj<T>
    {
        public aj()
        {
        }

        public aj(Dictionary<string, object> controlOperation)
        {
            throw new NotImplementedException();
        }
    }
}
