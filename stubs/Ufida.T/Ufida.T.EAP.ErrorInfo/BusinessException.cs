// Stand-in for Ufida.T.EAP.ErrorInfo.BusinessException: a business rule's refusal, with its error code.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.ErrorInfo
{
    [Serializable]
    public class BusinessException : Exception
    {
        /// <summary>A refusal as it crosses a service proxy: its code, value and variables travel with it.</summary>
        protected BusinessException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            ErrorCode = info.GetString("ErrorCode");
            OperatingValue = Convert.ToString(info.GetValue("OperatingValue", typeof(object)));
            Variables = (IList<string>)info.GetValue("Variables", typeof(IList<string>));
            DetailMessage = info.GetString("DetailMessage");
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ErrorCode", ErrorCode);
            info.AddValue("OperatingValue", OperatingValue is System.Runtime.Serialization.ISerializable || OperatingValue == null || OperatingValue.GetType().IsSerializable ? OperatingValue : Convert.ToString(OperatingValue));
            info.AddValue("Variables", Variables, typeof(IList<string>));
            info.AddValue("DetailMessage", DetailMessage);
        }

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
        public string OperatingValue { get; set; }

        /// <summary>The values for the placeholders of the error code's message.</summary>
        public IList<string> Variables { get; set; }

        public BusinessException()
        {
        }

        public string DetailMessage { get; set; }

        /// <summary>A refusal with its code and the value that the refused operation named.</summary>
        public BusinessException(string errorCode, object operatingValue)
            : this(errorCode, errorCode, null)
        {
            OperatingValue = Convert.ToString(operatingValue);
        }
    }
}
