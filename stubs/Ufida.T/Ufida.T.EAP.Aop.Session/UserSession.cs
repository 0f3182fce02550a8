// Stand-in for Ufida.T.EAP.Aop.Session.UserSession, which no part holds: written from its callers. A session's values
// by name; its "UserInfo" is the user whom TPContext gives the work done under the session (work begun off a request,
// which names its session by the call context's "c_u_i_d", as its callers set it).
using System;
using System.Collections.Concurrent;

namespace Ufida.T.EAP.Aop.Session
{
    public class UserSession
    {
        private static readonly ConcurrentDictionary<string, UserSession> calls = new ConcurrentDictionary<string, UserSession>();
        private readonly ConcurrentDictionary<string, object> values = new ConcurrentDictionary<string, object>();
        private readonly Ufida.T.EAP.DataStruct.Context.TPContext context;

        private UserSession(Ufida.T.EAP.DataStruct.Context.TPContext context)
        {
            this.context = context;
        }

        /// <summary>The session of the call (by its "c_u_i_d"), else of the current request.</summary>
        internal static UserSession Current()
        {
            string call = System.Runtime.Remoting.Messaging.CallContext.GetData("c_u_i_d") as string;
            return call == null
                ? new UserSession(Ufida.T.EAP.DataStruct.Context.TPContext.Current)
                : calls.GetOrAdd(call, key => new UserSession(new Ufida.T.EAP.DataStruct.Context.TPContext()));
        }

        /// <summary>The context of the work done under the call's session, where its call context names one: a session of its
        /// own, else the browser session of that ID (the pages name it so for the work that they begin), as its user.</summary>
        public static Ufida.T.EAP.DataStruct.Context.TPContext ContextOfCall()
        {
            string call = System.Runtime.Remoting.Messaging.CallContext.GetData("c_u_i_d") as string;
            UserSession session;
            if (call == null)
            {
                return null;
            }
            if (calls.TryGetValue(call, out session))
            {
                return session.context;
            }
            Ufida.T.EAP.DataStruct.Context.UserInfo user = Ufida.T.EAP.DataStruct.Context.UserOnlineStatusHelp.BySession(call);
            if (user == null)
            {
                return null;
            }
            var context = new Ufida.T.EAP.DataStruct.Context.TPContext();
            context.SetUser(user);
            return context;
        }

        public void setAttribute(string p0, object info)
        {
            values[p0] = info;
            if (p0 == "UserInfo")
            {
                context.SetUser(info as Ufida.T.EAP.DataStruct.Context.UserInfo);
            }
        }
    }
}
