// Stand-in for Ufida.T.EAP.Privilege.Interface.IPrivilegeCacheService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IPrivilegeCacheService
    {
        void SynCache(object list, bool p1, bool p2);

        void SynFuncAuthAndFieldCache(string actorID);
            void ClearPrivilegeCache(string dataSource);

        void SynCache();

        void ClearPrivilegeCache();
    }
}
