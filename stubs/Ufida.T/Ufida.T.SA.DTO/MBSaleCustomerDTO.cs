// Stand-in for Ufida.T.SA.DTO.MBSaleCustomerDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class MBSaleCustomerDTO
    {
        public string EndDate { get; set; }
        public string BeginDate { get; set; }
        public int CustomerID { get; set; }
        public Ufida.T.AA.DTO.Enum.DateSearchEnum DateRange { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
    }
}
