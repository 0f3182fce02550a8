// Stand-in for Ufida.T.SCM.Base.Algorithm.IAlgorithmHelper<T>, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base.Algorithm
{
    public interface IAlgorithmHelper<T>
    {
        void SetVoucherDetail(Ufida.T.SA.DTO.DetailAdapter<T> saDetailAdapter);

        void PriceChange();
    }
}
