/*
 * Adds nothing to AbstractBomAqDistributor and only forwards the voucher and option to the base
 * constructor.
 */
using Ufida.T.MP.DTO;

namespace Ufida.T.MP.BP
{
    public class MrpPerLevelAlgorithm : AbstractBomAqDistributor
    {
        public MrpPerLevelAlgorithm(IMrpPraVoucher mrpPraVoucher, ITimeAqOption option)
            : base(mrpPraVoucher, option)
        {
        }
    }
}
