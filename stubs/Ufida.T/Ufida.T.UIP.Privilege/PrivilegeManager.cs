// Stand-in for Ufida.T.UIP.Privilege.PrivilegeManager, the current user's rights, which no part holds: written from its callers
// (the pages name it here, and as Ufida.T.BAP.Web.Manager.PrivilegeManager, which derives from it).
using System;

namespace Ufida.T.UIP.Privilege
{
    public class PrivilegeManager
    {
        public PrivilegeManager()
        {
        }

        /// <summary>The signed-in user's rights on the function (business code): new ones where the function right
        /// service holds the function for the user.</summary>
        public PrivilegeManager(string p0)
        {
            var user = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;
            HasNewPrivilege = user != null && Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Privilege.Interface.IHoldFunctionAuthService>().IsHasAuth(user.UserID, p0, null);
        }

        public bool HasNewPrivilege { get; set; }

        /// <summary>The data rights condition of the signed-in user on a DTO's rows: no data rights are set up in this
        /// program (nothing keeps row rules), so every row is seen: " 1=1".</summary>
        public string GetDataAuthSql(string p0)
        {
            return " 1=1";
        }

        /// <summary>The row rights condition on a DTO's rows: as GetDataAuthSql, no row rules are kept, so " 1=1".</summary>
        public string GetRowAuthSql(string p0)
        {
            return GetDataAuthSql(p0);
        }

        public static string CurrentUserName { get; set; }
        public static dynamic CurrentUserID { get; set; }

        /// <summary>The rights condition on the rows of a function's archive (241: inventories): as GetDataAuthSql.</summary>
        public string GetAuthString(string p0)
        {
            return GetDataAuthSql(p0);
        }

        public bool HasPrivilegeByOperation(string p0, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
