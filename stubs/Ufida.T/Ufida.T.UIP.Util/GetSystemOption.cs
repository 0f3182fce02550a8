// Stand-in for Ufida.T.UIP.Util.GetSystemOption, which no part holds: the account set's system options that the pages ask for.
using System;

namespace Ufida.T.UIP.Util
{
    public static class GetSystemOption
    {
        /// <summary>Whether inventories are kept in classes: the account option HasInventoryClassified set to "1".</summary>
        public static bool HasInventoryClassified()
        {
            return Ufida.T.BAP.Base.BusinessAccountInfo.IsSet("HasInventoryClassified");
        }

        public static bool IsCurrentAccountTransfer()
        {
            throw new NotImplementedException();
        }
    }
}
