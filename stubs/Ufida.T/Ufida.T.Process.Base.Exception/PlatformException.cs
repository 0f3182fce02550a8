// Stand-in for Ufida.T.Process.Base.Exception.PlatformException, which no part holds: written from its callers.
using System;

namespace Ufida.T.Process.Base.Exception
{
    public class PlatformException : System.Exception
    {
        public string ErrorCode { get; set; }
    }
}
