// Stand-in for Ufida.T.BAP.Base.TerminalProcess.TerminalProcessState, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Base.TerminalProcess
{
    public class TerminalProcessState
    {
        public dynamic StateDescription { get; set; }
        public dynamic StateCode { get; set; }
        public string ExcptionMessage { get; set; }
        public dynamic ValidateErrorCodes { get; set; }
        public dynamic ValidateErrorMessages { get; set; }
    }
}
