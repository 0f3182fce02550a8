// Stand-in for Ufida.T.AA.DTO.SalePromotionInvsDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.AA.DTO
{
    public class SalePromotionInvsDTO
    {
        public dynamic Idinventory { get; set; }
        public dynamic Idunit { get; set; }
        public InventoryDTO Inventory { get; set; }
        public string RowNumber { get; set; }
        public bool IsSelectPresent { get; set; }
        public string PromotionVoucherID { get; set; }
        public List<PromotionSchemesDTO> PromotionSchemes { get; set; }
        public string Batch { get; set; }
        public string ExpiryDate { get; set; }
        public string ProductionDate { get; set; }
        public string InvLocation { get; set; }
        public dynamic Warehouse { get; set; }
        public dynamic IdWarehouse { get; set; }
        public List<dynamic> FreeItems { get; set; }

        public bool GetDynamicFieldValue(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
