// Stand-in for Ufida.T.EAP.ErrorInfo.LoginedException: a refusal to a signed-in user's request.
using System;

namespace Ufida.T.EAP.ErrorInfo
{
    public class LoginedException : Exception
    {
        public LoginedException(string message)
            : base(message)
        {
        }
    }
}
