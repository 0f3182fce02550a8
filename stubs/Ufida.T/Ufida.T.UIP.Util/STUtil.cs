// Stand-in for Ufida.T.UIP.Util.STUtil, which no part holds: written from its callers.
using System;

namespace Ufida.T.UIP.Util
{
    public class STUtil
    {
        /// <summary>The inventories that the stock pages offer: those not disabled, within the user's rights on the
        /// inventory archive (241).</summary>
        public static string GetInventoryOQL()
        {
            return "InventoryDTO.Disabled=0 AND " + new Ufida.T.UIP.Privilege.PrivilegeManager().GetAuthString("241");
        }

        public static dynamic GetDefaultBom(string inventoryID)
        {
            throw new NotImplementedException();
        }
    }
}
