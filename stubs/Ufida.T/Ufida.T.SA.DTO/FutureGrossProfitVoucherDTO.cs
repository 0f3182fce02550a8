// Stand-in for Ufida.T.SA.DTO.FutureGrossProfitVoucherDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class FutureGrossProfitVoucherDTO
    {
        public List<dynamic> FutureGrossProfitVoucherDetailDTOs { get; set; }
    }
}
