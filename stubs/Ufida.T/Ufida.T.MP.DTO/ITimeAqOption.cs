// Stand-in for Ufida.T.MP.DTO.ITimeAqOption, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public interface ITimeAqOption
    {
        object IdUser { get; set; }
        string VoucherTypeID { get; set; }
        bool ISConsiderManufactureLeadTime { get; set; }
        Ufida.T.EAP.Domains.EnumItem PlanPriorityLevel { get; set; }
        bool IsGenMPOMSuggestionWithoutBom { get; set; }
        bool IsOnlyCalculateMRPInventoryForEndlevel { get; set; }
        dynamic ResultMergeType { get; set; }
        dynamic SuggestionType { get; set; }
        bool GetAvailableBeforeSomeDate { get; set; }
        bool SaleOrderQuantity { get; set; }
        dynamic AvailableQuantityDate { get; set; }
        object ContainsNullWarehouse { get; set; }
        bool DeliveryOnWayQuantity { get; set; }
        bool StockRequestForReceiveQuantity { get; set; }
        bool IsConsiderWasteRate { get; set; }
        bool IsConsiderSubstitute { get; set; }
        bool IsCalculateNullBomByDefaultBom { get; set; }
        bool ISConsiderPurchasingLeadTime { get; set; }
        bool IsCheckedProductRate { get; set; }
        bool ISConsiderManufactureBatch { get; set; }
        bool ISConsiderPurchaseBatch { get; set; }
    }
}
