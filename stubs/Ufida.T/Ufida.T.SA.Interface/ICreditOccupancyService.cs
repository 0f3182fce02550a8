// Stand-in for Ufida.T.SA.Interface.ICreditOccupancyService, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.Interface
{
    public interface ICreditOccupancyService
    {
        void RebuildCredit();

        void CheckSellCreditInfo(string p0);
    }
}
