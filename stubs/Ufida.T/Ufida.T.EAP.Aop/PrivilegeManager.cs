// Stand-in for Ufida.T.EAP.Aop.PrivilegeManager, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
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

        public string GetDataAuthSql(string p0)
        {
            throw new NotImplementedException();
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
