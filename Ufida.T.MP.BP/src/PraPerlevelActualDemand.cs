/*
 * Sets actual demand for the PRA per-level shortage pass with the same netting as the MIP variant,
 * formatted through AlgorithmContext rather than SCMFormat. Root lines net gross demand against
 * OpeningQuantity, and child lines net against OpeningQuantitytemp.
 */
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Interface;
using Ufida.T.BAP.Base;
using Ufida.T.Process.Base.Service;
using Ufida.T.DI.Report.DTO;
using Ufida.T.FW.ValueList;
using Ufida.T.UA.OM.Interface;
using Ufida.T.UA.OM.DTO;
using Ufida.T.EAP.Voucher.Interface;
using Ufida.T.EAP.QueryExt.DAO;
using Ufida.T.Mobile.InventorySet.DTO;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 工厂日MRP计算-PRA-逐层欠料类
    /// </summary>
    public class PraPerlevelActualDemand : ActualDemandAlgorithm {
        public PraPerlevelActualDemand(ITimeAqOption option)
            : base(option) {
        }
        /// <summary>
        /// 分配实际需求量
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
            decimal tempAq = 0;
            tempAq = !osku.OpeningQuantitytemp.HasValue ? 0 : osku.OpeningQuantitytemp.Value;
            // A null OpeningQuantitytemp makes this comparison false, so netting proceeds with
            // tempAq 0, and a child's ActualDemand equals its GrossDemand.
            if ((osku.GrossDemand <= osku.OpeningQuantitytemp)) {
                osku.ActualDemand = 0;
            }
            else {
                if ((osku.Parent == null)) {
                    osku.ActualDemand = (osku.GrossDemand - osku.OpeningQuantity);
                }
                else {
                    // A child with non-positive GrossDemand keeps its previous ActualDemand.
                    if (osku.GrossDemand > 0) {
                        osku.ActualDemand = (osku.GrossDemand - tempAq);
                    }
                }
                if (osku.OpeningQuantitytemp.HasValue) {
                    // Temp minus itself leaves 0. Gross 100 with temp 30 gives ActualDemand 70 and
                    // temp 0, while gross 20 with temp 30 gives 0 and leaves temp at 30.
                    osku.OpeningQuantitytemp = (osku.OpeningQuantitytemp - tempAq);
                }
            }

            osku.ActualDemand = AlgorithmContext.FormatPrecisionHelp.FormatQuantity(osku.ActualDemand);
        }
    }
}
