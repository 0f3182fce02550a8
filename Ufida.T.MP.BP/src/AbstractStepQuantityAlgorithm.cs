using Ufida.T.MP.BE;
using Ufida.T.MP.DTO;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 抽象的单步用量计算类：层级计算方式或满产计算方式等组织需求产生过程时，需要按照不同的级次对需求加以计算。
    /// </summary>
    public abstract class AbstractStepQuantityAlgorithm: IStepQuantityAlgorithm
    {
        /// <summary>
        /// 计算选项
        /// </summary>
        protected ITimeAqOption option;

        #region IStepQuantityAlgorithm

        /// <summary>
        /// 分配物料，每执行一次分配一层物料。
        /// </summary>
        /// <param name="osku"></param>
        public abstract void Distribute(OpeationSku osku);

        #endregion


        /// <summary>
        /// AbstractStepQuantityAlgorithm
        /// </summary>
        /// <param name="option"></param>
        public AbstractStepQuantityAlgorithm(ITimeAqOption option)
        {
            // Subclasses read this option to choose voucher-specific rules such as waste rate,
            // yield and batch sizes, so it must not be null.
            this.option = option;
        }
    }
}
