// Stand-in for Ufida.T.SA.BE.FutureGrossProfitVoucher.FutureGrossProfitVoucher, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.BE.FutureGrossProfitVoucher
{
    public class FutureGrossProfitVoucher
    {
        public decimal? Account { get; set; }
        public dynamic SourceVoucherCode { get; set; }
        public dynamic CostMode { get; set; }
        public List<dynamic> FutureGrossProfitVoucherDetails { get; set; }

        public void ToBE(Ufida.T.SA.DTO.FutureGrossProfitVoucherDTO futureGrossProfitVoucherDTO)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.SA.DTO.FutureGrossProfitVoucherDTO ToDTO()
        {
            throw new NotImplementedException();
        }
    }
}
