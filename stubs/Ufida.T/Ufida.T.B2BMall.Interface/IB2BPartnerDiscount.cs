// Stand-in for Ufida.T.B2BMall.Interface.IB2BPartnerDiscount, which no part holds: written from its callers.
using System;

namespace Ufida.T.B2BMall.Interface
{
    public interface IB2BPartnerDiscount
    {
        Tuple<int, string, string> GetProgress();

        void ManualSync();
    }
}
