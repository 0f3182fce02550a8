// Stand-in for Ufida.T.SA.DTO.SaDetailDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaDetailDTO : Ufida.T.EAP.Domains.DTO
    {
        public decimal? TaxRate { get; set; }
        public Ufida.T.AA.DTO.InventoryDTO Inventory { get; set; }
        public object Idinventory { get; set; }
        public Ufida.T.AA.DTO.UnitDTO Unit2 { get; set; }
        public Ufida.T.AA.DTO.UnitDTO Unit { get; set; }
        public object Idunit2 { get; set; }
        public object Idunit { get; set; }
        public string CompositionQuantity { get; set; }
        public decimal? UnitExchangeRate { get; set; }
        public dynamic Quantity2 { get; set; }
        public dynamic DiscountPrice { get; set; }
        public dynamic TaxPrice { get; set; }
        public dynamic OrigDiscountPrice { get; set; }
        public dynamic OrigTaxPrice { get; set; }
        public bool IsPresent { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public decimal? Quantity { get; set; }
        public dynamic OrigPrice { get; set; }
        public int DiscountRate { get; set; }
        public dynamic CostPriceGetType { get; set; }
        public DateTime ProductionDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public dynamic ID { get; set; }
        public dynamic Code { get; set; }

        public void SetFieldValue(string p0, object p1)
        {
            throw new NotImplementedException();
        }

        public object GetFieldValue(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
