/*
 * Applies whole-batch substitution to one main item. Substitutes are tried in list order, and the
 * first one whose opening quantity covers the main item's full gross demand, converted by the
 * sub/main usage ratio, takes all of it; the main item is then left with no distribution.
 * Substitutes tried before it are marked as short and get their shortfall as actual demand, and
 * those after it are marked as not needed. No available quantity is deducted here: the DAO only
 * sets each substitute's sort number. The result is true when no substitute took the batch.
 */
using Ufida.T.MP.BE;
using Ufida.T.SCM.Base;
using System.Collections.Generic;

namespace Ufida.T.MP.BP
{
    /// <summary>
    ///整批替代生成器
    /// </summary>
    public class DistributeSubstitutesByAllSubstitution : IDistributeSubstitutesGenerator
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
                // Created on first use and reused for every later call on this generator.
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
        public DistributeSubstitutesByAllSubstitution(OpeationSku osku, List<OpeationSku> substitutes)
        {
            this.osku = osku;
            this.substitutes = substitutes;
        }

        /// <summary>
        /// 生成分配替代方案
        /// </summary> 
        public bool DistributeSubstitutes()
        {
            bool hasSubstituted = false;
            int subDistributeIndex = 0;
            foreach (var substitute in substitutes)
            {
                // The required substitute quantity is GrossDemand × SubSubItemQuantity ÷
                // SubMainItemQuantity, rounded by FormatQuantity. For example, demand 10 at 2
                // substitute units per main unit needs 20, so an opening quantity of 25 qualifies
                // and 15 does not. Once a substitute qualifies, hasSubstituted sends every later
                // one to the last branch.
                if (!hasSubstituted &&
                    substitute.OpeningQuantity >= AlgorithmContext.FormatPrecisionHelp.FormatQuantity(osku.GrossDemand * substitute.SubSubItemQuantity / substitute.SubMainItemQuantity))
                {
                    substitute.SubMainGrossDemand = osku.GrossDemand;
                    substitute.GrossDemand = AlgorithmContext.FormatPrecisionHelp.FormatQuantity(osku.GrossDemand * substitute.SubSubItemQuantity / substitute.SubMainItemQuantity);
                    //可用量能满足，操作可用量
                    substitute.ActualDemand = 0;
                    substitute.SuggestionQuantity = 0;
                    // SubMainSubstituteQuantity is counted in main-item units, while
                    // DistributeQuantity is counted in substitute units.
                    substitute.SubMainSubstituteQuantity = osku.GrossDemand;
                    substitute.DistributeQuantity = substitute.GrossDemand;
                    substitute.DistributeMemo = "整批替代满足需求";
                    substitute.SubDistributeIndex = ++subDistributeIndex;
                    liveDao.SetOpeationSkuSortNo(substitute);
                    //主件被替代数
                    osku.SubstituteQuantity = osku.GrossDemand;
                    //被替代主件的供应量
                    osku.SuggestionQuantity = 0;
                    osku.DistributeQuantity = 0;
                    osku.DistributeMemo = "整批可用量不足，整批被替代";
                    hasSubstituted = true;
                }
                else if (!hasSubstituted && substitute.OpeningQuantity < AlgorithmContext.FormatPrecisionHelp.FormatQuantity(osku.GrossDemand * substitute.SubSubItemQuantity / substitute.SubMainItemQuantity))
                {
                    substitute.SubMainGrossDemand = osku.GrossDemand;
                    substitute.GrossDemand = AlgorithmContext.FormatPrecisionHelp.FormatQuantity(osku.GrossDemand * substitute.SubSubItemQuantity / substitute.SubMainItemQuantity);
                    //可用量不足，不能相互替代
                    substitute.ActualDemand = substitute.GrossDemand - substitute.OpeningQuantity;
                    // The shortfall is clamped at zero and rounded; with 20 required and 15 on
                    // hand it is 5. A short substitute still gets a sort number and an index.
                    substitute.ActualDemand = substitute.ActualDemand < 0 ? 0 : substitute.ActualDemand;
                    substitute.ActualDemand = AlgorithmContext.FormatPrecisionHelp.FormatQuantity(substitute.ActualDemand);
                    substitute.DistributeMemo = "可用量不足未替代";
                    substitute.SubDistributeIndex = ++subDistributeIndex;
                    liveDao.SetOpeationSkuSortNo(substitute);
                }
                else
                {
                    // Reached after a substitute has already taken the batch; the index keeps
                    // counting, so indices run 1, 2, 3 in list order.
                    substitute.DistributeMemo = "已满足需求无需替代";
                    substitute.SubDistributeIndex = ++subDistributeIndex;
                    liveDao.SetOpeationSkuSortNo(substitute);
                }
            }
            //未实施整批替代返回true，已整批替代返回false
            return !hasSubstituted;
        }
    }
}
