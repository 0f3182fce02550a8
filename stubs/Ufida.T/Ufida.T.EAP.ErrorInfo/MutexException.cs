// Stand-in for Ufida.T.EAP.ErrorInfo.MutexException, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.ErrorInfo
{
    public class MutexException : System.Exception
    {
        public string MutexMessage { get; set; }

        public dynamic MutexMsg { get; set; }
    }
}
