// Stand-in for Ufida.T.EAP.Privilege.Interface.IStatistic, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IStatistic
    {
        dynamic RecordAction(string actionId, Ufida.T.EAP.DataStruct.Context.UserInfo userinfo, ClientType clientType, int p3);
    }
}
