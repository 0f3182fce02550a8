using Ufida.T.MP.DTO;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 单步实际需求分配算法
    /// </summary>
    public abstract class ActualDemandAlgorithm : AbstractStepQuantityAlgorithm, IActualDemandAlgorithm
    {
        /// <summary>
        /// ActualDemandAlgorithm 的构造函数
        /// </summary>
        /// <param name="option"></param>
        public ActualDemandAlgorithm(ITimeAqOption option)
            : base(option)
        {
        }
    }
}
