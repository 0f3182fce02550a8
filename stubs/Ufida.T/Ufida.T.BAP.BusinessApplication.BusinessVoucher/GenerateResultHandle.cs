// Stand-in for Ufida.T.BAP.BusinessApplication.BusinessVoucher.GenerateResultHandle, which no part holds: the outcome of
// one voucher generated from another (written from its callers, which count an outcome of 1 as a success).
namespace Ufida.T.BAP.BusinessApplication.BusinessVoucher
{
    public class GenerateResultHandle
    {
        public enum GenerateResult
        {
            /// <summary>Nothing was generated: not a success.</summary>
            Ignored,
        }
    }
}
