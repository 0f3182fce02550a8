// Stand-in for Ufida.T.EAP.ErrorInfo.PlatformException, which no part holds: written from its callers. Its code travels with
// it as it crosses a service proxy.
using System;

namespace Ufida.T.EAP.ErrorInfo
{
    [Serializable]
    public class PlatformException : System.Exception
    {
        public PlatformException()
        {
        }

        protected PlatformException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            ErrorCode = info.GetString("ErrorCode");
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ErrorCode", ErrorCode);
        }

        public string ErrorCode { get; set; }
    }
}
