// Stand-in for Ufida.T.SA.DTO.SaleOrderDTOEntity, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SaleOrderDTOEntity
    {
        public int Operation { get; set; }
        public dynamic ID { get; set; }
        public bool AvailableSubmit { get; set; }
        public bool PriceSubmit { get; set; }
        public bool CustomerCreditSubmit { get; set; }
        public bool ClerkCreditSubmit { get; set; }
        public string SelNextNodeID { get; set; }
        public decimal? EarnestMoney { get; set; }
        public dynamic IdsettleStyle { get; set; }
        public dynamic IdbankAccount { get; set; }
        public string VoucherDate { get; set; }
        public string IdSettleCustomer { get; set; }
        public dynamic CustomerID { get; set; }
        public string ExternalCode { get; set; }
        public string DeliveryMode { get; set; }
        public string Idclerk { get; set; }
        public string Iddepartment { get; set; }
        public DateTime DeliveryDate { get; set; }
        public decimal? TotalAmount { get; set; }
        public string WarehouseID { get; set; }
        public List<DetailsEntity> Details { get; set; }
        public dynamic CustomItems { get; set; }
        public object Idproject { get; set; }
        public string Address { get; set; }
        public string LinkMan { get; set; }
        public string ContactPhone { get; set; }
        public dynamic CustomerPhone { get; set; }
        public dynamic IsAutoWarehouse { get; set; }
        public string Ts { get; set; }
        public string Memo { get; set; }
    }
}
