// Stand-in for Ufida.T.EAP.Print.Utils.TUFOPrintHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Print.Utils
{
    public class TUFOPrintHelper
    {
        public static bool IsTplusBrowser()
        {
            throw new NotImplementedException();
        }
    }
}
