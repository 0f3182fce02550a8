// Stand-in for Ufida.T.EAP.Print.Utils.TUFOPrintHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Print.Utils
{
    public class TUFOPrintHelper
    {
        /// <summary>Whether the request comes from the product's own desktop browser, a host program that is not rebuilt:
        /// never; the pages take a plain browser's path.</summary>
        public static bool IsTplusBrowser()
        {
            return false;
        }
    }
}
