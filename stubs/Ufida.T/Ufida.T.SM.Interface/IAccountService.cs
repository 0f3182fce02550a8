// Stand-in for Ufida.T.SM.Interface.IAccountService: facts about the account sets' deployment and their cloud enterprise.
namespace Ufida.T.SM.Interface
{
    public interface IAccountService
    {
        bool IsCyvariaType(string accountNum);

        bool IsDechRds();

        void CheckAndSyncCloudEnterprise(string dsName, object enterprise, string reason);
    }
}
