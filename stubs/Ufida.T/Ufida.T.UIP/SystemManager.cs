// Stand-in for Ufida.T.UIP.SystemManager, which no part holds: written from its callers.
using System;

namespace Ufida.T.UIP
{
    public class SystemManager
    {
        public static void RegisterDecimalDigit(System.Web.UI.Page page)
        {
            throw new NotImplementedException();
        }
    }
}
