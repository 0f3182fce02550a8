/*
 * Chooses three step algorithms (gross demand, actual demand and suggested quantity) from the
 * calculation option, and runs them in that order on one item at a time. Each step reads what the
 * one before it wrote: actual demand starts from gross demand, and the suggestion starts from
 * actual demand. Gross demand reads the parent's suggestion, so parents have to be distributed
 * before their children. The choice is made in the constructor through Initialize.
 */
using System;
using Ufida.T.SCM.Base;
using Ufida.T.MP.DTO;
using Ufida.T.BAP.Base;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 用于分配需求量，用到的分配算法必须在相同的时间维度上
    /// 首先假设分配算法服务于完全About关系的业务环境中，否则算法会犯错误
    /// </summary>
    public class OskuDistributor
    {
        /// <summary>
        /// Set only by Initialize. Voucher type and suggestion type pairs not matched there leave
        /// these fields null.
        /// </summary>
        private IGrossDemandAlgorithm grossDemandAlgorithm;
        private IActualDemandAlgorithm actualDemandAlgorithm;
        private ISuggestionQuantityAlgorithm suggestionQuantityAlgorithm;

        #region OskuDistributor 构造函数
        /// <summary>
        /// OskuDistributor 默认构造函数
        /// </summary>
        /// <param name="option"></param>
        public OskuDistributor(ITimeAqOption option)
        {
            this.Initialize(option);
        }
        #endregion

        #region Distibute 分配计算
        /// <summary>
        /// Distibute 分配计算
        /// </summary>
        /// <param name="osku"></param>
        public void Distibute(OpeationSku osku)
        {
            // Order matters: swapping the steps would make actual demand or the suggestion read
            // values not yet computed for this item.
            grossDemandAlgorithm.Distribute(osku);
            actualDemandAlgorithm.Distribute(osku);
            suggestionQuantityAlgorithm.Distribute(osku);
            // Marks the item as processed once all three steps have run.
            osku.IsComputed = 1;
        }
        #endregion

        #region 附加功能
        /// <summary>
        /// 根绝分配选项，实现灵活的分配过程
        /// </summary>
        /// <param name="option"></param>
        public void Initialize(ITimeAqOption option)
        {
            // Voucher IDs are compared as strings. Forecast (PRA) runs handle only the per-level
            // and end-level-only modes.
            if (Convert.ToString(BusinessVoucherTypeEnum.MP.PRAVoucherDTO.ID).Equals(Convert.ToString(option.VoucherTypeID)))
            {
                //选项是层级需求计划
                if (option.SuggestionType.Code == MPSuggestionComputeTypeEnumType.PerLevelProcessorCode)
                {
                    this.grossDemandAlgorithm = new PraPerlevelGrossDemand(option);
                    this.actualDemandAlgorithm = new PraPerlevelActualDemand(option);
                    this.suggestionQuantityAlgorithm = new PraPerlevelSuggestionQuantity(option);
                }
                else if (option.SuggestionType.Code == MPSuggestionComputeTypeEnumType.EndLevelOnlyProcessorCode)
                {
                    this.grossDemandAlgorithm = new PraEndLevelOnlyGrossDemand(option);
                    this.actualDemandAlgorithm = new PraEndLevelOnlyActualDemand(option);
                    this.suggestionQuantityAlgorithm = new PraEndLevelOnlySuggestionQuantity(option);
                }

            }
            //如果是MRP的需求组织方式，重新确定算法
            else if (Convert.ToString(BusinessVoucherTypeEnum.MP.MRPVoucherDTO.ID).Equals(Convert.ToString(option.VoucherTypeID)))
            {
                //选项是层级需求计划
                if (option.SuggestionType.Code == MPSuggestionComputeTypeEnumType.PerLevelProcessorCode)
                {
                    // MRP supports four modes, and each has its own trio of algorithms.
                    this.grossDemandAlgorithm = new MrpPerlevelGrossDemand(option);
                    this.actualDemandAlgorithm = new MrpPerlevelActualDemand(option);
                    this.suggestionQuantityAlgorithm = new MrpPerlevelSuggestionQuantity(option);
                }
                //选项是末端直到最终件的需求计划
                else if (option.SuggestionType.Code == MPSuggestionComputeTypeEnumType.EndLevelOnlyProcessorCode)
                {
                    this.grossDemandAlgorithm = new MrpEndLevelOnlyGrossDemand(option);
                    this.actualDemandAlgorithm = new MrpEndLevelOnlyActualDemand(option);
                    this.suggestionQuantityAlgorithm = new MrpEndLevelOnlySuggestionQuantity(option);
                }
                //选项是顶端直到末端的需求计划
                else if (option.SuggestionType.Code == MPSuggestionComputeTypeEnumType.Top2EndLevelProcessorCode)
                {
                    // In this mode, gross demand uses the shared parent-based rule. Actual demand
                    // nets opening stock only at top and end items. Closing is computed at every
                    // level.
                    this.grossDemandAlgorithm = new MrpTop2EndLevelGrossDemand(option);
                    this.actualDemandAlgorithm = new MrpTop2EndActualDemand(option);
                    this.suggestionQuantityAlgorithm = new MrpTop2EndSuggestionQuantity(option);
                }
                else if (option.SuggestionType.Code == MPSuggestionComputeTypeEnumType.NoTopLevelProcessorCode)
                {
                    this.grossDemandAlgorithm = new MrpNoTopLevelGrossDemand(option);
                    this.actualDemandAlgorithm = new MrpNoTopLevelActualDemand(option);
                    this.suggestionQuantityAlgorithm = new MrpNoTopLevelSuggestionQuantity(option);
                }
            }
        }
        #endregion

    }
}
