// Stand-in for Ufida.T.BAP.Web.Manager.PrivilegeManager, the name under which the pages that import this namespace
// reach the current user's rights: Ufida.T.UIP.Privilege.PrivilegeManager.
namespace Ufida.T.BAP.Web.Manager
{
    public class PrivilegeManager : Ufida.T.UIP.Privilege.PrivilegeManager
    {
        public PrivilegeManager()
        {
        }

        public PrivilegeManager(string p0) : base(p0)
        {
        }
    }
}
