/*
 * Suggested quantity step for the PRA per-level shortage mode. The suggestion comes unchanged from
 * SuggestionQuantityAlgorithm, and only the closing stock calculation is replaced. Because
 * GenerateClosing is an override, any call to it through the base type lands here.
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
    public class PraPerlevelSuggestionQuantity : SuggestionQuantityAlgorithm {
        public PraPerlevelSuggestionQuantity(ITimeAqOption option)
            : base(option) {
        }
        public override void Distribute(OpeationSku osku) {
            base.Distribute(osku);
        }
        /// <summary>
        /// 实际产出
        /// </summary>
        /// <returns></returns>
        public override void GenerateClosing(OpeationSku osku) {
            decimal? supplyArchieve = null;

            supplyArchieve = osku.SuggestionQuantity;
            // Yield is applied only where RateOfFinalProductsValidate allows it. Example: opening
            // 5 with a suggestion of 50 at yield 0.8 gives supply 40; gross 60 then leaves -15,
            // which becomes 0 when negative closing is forced to zero.
            if (this.RateOfFinalProductsValidate(osku)) {
                supplyArchieve = osku.SuggestionQuantity * osku.YieldRate;
            }

            osku.ClosingQuantity = osku.OpeningQuantity + (supplyArchieve ?? 0) - osku.GrossDemand;

            if (SCMOption.IsControlClosingQuantityNegativeToZero()) {
                if (osku.ClosingQuantity < 0) {
                    osku.ClosingQuantity = 0;
                }
            }
        }
    }
}
