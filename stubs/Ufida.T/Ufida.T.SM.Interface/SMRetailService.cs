// Stand-in for the platform's retail cloud service (ISMRetailService): the retail cloud is a server that can't be had, so
// there are no printers to synchronise and no cloud menu or domain caches to clear.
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
    }
}
