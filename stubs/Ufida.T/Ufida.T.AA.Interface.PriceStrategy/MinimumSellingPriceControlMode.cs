// Stand-in for Ufida.T.AA.Interface.PriceStrategy.MinimumSellingPriceControlMode, which no part holds: written from its callers.

namespace Ufida.T.AA.Interface.PriceStrategy
{
    public enum MinimumSellingPriceControlMode
    {
        Tip,
        Password
    }
}
