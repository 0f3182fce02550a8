// Stand-in for Ufida.T.BAP.Base.TerminalProcess.TerminalProcessController: the base of the terminal (period-end)
// processing pages, an RWS page.
using System;
using System.Collections.Generic;

namespace Ufida.T.BAP.Base.TerminalProcess
{
    public class TerminalProcessController : Ufida.T.EAP.UIP.Base.BasePage
    {
        /// <summary>The UA resource text of each error code, a line each.</summary>
        public string GetExceptionMessgeByCodes(IEnumerable<string> validateErrorCodes)
        {
            string text = string.Empty;
            foreach (string code in validateErrorCodes ?? new string[0])
            {
                text += GetGlobalResourceObject("UA", code) + "\n";
            }
            return text;
        }

        /// <summary>The error messages, a line each.</summary>
        public string GetExceptionMessgeByMessages(IEnumerable<string> validateErrorMessages)
        {
            string text = string.Empty;
            foreach (string message in validateErrorMessages ?? new string[0])
            {
                text += message + "\n";
            }
            return text;
        }
    }
}
