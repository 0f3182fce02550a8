// Stand-in for Ufida.T.EAP.DataStruct.Context.BindingUtility, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class BindingUtility
    {
        public string Unregister(object orgId, object accountTrueID, object p2, string appKey, string appSecret)
        {
            throw new NotImplementedException();
        }
    }
}
