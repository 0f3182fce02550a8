// Stand-in for Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory: what picks the handler of a page's error.
using System;

namespace Ufida.T.UIP.Base.ExceptionHandler
{
    public static class ExceptionHandlerFactory
    {
        public static ExceptionHandler GetExceptionHandler(Exception exception)
        {
            return new ExceptionHandler(exception);
        }
    }
}
