// Stand-in for Ufida.T.EAP.ErrorInfo.ServiceException: a service's refusal, with its message.
using System;

namespace Ufida.T.EAP.ErrorInfo
{
    public class ServiceException : Exception
    {
        public ServiceException(string message) : base(message)
        {
        }
    }
}
