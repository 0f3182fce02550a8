/*
 * Sets a row's closing quantity to supply minus gross demand plus opening quantity. Supply is
 * suggestion plus substitute quantity, or suggestion times yield rate when
 * RateOfFinalProductsValidate passes, in which case substitute is ignored. Example: suggestion 10,
 * yield 0.9, gross 12 and opening 5 give 9 - 12 + 5 = 2.
 */
using Ufida.T.EAP.Domains;
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.Process.Base.Service;

namespace Ufida.T.MP.BP
{
    public class MrpPerlevelSuggestionQuantity : SuggestionQuantityAlgorithm
    {
        public MrpPerlevelSuggestionQuantity(ITimeAqOption option) : base(option) { }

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

            // Under this SCM option a negative closing becomes zero, so the next row opens at zero
            // or more.
            if (SCMOption.IsControlClosingQuantityNegativeToZero())
            {
                if (osku.ClosingQuantity < ECAlgConst.zero)
                    osku.ClosingQuantity = ECAlgConst.zero;
            }
        }

    }
}
