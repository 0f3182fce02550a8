// Stand-in for Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandler: the handler that shows a page's error to the user.
using System;
using System.Web;
using System.Web.UI;

namespace Ufida.T.UIP.Base.ExceptionHandler
{
    public class ExceptionHandler : IExceptionHandler
    {
        private readonly Exception exception;

        public ExceptionHandler(Exception exception)
        {
            this.exception = exception;
        }

        /// <summary>Shows the error on the page: an alert in its startup script.</summary>
        public void Handle(Page page)
        {
            string script = "alert('" + HttpUtility.JavaScriptStringEncode(exception.Message) + "');";
            page.ClientScript.RegisterStartupScript(typeof(ExceptionHandler), "error", script, true);
        }

        /// <summary>The factory under the name pages use where ExceptionHandler names this class.</summary>
        public static class ExceptionHandlerFactory
        {
            public static ExceptionHandler GetExceptionHandler(Exception exception)
            {
                return global::Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(exception);
            }
        }

        public string GetMessage()
        {
            return exception.Message;
        }

        /// <summary>Shows the error on the page that holds the terminal process control.</summary>
        public void Handle(Ufida.T.BAP.Base.TerminalProcess.TerminalProcessController p0)
        {
            Handle((Page)p0.Page);
        }
    }
}
