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

        // Fields that the class does not declare, by name.
        private readonly System.Collections.Generic.Dictionary<string, object> fields = new System.Collections.Generic.Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public void SetFieldValue(string p0, bool isBatch)
        {
            SetFieldValue(p0, (object)isBatch);
        }

        /// <summary>Sets the property of the name, else the field of the name.</summary>
        public void SetFieldValue(string p0, object value)
        {
            System.Reflection.PropertyInfo property = GetType().GetProperty(p0, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);
            if (property != null && property.CanWrite && (value == null || property.PropertyType.IsInstanceOfType(value)))
            {
                property.SetValue(this, value, null);
            }
            else
            {
                fields[p0] = value;
            }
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

        /// <summary>The field of the name that the class does not declare, or null.</summary>
        public dynamic GetDynamicFieldValue(object fieldName)
        {
            object value;
            return fields.TryGetValue(Convert.ToString(fieldName), out value) ? value : null;
        }

        public void SetDynamicFieldValue(string p0, string p1)
        {
            fields[p0] = p1;
        }

        public void RemoveDynamicFieldValue(string p0)
        {
            fields.Remove(p0);
        }

        public dynamic Idpartner { get; set; }
    }
}
