// Stand-in for Lanmeria.TP.EAP.Cloud.Interface.ICloudService: the cloud's sign-in.
using Lanmeria.TP.EAP.Cloud.DTO;

namespace Lanmeria.TP.EAP.Cloud.Interface
{
    public interface ICloudService
    {
        CloudUserTokenDTO GetTokenByPassword(string userName, string password, bool remember);

        global::Lanmeria.TP.EAP.Cloud.DTO.CloudUserTokenDTO GetCloudUserToken(string authCode);

        string GetYKJTenantId(string key);

        global::Lanmeria.TP.EAP.Cloud.DTO.CloudUserDTO GetCloudUserInfoByToken(string accessToken);

        System.Collections.Generic.List<string> GetTPlusCloudOrgList(System.Collections.Generic.List<string> p0);

        string GetCloudOrgIdyFullName(string entName);

        void GetTenantOpenedProducts(string orgId);

        bool IsJoinedLinker(string cloudUserId, string radioValue, out bool creteNewCloudOrgByLinker);

        bool CheckLinkInitStatus();

        void AddCurrentLinkUser();

        void SyncOrgToYKJ(string recordOrgId, string cloudUserId, string mobile);

        void RemoveBindingOrgIdAndWebServer(object orgId, string accessToken, string empty);

        int CheckJoinedCloudOrg(object udto);

        bool HasCloudUser(string newMobile, ref global::Lanmeria.TP.EAP.Cloud.DTO.CloudUserDTO cloudUserDto, bool p2);

        bool IsInAppManagers(string cloudUserId, string orgId);

        bool IsOpenUser(string p0);

        dynamic TurnOpenUser(string p0, out string errCode);
    }
}
