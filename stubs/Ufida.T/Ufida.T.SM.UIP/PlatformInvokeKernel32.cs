// Stand-in for Ufida.T.SM.UIP.PlatformInvokeKernel32, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.UIP
{
    public class PlatformInvokeKernel32
    {
        public static int GetDriveType(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
