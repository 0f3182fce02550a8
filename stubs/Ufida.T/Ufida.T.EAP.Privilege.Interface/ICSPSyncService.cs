// Stand-in for Ufida.T.EAP.Privilege.Interface.ICSPSyncService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface ICSPSyncService
    {
        bool CheckCSPConnection();
    }
}
