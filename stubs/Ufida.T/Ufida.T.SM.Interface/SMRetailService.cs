// Stand-in for the platform's retail cloud service (ISMRetailService): the retail cloud is a server that can't be had, so
// there are no printers to synchronise and no cloud menu or domain caches to clear,
// and no retail or distribution app is open on it.
using System.Collections.Generic;

namespace Ufida.T.SM.Interface
{
    public class SMRetailService : ISMRetailService
    {
        public void BatchSyncPrinter(string orgId)
        {
        }

        public void BatchSyncPrinterById(List<string> accountIds, string orgId)
        {
        }

        public void ClearCCMenuUrlCache(string dsName)
        {
        }

        public void ClearCCMenuUrlCacheByAccountId(string accountId)
        {
        }

        public void ClearDomainNameCache()
        {
        }

        public void ClearAccountDomainNameCache(string accountId)
        {
        }

        public bool IsOpenCCApp(string empty)
        {
            return false;
        }

        public void ChangePrinterOrgid(string oriTenantId, string recordOrgId, string empty)
        {
            throw new System.NotImplementedException();
        }

        public string GetOpenApps(string empty)
        {
            return string.Empty;
        }

        public bool IsOpenBCRetail()
        {
            return false;
        }

        /// <summary>No retail app is open, so no user's rights are synchronised to it.</summary>
        public void AddOrUpdateSyncUserAuthData(int p0, List<int> p1)
        {
        }

        /// <summary>No retail app is open, so no user's rights are synchronised to it.</summary>
        public void AddOrUpdateSyncUserFuncAuthData(int actorIdx, IList<string> funcMenuCodes, int p2)
        {
        }

        public Ufida.T.AA.Interface.UserDefineArticle.OpenAppUser GetOpenUser()
        {
            throw new System.NotImplementedException();
        }

        public bool IsOpenBCRetailByDsName(string dsName)
        {
            throw new System.NotImplementedException();
        }

        public bool IsOpenXCBX(string dsName)
        {
            throw new System.NotImplementedException();
        }

        public bool IsOpenTransportDistribution(string dsName)
        {
            throw new System.NotImplementedException();
        }
    }
}
