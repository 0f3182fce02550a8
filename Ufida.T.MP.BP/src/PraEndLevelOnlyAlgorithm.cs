/*
 * PRA distributor for the end-level-only mode. It only forwards the voucher and the time option to
 * AbstractBomAqDistributor and adds no behaviour of its own.
 */
using Ufida.T.MP.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Interface;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.QueryExt.DAO;
using Ufida.T.MP.DTO;
using Ufida.T.DI.Report.DTO;
using Ufida.T.DI.Report.BP.Aggregation;
using Ufida.T.SCM.Base;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 只考虑最底层
    /// </summary>
    public class PraEndLevelOnlyAlgorithm : AbstractBomAqDistributor {
        public PraEndLevelOnlyAlgorithm(IMrpPraVoucher mrpPraVoucher, ITimeAqOption option)
            : base(mrpPraVoucher, option) {
        }
    }
}
