// Stand-in for Ufida.T.EAP.Privilege.Interface.IUserService: the users of the account set.
using System.Collections.Generic;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Privilege;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IUserService
    {
        UserDTO FindById(string id);

        List<UserDTO> FindGroupObjects(string userId);

        UFTable FindUserGroup(string userId);

        bool CheckAccountNum(string name);

        List<UserDTO> GetUserByName(string name);

        bool Create(UserDTO user);

        bool Update(UserDTO user);

        bool IsAccountManager(string userId);

        bool IsUserAccountUsed(string userId);

        object GetCurrentUser();
    }
}
