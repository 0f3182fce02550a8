// Stand-in for the cloud's sign-in (ICloudService): a sign-in service is not rebuilt; no cloud can be reached, so no
// password is ever accepted.
using System;
using Lanmeria.TP.EAP.Cloud.DTO;

namespace Lanmeria.TP.EAP.Cloud.Interface
{
    public class CloudService : ICloudService
    {
        public CloudUserTokenDTO GetTokenByPassword(string userName, string password, bool remember)
        {
            throw new InvalidOperationException("The cloud sign-in can't be reached.");
        }

        /// <summary>The token of an authorisation code that the cloud gave: no cloud can be reached to take it.</summary>
        public global::Lanmeria.TP.EAP.Cloud.DTO.CloudUserTokenDTO GetCloudUserToken(string authCode)
        {
            throw new InvalidOperationException("The cloud sign-in can't be reached.");
        }

        /// <summary>The cloud accounting tenant of the organisation: no cloud can be reached to ask.</summary>
        public string GetYKJTenantId(string key)
        {
            throw new InvalidOperationException("The cloud sign-in can't be reached.");
        }

        public global::Lanmeria.TP.EAP.Cloud.DTO.CloudUserDTO GetCloudUserInfoByToken(string accessToken)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.List<string> GetTPlusCloudOrgList(System.Collections.Generic.List<string> p0)
        {
            throw new NotImplementedException();
        }

        public string GetCloudOrgIdyFullName(string entName)
        {
            throw new NotImplementedException();
        }

        public void GetTenantOpenedProducts(string orgId)
        {
            throw new NotImplementedException();
        }

        public bool IsJoinedLinker(string cloudUserId, string radioValue, out bool creteNewCloudOrgByLinker)
        {
            throw new NotImplementedException();
        }

        public bool CheckLinkInitStatus()
        {
            throw new NotImplementedException();
        }

        public void AddCurrentLinkUser()
        {
            throw new NotImplementedException();
        }

        public void SyncOrgToYKJ(string recordOrgId, string cloudUserId, string mobile)
        {
            throw new NotImplementedException();
        }

        public void RemoveBindingOrgIdAndWebServer(object orgId, string accessToken, string empty)
        {
            throw new NotImplementedException();
        }

        /// <summary>1 where the user has joined the cloud's organisation: no cloud can be reached, so none has (0).</summary>
        public int CheckJoinedCloudOrg(object udto)
        {
            return 0;
        }

        /// <summary>Whether the cloud has a user of the mobile number: the cloud can't be asked, so this is refused.</summary>
        public bool HasCloudUser(string newMobile, ref global::Lanmeria.TP.EAP.Cloud.DTO.CloudUserDTO cloudUserDto, bool p2)
        {
            throw new InvalidOperationException("The cloud sign-in can't be reached.");
        }

        public bool IsInAppManagers(string cloudUserId, string orgId)
        {
            throw new NotImplementedException();
        }

        public bool IsOpenUser(string p0)
        {
            throw new NotImplementedException();
        }

        public dynamic TurnOpenUser(string p0, out string errCode)
        {
            throw new NotImplementedException();
        }
    }
}
