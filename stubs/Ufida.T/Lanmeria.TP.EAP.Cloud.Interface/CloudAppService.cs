// Stand-in for the platform's collaboration cloud application of the account set (ICloudAppService): the cloud is a server
// that can't be had here, so no organisation is opened or joined: the application is not enabled, and what needs the
// cloud is refused.
using System;
using Ufida.T.EAP.Aop;

namespace Lanmeria.TP.EAP.Cloud.Interface
{
    public class CloudAppService : ICloudAppService
    {
        public CloudAppStateEnum GetCloudAppState()
        {
            return CloudAppStateEnum.Not_Enabled;
        }

        /// <summary>The organisation that the account set joined: none.</summary>
        public string GetCloudOrgId()
        {
            return null;
        }

        public global::Lanmeria.TP.EAP.Cloud.DTO.CloudAppDTO GetCloudAppDTO()
        {
            return null;
        }

        public string GetCloudOrgName()
        {
            return null;
        }

        /// <summary>Nothing to bring from the cloud: no organisation is joined.</summary>
        public void SyncCloudOrgName(string dataSource)
        {
        }

        public void RemoveCloudApp(global::Lanmeria.TP.EAP.Cloud.DTO.CloudUserTokenDTO tokenDto)
        {
            throw new InvalidOperationException("The collaboration cloud can't be reached.");
        }

        public string CreateAndJoinNewCloudOrg(string userID, global::Lanmeria.TP.EAP.Cloud.DTO.CloudUserTokenDTO tokenDto, string identify, string entName)
        {
            throw new InvalidOperationException("The collaboration cloud can't be reached.");
        }

        public void CreateAndJoinExistCloudOrg(string userID, global::Lanmeria.TP.EAP.Cloud.DTO.CloudUserTokenDTO tokenDto, string identify, string radioValue)
        {
            throw new InvalidOperationException("The collaboration cloud can't be reached.");
        }

        /// <summary>An account set restored here joins no organisation: nothing to do.</summary>
        public void AfterRestoreAccount(string dsName)
        {
        }

        public void BeforeRestoreAccount(string dsName)
        {
        }
    }
}
