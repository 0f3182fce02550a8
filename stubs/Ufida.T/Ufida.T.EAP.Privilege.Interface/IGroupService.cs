// Stand-in for Ufida.T.EAP.Privilege.Interface.IGroupService: the user groups.
using Ufida.T.EAP.Data;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IGroupService
    {
        UFTable FindAll();

        UFTable FindUser(string groupId);
    }
}
