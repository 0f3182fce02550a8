// Stand-in for Ufida.T.EAP.Privilege.Interface.ICSPService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface ICSPService
    {
        bool CheckAccountHasOrg(string datasource);
    }
}
