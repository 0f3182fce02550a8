// Stand-in for Ufida.T.SA.DTO.SaDetailDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaDetailDTO : Ufida.T.EAP.Domains.DTO
    {
        /// <summary>The line's ID, an object as the voucher's lines hold it.</summary>
        public new object ID { get { return base.ID; } set { base.ID = value; } }
        public object IdPromotion { get; set; }
        public new System.Collections.Generic.List<string> ChangedProperty { get; set; } = new System.Collections.Generic.List<string>();
        public decimal? TaxRate { get; set; }
        public Ufida.T.AA.DTO.InventoryDTO Inventory { get; set; }
        public int Idinventory { get; set; }
        public Ufida.T.AA.DTO.UnitDTO Unit2 { get; set; }
        public Ufida.T.AA.DTO.UnitDTO Unit { get; set; }
        public object Idunit2 { get; set; }
        public int Idunit { get; set; }
        public string CompositionQuantity { get; set; }
        public decimal? UnitExchangeRate { get; set; }
        public decimal? Quantity2 { get; set; }
        public decimal? DiscountPrice { get; set; }
        public decimal? TaxPrice { get; set; }
        public decimal? OrigDiscountPrice { get; set; }
        public decimal? OrigTaxPrice { get; set; }
        public bool IsPresent { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? OrigPrice { get; set; }
        public decimal? DiscountRate { get; set; }
        public dynamic CostPriceGetType { get; set; }
        public DateTime ProductionDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public string Code { get; set; }
    }
}
