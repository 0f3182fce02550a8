// Stand-in for Ufida.T.SCM.Base.AccInformation.AccInformation, which no part holds: the account set's options that the sales checks read.
namespace Ufida.T.SCM.Base.AccInformation
{
    public class AccInformation
    {
        /// <summary>Whether sale orders keep an instalment plan (an account option; off until set).</summary>
        public static bool GetBoolSaleOrderInstallmentPlan { get; set; }
    }
}
