// Stand-in for Ufida.T.UIP.Base.ExceptionHandler.BusinessExceptionHandler, which no part holds: written from its callers.
using System;

namespace Ufida.T.UIP.Base.ExceptionHandler
{
    public class BusinessExceptionHandler
    {
        public BusinessExceptionHandler()
        {
        }

        public BusinessExceptionHandler(Ufida.T.EAP.ErrorInfo.BusinessException e)
        {
            throw new NotImplementedException();
        }

        public dynamic GetBusinessException()
        {
            throw new NotImplementedException();
        }
    }
}
