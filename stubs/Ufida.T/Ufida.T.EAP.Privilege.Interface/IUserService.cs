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

        bool Update(UserDTO user, bool? removeGZQMaster);

        bool IsAccountManager(string userId);

        bool IsUserAccountUsed(string userId);

        Ufida.T.EAP.Privilege.UserDTO GetCurrentUser();

        Ufida.T.EAP.Data.UFTable GetUserMenu(string userID, Ufida.T.EAP.Aop.AccountCharacterEnum accounting);

        string ChangeOrgAdminCloudPwd(string pwd, string newPWd);

        string ChangeCurUserCloudPwd(string pwd, string newPWd);

        string ChangeOrgAdminPassword(string oldPassword, string newPassword);

        string ChangeCurrentUserPassword(string oldPassword, string newPassword);

        void ClearCloudAppInfos(string userID);

        IList<Ufida.T.EAP.Privilege.UserDTO> FindList(string p0);

        IList<Ufida.T.EAP.Privilege.UserDTO> FindListWithPersonInfo(string whereSql);

        bool IsHeadMarketingOrgan(string actorID);

        int GetUserNum();

        bool Delete(Ufida.T.EAP.Privilege.UserDTO p0);

        Ufida.T.EAP.Data.UFTable ConstructUserMenu();

        System.Data.DataTable GetActorAllAuth(string id, bool p1);

        int GetAccCountByUserMobile(string mobile);
    }
}
