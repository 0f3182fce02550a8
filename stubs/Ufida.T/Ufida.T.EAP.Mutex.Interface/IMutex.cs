// Stand-in for Ufida.T.EAP.Mutex.Interface.IMutex: the locks that keep two users out of one function at once.
using System.Collections.Generic;

namespace Ufida.T.EAP.Mutex.Interface
{
    public interface IMutex
    {
        List<string> GetFunctionCodes(string menuCode);

        void ClearApplyAsFunctions(string requestUrl, List<string> functionCodes);

        void RegisterFunctionByTask(string p0, string p1, string title);

        void ClearMutex(string title, string p1);

        dynamic GetMyTasks();

        void ClearMutex(string taskID);

        void LogoutFunction(string rawUrl, string p1);

        void RegisterFunction(string rawUrl, string p1);

        void RegisterFunction(string url, string accNum, string functionTag);

        void LogoutFunction(string url, string accNum, string functionTag);

        void ClearApplyAsRefresh(string sessionID);

        void ClearApplyAsUser();

        void CheckUserFunction(string accNum);

        void RefreshTaskTime(string accountNum, string userId, Ufida.T.EAP.DataStruct.Context.VersionTypeEnum versionType);
    }
}
