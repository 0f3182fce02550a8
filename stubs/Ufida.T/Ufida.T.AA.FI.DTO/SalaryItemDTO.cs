// Stand-in for Ufida.T.AA.FI.DTO.SalaryItemDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.FI.DTO
{
    public class SalaryItemDTO
    {
        public dynamic ID { get; set; }
    }
}
