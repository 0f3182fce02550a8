// Stand-in for Ufida.T.BAP.Base.TerminalProcess.TerminalProcessState, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.BAP.Base.TerminalProcess
{
    public class TerminalProcessState
    {
        public string StateDescription { get; set; }
        /// <summary>The key of the state's text in the UA resources.</summary>
        public string StateCode { get; set; }
        public string ExcptionMessage { get; set; }
        /// <summary>The keys of the validation's errors in the UA resources.</summary>
        public List<string> ValidateErrorCodes { get; set; }
        /// <summary>The validation's errors as plain text.</summary>
        public List<string> ValidateErrorMessages { get; set; }
    }
}
