// Stand-in for the platform's function right service (IHoldFunctionAuthService): keeps in memory the rights that Auth
// grants, one per actor and function (menu) code; an actor holds a function where a row granted it (AuthState not "0").
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Ufida.T.EAP.Privilege.Interface
{
    public class HoldFunctionAuthService : IHoldFunctionAuthService
    {
        private readonly HashSet<string> granted = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private static string Key(string actorID, string code)
        {
            return actorID + "\n" + code;
        }

        public bool IsHasAuth(string p0, string functionCode, string p2)
        {
            lock (granted)
            {
                return granted.Contains(Key(p0, functionCode));
            }
        }

        public bool IsHasHoldFunctionAuth(string userID, string menuCode, string p2)
        {
            return IsHasAuth(userID, menuCode, p2);
        }

        public dynamic GetFunctionAuthInfo(string userID, string treeId, IList<string> menuCodes)
        {
            throw new NotImplementedException();
        }

        public dynamic GetFunctionAuthInfo(string userID, object menuCodes)
        {
            throw new NotImplementedException();
        }

        public bool Auth(string actorID, DataTable dtAuth, bool isControlField)
        {
            lock (granted)
            {
                foreach (DataRow row in dtAuth.Rows)
                {
                    string actor = dtAuth.Columns.Contains("ActorID") && row["ActorID"] != DBNull.Value ? row["ActorID"].ToString() : actorID;
                    string key = Key(actor, Convert.ToString(row["Code"]));
                    if (dtAuth.Columns.Contains("AuthState") && Convert.ToString(row["AuthState"]) == "0")
                    {
                        granted.Remove(key);
                    }
                    else
                    {
                        granted.Add(key);
                    }
                }
            }
            return true;
        }

        public bool Auth(string actorID, DataTable dtAuth, bool isControlFie, bool p3, out string errorMessage)
        {
            errorMessage = null;
            return Auth(actorID, dtAuth, isControlFie);
        }

        public bool IsHasAnyFunctionAuth(string p0)
        {
            lock (granted)
            {
                return granted.Any(k => k.StartsWith(p0 + "\n", StringComparison.OrdinalIgnoreCase));
            }
        }

        public void ClearAuthCache(string p0)
        {
        }

        public bool IsHasAnyOneAuth(string userID, string p1, int[] p2)
        {
            throw new NotImplementedException();
        }
    }
}
