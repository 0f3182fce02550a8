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

        public PrivilegeManager(string p0)
        {
            throw new NotImplementedException();
        }

        public bool HasNewPrivilege { get; set; }

        /// <summary>The data rights condition of the signed-in user on a DTO's rows: no data rights are set up in this
        /// program (nothing keeps row rules), so every row is seen: " 1=1".</summary>
        public string GetDataAuthSql(string p0)
        {
            return " 1=1";
        }

        public string GetRowAuthSql(string p0)
        {
            throw new NotImplementedException();
        }

        public static string CurrentUserName { get; set; }
        public static dynamic CurrentUserID { get; set; }

        public string GetAuthString(string p0)
        {
            throw new NotImplementedException();
        }

        public bool HasPrivilegeByOperation(string p0, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
