// Stand-in for the cloud purchase service (ISaasAuthentication), a billing service: it answers unpaid. No card is bought,
// so none binds and no key has an edition.
using System;
using System.Collections.Generic;
using System.Data;
using Ufida.T.EAP.DataStruct.Context;

namespace Ufida.T.EAP.CloudAuthentication.Interface
{
    public class SaasAuthenticationService : ISaasAuthentication
    {
        public void BindBuyInfoByCardNo(Dictionary<string, object> buyInfo)
        {
            throw new InvalidOperationException("No purchase of the card " + buyInfo["cardNo"] + " is paid.");
        }

        public void UnBindBuyInfoByCardNo(Dictionary<string, object> buyInfo)
        {
            throw new InvalidOperationException("No purchase of the card " + buyInfo["cardNo"] + " is bound.");
        }

        public DataTable GetSaasAuthenticationInfoByCDKey(string cdKey)
        {
            DataTable table = new DataTable();
            table.Columns.Add("accountId");
            return table;
        }

        public VersionTypeEnum? GetVersionType(string cardNo, string cdKey, out string errMsg)
        {
            errMsg = "No purchase of the card " + cardNo + " is paid.";
            return null;
        }

        /// <summary>The users that the account set's purchase licenses: none is paid, so 0.</summary>
        public int GetUsers(string accTrueId)
        {
            return 0;
        }
    }
}
