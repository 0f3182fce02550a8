// Stand-in for Ufida.T.BAP.Base.Util.LoginInfoHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Base.Util
{
    public class LoginInfoHelper
    {
        public static dynamic GetUserID()
        {
            throw new NotImplementedException();
        }
    }
}
