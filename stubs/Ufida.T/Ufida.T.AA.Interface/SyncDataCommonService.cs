// Stand-in for the platform's archive sync to the management accounting solutions (ISyncDataCommonService): no such
// solution is set up here, so there is nothing to sync an archive or an import to, and none that uses an archive.
namespace Ufida.T.AA.Interface
{
    public class SyncDataCommonService : ISyncDataCommonService
    {
        public void SyncDataForImport(string voucherTitle)
        {
        }

        public void NewSingleArchiveSyncTableAllSolution(string p0)
        {
        }

        /// <summary>Passes: no solution uses an archive here.</summary>
        public void ValidateCanDelete(string dTOName, string p1)
        {
        }
    }
}
