// Stand-in for Ufida.T.MP.DTO.GetLaborPriceParam, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class GetLaborPriceParam
    {
        public List<dynamic> DetailList { get; set; }
        public string FromAction { get; set; }
        public string VoucherDate { get; set; }
    }
}
