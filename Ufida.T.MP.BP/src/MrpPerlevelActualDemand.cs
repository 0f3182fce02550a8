/*
 * Splits a row's gross demand into actual demand and the quantity distributed from stock, testing
 * against the row's working copy of opening quantity. When gross demand fits, actual demand is 0
 * and all of it is distributed. Otherwise the shortfall becomes actual demand and the opening
 * quantity is distributed. Example: gross 80 and opening 50 give actual 30.
 */
using Ufida.T.MP.DTO;

namespace Ufida.T.MP.BP
{
    public class MrpPerlevelActualDemand : ActualDemandAlgorithm
    {
        public MrpPerlevelActualDemand(ITimeAqOption option) : base(option) { }

        public override void Distribute(OpeationSku osku)
        {
            decimal totalClosingQtytmp = ECAlgConst.zero;
            totalClosingQtytmp = osku.OpeningQuantitytemp == null ? ECAlgConst.zero : (decimal)osku.OpeningQuantitytemp;

            if (osku.GrossDemand <= osku.OpeningQuantitytemp)//毛需求小于等于可用，派发 0
            {
                osku.ActualDemand = ECAlgConst.zero;
                osku.DistributeQuantity = osku.GrossDemand;
            }
            else
            {
                // Top-level rows subtract OpeningQuantity. Child rows subtract the working copy,
                // and only when gross demand is positive; otherwise their ActualDemand keeps its
                // earlier value.
                if (osku.Parent == null)
                {
                    osku.ActualDemand = osku.GrossDemand - osku.OpeningQuantity;
                }
                else if (osku.GrossDemand > ECAlgConst.zero)
                {
                    osku.ActualDemand = osku.GrossDemand - totalClosingQtytmp;
                }
                // The working copy is reduced by its own value, so when set it ends at zero.
                if (osku.OpeningQuantitytemp != null)
                    osku.OpeningQuantitytemp = osku.OpeningQuantitytemp - totalClosingQtytmp;//再次判断库存和待派发的
                osku.DistributeQuantity = osku.OpeningQuantity;
            }
            osku.ActualDemand = AlgorithmContext.FormatPrecisionHelp.FormatQuantity(osku.ActualDemand);
        }
    }
}
