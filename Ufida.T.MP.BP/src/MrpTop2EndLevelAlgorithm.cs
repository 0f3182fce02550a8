/*
 * Adds nothing to AbstractBomAqDistributor and only forwards the voucher and option to the base
 * constructor.
 */
using Ufida.T.MP.DTO;

namespace Ufida.T.MP.BP
{
    public class MrpTop2EndLevelAlgorithm : AbstractBomAqDistributor
    {
        public MrpTop2EndLevelAlgorithm(IMrpPraVoucher mrpPraVoucher, ITimeAqOption option)
            : base(mrpPraVoucher, option)
        {
        }
    }
}
