// Stand-in for Ufida.T.SCM.Base.SCMOption, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class SCMOption
    {
        /// <summary>Whether a voucher's amount is in the customer's credit occupancy, and through which step.</summary>
        public enum HasRecordCredit
        {
            DoNotRecordCredit = 0,
            Yes = 1,
            Audit = 2,
            UnAudit = 3
        }

        public static bool IsSerialNumberInvUniqueness { get; set; }
        public static bool IsQMEnable { get; set; }
        public static bool QTDimensionWorkMan { get; set; }
        public static bool QTDimensionEquipment { get; set; }
        public static bool IsSerialNumberManage { get; set; }
        public static string CalculateTypeOfDrawMaterial { get; set; }

        /// <summary>Whether manufacturing is enabled (the account option Manufacture is 1 or true).</summary>
        public static bool? Manufacture()
        {
            return IsSet("Manufacture");
        }

        private static bool IsSet(string accountOption)
        {
            string value = Convert.ToString(SCMFormat.AccountOption(accountOption));
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Whether outsourcing is enabled (the account option OutSource is 1 or true).</summary>
        public static bool? OutSource()
        {
            return IsSet("OutSource");
        }

        /// <summary>The account set's option of the name (the group names its module), from the account option service; null where none is set.</summary>
        public static string GetAccValue(string group, string name)
        {
            object value = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.AccountOption.Interface.IAccountOptionService>().GetAccValue(group, name);
            return value == null ? null : Convert.ToString(value);
        }

        /// <summary>Whether the account set's option of the name is set (1 or true).</summary>
        public static bool GetBoolAccValue(string p0, string p1)
        {
            string value = GetAccValue(p0, p1);
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Whether quality tracing is enabled (the SM option QT, as the report's checks read it).</summary>
        public static bool QT()
        {
            return GetBoolAccValue("SM", "QT");
        }

        /// <summary>When outsourcing's highest price control runs (SAVE or AUDIT): the OM option of the name; none where it is not set.</summary>
        public static string GetHPPriceControlOccasionOutSource()
        {
            return GetAccValue("OM", "HPPriceControlOccasionOutSource");
        }

        /// <summary>How a receipt of products that need no arrival inspection counts their quantities (01: the qualified
        /// only): the QM option of the name; none where it is not set.</summary>
        public static string GetNoProductArrivalQIStockInQuantityControlMode()
        {
            return GetAccValue("QM", "NoProductArrivalQIStockInQuantityControlMode");
        }

        /// <summary>How a product arrival inspection counts the quantities (01: the qualified only): the QM option of the
        /// name; none where it is not set.</summary>
        public static string GetProductArrivalQuantityControlMode()
        {
            return GetAccValue("QM", "ProductArrivalQuantityControlMode");
        }

        /// <summary>Whether a manufacture report's line amounts are checked against the labour price (the MP option of the name).</summary>
        public static bool ManufactureReportDetailIsCheckAmountLaborPrice()
        {
            return GetBoolAccValue("MP", "ManufactureReportDetailIsCheckAmountLaborPrice");
        }

        public static dynamic GetAccInformationDTO(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether negative closing quantities are raised to 0 (the account option of this name is 1 or true).</summary>
        public static bool IsControlClosingQuantityNegativeToZero()
        {
            return IsSet("IsControlClosingQuantityNegativeToZero");
        }

        public static bool HaveUsedPhantom()
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether the current stock is rebuilt as a background task (the account option UseTaskRebuildCurrentStock is 1 or true).</summary>
        public static bool GetUseTaskRebuildCurrentStock()
        {
            return IsSet("UseTaskRebuildCurrentStock");
        }

        public static string LSPriceControlOccasion { get; set; }
        public static bool IsLMEnable { get; set; }
        public static bool IsThirdPartyLogistics { get; set; }
        public static bool IsUseTransportDistribution { get; set; }
        public static int NoDispatchSaleDelivery { get; set; }
        public static bool IsDeliveryOrderAutoStockOrder { get; set; }
        public static bool EnableMarketingOrganCollaborate { get; set; }
        public static bool IsHeaderQuartersCollaborate { get; set; }
        public static bool HeaderSaleDeliveryCollaborateToMechanismPurchaseOrder { get; set; }
        public static bool HeaderSaleDeliveryCollaborateToMechanismPurchaseArrival { get; set; }
        public static bool HeaderSaleDeliveryCollaborateToMechanismPurchaseReceive { get; set; }
        public static bool IsNoAutoSaleOutForReturn { get; set; }
        public static bool ARAPProjectManagement { get; set; }
        public static bool NotSASelectSaleOrderControlPartnerDataAuth { get; set; }
        public static bool HeaderSaleOrderCollaborateToMechanismPurchaseOrder { get; set; }
        public static bool HeaderSaleOrderCollaborateToMechanismPurchaseArrival { get; set; }
        public static bool HeaderSaleOrderCollaborateToMechanismPurchaseReceive { get; set; }
        public static bool IsInstallmentPlanEnabled { get; set; }
        public static bool IsMarkDeliveryInUse { get; set; }
        public static bool LMDeliverFromSaleOrder { get; set; }
        /// <summary>How many lines a selection lists at most: the account option SelectCount where set, else all.</summary>
        public static object SelectCount
        {
            get
            {
                object count = SCMFormat.AccountOption("SelectCount");
                return string.IsNullOrEmpty(Convert.ToString(count)) ? int.MaxValue : count;
            }
        }

        /// <summary>Whether the sales flow is merged (deliveries do their own stock-out): the account set's HasSAProcessMerge.</summary>
        public static bool HasSAProcessMerge()
        {
            return new Ufida.T.BAP.Base.BusinessAccountInfo().HasSAProcessMerge;
        }

        /// <summary>Whether prices are reported with tax (the account option PriceReportingWithTax is 1 or true).</summary>
        public static bool IsPriceReportingWithTax()
        {
            return IsSet("PriceReportingWithTax");
        }

        public static bool ContactPhoneGetMobilePhone()
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether receivables are booked by the sale invoice: where they are not booked by the delivery.</summary>
        public static bool IsAccountBySaleInvoice()
        {
            return !IsAccountBySaleDelivery();
        }

        /// <summary>Whether receivables are booked by the sale delivery (the SA option IsAmountBySaleDelivery, as SaleOption reads it).</summary>
        public static bool IsAccountBySaleDelivery()
        {
            return Ufida.T.SA.BE.SaleOption.IsAmountBySaleDelivery();
        }

        /// <summary>Whether a delivery may go beyond its order (the account option IsExceedingOrderWhenDelivery is 1 or true).</summary>
        public static bool IsExceedingOrderWhenDelivery()
        {
            return IsSet("IsExceedingOrderWhenDelivery");
        }

        public static bool SAProcessSaleDispatchToSaleDelivery()
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether vouchers of the type wait for an audit (the voucher type's setting).</summary>
        public static bool IsNeedAudit(string voucherTypeCode)
        {
            return Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.VoucherSetting.Interface.IVoucherTypeService>().IsNeedAudit(voucherTypeCode);
        }

        /// <summary>Whether multiple currencies are enabled (the account option MultiCurrency is 1 or true).</summary>
        public static bool HasMultiCurrency()
        {
            return IsSet("MultiCurrency");
        }

        /// <summary>Whether the approval-flow app is opened: apps come from the app store, which answers unpaid, so none is.</summary>
        public static bool App_lanmeria_ApprovalFlow()
        {
            return false;
        }

        /// <summary>How a price below the lowest sale price is controlled: the item of MinimumSellingPriceControlMode whose
        /// code is the SA option LowestSalePriceControlMode ("00" tip, "01" password; where none is set, no item matches
        /// and the callers veto).</summary>
        public static Ufida.T.EAP.Domains.EnumItem LowestSalePriceControlMode()
        {
            return SCMEnum.GetEnumValue("MinimumSellingPriceControlMode", GetAccValue("SA", "LowestSalePriceControlMode"));
        }

        public static dynamic GetInstance()
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether sale orders near their delivery date are warned of (the SA option of this name is 1 or true).</summary>
        public static bool UseDeliveryWarning()
        {
            return GetBoolAccValue("SA", "UseDeliveryWarning");
        }

        /// <summary>How many days before its delivery date an order is warned of: the SA option DeliveryWarningDays, 0 where
        /// it is not set.</summary>
        public static int GetDeliveryWarningDays()
        {
            int days;
            return int.TryParse(GetAccValue("SA", "DeliveryWarningDays"), out days) ? days : 0;
        }

        /// <summary>Whether the account set's function PS is enabled (the account option PS is 1 or true).</summary>
        public static bool PS()
        {
            return IsSet("PS");
        }

        /// <summary>Whether the account set's function StdIERP is enabled (the account option StdIERP is 1 or true).</summary>
        public static bool StdIERP()
        {
            return IsSet("StdIERP");
        }
    }
}
