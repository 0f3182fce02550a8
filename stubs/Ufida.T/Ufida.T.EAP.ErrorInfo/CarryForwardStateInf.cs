// Stand-in for Ufida.T.EAP.ErrorInfo.CarryForwardStateInf, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.ErrorInfo
{
    public class CarryForwardStateInf
    {
        public string Message { get; set; }
        public dynamic Success { get; set; }
        public dynamic OccurException { get; set; }
    }
}
