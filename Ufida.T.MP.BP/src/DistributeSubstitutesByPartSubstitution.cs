/*
 * Applies partial substitution to one main item in two passes over the substitutes, with available
 * quantities kept through the DAO. The demand to cover is the main item's gross demand when its
 * opening quantity is negative, and its actual demand otherwise. Pass one looks for a single
 * substitute that covers the whole demand and deducts what it takes from that substitute's live
 * quantity. If none does, pass two lets substitutes cover the demand cumulatively in list order,
 * each taking its available stock until the running total reaches the demand. The result is true
 * only when neither pass covered the full demand.
 */
using Ufida.T.MP.BE;
using Ufida.T.SCM.Base;
using System.Collections.Generic;

namespace Ufida.T.MP.BP
{
    /// <summary>
    ///部分替代生成器
    /// </summary>
    public class DistributeSubstitutesByPartSubstitution : IDistributeSubstitutesGenerator
    {
        /// <summary>
        /// 主件属性
        /// </summary>
        private OpeationSku osku;

        /// <summary>
        /// 替代件列表
        /// </summary>
        private List<OpeationSku> substitutes;

        /// <summary>
        /// 即时库存数据访问层
        /// </summary>
        private MRPLiveVariableDAO _liveVariableDAO;

        /// <summary>
        /// 即时库存数据访问
        /// </summary>
        public MRPLiveVariableDAO liveDao
        {
            get
            {
                // Created on first use and reused by both passes below.
                if (_liveVariableDAO == null)
                {
                    _liveVariableDAO = new MRPLiveVariableDAO();
                }
                return _liveVariableDAO;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        ///<param name="osku">主件属性 </param>
        ///<param name="substitutes">替代件列表 </param>
        public DistributeSubstitutesByPartSubstitution(OpeationSku osku, List<OpeationSku> substitutes)
        {
            this.osku = osku;
            this.substitutes = substitutes;
        }

        /// <summary>
        /// 生成分配替代方案
        /// </summary>
        public bool DistributeSubstitutes()
        {
            // A null demand becomes zero. For example, opening −3 with gross demand 10 uses 10,
            // while opening 4 uses the actual demand instead.
            decimal? demand = osku.OpeningQuantity < 0  ? osku.GrossDemand : osku.ActualDemand;
            decimal grossDemand = demand.ToDecimal(decimal.Zero);

            // The main item's live available quantity becomes its opening quantity when that is
            // negative and zero otherwise, so −3 stays −3 and 4 becomes 0.
            liveDao.SetOpeationSkuLiveAvailableQuantity(osku, osku.OpeningQuantity < 0 ? osku.OpeningQuantity : 0);
            bool allDisSubsOrPartialDisSubsWhenOrigQty = false;
            int subDistributeIndex = 0;
            foreach (var substitute in substitutes) 
            {
                // Called before each test so that the quantity compared below is the one the DAO
                // derives from the substitute's live quantity. The test is the same as in
                // whole-batch substitution: demand 10 at 2 substitute units per main unit needs
                // 20.
                liveDao.SetOpeationSkuOpeningQuantityByLiveAvailableQuantity(substitute);
                //主子件用量决定当次可以替代的数量
                if (!allDisSubsOrPartialDisSubsWhenOrigQty &&
                    substitute.OpeningQuantity >= AlgorithmContext.FormatPrecisionHelp.FormatQuantity(grossDemand * substitute.SubSubItemQuantity / substitute.SubMainItemQuantity))
                {
                    //记录下当次主子件基本需求数
                    substitute.SubMainGrossDemand = grossDemand;
                    substitute.GrossDemand = AlgorithmContext.FormatPrecisionHelp.FormatQuantity(grossDemand * substitute.SubSubItemQuantity /    substitute.SubMainItemQuantity);
                    //可用量能满足，操作可用量
                    substitute.ActualDemand = 0;
                    substitute.SuggestionQuantity = 0;
                    substitute.SubMainSubstituteQuantity = grossDemand;
                    substitute.DistributeQuantity = substitute.GrossDemand;
                    substitute.DistributeMemo = "部分替代满足需求";
                    substitute.SubDistributeIndex = ++subDistributeIndex;

                    liveDao.SetOpeationSkuSortNo(substitute);
                    // Deducts what this substitute takes from its live available quantity; with 25
                    // on hand and 20 taken, 5 remains.
                    liveDao.SetOpeationSkuLiveAvailableQuantity(substitute, substitute.OpeningQuantity - substitute.DistributeQuantity);

                    //主件被替代数
                    osku.SubstituteQuantity = grossDemand;
                    //被替代主件的供应量
                    osku.SuggestionQuantity = 0;
                    // The main item keeps its own opening quantity as its distribution. It is
                    // labelled fully replaced when that quantity is zero or below, and partly
                    // replaced otherwise.
                    osku.DistributeQuantity = osku.OpeningQuantity;
                    osku.DistributeMemo = osku.OpeningQuantity <= 0 ? "被替代" : "部分被替代" ;
                    // Setting this flag sends every later substitute to the last branch and skips
                    // pass two.
                    allDisSubsOrPartialDisSubsWhenOrigQty = true;
                }
                else if (!allDisSubsOrPartialDisSubsWhenOrigQty && substitute.OpeningQuantity < AlgorithmContext.FormatPrecisionHelp.FormatQuantity(grossDemand * substitute.SubSubItemQuantity / substitute.SubMainItemQuantity))
                {
                    //记录下当次主子件基本需求数
                    substitute.SubMainGrossDemand = grossDemand;
                    substitute.GrossDemand = AlgorithmContext.FormatPrecisionHelp.FormatQuantity(grossDemand * substitute.SubSubItemQuantity / substitute.SubMainItemQuantity);
                    //可用量不足，不能相互替代
                    substitute.ActualDemand = substitute.GrossDemand - substitute.OpeningQuantity;
                    // Nothing is deducted from live stock in this branch.
                    substitute.ActualDemand = substitute.ActualDemand < 0 ? 0 : substitute.ActualDemand;
                    substitute.ActualDemand = AlgorithmContext.FormatPrecisionHelp.FormatQuantity(substitute.ActualDemand);
                    substitute.DistributeMemo = "可用量不足未替代";
                    substitute.SubDistributeIndex = ++subDistributeIndex;
                    liveDao.SetOpeationSkuSortNo(substitute);
                }
                else
                {
                    substitute.DistributeMemo = "已满足需求无需替代";
                    substitute.SubDistributeIndex = ++subDistributeIndex;
                    liveDao.SetOpeationSkuSortNo(substitute);
                }
            }

            // Pass two runs only when no single substitute covered the demand. Its index restarts
            // at 1 and overwrites the indices from pass one.
            bool partialDisSubsWhenSubsInsufficient = false;
            subDistributeIndex = 0;
            if (!allDisSubsOrPartialDisSubsWhenOrigQty)//部分替代
            {
                // Reset because pass two builds up the main item's replaced quantity one
                // substitute at a time.
                osku.SubstituteQuantity = 0;
                decimal substitutesCanSubstituteQty = 0;
                foreach (var substitute in substitutes)
                {
                    liveDao.SetOpeationSkuOpeningQuantityByLiveAvailableQuantity(substitute);
                    decimal subSquantity = substitute.OpeningQuantity < 0 ? 0 : substitute.OpeningQuantity.ToDecimal(decimal.Zero); //当前替代件可用量
                    // Running total of what the substitutes seen so far can replace, in main-item
                    // units: available quantity (negatives count as zero) × SubMainItemQuantity ÷
                    // SubSubItemQuantity. For example, 8 on hand at 2 per main unit adds 4.
                    substitutesCanSubstituteQty = substitutesCanSubstituteQty + ((AlgorithmContext.FormatPrecisionHelp.FormatQuantity(subSquantity * substitute.SubMainItemQuantity / substitute.SubSubItemQuantity))).Value;
                    // Substitutes with negative availability go to the next branch; once the
                    // demand is covered, later non-negative ones go to the last branch.
                    if (!partialDisSubsWhenSubsInsufficient && substitute.OpeningQuantity >= 0)
                    {
                        // Trace with demand 10 and usage 2 per main unit. A has 8 and brings the
                        // total to 4 < 10, so it takes all 8 and replaces 4. B has 14 and brings
                        // the total to 11 ≥ 10, so it covers only the remaining 6, needing 12 and
                        // leaving 2 in live stock.
                        if (substitutesCanSubstituteQty < grossDemand)
                        {
                            // 部分替代
                            substitute.SubMainGrossDemand = grossDemand - osku.SubstituteQuantity;
                            // The demand here is whatever the earlier substitutes have not yet
                            // replaced, converted to substitute units.
                            substitute.GrossDemand = AlgorithmContext.FormatPrecisionHelp.FormatQuantity((grossDemand - osku.SubstituteQuantity) * substitute.SubSubItemQuantity / substitute.SubMainItemQuantity);
                            substitute.ActualDemand = substitute.GrossDemand - substitute.OpeningQuantity;
                            substitute.ActualDemand = substitute.ActualDemand < 0 ? 0 : substitute.ActualDemand;
                            substitute.ActualDemand = AlgorithmContext.FormatPrecisionHelp.FormatQuantity(substitute.ActualDemand);
                            substitute.SuggestionQuantity = 0;
                            // A partial taker replaces exactly what it has, converted back to main
                            // units, and its live quantity drops to zero. One with zero available
                            // still lands here, distributing 0 and labelled as short.
                            substitute.SubMainSubstituteQuantity = AlgorithmContext.FormatPrecisionHelp.FormatQuantity(substitute.OpeningQuantity * substitute.SubMainItemQuantity / substitute.SubSubItemQuantity);
                            substitute.DistributeQuantity = substitute.OpeningQuantity;
                            substitute.DistributeMemo = substitute.DistributeQuantity > 0 ? "部分替代" : "可用量不足未替代";
                            substitute.SubDistributeIndex = ++subDistributeIndex;
                            liveDao.SetOpeationSkuLiveAvailableQuantity(substitute, 0);
                        }
                        else
                        {
                            // 满足需求
                            substitute.SubMainGrossDemand = grossDemand - osku.SubstituteQuantity;
                            substitute.GrossDemand = AlgorithmContext.FormatPrecisionHelp.FormatQuantity((grossDemand - osku.SubstituteQuantity) * substitute.SubSubItemQuantity / substitute.SubMainItemQuantity);
                            substitute.ActualDemand = substitute.GrossDemand - substitute.OpeningQuantity;
                            substitute.ActualDemand = substitute.ActualDemand < 0 ? 0 : substitute.ActualDemand;
                            substitute.ActualDemand = AlgorithmContext.FormatPrecisionHelp.FormatQuantity(substitute.ActualDemand);
                            substitute.SuggestionQuantity = 0;
                            // The replaced quantity is derived back from the rounded GrossDemand
                            // rather than taken from the remainder directly.
                            substitute.SubMainSubstituteQuantity = AlgorithmContext.FormatPrecisionHelp.FormatQuantity(substitute.GrossDemand * substitute.SubMainItemQuantity / substitute.SubSubItemQuantity);
                            substitute.DistributeQuantity = substitute.GrossDemand;
                            substitute.DistributeMemo = "部分替代满足需求";
                            substitute.SubDistributeIndex = ++subDistributeIndex;
                            liveDao.SetOpeationSkuLiveAvailableQuantity(substitute, substitute.OpeningQuantity - substitute.DistributeQuantity);
                            // Marks the demand as covered; this flag makes the method return
                            // false.
                            partialDisSubsWhenSubsInsufficient = true;
                        }
                        //主件增加替代量
                        osku.SubstituteQuantity = osku.SubstituteQuantity + substitute.SubMainSubstituteQuantity;
                        osku.SuggestionQuantity = 0;
                        osku.DistributeQuantity = osku.OpeningQuantity;
                        osku.DistributeMemo = osku.OpeningQuantity <= 0 ? "被替代" : "部分被替代";
                    }
                    else if (substitute.OpeningQuantity < 0)
                    {
                        // A substitute with negative availability adds nothing to the total but
                        // records the remaining demand. Its shortfall exceeds that demand by the
                        // negative amount: 12 needed with −2 available gives 14.
                        substitute.SubMainGrossDemand = grossDemand - osku.SubstituteQuantity;
                        substitute.GrossDemand = AlgorithmContext.FormatPrecisionHelp.FormatQuantity((grossDemand - osku.SubstituteQuantity) * substitute.SubSubItemQuantity / substitute.SubMainItemQuantity);
                        substitute.ActualDemand = substitute.GrossDemand - substitute.OpeningQuantity;
                        substitute.ActualDemand = substitute.ActualDemand < 0 ? 0 : substitute.ActualDemand;
                        substitute.ActualDemand = AlgorithmContext.FormatPrecisionHelp.FormatQuantity(substitute.ActualDemand);
                        substitute.DistributeMemo = "可用量不足未替代";
                        // No branch in pass two sets a sort number through the DAO.
                        substitute.SubDistributeIndex = ++subDistributeIndex;
                    }
                    else
                    {
                        // Reached by non-negative substitutes after the demand is covered.
                        substitute.DistributeMemo = "已满足需求无需替代";
                        substitute.SubDistributeIndex = ++subDistributeIndex;
                    }
                }
            }
            //未实施替代返回true，已实施替代返回false
            return !allDisSubsOrPartialDisSubsWhenOrigQty && !partialDisSubsWhenSubsInsufficient;
        }
    }
}
