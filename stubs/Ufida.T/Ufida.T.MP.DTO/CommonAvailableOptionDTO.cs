// Stand-in for Ufida.T.MP.DTO.CommonAvailableOptionDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class CommonAvailableOptionDTO : Ufida.T.EAP.Domains.DTO, ITimeAqOption
    {
        public bool SaleOrderQuantity { get; set; }
        public bool ISCheckedAvailableQuantityDate { get; set; }
        public dynamic AvailableQuantityDate { get; set; }
        public dynamic ContainsNullWarehouse { get; set; }
        public dynamic ResultMergeType { get; set; }
        public bool IsCheckedProductRate { get; set; }
        public object IdUser { get; set; }
        public string VoucherTypeID { get; set; }
        public bool ISConsiderManufactureLeadTime { get; set; }
        public Ufida.T.EAP.Domains.EnumItem PlanPriorityLevel { get; set; }
        public bool IsGenMPOMSuggestionWithoutBom { get; set; }
        public bool IsOnlyCalculateMRPInventoryForEndlevel { get; set; }
        public dynamic SuggestionType { get; set; }
        public bool GetAvailableBeforeSomeDate { get; set; }
        public bool DeliveryOnWayQuantity { get; set; }
        public bool StockRequestForReceiveQuantity { get; set; }
        public bool IsConsiderWasteRate { get; set; }
        public bool IsConsiderSubstitute { get; set; }
        public bool IsCalculateNullBomByDefaultBom { get; set; }
        public bool ISConsiderPurchasingLeadTime { get; set; }
        public bool ISConsiderManufactureBatch { get; set; }
        public bool ISConsiderPurchaseBatch { get; set; }
    }
}
