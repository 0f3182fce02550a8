// Stand-in for Ufida.T.EAP.ErrorInfo.BusinessException: a business rule's refusal, with its error code.
using System;
using System.Collections.Generic;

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

        public string ErrorCode { get; set; }

        /// <summary>The value that the refused operation named, for the message's placeholder.</summary>
        public object OperatingValue { get; set; }

        /// <summary>The values for the placeholders of the error code's message.</summary>
        public IList<string> Variables { get; set; }

        public BusinessException()
        {
        }

        public string DetailMessage { get; set; }

        public BusinessException(string p0, object name)
        {
            throw new NotImplementedException();
        }
    }
}
