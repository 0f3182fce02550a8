// Stand-in for Ufida.T.SM.Interface.ISMRetailService: the retail cloud's printers and menu and domain caches.
using System.Collections.Generic;

namespace Ufida.T.SM.Interface
{
    public interface ISMRetailService
    {
        void BatchSyncPrinter(string orgId);

        void BatchSyncPrinterById(List<string> accountIds, string orgId);

        void ClearCCMenuUrlCache(string dsName);

        void ClearCCMenuUrlCacheByAccountId(string accountId);

        void ClearDomainNameCache();

        void ClearAccountDomainNameCache(string accountId);

        bool IsOpenCCApp(string empty);

        void ChangePrinterOrgid(string oriTenantId, string recordOrgId, string empty);

        string GetOpenApps(string empty);

        bool IsOpenBCRetail();

        void AddOrUpdateSyncUserAuthData(int p0, List<int> p1);

        void AddOrUpdateSyncUserFuncAuthData(int actorIdx, IList<string> funcMenuCodes, int p2);

        Ufida.T.AA.Interface.UserDefineArticle.OpenAppUser GetOpenUser();

        bool IsOpenBCRetailByDsName(string dsName);

        bool IsOpenXCBX(string dsName);

        bool IsOpenTransportDistribution(string dsName);
    }
}
