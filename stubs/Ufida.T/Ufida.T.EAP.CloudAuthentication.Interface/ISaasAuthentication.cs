// Stand-in for Ufida.T.EAP.CloudAuthentication.Interface.ISaasAuthentication: the cloud purchases (cards and keys) bound to the tenant.
using System.Collections.Generic;
using System.Data;
using Ufida.T.EAP.DataStruct.Context;

namespace Ufida.T.EAP.CloudAuthentication.Interface
{
    public interface ISaasAuthentication
    {
        void BindBuyInfoByCardNo(Dictionary<string, object> buyInfo);

        void UnBindBuyInfoByCardNo(Dictionary<string, object> buyInfo);

        DataTable GetSaasAuthenticationInfoByCDKey(string cdKey);

        VersionTypeEnum? GetVersionType(string cardNo, string cdKey, out string errMsg);

        int GetUsers(string accTrueId);
    }
}
