// Stand-in for Ufida.T.BAP.Util.SessionStateManager: the values of the browser session (the signed-in user under "UserInfo").
using System.Web;
using Ufida.T.EAP.DataStruct.Context;

namespace Ufida.T.BAP.Util
{
    public class SessionStateManager
    {
        public static T GetSession<T>(string key)
        {
            HttpContext http = HttpContext.Current;
            object value = http != null && http.Session != null ? http.Session[key] : null;
            if (value == null && key == "UserInfo")
            {
                value = TPContext.Current.User;
            }
            return value is T ? (T)value : default(T);
        }
    }
}
