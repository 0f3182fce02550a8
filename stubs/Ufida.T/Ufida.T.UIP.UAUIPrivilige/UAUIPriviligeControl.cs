// Stand-in for Ufida.T.UIP.UAUIPrivilige.UAUIPriviligeControl, which no part holds: written from its callers.
using System;

namespace Ufida.T.UIP.UAUIPrivilige
{
    public class UAUIPriviligeControl
    {
        public static bool HavePrevilige(string p0, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
