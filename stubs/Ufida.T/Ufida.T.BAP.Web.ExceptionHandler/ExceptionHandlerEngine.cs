// Stand-in for Ufida.T.BAP.Web.ExceptionHandler.ExceptionHandlerEngine, which no part holds: shows a page's error as the
// pages' exception handler does (an alert).
using System;

namespace Ufida.T.BAP.Web.ExceptionHandler
{
    public class ExceptionHandlerEngine
    {
        /// <summary>The message that the pages' exception handler shows for the error.</summary>
        public static string GetMessage(System.Exception ex)
        {
            return Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).GetMessage();
        }

        public static void RenderPageMessage(System.Exception exc, global::Lanmeria.EAP.RWS.Base.Abstractions.PageAspx p1)
        {
            Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(exc).Handle(p1);
        }

        /// <summary>The same, for a page named as the platform's page (a page's Page).</summary>
        public static void RenderPageMessage(System.Exception exc, global::Lanmeria.EAP.TSystem.Web.UI.Page p1)
        {
            Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(exc).Handle(p1);
        }
    }
}
