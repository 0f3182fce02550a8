// Stand-in for Ufida.T.EAP.DataStruct.Context.DSTInteract, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class DSTInteract
    {
        public DSTResponseContent OpenDSTMainUser(string orgId, bool isClean)
        {
            throw new NotImplementedException();
        }
    }
}
