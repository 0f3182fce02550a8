// Stand-in for Ufida.T.EAP.ErrorInfo.PlatformException, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.ErrorInfo
{
    public class PlatformException : System.Exception
    {
        public string ErrorCode { get; set; }
    }
}
