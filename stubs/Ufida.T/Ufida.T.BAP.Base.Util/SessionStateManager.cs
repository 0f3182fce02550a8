// Stand-in for Ufida.T.BAP.Base.Util.SessionStateManager, which no part holds: the browser session's values, as
// Ufida.T.BAP.Util.SessionStateManager keeps them (the signed-in user under "UserInfo").
using System;

namespace Ufida.T.BAP.Base.Util
{
    public class SessionStateManager
    {
        public static T GetSession<T>(string p0)
        {
            return Ufida.T.BAP.Util.SessionStateManager.GetSession<T>(p0);
        }
    }
}
