/*
 * Adds nothing to AbstractBomAqDistributor and only forwards the voucher and calculation option to
 * its constructor.
 */
using Ufida.T.MP.DTO;
using Ufida.T.MP.BE;

namespace Ufida.T.MP.BP
{
    public class PraPerLevelAlgorithm : AbstractBomAqDistributor
    {
        /// <summary>
        /// PraPerLevelAlgorithm 的构造函数
        /// </summary>
        /// <param name="mrpPraVoucher">mrp</param>
        /// <param name="option">options</param>
        public PraPerLevelAlgorithm(IMrpPraVoucher mrpPraVoucher, ITimeAqOption option) : base(mrpPraVoucher, option) { }
    }
}
