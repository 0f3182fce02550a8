// Stand-in for Ufida.T.AA.Interface.PriceStrategy.IPriceStrategyManagementService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface.PriceStrategy
{
    public interface IPriceStrategyManagementService
    {
        dynamic GetInstance();
    }
}
