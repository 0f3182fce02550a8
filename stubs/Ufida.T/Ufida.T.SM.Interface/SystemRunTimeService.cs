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

        /// <summary>The state of the log collection (running or stop), as last set; stop until set.</summary>
        public string MSPLogStatus { get; private set; } = "stop";

        /// <summary>Starts ("running") or stops ("stop") the collection of the system's logs; another state is refused.</summary>
        public void ChangeStatusMSPLog(string p0)
        {
            if (p0 != "running" && p0 != "stop")
            {
                throw new ArgumentException("Log collection state not known: " + p0);
            }
            MSPLogStatus = p0;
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

        /// <summary>Whether the account set runs several accounting organisations: its account option MultiAccountingOrgan is 1.</summary>
        public bool IsMultiOrgan()
        {
            var option = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.AccountOption.Interface.IAccountOptionService>().GetAccountInfo("SYS", "MultiAccountingOrgan");
            return option != null && option.Value == "1";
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
