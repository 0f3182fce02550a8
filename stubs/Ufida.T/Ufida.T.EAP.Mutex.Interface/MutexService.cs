// Stand-in for the platform's mutex service (IMutex), which no part holds: in memory, a function (by its code, within an
// account where one is named) is held by the session that registered it until that session logs it out, the session
// ends, or its user signs in again; another session that registers it is refused with a MutexException. A function's
// code followed by "01" is the lock that a page holds while it is open on that function (as CodingSetting takes it back
// after a save): several sessions may hold it, and it is refused only while another session holds the function itself.
// Callers with no signed-in user count as one session.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ufida.T.EAP.Mutex.Interface
{
    public class MutexService : IMutex
    {
        /// <summary>A function held: its key (account/code), the session and the user that hold it.</summary>
        private sealed class Held
        {
            public string Key;
            public string Session;
            public string User;
        }

        private static readonly List<Held> holders = new List<Held>();
        // The keys of the functions ever registered, whose code + "01" is their open lock.
        private static readonly HashSet<string> functions = new HashSet<string>();

        /// <summary>The signed-in user's session; callers with no user count as one.</summary>
        private static string Session
        {
            get
            {
                var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
                return user != null && user.SessionID != null ? user.SessionID : string.Empty;
            }
        }

        private static string Code(Held held)
        {
            return held.Key.Substring(held.Key.IndexOf('/') + 1);
        }

        public void RegisterFunction(string rawUrl, string p1)
        {
            RegisterFunction(rawUrl, string.Empty, p1);
        }

        public void RegisterFunction(string url, string accNum, string functionTag)
        {
            string key = accNum + "/" + functionTag;
            lock (holders)
            {
                string function = key.EndsWith("01", StringComparison.Ordinal) ? key.Substring(0, key.Length - 2) : null;
                bool openLock = function != null && functions.Contains(function);
                if (holders.Any(h => h.Session != Session && h.Key == (openLock ? function : key)))
                {
                    throw new Ufida.T.EAP.ErrorInfo.MutexException { MutexMessage = functionTag };
                }
                if (!holders.Any(h => h.Session == Session && h.Key == key))
                {
                    var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
                    holders.Add(new Held { Key = key, Session = Session, User = user != null ? user.UserID : null });
                }
                if (!openLock)
                {
                    functions.Add(key);
                }
            }
        }

        public void LogoutFunction(string rawUrl, string p1)
        {
            LogoutFunction(rawUrl, string.Empty, p1);
        }

        public void LogoutFunction(string url, string accNum, string functionTag)
        {
            string key = accNum + "/" + functionTag;
            lock (holders)
            {
                holders.RemoveAll(h => h.Key == key && h.Session == Session);
            }
        }

        public void ClearApplyAsFunctions(string requestUrl, List<string> functionCodes)
        {
            foreach (string code in functionCodes)
            {
                LogoutFunction(requestUrl, code);
            }
        }

        /// <summary>The functions of the menu that the caller's session holds: the menu's code and those under it.</summary>
        public List<string> GetFunctionCodes(string menuCode)
        {
            lock (holders)
            {
                return holders.Where(h => h.Session == Session && Code(h).StartsWith(menuCode ?? string.Empty, StringComparison.Ordinal))
                    .Select(Code).Distinct().ToList();
            }
        }

        /// <summary>The functions that each task registered (RegisterFunctionByTask), so that ClearMutex can release them.</summary>
        private static readonly Dictionary<string, HashSet<string>> taskFunctions = new Dictionary<string, HashSet<string>>();

        /// <summary>Registers the function (as RegisterFunction does) on behalf of a task, which ClearMutex releases.</summary>
        public void RegisterFunctionByTask(string p0, string p1, string title)
        {
            RegisterFunction(p0, string.Empty, p1);
            lock (holders)
            {
                HashSet<string> functions;
                if (!taskFunctions.TryGetValue(title ?? string.Empty, out functions))
                {
                    taskFunctions[title ?? string.Empty] = functions = new HashSet<string>();
                }
                functions.Add(p1);
            }
        }

        /// <summary>Releases the function that the task registered.</summary>
        public void ClearMutex(string title, string p1)
        {
            LogoutFunction(string.Empty, string.Empty, p1);
            lock (holders)
            {
                HashSet<string> functions;
                if (taskFunctions.TryGetValue(title ?? string.Empty, out functions))
                {
                    functions.Remove(p1);
                }
            }
        }
        /// <summary>The functions that the caller's session holds: a row each, its FunctionTag.</summary>
        public dynamic GetMyTasks()
        {
            var table = new System.Data.DataTable();
            table.Columns.Add("FunctionTag", typeof(string));
            lock (holders)
            {
                foreach (Held held in holders.Where(h => h.Session == Session))
                {
                    table.Rows.Add(Code(held));
                }
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }

        /// <summary>Whether another session than the caller's holds the function (in any account).</summary>
        internal static bool IsHeldByAnother(string functionTag)
        {
            lock (holders)
            {
                return holders.Any(h => Code(h) == functionTag && h.Session != Session);
            }
        }
        /// <summary>Releases every function that the task registered.</summary>
        public void ClearMutex(string taskID)
        {
            HashSet<string> functions;
            lock (holders)
            {
                if (!taskFunctions.TryGetValue(taskID ?? string.Empty, out functions))
                {
                    return;
                }
                taskFunctions.Remove(taskID ?? string.Empty);
            }
            foreach (string function in functions)
            {
                LogoutFunction(string.Empty, string.Empty, function);
            }
        }

        /// <summary>Releases every function that the session holds (its page refreshed, or the session ended).</summary>
        public void ClearApplyAsRefresh(string sessionID)
        {
            lock (holders)
            {
                holders.RemoveAll(h => h.Session == (sessionID ?? string.Empty));
            }
        }

        /// <summary>Releases every function that the signed-in user holds, in any session (the user signs in again).</summary>
        public void ClearApplyAsUser()
        {
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            lock (holders)
            {
                holders.RemoveAll(h => user != null && h.User == user.UserID);
            }
        }

        /// <summary>Refuses (MutexException naming the function) where another session holds a function in the account set.</summary>
        public void CheckUserFunction(string accNum)
        {
            lock (holders)
            {
                Held held = holders.FirstOrDefault(h => h.Key.StartsWith(accNum + "/", StringComparison.Ordinal) && h.Session != Session);
                if (held != null)
                {
                    throw new Ufida.T.EAP.ErrorInfo.MutexException { MutexMessage = Code(held) };
                }
            }
        }
        public void RefreshTaskTime(string accountNum, string userId, Ufida.T.EAP.DataStruct.Context.VersionTypeEnum versionType) { throw new NotImplementedException(); }
    }
}
