// Stand-in for Ufida.T.AA.Interface.ISyncDataCommonService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface ISyncDataCommonService
    {
        void SyncDataForImport(string voucherTitle);

        void NewSingleArchiveSyncTableAllSolution(string p0);

        void ValidateCanDelete(string dTOName, string p1);
    }
}
