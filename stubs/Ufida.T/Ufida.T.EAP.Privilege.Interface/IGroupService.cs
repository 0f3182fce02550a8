// Stand-in for Ufida.T.EAP.Privilege.Interface.IGroupService: the user groups.
using Ufida.T.EAP.Data;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IGroupService
    {
        UFTable FindAll();

        UFTable FindUser(string groupId);

        Ufida.T.EAP.Privilege.UserDTO FindById(string id);

        bool Delete(Ufida.T.EAP.Privilege.UserDTO gxsDTO);

        bool CheckUser(string groupNum);

        void GetCCConcernGroupList(out System.Collections.Generic.List<string> lcccode, out System.Collections.Generic.List<string> lcccodename);
    }
}
