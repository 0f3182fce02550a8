using System.Collections.Generic;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.VCache;

namespace Ufida.T.SM.UIP
{
    /// <summary>
    /// The rest of CreateAccountController that its calls name: the cloud-platform check as the string flag that ReActive
    /// compares, and the clearing of the cached purchase information.
    /// </summary>
    public partial class CreateAccountController
    {
        /// <summary>"1" on the cloud platform's client (IsHuaWeiCloud), "0" otherwise.</summary>
        private string IsHuaweiCloud()
        {
            return IsHuaWeiCloud() ? "1" : "0";
        }

        /// <summary>
        /// Drops the purchase information cached for the session (the "_BusiInfo_Key" cache that OptionsPage reads), so
        /// that it is read anew after a purchase is bound or unbound; with account ids, also each account's.
        /// </summary>
        private void ClearBuyInfosCache(List<string> accountIds = null)
        {
            if (TPContext.Current != null && TPContext.Current.User != null)
            {
                CacheManager.RemoveCache(TPContext.Current.User.SessionID + "_BusiInfo_Key");
            }
            foreach (string accountId in accountIds ?? new List<string>())
            {
                CacheManager.RemoveCache(accountId + "_BusiInfo_Key");
            }
        }
    }
}
