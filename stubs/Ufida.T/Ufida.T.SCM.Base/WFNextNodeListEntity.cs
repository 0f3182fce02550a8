// Stand-in for Ufida.T.SCM.Base.WFNextNodeListEntity, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class WFNextNodeListEntity
    {
        public static dynamic GetInstance(Ufida.T.EAP.WF.DTO.WFUserSelNodeInfo node)
        {
            throw new NotImplementedException();
        }
    }
}
