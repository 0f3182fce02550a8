// Stand-in for Ufida.T.EAP.Aop.GroupItemInfoCollection, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Aop
{
    public class GroupItemInfoCollection
    {
        public IEnumerator<dynamic> GetEnumerator()
        {
            throw new NotImplementedException();
        }
    }
}
