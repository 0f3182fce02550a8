// Stand-in for Ufida.T.AA.DTO.InventoryDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class InventoryDTO
    {
        public bool IsMadeSelf { get; set; }
        public bool IsMadeRequest { get; set; }
        public bool IsPhantom { get; set; }
        public bool IsPurchase { get; set; }
        public dynamic OrderPolicy { get; set; }
        public dynamic ID { get; set; }
        public dynamic Code { get; set; }
        public new string Name { get; set; }
        public object IdSnSolution { get; set; }
        public bool IsSingleUnit { get; set; }
        public dynamic Idunit { get; set; }

        public UnitDTO Unit { get; set; }

        public System.Collections.Generic.List<InventoryPriceDTO> InventoryPriceDTOs { get; set; }
        public dynamic IdunitGroup { get; set; }
        public System.Collections.Generic.List<Ufida.T.AA.DTO.InvUnitPriceDTO> InvUnitPriceDTOs { get; set; }
        public System.Collections.Generic.List<dynamic> InventoryPriceTraceDTOs { get; set; }
        public System.Collections.Generic.List<InvBarCodeDTO> InvBarCodeDTOs { get; set; }
        public bool IsBatch { get; set; }
        public bool IsQualityPeriod { get; set; }

        public void SetFieldValue(string p0, bool isBatch)
        {
            throw new NotImplementedException();
        }

        public string Idwarehouse { get; set; }
        public dynamic Warehouse { get; set; }
        public dynamic IdUnitBySale { get; set; }
        public UnitDTO UnitBySale { get; set; }
        public Ufida.T.EAP.Domains.EnumItem TaxRate { get; set; }
        public dynamic LatestCost { get; set; }
        public string IdinvLocation { get; set; }
        public bool IsSerialNumber { get; set; }
        public InvLocationDTO InvLocation { get; set; }
        public decimal? SaleCount { get; set; }
        public decimal? SaleReturnCount { get; set; }
        public object Specification { get; set; }
        public bool IsLaborCost { get; set; }
        public bool Disabled { get; set; }
        public dynamic IdinventoryClass { get; set; }
        public dynamic ProductInfo { get; set; }
        public decimal SaleReturnPercentRate { get; set; }
        public string ImageFile { get; set; }
        public dynamic ValueType { get; set; }
        public bool IsCostCardSendOut { get; set; }
        public dynamic Expired { get; set; }
        public dynamic IdMarketingOrgan { get; set; }
        public decimal? InvSCost { get; set; }

        public dynamic GetDynamicFieldValue(object fieldName)
        {
            throw new NotImplementedException();
        }

        public void SetFieldValue(string p0, System.Collections.Generic.Dictionary<string, Ufida.T.PR.DTO.SaleSingleCashBackReturnDTO> dic)
        {
            throw new NotImplementedException();
        }

        public void SetFieldValue(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public void SetDynamicFieldValue(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public void RemoveDynamicFieldValue(string p0)
        {
            throw new NotImplementedException();
        }

        public dynamic Idpartner { get; set; }
    }
}
