/*
 * Sets a row's closing quantity to supply minus gross demand plus opening quantity. Supply is
 * suggestion plus substitute quantity. When RateOfFinalProductsValidate passes, supply is
 * suggestion times yield rate instead, and the substitute quantity is dropped. Example: suggestion
 * 20, substitute 5, gross 40 and opening 30 close at 15.
 */
using Ufida.T.EAP.Domains;
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.Process.Base.Service;

namespace Ufida.T.MP.BP
{
    public class MrpEndLevelOnlySuggestionQuantity : SuggestionQuantityAlgorithm
    {
        public MrpEndLevelOnlySuggestionQuantity(ITimeAqOption option) : base(option) { }

        public override void GenerateClosing(OpeationSku osku)
        {

            decimal? result = null;

            result = osku.SuggestionQuantity +
                SCMExt.ToDecimal(osku.SubstituteQuantity, 0);

            if (RateOfFinalProductsValidate(osku))
                result = osku.SuggestionQuantity * osku.YieldRate;

            // Null supply, for instance from a null suggestion quantity, counts as zero.
            if (result == null)
                result = ECAlgConst.zero;

            osku.ClosingQuantity = result - osku.GrossDemand + osku.OpeningQuantity;

            // Under this SCM option a negative closing becomes zero, so the next row never opens
            // below zero.
            if (SCMOption.IsControlClosingQuantityNegativeToZero())
            {
                if (osku.ClosingQuantity < ECAlgConst.zero)
                    osku.ClosingQuantity = ECAlgConst.zero;
            }
        }
    }
}
