/*
 * Gross demand step for the PRA end-level-only mode, inheriting all its logic unchanged from
 * GrossDemandAlgorithm.
 */
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 工厂日MRP计算-PRA-只考虑最底层类
    /// </summary>
    public class PraEndLevelOnlyGrossDemand : GrossDemandAlgorithm {
        public PraEndLevelOnlyGrossDemand(ITimeAqOption option)
            : base(option) {
        }
    }
}
