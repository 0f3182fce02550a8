// Stand-in for Ufida.T.MP.DTO.OutSourceOrderSourceRelationDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class OutSourceOrderSourceRelationDTO
    {
        public object SourceVoucherDetailId { get; set; }
        public int? Quantity { get; set; }
        public int? Quantity2 { get; set; }
    }
}
