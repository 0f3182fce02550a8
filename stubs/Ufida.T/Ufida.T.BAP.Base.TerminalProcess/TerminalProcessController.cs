// Stand-in for Ufida.T.BAP.Base.TerminalProcess.TerminalProcessController: the base of the terminal (period-end)
// processing pages, an RWS page.
using System;
using System.Collections.Generic;

namespace Ufida.T.BAP.Base.TerminalProcess
{
    public class TerminalProcessController : Ufida.T.EAP.UIP.Base.BasePage
    {
        public dynamic GetExceptionMessgeByCodes(object validateErrorCodes)
        {
            throw new NotImplementedException();
        }

        public dynamic GetExceptionMessgeByMessages(object validateErrorMessages)
        {
            throw new NotImplementedException();
        }
    }
}
