/*
 * Replaces the base closing calculation so that every level, not only end items, gets opening plus
 * supply minus gross demand.
 */
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
namespace Ufida.T.MP.BP
{
    public class MrpTop2EndSuggestionQuantity : SuggestionQuantityAlgorithm
    {
        #region MrpTop2EndSuggestionQuantity 构造函数
        /// <summary>
        /// MrpTop2EndSuggestionQuantity 构造函数
        /// </summary>
        /// <param name="option"></param>
        public MrpTop2EndSuggestionQuantity(ITimeAqOption option)
            : base(option)
        {

        }
        #endregion

        #region IClosingQuantityGenerator 成员

        public override void GenerateClosing(OpeationSku osku)
        {
            decimal? substituteQuantity = null;
            substituteQuantity = osku.SuggestionQuantity + osku.SubstituteQuantity.ToDecimal();
            //是否考虑成品率
            if (RateOfFinalProductsValidate(osku))
            {
                // Where yield applies, supply is suggestion times yield, and the substitute
                // quantity is not added.
                substituteQuantity = osku.SuggestionQuantity * osku.YieldRate;
            }
            if (substituteQuantity == null)
            {
                // A null sum, for example from a null suggestion, counts as zero supply.
                substituteQuantity = 0;
            }
            // Example: supply 80, gross 100 and opening 30 give closing 10.
            osku.ClosingQuantity = substituteQuantity - osku.GrossDemand + osku.OpeningQuantity;
            if (SCMOption.IsControlClosingQuantityNegativeToZero())
            {
                //负期末转零
                if (osku.ClosingQuantity < 0)
                {
                    osku.ClosingQuantity = 0;
                }
            }
        }
        #endregion
    }
}
