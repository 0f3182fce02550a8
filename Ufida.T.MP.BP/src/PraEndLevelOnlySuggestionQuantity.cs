/*
 * Suggested quantity step for the PRA end-level-only mode; all its logic is inherited unchanged
 * from SuggestionQuantityAlgorithm.
 */
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 工厂日MRP计算-PRA-只考虑最底层类
    /// </summary>
    public class PraEndLevelOnlySuggestionQuantity : SuggestionQuantityAlgorithm {
        public PraEndLevelOnlySuggestionQuantity(ITimeAqOption option)
            : base(option) {
        }
    }
}
