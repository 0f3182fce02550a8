// Stand-in for Ufida.T.SCM.Base.SCMEnum, which no part holds: the supply chain's enumerations, each item an EnumItem
// whose Code is its position (two digits) within its enumeration (the enumeration service's where it ships one), and
// the names of dynamic fields.
using Ufida.T.EAP.Domains;

namespace Ufida.T.SCM.Base
{
    /// <summary>
    /// Builds the supply chain's enumeration items through Item. Item asks the registered
    /// enumeration service for a shipped item only when that service is the concrete EnumService.
    /// Otherwise it makes a new EnumItem whose Id joins the enumeration name and code with a dot,
    /// so CreditControlScope and 02 give CreditControlScope.02. Each nested class's fields call
    /// Item once, when that class is initialized, and keep whatever the service answered then.
    /// GetEnumValue(enumName, code) passes the code as the item's name too.
    /// CompareOrdinalIgnoreCase matches an item by code, ignoring case, and also by enumeration
    /// name unless the item's EnumId is null.
    /// </summary>
    public class SCMEnum
    {
        public const string IsNeedAudit = "IsNeedAudit";
        public const string DynamicScmSourceDetail = "DynamicScmSourceDetail";

        /// <summary>The item of the enumeration <paramref name="enumName"/> with the code given.</summary>
        public static EnumItem GetEnumValue(string enumName, string code)
        {
            return Item(enumName, code, code);
        }

        /// <summary>The enumeration service's item of the enumeration and code where one ships (VoucherState 01 is 189, as
        /// the tables and the given SQL hold it), else an item of this enumeration's own.</summary>
        internal static EnumItem Item(string enumName, string code, string name)
        {
            var service = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IEnumService>() as Ufida.T.EAP.Interface.EnumService;
            EnumItem known = service == null ? null : service.Shipped(enumName, code);
            return known ?? new EnumItem { Id = enumName + "." + code, Code = code, Name = name, EnumId = enumName };
        }

        public static class BomExpandType
        {
            public static readonly EnumItem SingleLevel = Item("BomExpandType", "00", "SingleLevel");
        }

        public static class BusiTypeIDEnum
        {
            public static readonly string DelegateProcessReport = "BusiTypeIDEnum.00";
            public static readonly string MadeSelfReport = "BusiTypeIDEnum.01";
        }

        public static class CreditControlMode
        {
            public static readonly EnumItem Forbiddance = Item("CreditControlMode", "00", "Forbiddance");
            public static readonly EnumItem Password = Item("CreditControlMode", "01", "Password");
        }

        public static class CreditControlScope
        {
            public static readonly EnumItem Both = Item("CreditControlScope", "00", "Both");
            public static readonly EnumItem CreditDays = Item("CreditControlScope", "01", "CreditDays");
            public static readonly EnumItem CreditLine = Item("CreditControlScope", "02", "CreditLine");
        }

        public static class DeliveryStatus
        {
            public static readonly EnumItem ManualDelivery = Item("DeliveryStatus", "00", "ManualDelivery");
        }

        public static class DirectCallSource
        {
            public static readonly EnumItem B2B = Item("DirectCallSource", "00", "B2B");
        }

        public static class DistributionMode
        {
            public static readonly EnumItem SelfDistribution = Item("DistributionMode", "00", "SelfDistribution");
        }

        public static class ExternalWMS
        {
            public static readonly EnumItem SaleOrder = Item("ExternalWMS", "00", "SaleOrder");
        }

        public static class ExternalWMSOperateType
        {
            public static readonly EnumItem Audit = Item("ExternalWMSOperateType", "00", "Audit");
            public static readonly EnumItem Delete = Item("ExternalWMSOperateType", "01", "Delete");
            public static readonly EnumItem UnAudit = Item("ExternalWMSOperateType", "02", "UnAudit");
        }

        public static class InProductionType
        {
            public static readonly EnumItem AppointLevel = Item("InProductionType", "00", "AppointLevel");
        }

        public static class LogisticsStatus
        {
            public static readonly EnumItem StatusEmpty = Item("LogisticsStatus", "00", "StatusEmpty");
            public static readonly EnumItem UnShip = Item("LogisticsStatus", "01", "UnShip");
            public static readonly EnumItem Marked = Item("LogisticsStatus", "02", "Marked");
            public static readonly EnumItem NextDistribution = Item("LogisticsStatus", "03", "NextDistribution");
            public static readonly EnumItem UnDistribution = Item("LogisticsStatus", "04", "UnDistribution");
            public static readonly EnumItem Shipped = Item("LogisticsStatus", "05", "Shipped");
            public static readonly EnumItem PartRecieved = Item("LogisticsStatus", "06", "PartRecieved");
            public static readonly EnumItem Recieved = Item("LogisticsStatus", "07", "Recieved");
            public static readonly EnumItem Rejection = Item("LogisticsStatus", "08", "Rejection");
            public static readonly EnumItem RetWarehouse = Item("LogisticsStatus", "09", "RetWarehouse");
            public static readonly EnumItem CancelReturn = Item("LogisticsStatus", "10", "CancelReturn");
        }

        public static class ProcessModeType
        {
            public static readonly EnumItem HomeMade = Item("ProcessModeType", "00", "HomeMade");
            public static readonly EnumItem OutSource = Item("ProcessModeType", "01", "OutSource");
        }

        public static class ProduceTypeEnumType
        {
            public static readonly EnumItem IsMadeSelf = Item("ProduceTypeEnumType", "00", "IsMadeSelf");
            public static readonly EnumItem IsDelegate = Item("ProduceTypeEnumType", "01", "IsDelegate");
        }

        public static class QMFirstItemInspectionControlType
        {
            public static readonly EnumItem Date = Item("QMFirstItemInspectionControlType", "00", "Date");
            public static readonly EnumItem Equipment = Item("QMFirstItemInspectionControlType", "01", "Equipment");
            public static readonly EnumItem SelectMPDL = Item("QMFirstItemInspectionControlType", "02", "SelectMPDL");
            public static readonly EnumItem TeamGroup = Item("QMFirstItemInspectionControlType", "03", "TeamGroup");
            public static readonly EnumItem WorkCenter = Item("QMFirstItemInspectionControlType", "04", "WorkCenter");
            public static readonly EnumItem Worker = Item("QMFirstItemInspectionControlType", "05", "Worker");
        }

        public static class QMFirstQualityInspectionState
        {
            public static readonly EnumItem NotToInspect = Item("QMFirstQualityInspectionState", "00", "NotToInspect");
            public static readonly EnumItem Inspecting = Item("QMFirstQualityInspectionState", "01", "Inspecting");
            public static readonly EnumItem Qualified = Item("QMFirstQualityInspectionState", "02", "Qualified");
            public static readonly EnumItem Unqualified = Item("QMFirstQualityInspectionState", "03", "Unqualified");
        }

        public static class QTStyle
        {
            public static readonly EnumItem Batch = Item("QTStyle", "02", "Batch");
        }

        public static class STSerialNumber
        {
            public static readonly EnumItem InStock = Item("STSerialNumber", "00", "InStock");
            public static readonly EnumItem OutStock = Item("STSerialNumber", "01", "OutStock");
        }

        public static class WarehouseType
        {
            public static readonly EnumItem WarehouseTypeManufacture = Item("WarehouseType", "00", "WarehouseTypeManufacture");
        }

        // The names of the dynamic fields that the current stock reads off a voucher.
        public const string VoucherTypeCode = "VoucherTypeCode";
        public const string BusiTypeCode = "BusiTypeCode";
        public const string SourceVoucherTypeCode = "SourceVoucherTypeCode";

        public static Ufida.T.EAP.Domains.EnumItem GetEnumValue(string id)
        {
            throw new System.NotImplementedException();
        }

        /// <summary>Whether the value is the item of the enumeration with the code given, case aside.</summary>
        public static bool CompareOrdinalIgnoreCase(object value, string enumName, string code)
        {
            EnumItem item = value as EnumItem;
            return item != null && (item.EnumId == null || string.Equals(item.EnumId, enumName, System.StringComparison.OrdinalIgnoreCase))
                && string.Equals(item.Code, code, System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
