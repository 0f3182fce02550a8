// Stand-in for Ufida.T.AA.DTO.UnitDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class UnitDTO
    {
        public dynamic ChangeType1 { get; set; }
        public string Name { get; set; }

        public dynamic ID { get; set; }
        public string Code { get; set; }

        public dynamic IdunitGroup { get; set; }
        public bool IsMainUnit { get; set; }

        public dynamic ChangeType { get; set; }
        public bool IsSingleUnit { get; set; }

        public decimal? ChangeRate { get; set; }
    }
}
