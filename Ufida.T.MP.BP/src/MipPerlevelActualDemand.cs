/*
 * Nets a BOM line's gross demand against stock to set its actual demand in the MIP per-level
 * shortage pass, reading GrossDemand and writing ActualDemand and OpeningQuantitytemp on the same
 * OpeationSku. Root lines net against OpeningQuantity and child lines against OpeningQuantitytemp.
 * Whenever demand exceeds a non-null OpeningQuantitytemp, that value is used up to 0 for root and
 * child alike.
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
    /// 工厂日MRP计算-MIP-逐层欠料类
    /// </summary>
    public class MipPerlevelActualDemand : AbstractMipStepQuantityAlgorithm {
        public MipPerlevelActualDemand(CommonAvailableOptionDTO option)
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
            // If OpeningQuantitytemp is null this lifted comparison is false, so the line goes to
            // the netting branch with tempAq as 0. Example: GrossDemand 20 with temp 30 gives
            // ActualDemand 0 and leaves temp at 30.
            if ((osku.GrossDemand <= osku.OpeningQuantitytemp)) {
                osku.ActualDemand = 0;
            }
            else {
                if ((osku.Parent == null)) {
                    osku.ActualDemand = (osku.GrossDemand - osku.OpeningQuantity);
                }
                else {
                    // A child reaching here with GrossDemand of 0 or less skips the assignment and
                    // keeps whatever ActualDemand it already held.
                    if (osku.GrossDemand > 0) {
                        osku.ActualDemand = (osku.GrossDemand - tempAq);
                    }
                }
                if (osku.OpeningQuantitytemp.HasValue) {
                    // Subtracting temp from itself leaves 0. Example: GrossDemand 100 with temp 30
                    // gives a child ActualDemand 70 and temp 0.
                    osku.OpeningQuantitytemp = (osku.OpeningQuantitytemp - tempAq);
                }
            }

            osku.ActualDemand = SCMFormat.FormatQuantity(osku.ActualDemand);
        }
    }
}
