/*
 * For top-level and end-level items, nets positive gross demand against the opening quantity.
 * Intermediate items pass gross demand through unchanged. The result is always rounded to quantity
 * precision.
 */
using System;
using Ufida.T.MP.DTO;
namespace Ufida.T.MP.BP
{
    public class MrpTop2EndActualDemand : ActualDemandAlgorithm
    {
        #region MrpTop2EndActualDemand 构造函数
        /// <summary>
        /// MrpTop2EndActualDemand 构造函数
        /// </summary>
        /// <param name="option"></param>
        public MrpTop2EndActualDemand(ITimeAqOption option)
            : base(option)
        {

        }
        #endregion

        #region IStepQuantityAlgorithm 成员
        /// <summary>
        /// 执行分配
        /// </summary>
        /// <param name="osku"></param>
        public override void Distribute(OpeationSku osku)
        {
            //顶层或末端物料扣减期初量
            if (1.Equals(osku.IsEnd) || 1.Equals(osku.IsTop))
            {
                // Zero or negative gross demand leaves ActualDemand and DistributeQuantity as they
                // were.
                if (osku.GrossDemand > 0)
                {
                    // Example: gross 20 and opening 30 gives actual 0, with all 20 taken from
                    // stock.
                    if (osku.GrossDemand <= osku.OpeningQuantity)
                    {
                        osku.ActualDemand = 0;
                        osku.DistributeQuantity = osku.GrossDemand;
                    }
                    else
                    {
                        // Example: gross 50 and opening 30 gives actual 20, with the full 30
                        // distributed.
                        osku.ActualDemand = osku.GrossDemand - osku.OpeningQuantity;
                        osku.DistributeQuantity = osku.OpeningQuantity;
                    }
                }
            }
            else
            {
                osku.ActualDemand = osku.GrossDemand;
            }
            osku.ActualDemand = AlgorithmContext.FormatPrecisionHelp.FormatQuantity(osku.ActualDemand);
        }
        #endregion
    }
}
