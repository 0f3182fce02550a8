// Stand-in for the platform's mutex service (IMutex), which no part holds: in memory, a function (by its code, within an
// account where one is named) is held by the session that registered it until that session logs it out; another
// session that registers it is refused with a MutexException. Callers with no signed-in user count as one session.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Mutex.Interface
{
    public class MutexService : IMutex
    {
        private static readonly Dictionary<string, string> holders = new Dictionary<string, string>();

        /// <summary>The signed-in user's session; callers with no user count as one.</summary>
        private static string Session
        {
            get
            {
                var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
                return user != null && user.SessionID != null ? user.SessionID : string.Empty;
            }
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
                string holder;
                if (holders.TryGetValue(key, out holder) && holder != Session)
                {
                    throw new Ufida.T.EAP.ErrorInfo.MutexException { MutexMessage = functionTag };
                }
                holders[key] = Session;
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
                string holder;
                if (holders.TryGetValue(key, out holder) && holder == Session)
                {
                    holders.Remove(key);
                }
            }
        }

        public void ClearApplyAsFunctions(string requestUrl, List<string> functionCodes)
        {
            foreach (string code in functionCodes)
            {
                LogoutFunction(requestUrl, code);
            }
        }

        public List<string> GetFunctionCodes(string menuCode) { throw new NotImplementedException(); }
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
                foreach (KeyValuePair<string, string> held in holders)
                {
                    if (held.Value == Session)
                    {
                        table.Rows.Add(held.Key.Substring(held.Key.IndexOf('/') + 1));
                    }
                }
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }

        /// <summary>Whether another session than the caller's holds the function (in any account).</summary>
        internal static bool IsHeldByAnother(string functionTag)
        {
            lock (holders)
            {
                foreach (KeyValuePair<string, string> held in holders)
                {
                    if (held.Key.Substring(held.Key.IndexOf('/') + 1) == functionTag && held.Value != Session)
                    {
                        return true;
                    }
                }
            }
            return false;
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
        public void ClearApplyAsRefresh(string sessionID) { throw new NotImplementedException(); }
        public void ClearApplyAsUser() { throw new NotImplementedException(); }
        /// <summary>Refuses (MutexException naming the function) where another session holds a function in the account set.</summary>
        public void CheckUserFunction(string accNum)
        {
            lock (holders)
            {
                foreach (KeyValuePair<string, string> held in holders)
                {
                    if (held.Key.StartsWith(accNum + "/", StringComparison.Ordinal) && held.Value != Session)
                    {
                        throw new Ufida.T.EAP.ErrorInfo.MutexException { MutexMessage = held.Key.Substring(accNum.Length + 1) };
                    }
                }
            }
        }
        public void RefreshTaskTime(string accountNum, string userId, Ufida.T.EAP.DataStruct.Context.VersionTypeEnum versionType) { throw new NotImplementedException(); }
    }
}
