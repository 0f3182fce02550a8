// Stand-in for Ufida.T.UIP.Base.ExceptionHandler.IExceptionHandler, which no part holds: written from its callers.
using System;

namespace Ufida.T.UIP.Base.ExceptionHandler
{
    public interface IExceptionHandler
    {
        string GetMessage();

        void Handle(Ufida.T.BAP.Base.TerminalProcess.TerminalProcessController p0);
    }
}
