/*
 * Sets actual demand for the PRA pass that nets stock only at the lowest BOM level. Intermediate
 * lines pass gross demand through unchanged, while end-level lines are netted against
 * OpeningQuantity.
 */
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 工厂日MRP计算-PRA-只考虑最底层类
    /// </summary>
    public class PraEndLevelOnlyActualDemand : ActualDemandAlgorithm {
        public PraEndLevelOnlyActualDemand(ITimeAqOption option)
            : base(option) {
        }

        /// <summary>
        /// 实际需求量
        /// </summary>
        /// <param name="osku"></param>
        public override void Distribute(OpeationSku osku) {
            this.GenerateActualDemandWithAq(osku);
        }
        /// <summary>
        /// 生成实际需求量
        /// 考虑安全库存
        /// </summary>
        /// <param name="osku"></param>
        protected void GenerateActualDemandWithAq(OpeationSku osku) {
            // IsEnd 0 marks a non-end line; its demand is carried down whole, with no stock
            // deducted.
            if (osku.IsEnd == 0) {
                osku.ActualDemand = osku.GrossDemand;
                osku.ActualDemand = AlgorithmContext.FormatPrecisionHelp.FormatQuantity(osku.ActualDemand);
                return;
            }
            // Root and child lines net the same way, but a child also needs positive GrossDemand,
            // otherwise it keeps its prior ActualDemand. Example: gross 100 with opening 30 gives
            // 70.
            if ((osku.GrossDemand <= osku.OpeningQuantity)) {
                osku.ActualDemand = 0;
            }
            else {
                if ((osku.Parent == null)) {
                    osku.ActualDemand = (osku.GrossDemand - osku.OpeningQuantity);
                }
                else {
                    if (osku.GrossDemand > 0) {
                        osku.ActualDemand = (osku.GrossDemand - osku.OpeningQuantity);
                    }
                }
            }

            osku.ActualDemand = AlgorithmContext.FormatPrecisionHelp.FormatQuantity(osku.ActualDemand);
        }
    }
}
