// Stand-in for Ufida.T.EAP.Privilege.Interface.IPushMessageService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IPushMessageService
    {
        void PushMessage(object p0, string esnsessionid, IDictionary<string, object> kProperties);

        string GetUserName(string userId, string dsName);
    }
}
