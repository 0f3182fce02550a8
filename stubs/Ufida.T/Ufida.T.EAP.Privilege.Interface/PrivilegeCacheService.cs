// Stand-in for the platform's privilege cache (IPrivilegeCacheService): the rights are kept in memory by PrivilegeService
// and read from it on each call, so no cache stands between them to fill or clear.
namespace Ufida.T.EAP.Privilege.Interface
{
    public class PrivilegeCacheService : IPrivilegeCacheService
    {
        public void SynCache(object list, bool p1, bool p2)
        {
        }

        public void SynFuncAuthAndFieldCache(string actorID)
        {
        }

        public void ClearPrivilegeCache(string dataSource)
        {
        }

        public void SynCache()
        {
        }

        public void ClearPrivilegeCache()
        {
        }
    }
}
