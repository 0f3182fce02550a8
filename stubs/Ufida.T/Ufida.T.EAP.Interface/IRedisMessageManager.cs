// Stand-in for Ufida.T.EAP.Interface.IRedisMessageManager, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Interface
{
    public interface IRedisMessageManager
    {
        void PubRefreshMsg(List<Ufida.T.EAP.Aop.MsgBody> list);
    }
}
