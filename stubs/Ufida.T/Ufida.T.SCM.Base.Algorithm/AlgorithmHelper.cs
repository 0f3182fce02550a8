// Stand-in for Ufida.T.SCM.Base.Algorithm.AlgorithmHelper<T>, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base.Algorithm
{
    public class AlgorithmHelper<T> : IAlgorithmHelper<T>
    {
        public AlgorithmHelper()
        {
        }

        public AlgorithmHelper(Ufida.T.SA.DTO.ScmDataParam p0)
        {
            throw new NotImplementedException();
        }

        public bool IsReceipt { get; set; }

        void IAlgorithmHelper<T>.SetVoucherDetail(Ufida.T.SA.DTO.DetailAdapter<T> saDetailAdapter)
        {
            SetVoucherDetail((object)saDetailAdapter);
        }

        public void SetVoucherDetail(object detailAdapter)
        {
            throw new NotImplementedException();
        }

        public void AmountChange()
        {
            throw new NotImplementedException();
        }

        public void DiscountPriceChange()
        {
            throw new NotImplementedException();
        }

        public void AmountTaxChange()
        {
            throw new NotImplementedException();
        }

        public void DiscountTaxPriceChange()
        {
            throw new NotImplementedException();
        }

        public void DiscountChange()
        {
            throw new NotImplementedException();
        }

        public void DiscountRateChange()
        {
            throw new NotImplementedException();
        }

        public void PriceChange()
        {
            throw new NotImplementedException();
        }
    }
}
