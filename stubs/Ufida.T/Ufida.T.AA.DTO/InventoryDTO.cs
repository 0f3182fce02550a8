// Stand-in for Ufida.T.AA.DTO.InventoryDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class InventoryDTO
    {
        public bool IsMadeSelf { get; set; }
        public bool IsMadeRequest { get; set; }
        public bool IsPhantom { get; set; }
        public bool IsPurchase { get; set; }
        public dynamic OrderPolicy { get; set; }
        public int ID { get; set; }
        public dynamic Code { get; set; }
        public object Name { get; set; }
        public bool IsSingleUnit { get; set; }
        public dynamic Idunit { get; set; }
    }
}
