// Stand-in for Lanmeria.TP.EAP.Cloud.Interface.ICloudAppService, which no part holds: written from its callers.
using System;

namespace Lanmeria.TP.EAP.Cloud.Interface
{
    public interface ICloudAppService
    {
        Ufida.T.EAP.Aop.CloudAppStateEnum GetCloudAppState();

        string GetCloudOrgId();

        global::Lanmeria.TP.EAP.Cloud.DTO.CloudAppDTO GetCloudAppDTO();

        void RemoveCloudApp(global::Lanmeria.TP.EAP.Cloud.DTO.CloudUserTokenDTO tokenDto);

        string CreateAndJoinNewCloudOrg(string userID, global::Lanmeria.TP.EAP.Cloud.DTO.CloudUserTokenDTO tokenDto, string identify, string entName);

        void CreateAndJoinExistCloudOrg(string userID, global::Lanmeria.TP.EAP.Cloud.DTO.CloudUserTokenDTO tokenDto, string identify, string radioValue);

        string GetCloudOrgName();

        void SyncCloudOrgName(string dataSource);

        void AfterRestoreAccount(string dsName);

        void BeforeRestoreAccount(string dsName);
    }
}
