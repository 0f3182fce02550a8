// Stand-in for Ufida.T.UIP.Util.STUtil, which no part holds: written from its callers.
using System;

namespace Ufida.T.UIP.Util
{
    public class STUtil
    {
        public static string GetInventoryOQL()
        {
            throw new NotImplementedException();
        }

        public static dynamic GetDefaultBom(string inventoryID)
        {
            throw new NotImplementedException();
        }
    }
}
