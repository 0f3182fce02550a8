// Stand-in for Ufida.T.EAP.ErrorInfo.SessionException: the error of a request whose session has no signed-in user.
using System;

namespace Ufida.T.EAP.ErrorInfo
{
    public class SessionException : Exception
    {
        public SessionException() : base("The session has timed out.")
        {
        }

        public SessionException(string message)
            : base(message)
        {
        }
    }
}
