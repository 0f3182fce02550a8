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

        /// <summary>Whether the account set is being transferred (while it is, its settings are read only): the account option
        /// CurrentAccountTransfer set to "1".</summary>
        public static bool IsCurrentAccountTransfer()
        {
            return Ufida.T.BAP.Base.BusinessAccountInfo.IsSet("CurrentAccountTransfer");
        }
    }
}
