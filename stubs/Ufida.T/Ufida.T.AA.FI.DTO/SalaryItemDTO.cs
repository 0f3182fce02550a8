// Stand-in for Ufida.T.AA.FI.DTO.SalaryItemDTO, which no part holds: written from its callers (the mobile summed items'
// page gives each its index and shown title, the fields that it reads back).
using System;

namespace Ufida.T.AA.FI.DTO
{
    public class SalaryItemDTO
    {
        public dynamic ID { get; set; }
        public int? MobileTotalItemIndex { get; set; }
        public string MobileTotalItemShowTitle { get; set; }
    }
}
