// Stand-in for the platform's function right service (IHoldFunctionAuthService): keeps in memory the rights that Auth
// grants, one per actor and function (menu) code; an actor holds a function where a row granted it (AuthState not "0"),
// and the signed-in account set's administrator holds every one.
// It is also the operation right service (IOperationAuthService), whose IsHasAuth asks the same question.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Ufida.T.EAP.Privilege.Interface
{
    public class HoldFunctionAuthService : IHoldFunctionAuthService, IOperationAuthService
    {
        private readonly HashSet<string> granted = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private static string Key(string actorID, string code)
        {
            return actorID + "\n" + code;
        }

        public bool IsHasAuth(string p0, string functionCode, string p2)
        {
            // The account set's administrator, signed in, holds every function.
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current == null ? null : Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;
            if (user != null && user.IsAccountAdmin && string.Equals(user.UserID, p0, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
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
            return GetFunctionAuthInfo(userID, menuCodes);
        }

        /// <summary>The operations of the menus (the menu service's), each with the actor's right: AuthState "1" where it holds the
        /// operation's menu, else empty.</summary>
        public dynamic GetFunctionAuthInfo(string userID, object menuCodes)
        {
            DataTable table = ((Ufida.T.EAP.Data.UFTable)Ufida.T.EAP.Aop.ServiceFactory.getService<IMenuService>().FindOperationList(menuCodes)).DataTable;
            table.Columns.Add("AuthState");
            table.Columns.Add("Tag");
            lock (granted)
            {
                foreach (DataRow row in table.Rows)
                {
                    row["AuthState"] = granted.Contains(Key(userID, Convert.ToString(row["menuCode"]))) ? (object)"1" : DBNull.Value;
                }
            }
            return new Ufida.T.EAP.Data.UFTable(table);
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

        public void AssistantAuth(string groupId, string userId, bool add, int type)
        {
            throw new NotImplementedException();
        }

        public int IsHasFunctionAuth(string userId, object rightCode, string p2)
        {
            throw new NotImplementedException();
        }

        public bool AssistantAuth(string suid, string tuserId, bool state, int p3, out string msg)
        {
            throw new NotImplementedException();
        }

        public bool AssistantUserAuth(string suid, string suserId, string tuserId, bool state, int p4, out string msg)
        {
            throw new NotImplementedException();
        }

        public bool AssistantGroupAuth(string suId, string suTuserId, bool state, int p3, out string msg)
        {
            throw new NotImplementedException();
        }

        public bool AssistantBelongGroupAuth(string suserId, string tuserId, bool state, int p3)
        {
            throw new NotImplementedException();
        }
    }
}
