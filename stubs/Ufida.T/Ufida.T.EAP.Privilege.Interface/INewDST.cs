// Stand-in for Ufida.T.EAP.Privilege.Interface.INewDST, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface INewDST
    {
        bool CheckUserBeforeModifyUser(Ufida.T.EAP.Privilege.UserDTO afterupdateDto, ref string message);
    }
}
