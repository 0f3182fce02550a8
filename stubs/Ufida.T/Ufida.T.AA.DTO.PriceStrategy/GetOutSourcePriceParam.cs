// Stand-in for Ufida.T.AA.DTO.PriceStrategy.GetOutSourcePriceParam, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.DTO.PriceStrategy
{
    public class GetOutSourcePriceParam
    {
        public List<Ufida.T.MP.DTO.ManufactureReportDetailDTO> DetailList { get; set; }
        public object VoucherDate { get; set; }
    }
}
