// Stand-in for Ufida.T.AA.UIP.Privilige.PreviligeControl, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.UIP.Privilige
{
    public class PreviligeControl
    {
        public static bool HavePrevilige(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public static string GetUserID()
        {
            throw new NotImplementedException();
        }
    }
}
