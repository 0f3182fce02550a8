// Stand-in for Ufida.T.EAP.Privilege.Interface.IRowAuthService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IRowAuthService
    {
        dynamic GetDTOInfoByName(string p0);

        bool IsControlFieldAuth(string userId);

        int GetDataContorlType(string classEntityId, string requestId);

        dynamic FindTable(string requestId, string p1);

        string GetSubLevelId(string levelId, ArchieveLevel department);

        dynamic Create(string actorID, string p1, bool isControlFie);
    }
}
