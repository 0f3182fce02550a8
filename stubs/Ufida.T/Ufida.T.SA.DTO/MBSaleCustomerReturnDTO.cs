// Stand-in for Ufida.T.SA.DTO.MBSaleCustomerReturnDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class MBSaleCustomerReturnDTO
    {
        public string SaleTotalAmount { get; set; }
        public string ArrearsTotalAmount { get; set; }
        public string BeginDate { get; set; }
        public string EndDate { get; set; }
        public MBCurrency OrigCurrency { get; set; }
        public int DocCount { get; set; }
        public List<MBSaleCustomerReturnDetailDTO> ArrearsRecs { get; set; }
    }
}
