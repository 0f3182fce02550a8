// Stand-in for Ufida.T.SM.Interface.IAccountService: facts about the account sets' deployment and their cloud enterprise.
namespace Ufida.T.SM.Interface
{
    public interface IAccountService
    {
        bool IsCyvariaType(string accountNum);

        bool IsDechRds();

        void CheckAndSyncCloudEnterprise(string dsName, object enterprise, string reason);

        void CheckAndSyncCloudEnterprise(string dataSource, object p1, string source, string oriTenantId);

        bool IsShowCloudBackup();

        void ChangeStatusMSPLog(string p0);

        bool IsAccountExcessive(bool p0);

        void DeleteAccountInfo(object p0, object p1, bool p2, bool p3);

        bool IsMultiOrgan();

        void AutoCreateBackupPlan(int accNum, string _accountName);

        void AccountProcessor(string dsName, string p1, string p2);

        void UpdateUnOpenBCRetail(string datasource);

        void UpdateEnterpriseUniqId(string dsName, string cardNo);
    }
}
