// Stand-in for Ufida.T.MP.DTO.IntendSaleOrderDetailDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class IntendSaleOrderDetailDTO : Ufida.T.EAP.Domains.DTO
    {
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public decimal? TotalExecutedQuantity { get; set; }
        public decimal? TotalExecutedQuantity2 { get; set; }
        public bool HasMRP { get; set; }
        public bool HasPRA { get; set; }
        public Ufida.T.EAP.Domains.DTO Inventory { get; set; }
        public dynamic IdintendSaleOrderDTO { get; set; }
        public decimal? TotalManufactureQuantity { get; set; }
        public decimal? TotalManufactureQuantity2 { get; set; }
        public decimal? TotalPurchaseQuantity { get; set; }
        public decimal? TotalPurchaseQuantity2 { get; set; }
        public int TotalMRPCount { get; set; }
        public int TotalPRACount { get; set; }
        public dynamic Idinventory { get; set; }
        public dynamic Project { get; set; }
        public dynamic Idproject { get; set; }
        public dynamic Bom { get; set; }
        public dynamic Idbom { get; set; }
    }
}
