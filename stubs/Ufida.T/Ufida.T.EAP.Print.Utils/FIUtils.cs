// Stand-in for Ufida.T.EAP.Print.Utils.FIUtils, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Print.Utils
{
    public class FIUtils
    {
        public static bool isBuyMC()
        {
            throw new NotImplementedException();
        }
    }
}
