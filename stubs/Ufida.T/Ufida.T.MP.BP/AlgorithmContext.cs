// Stand-in for Ufida.T.MP.BP.AlgorithmContext, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.BP
{
    public class AlgorithmContext
    {
        public static int ResultCodeLength { get; set; }
        public static bool IsWatchMrpPraTime { get; set; }
        public static Ufida.T.MP.DTO.SourceTypeEnum sourceVoucherType { get; set; }
        public static bool RunningUpdateBack { get; set; }
        public static string MrpPraErrorCode { get; set; }
        public static int MrpPraFalseStep { get; set; } = -1;
        public static Ufida.T.MP.DTO.FormatPrecisionHelper FormatPrecisionHelp { get; set; }
        public static object QuantityPrecision { get; set; }
        public static object ProportionRatePrecision { get; set; }

        /// <summary>Prepares the run's rounding from the account set's precisions.</summary>
        public void SetInfo()
        {
            FormatPrecisionHelp = new Ufida.T.MP.DTO.FormatPrecisionHelper();
            QuantityPrecision = Ufida.T.SCM.Base.SCMFormat.GetQuantityPrecision();
        }
    }
}
