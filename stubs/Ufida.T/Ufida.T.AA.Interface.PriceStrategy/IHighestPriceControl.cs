// Stand-in for Ufida.T.AA.Interface.PriceStrategy.IHighestPriceControl<T>, which no part holds: written from its callers.

namespace Ufida.T.AA.Interface.PriceStrategy
{
    public interface IHighestPriceControl<T>
    {
    }
}
