// Stand-in for Ufida.T.EAP.Privilege.Interface.IFunctionAuthService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IFunctionAuthService
    {
        bool IsSetupMarketOrgan();

        string GetFilterCantAuth(string actorID);

        string GetFinanceMultiOrganMenueAuthSql(string actorID);

        dynamic MulitOrgOptionValues();
    }
}
