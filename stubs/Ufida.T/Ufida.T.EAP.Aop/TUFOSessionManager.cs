// Stand-in for Ufida.T.EAP.Aop.TUFOSessionManager, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class TUFOSessionManager
    {
        public static TUFOSession GetSession(Ufida.T.EAP.DataStruct.Context.TPSession session)
        {
            throw new NotImplementedException();
        }
    }
}
