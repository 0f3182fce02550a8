// Stand-in for Ufida.T.EAP.ErrorInfo.BusinessException: a business rule's refusal, with its error code.
using System;

namespace Ufida.T.EAP.ErrorInfo
{
    public class BusinessException : Exception
    {
        public BusinessException(string errorCode)
            : this(errorCode, errorCode, null)
        {
        }

        public BusinessException(string errorCode, string message)
            : this(errorCode, message, null)
        {
        }

        public BusinessException(string errorCode, string message, Exception innerException)
            : base(message ?? errorCode, innerException)
        {
            ErrorCode = errorCode;
        }

        public string ErrorCode { get; private set; }
    }
}
