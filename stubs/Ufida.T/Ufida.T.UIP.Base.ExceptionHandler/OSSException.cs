// Stand-in for Ufida.T.UIP.Base.ExceptionHandler.OSSException, which no part holds: written from its callers.
using System;

namespace Ufida.T.UIP.Base.ExceptionHandler
{
    public class OSSException : System.Exception
    {
        public string ErrorCode { get; set; }
    }
}
