// Stand-in for Ufida.T.MP.DTO.SCMVoucherDetailBaseDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class SCMVoucherDetailBaseDTO : ManufactureReportDetailDTO
    {
        public string Code { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public object ID { get; set; }
        public Ufida.T.AA.DTO.InventoryDTO Inventory { get; set; }
        public Ufida.T.AA.DTO.UnitDTO Unit { get; set; }
        public decimal? Quantity { get; set; }
        public dynamic Idunit { get; set; }
        public decimal? Quantity2 { get; set; }
        public decimal? ChangeRate { get; set; }
        public decimal? UnitExchangeRate { get; set; }


    }
}
