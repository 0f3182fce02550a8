// Stand-in for Ufida.T.EAP.Utils.Security.SecurityExtension, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Utils.Security
{
    public class SecurityExtension
    {
        public static int GetRandom(int length)
        {
            throw new NotImplementedException();
        }

        public static dynamic GetRandom(int p0, int p1)
        {
            throw new NotImplementedException();
        }
    }
}
