/*
 * Plugs a no-top-level MRP variant into the shared BOM explosion framework. The distributor,
 * gross-demand and suggestion classes pass their options to their bases, and two overrides change
 * the per-SKU figures. Closing quantity adds suggested (or yield-scaled) and substitute supply to
 * opening stock minus gross demand, optionally floored at zero. Actual demand nets gross demand
 * against opening stock, except for top-level items.
 */
using System;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.DTOPersister;
using Ufida.T.EAP.DataRule;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.DBLayer;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DTOInterface;
using Ufida.T.MP.DTO;
using Ufida.T.EAP.AopBase;
using Ufida.T.EAP.Aop;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.SM.CommonInterface;
using Ufida.T.EAP.VoucherExt.Interface;
using Ufida.T.EAP.QueryExt.Interface;
using Ufida.T.EAP.VoucherDesign.Interface;
using Ufida.T.EAP.Voucher.Interface;
using Ufida.T.EAP.VouchersR17.Domain.Dtos;
using Ufida.T.EAP.VouchersR17.Interface;
using Ufida.T.PU.Interface;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.BAP.BusinessApplication.BusinessNodeTree.DTO;
using Ufida.T.EAP.Query.Interface;
using Ufida.T.SM.Help;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.MP.BE;
using Ufida.T.SCM.Base;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// BOM无计划分解算法(已优化)
    /// </summary>
    public class MrpNoTopLevelAlgorithm : AbstractBomAqDistributor
    {
        /// <summary>
        /// BOM无计划分解算法构造(已优化)
        /// </summary>
        /// <param name="mrpPraVoucher">分解参数</param>
        /// <param name="option">计划业务算法参数设置</param>
        public MrpNoTopLevelAlgorithm(IMrpPraVoucher mrpPraVoucher, ITimeAqOption option) : base(mrpPraVoucher, option)
        { }
    }

    /// <summary>
    /// 毛需求量计算
    /// </summary>
    public class MrpNoTopLevelGrossDemand : GrossDemandAlgorithm
    {
        /// <summary>
        /// 毛需求量计算
        /// </summary>
        /// <param name="option">计划业务算法参数设置</param>
        public MrpNoTopLevelGrossDemand(ITimeAqOption option) : base(option)
        { }
    }

    /// <summary>
    /// 建议量计算
    /// </summary>
    public class MrpNoTopLevelSuggestionQuantity : SuggestionQuantityAlgorithm
    {
        /// <summary>
        /// 建议量计算
        /// </summary>
        /// <param name="option">计划业务算法参数设置</param>
        public MrpNoTopLevelSuggestionQuantity(ITimeAqOption option) : base(option)
        { }

        /// <summary>
        /// 期末计算
        /// </summary>
        /// <param name="osku"></param>
        public override void GenerateClosing(OpeationSku osku)
        {
            decimal? substituteTotal = null;

            // Suggested plus substitute supply. For example, suggestion 10, substitute 2, gross
            // demand 15 and opening stock 4 give a closing quantity of 12 - 15 + 4 = 1.
            substituteTotal = osku.SuggestionQuantity + osku.SubstituteQuantity.ToDecimal();

            //若开启固定产出率，需将固定产出率乘以建议量的乘积，替代掉建议量
            if (this.RateOfFinalProductsValidate(osku))
                substituteTotal = osku.SuggestionQuantity * osku.YieldRate;

            // A null supply is treated as 0 before the closing quantity is computed.
            if (substituteTotal == null) substituteTotal = 0;

            osku.ClosingQuantity = substituteTotal - osku.GrossDemand + osku.OpeningQuantity;

            //期末数量小于0时，根据启用期末数量小于0时设置为0
            if (SCMOption.IsControlClosingQuantityNegativeToZero())
            {
                // Negative closing quantities are raised to 0 only when the option is enabled.
                if (osku.ClosingQuantity < 0)
                {
                    osku.ClosingQuantity = 0;
                }
            }
        }
    }

    /// <summary>
    /// 实际需求量算法
    /// </summary>
    public class MrpNoTopLevelActualDemand : ActualDemandAlgorithm
    {
        /// <summary>
        /// 实际需求量算法
        /// </summary>
        /// <param name="option">计划业务算法参数设置</param>
        public MrpNoTopLevelActualDemand(ITimeAqOption option) : base(option)
        {
        }

        /// <summary>
        /// 实际需求量分配
        /// </summary>
        /// <param name="osku"></param>
        public override void Distribute(OpeationSku osku)
        {
            // 1.Equals compares as an int, so a row counts as top only when IsTop holds the int 1.
            // Null or any other value takes the netting branch.
            if (!1.Equals(osku.IsTop))
            {
                // When gross demand is 0 or less, ActualDemand and DistributeQuantity keep their
                // earlier values.
                if (osku.GrossDemand > 0)
                {
                    if (osku.GrossDemand <= osku.OpeningQuantity)
                    {
                        osku.ActualDemand = 0;
                        // Gross 3 against opening 4: nothing is left to demand, and all 3 are
                        // covered from opening stock.
                        osku.DistributeQuantity = osku.GrossDemand;
                    }
                    else
                    {
                        // Gross 10 against opening 4: actual demand is 6, and the 4 on hand are
                        // distributed.
                        osku.ActualDemand = osku.GrossDemand - osku.OpeningQuantity;
                        osku.DistributeQuantity = osku.OpeningQuantity;
                    }
                }
            }
            else
            {
                // Top rows take gross demand unchanged. The memo records that finished-goods
                // availability is not considered.
                osku.ActualDemand = osku.GrossDemand;
                osku.DistributeMemo = "不考虑成品可用量";
            }

            // Rounded to the configured quantity precision on both branches.
            osku.ActualDemand = AlgorithmContext.FormatPrecisionHelp.FormatQuantity(osku.ActualDemand);
        }
    }

}
