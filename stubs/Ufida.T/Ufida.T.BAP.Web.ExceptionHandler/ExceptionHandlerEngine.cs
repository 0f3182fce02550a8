// Stand-in for Ufida.T.BAP.Web.ExceptionHandler.ExceptionHandlerEngine, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Web.ExceptionHandler
{
    public class ExceptionHandlerEngine
    {
        public static string GetMessage(System.Exception ex)
        {
            throw new NotImplementedException();
        }

        public static void RenderPageMessage(System.Exception exc, global::Lanmeria.EAP.RWS.Base.Abstractions.PageAspx p1)
        {
            throw new NotImplementedException();
        }

        public static void RenderPageMessage(System.Exception ex, Ufida.T.EAP.Aop.VoucherManualSendController p1)
        {
            throw new NotImplementedException();
        }
    }
}
