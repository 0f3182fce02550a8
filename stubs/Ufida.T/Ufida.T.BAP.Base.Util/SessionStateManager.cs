// Stand-in for Ufida.T.BAP.Base.Util.SessionStateManager, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Base.Util
{
    public class SessionStateManager
    {
        public static T GetSession<T>(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
