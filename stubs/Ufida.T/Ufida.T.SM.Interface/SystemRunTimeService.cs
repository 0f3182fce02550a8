// Stand-in for the platform's build and run-time services (IBuildInfo, ISystemRunTime, IAccountService): the edition is
// kept in memory, starting from the appSetting VersionType (General where unset); the deployment, product line and
// special edition are ServerConstants' settings.
using System;
using System.Configuration;
using Ufida.T.EAP.Aop.Server;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.DataStruct.Context.TPDeployment;
using Ufida.T.SM.DTO;

namespace Ufida.T.SM.Interface
{
    public class SystemRunTimeService : IBuildInfo, ISystemRunTime, IAccountService
    {
        private VersionTypeEnum? versionType;

        public ProductBuildInfo GetProductBuildInfo()
        {
            VersionTypeEnum version;
            lock (this)
            {
                if (versionType == null)
                {
                    versionType = Enum.TryParse(ConfigurationManager.AppSettings["VersionType"], true, out version) ? version : VersionTypeEnum.General;
                }
                version = versionType.Value;
            }
            return new ProductBuildInfo { VersionType = version, ProductFlag = version.ToString(), SpecialEdition = ServerConstants.GetEditionType() };
        }

        public void SetProductVersion(VersionTypeEnum versionType)
        {
            lock (this)
            {
                this.versionType = versionType;
            }
        }

        public DeploymentType GetDeploymentType()
        {
            return ServerConstants.GetDeploymentType();
        }

        public bool IsCyvariaType(string accountNum)
        {
            return ServerConstants.GetEditionType() == SpecialEditionType.Cyvaria;
        }

        public bool IsDechRds()
        {
            return ServerConstants.GetDeploymentType() == DeploymentType.DedicatedCloudHost;
        }

        /// <summary>The cloud enterprise is a server that can't be had: nothing to synchronise with.</summary>
        public void CheckAndSyncCloudEnterprise(string dsName, object enterprise, string reason)
        {
        }

        public dynamic GetPatchBuildInfo()
        {
            throw new NotImplementedException();
        }

        public void CheckAndSyncCloudEnterprise(string dataSource, object p1, string source, string oriTenantId)
        {
            throw new NotImplementedException();
        }

        /// <summary>Cloud backup needs the cloud storage service, which can't be had: not offered.</summary>
        public bool IsShowCloudBackup()
        {
            return false;
        }

        public void ChangeStatusMSPLog(string p0)
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether the account sets are over the number that the licence allows (a licence check, kept in force):
        /// the allowance is the licence key's, which isn't read here, so the answer is an unlicensed system's: over.</summary>
        public bool IsAccountExcessive(bool p0)
        {
            return true;
        }

        public void DeleteAccountInfo(object p0, object p1, bool p2, bool p3)
        {
            throw new NotImplementedException();
        }

        public bool IsMultiOrgan()
        {
            throw new NotImplementedException();
        }

        public void AutoCreateBackupPlan(int accNum, string _accountName)
        {
            throw new NotImplementedException();
        }

        public void AccountProcessor(string dsName, string p1, string p2)
        {
            throw new NotImplementedException();
        }

        public void UpdateUnOpenBCRetail(string datasource)
        {
            throw new NotImplementedException();
        }

        public void UpdateEnterpriseUniqId(string dsName, string cardNo)
        {
            throw new NotImplementedException();
        }
    }
}
