// Stand-in for Ufida.T.EAP.Aop.Session.UserSession, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop.Session
{
    public class UserSession
    {
        public void setAttribute(string p0, object info)
        {
            throw new NotImplementedException();
        }
    }
}
