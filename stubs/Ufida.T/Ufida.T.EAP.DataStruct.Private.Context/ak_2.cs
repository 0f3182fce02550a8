// Stand-in for Ufida.T.EAP.DataStruct.Private.Context.ak<T1,T2>, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.DataStruct.Private.Context
{
    public class ak<T1, T2>
    {
        public ak()
        {
        }

        public ak(Dictionary<string, string> collection, bool enabled)
        {
            throw new NotImplementedException();
        }
    }
}
