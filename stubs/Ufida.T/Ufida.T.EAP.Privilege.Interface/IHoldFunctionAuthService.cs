// Stand-in for Ufida.T.EAP.Privilege.Interface.IHoldFunctionAuthService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IHoldFunctionAuthService
    {
        bool IsHasAuth(string p0, string functionCode, string p2);

        bool IsHasHoldFunctionAuth(string userID, string menuCode, string p2);

        dynamic GetFunctionAuthInfo(string userID, string treeId, System.Collections.Generic.IList<string> menuCodes);

        dynamic GetFunctionAuthInfo(string userID, object menuCodes);

        bool Auth(string actorID, System.Data.DataTable dtAuth, bool isControlField);

        bool Auth(string actorID, System.Data.DataTable dtAuth, bool isControlFie, bool p3, out string errorMessage);

        bool IsHasAnyFunctionAuth(string p0);

        void ClearAuthCache(string p0);

        bool IsHasAnyOneAuth(string userID, string p1, int[] p2);
    }
}
