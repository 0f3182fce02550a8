/*
 * Turns a line's actual demand into a suggested production quantity and then its closing stock for
 * the MIP per-level shortage pass. Distribute ends in GenerateClosing on both of its paths, so
 * ClosingQuantity is always recomputed. When product rate is checked, the yield rate is divided in
 * when suggesting and multiplied back out when computing output, so closing reflects good output.
 */
using System;
using System.Collections.Generic;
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
    public class MipPerlevelSuggestionQuantity : AbstractMipStepQuantityAlgorithm {
        public MipPerlevelSuggestionQuantity(CommonAvailableOptionDTO option)
            : base(option) {
        }
        public override void Distribute(OpeationSku osku) {
            // No demand, whether null or zero, means nothing to make, but closing stock is still
            // computed from opening stock and gross demand.
            if(!osku.ActualDemand.HasValue || osku.ActualDemand ==0) {
                osku.SuggestionQuantity = 0;
                this.GenerateClosing(osku);
                return;
            }
            if (LotsOfProductionValidate(osku)) {
                osku.SuggestionQuantity = SuggestionQuantityFromLotsOfProduction(osku);
            }
            else {
                osku.SuggestionQuantity = osku.ActualDemand;
            }
            if (option.IsCheckedProductRate) {
                // A zero or null yield rate leaves the suggestion undivided. Example: ActualDemand
                // 90 at YieldRate 0.9 suggests 100.
                if (osku.YieldRate.GetValueOrDefault() != 0) {
                    osku.SuggestionQuantity = osku.SuggestionQuantity / osku.YieldRate;
                }
            }
            this.GenerateClosing(osku);
        }
        protected bool LotsOfProductionValidate(OpeationSku osku) {
            return false;
        }
        /// <summary>
        /// Rounds demand up to whole batches. Example: ActualDemand 230 with ProduceBatch 100 gives
        /// 2.3, whose ceiling is 3, so 300; a null quotient throws on .Value.
        /// </summary>
        protected decimal? SuggestionQuantityFromLotsOfProduction(OpeationSku osku) {
            decimal? batches = osku.ActualDemand / osku.ProduceBatch;
            return osku.ProduceBatch * Math.Ceiling(batches.Value);

        }
        /// <summary>
        /// 产出
        /// </summary>
        /// <param name="osku"></param>
        public  void GenerateClosing(OpeationSku osku) {
            decimal? supplyArchieve = null;

            supplyArchieve = osku.SuggestionQuantity;
            if (option.IsCheckedProductRate) {
                supplyArchieve = osku.SuggestionQuantity * osku.YieldRate;
            }

            // Example with yield checked: opening 10 plus a suggestion of 100 at yield 0.9 gives
            // supply 90, and gross demand 100 leaves closing 0.
            osku.ClosingQuantity = osku.OpeningQuantity + (supplyArchieve ?? 0) - osku.GrossDemand;

            if (SCMOption.IsControlClosingQuantityNegativeToZero()) {
                if (osku.ClosingQuantity < 0) {
                    osku.ClosingQuantity = 0;
                }
            }
        }
    }
}
