// Stand-in for Ufida.T.SA.DTO.FutureGrossProfitVoucherDTO, which no part holds: the expected gross profit voucher's head (total
// gross profit, the source voucher's code, the cost mode) and its lines (written from its callers).
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class FutureGrossProfitVoucherDTO
    {
        public List<dynamic> FutureGrossProfitVoucherDetailDTOs { get; set; } = new List<dynamic>();
        public decimal? Account { get; set; }
        public string SourceVoucherCode { get; set; }
        public dynamic CostMode { get; set; }
    }
}
