// Stand-in for Ufida.T.EAP.Aop.TUFOSessionManager, which no part holds: one TUFOSession for each session.
using System;
using System.Runtime.CompilerServices;

namespace Ufida.T.EAP.Aop
{
    public class TUFOSessionManager
    {
        private static readonly ConditionalWeakTable<Ufida.T.EAP.DataStruct.Context.TPSession, TUFOSession> sessions =
            new ConditionalWeakTable<Ufida.T.EAP.DataStruct.Context.TPSession, TUFOSession>();

        public static TUFOSession GetSession(Ufida.T.EAP.DataStruct.Context.TPSession session)
        {
            return sessions.GetValue(session, s => new TUFOSession());
        }
    }
}
