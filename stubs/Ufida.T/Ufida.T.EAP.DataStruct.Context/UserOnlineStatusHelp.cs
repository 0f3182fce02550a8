// Stand-in for Ufida.T.EAP.DataStruct.Context.UserOnlineStatusHelp: who is signed in to which account set, as TPContext.SetUser records it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ufida.T.EAP.DataStruct.Context
{
    public static class UserOnlineStatusHelp
    {
        private static readonly List<UserInfo> online = new List<UserInfo>();
        private static readonly HashSet<string> signedIn = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        internal static void Add(UserInfo user)
        {
            lock (online)
            {
                online.RemoveAll(u => u.SessionID == user.SessionID);
                online.Add(user);
                signedIn.Add(user.UserID ?? string.Empty);
            }
        }

        /// <summary>True when the user is signed in to the account set whose number (three digits) is given.</summary>
        public static bool ExistUserOnlineInf(string userId, string accountNum)
        {
            lock (online)
            {
                return online.Any(u => string.Equals(u.UserID, userId, StringComparison.OrdinalIgnoreCase)
                    && string.Equals((u.AccountNum ?? string.Empty).PadLeft(3, '0'), accountNum, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>The user signed in under the browser session of the ID, or null.</summary>
        internal static UserInfo BySession(string sessionId)
        {
            lock (online)
            {
                return online.LastOrDefault(u => u.SessionID == sessionId);
            }
        }

        /// <summary>True when the user has ever signed in.</summary>
        public static bool HasSignedIn(string userId)
        {
            lock (online)
            {
                return signedIn.Contains(userId ?? string.Empty);
            }
        }

        public static void DeleteUserOnlineInfBySessionId(string sessionID)
        {
            throw new NotImplementedException();
        }
    }
}
