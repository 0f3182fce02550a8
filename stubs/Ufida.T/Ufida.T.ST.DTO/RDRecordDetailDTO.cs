// Stand-in for Ufida.T.ST.DTO.RDRecordDetailDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.ST.DTO
{
    public class RDRecordDetailDTO : Ufida.T.EAP.Domains.DTO
    {
        public decimal? Quantity { get; set; }
        public decimal? Quantity2 { get; set; }
        public decimal? BaseQuantity { get; set; }
        public decimal? UnitExchangeRate { get; set; }
        public object Idinventory { get; set; }
        public object Idunit { get; set; }
        public object Idunit2 { get; set; }
        public object SourceVoucherId { get; set; }
        public object SourceVoucherDetailId { get; set; }
        public object RetailDeliveryId { get; set; }
        public object RetailDeliveryDetailId { get; set; }
        public object IdsourceVoucherType { get; set; }

        public dynamic RDRecord { get; set; }
        public object ID { get; set; }
        public object Unit { get; set; }
        public decimal? CumulativeSaleDispatchQuantity { get; set; }
        public decimal? TaxSalePrice { get; set; }
        public decimal? TaxSaleAmount { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public dynamic SourceVoucherType { get; set; }
        public string Idwarehouse { get; set; }
        public Ufida.T.AA.DTO.WarehouseDTO Warehouse { get; set; }
        public System.Collections.Generic.List<dynamic> LocationDetails { get; set; }
        public string InventoryLocation { get; set; }
        public dynamic Project { get; set; }
        public dynamic Idproject { get; set; }
        public dynamic IdrDRecordDTO { get; set; }

        public object GetDynamicFieldValue(string dynamicScmSourceDetail)
        {
            throw new NotImplementedException();
        }

        public object GetFieldValue(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
