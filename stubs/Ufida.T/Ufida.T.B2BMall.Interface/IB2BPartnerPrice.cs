// Stand-in for Ufida.T.B2BMall.Interface.IB2BPartnerPrice, which no part holds: written from its callers.
using System;

namespace Ufida.T.B2BMall.Interface
{
    public interface IB2BPartnerPrice
    {
        Tuple<int, string> GetManualSyncProgress();

        void ManualSync();
    }
}
