// Stand-in for Ufida.T.SCM.Base.SCMDB (the supply chain's row versions of voucher heads): the vouchers are held in memory here, without row versions, so there is none to update.
namespace Ufida.T.SCM.Base
{
    public static class SCMDB
    {
        public static void UpdateHeadTs(string table, string id, object ts = null)
        {
        }
    }
}
