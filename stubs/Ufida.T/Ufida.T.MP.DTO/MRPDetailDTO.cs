// Stand-in for Ufida.T.MP.DTO.MRPDetailDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class MRPDetailDTO : Ufida.T.EAP.Domains.DTO
    {
        public object IdMRPDTO { get; set; }
        public object Idbom { get; set; }
        public Ufida.T.AA.DTO.BOMDTO Bom { get; set; }
        public object SourceVoucherDetailId { get; set; }
        public object SourceVoucherId { get; set; }
        public object IdsourceVoucherType { get; set; }
        public Ufida.T.AA.DTO.InventoryDTO Inventory { get; set; }
        public object Idinventory { get; set; }
        public decimal? Quantity { get; set; }
        public Ufida.T.AA.DTO.UnitDTO Unit { get; set; }
        public object Idunit { get; set; }
    }
}
