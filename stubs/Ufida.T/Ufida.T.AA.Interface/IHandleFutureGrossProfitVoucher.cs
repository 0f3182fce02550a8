// Stand-in for Ufida.T.AA.Interface.IHandleFutureGrossProfitVoucher, which no part holds: written from its callers.

namespace Ufida.T.AA.Interface
{
    public interface IHandleFutureGrossProfitVoucher
    {
    }
}
