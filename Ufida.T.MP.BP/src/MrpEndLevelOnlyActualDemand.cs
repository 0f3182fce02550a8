/*
 * Splits a row's gross demand into actual demand and the quantity covered from opening stock. Rows
 * with IsEnd 0 pass their whole gross demand through as actual demand with nothing distributed.
 * Other rows draw on opening stock first. Example: gross 30 and opening 50 give actual 0 and
 * distributed 30, while gross 80 gives actual 30 and distributed 50.
 */
using Ufida.T.MP.DTO;

namespace Ufida.T.MP.BP
{
    public class MrpEndLevelOnlyActualDemand : ActualDemandAlgorithm
    {
        public MrpEndLevelOnlyActualDemand(ITimeAqOption option) : base(option) { }

        public override void Distribute(OpeationSku osku)
        {
            decimal zeroDecimal;
            if (osku.IsEnd == 0)
            {
                osku.ActualDemand = osku.GrossDemand;
                osku.DistributeQuantity = zeroDecimal = 0;
            }
            else
            {
                //毛需求小于等于可用，派发 0
                if (osku.GrossDemand <= osku.OpeningQuantity)
                {
                    osku.ActualDemand = zeroDecimal = 0;
                    osku.DistributeQuantity = osku.GrossDemand;
                }
                else
                {
                    osku.ActualDemand = osku.GrossDemand - osku.OpeningQuantity;
                    osku.DistributeQuantity = osku.OpeningQuantity;
                }
            }
            // Rounds actual demand to the configured quantity precision.
            osku.ActualDemand = AlgorithmContext.FormatPrecisionHelp.FormatQuantity(osku.ActualDemand);
        }
    }
}
