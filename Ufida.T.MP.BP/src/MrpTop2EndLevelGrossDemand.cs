/*
 * Uses the inherited gross-demand rules unchanged for this MRP mode and adds no behavior of its
 * own.
 */
using Ufida.T.SCM.Base;
using Ufida.T.MP.DTO;
namespace Ufida.T.MP.BP
{
    public class MrpTop2EndLevelGrossDemand : GrossDemandAlgorithm
    {
        /// <summary>
        /// MrpTop2EndLevelGrossDemand 构造函数
        /// </summary>
        /// <param name="option"></param>
        public MrpTop2EndLevelGrossDemand(ITimeAqOption option) : base(option) { }
    }
}
