// Stand-in for Ufida.T.AA.DTO.PromotionPresentsDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.DTO
{
    public class PromotionPresentsDTO
    {
        public InventoryDTO Inventory { get; set; }
        public object Idinventory { get; set; }
        public dynamic Unit { get; set; }
        public decimal? Quantity { get; set; }
        public string PromotionBatch { get; set; }
        public DateTime? DueDate { get; set; }
        public int DueDays { get; set; }
        public decimal DueDaysRate { get; set; }
        public object Idunit { get; set; }
        public decimal? RetailPrice { get; set; }
        public dynamic RetailAmount { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public dynamic PartnerInventoryName { get; set; }
        public dynamic PartnerInventoryCode { get; set; }
        public string Batch { get; set; }
        public string ExpiryDate { get; set; }
        public string ProductionDate { get; set; }
        public string InvLocation { get; set; }
        public dynamic Warehouse { get; set; }
        public dynamic IdWarehouse { get; set; }
        public List<dynamic> FreeItems { get; set; }
        public decimal? Price { get; set; }
        public decimal? Amount { get; set; }
        public decimal? Quantity2 { get; set; }
        public decimal? Price2 { get; set; }
        public UnitDTO Unit2 { get; set; }
        public dynamic Idunit2 { get; set; }
        public decimal? UnitExchangeRate { get; set; }
        public string CompositionQuantity { get; set; }
        public decimal? BasePrice { get; set; }

        public bool GetFieldValue(string p0)
        {
            throw new NotImplementedException();
        }

        public void SetFieldValue(string p0, bool p1)
        {
            throw new NotImplementedException();
        }
    }
}
