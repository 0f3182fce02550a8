// Stand-in for Ufida.T.EAP.ErrorInfo.MutexException, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.ErrorInfo
{
    [Serializable]
    public class MutexException : System.Exception
    {
        public MutexException()
        {
        }

        /// <summary>A refusal as it crosses a service proxy: its message travels with it.</summary>
        protected MutexException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            MutexMessage = info.GetString("MutexMessage");
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("MutexMessage", MutexMessage);
        }

        public string MutexMessage { get; set; }

        public dynamic MutexMsg { get; set; }
    }
}
