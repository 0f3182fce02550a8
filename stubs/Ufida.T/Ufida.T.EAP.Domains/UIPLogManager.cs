// Stand-in for Ufida.T.EAP.Domains.UIPLogManager, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Domains
{
    public class UIPLogManager
    {
        public static void Log(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
