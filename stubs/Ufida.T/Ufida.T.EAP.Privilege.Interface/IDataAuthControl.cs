// Stand-in for Ufida.T.EAP.Privilege.Interface.IDataAuthControl, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IDataAuthControl
    {
        bool IsControlArchivesAuth(string userID, string archivesId);
    }
}
