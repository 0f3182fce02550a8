// Stand-in for Ufida.T.UIP.Util.HelpControl, which no part holds: written from its callers.
using System;

namespace Ufida.T.UIP.Util
{
    public class HelpControl
    {
        public static void PutContainer(object form, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
