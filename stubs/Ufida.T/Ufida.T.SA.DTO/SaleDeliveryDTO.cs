// Stand-in for Ufida.T.SA.DTO.SaleDeliveryDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SaleDeliveryDTO : SADTO
    {
        public IList<SaleDeliveryDetailDTO> SaleDeliveryDetails { get; set; } = new List<SaleDeliveryDetailDTO>();

        public List<dynamic> DynamicPropertyKeys { get; set; }
        public decimal? DiscountRate { get; set; }
        public Ufida.T.AA.DTO.BusiTypeDTO BusinessType { get; set; }
        public Ufida.T.EAP.Domains.EnumItem InvoiceType { get; set; }
        public List<dynamic> DynamicPropertyValues { get; set; }
        public Ufida.T.AA.DTO.CurrencyDTO Currency { get; set; }
        public decimal? ExchangeRate { get; set; }
        public object IdbusinessType { get; set; }
        public int Idcurrency { get; set; }
        public dynamic SettleCustomer { get; set; }
        public bool IsAutoSaleOut { get; set; }
        public string Idwarehouse { get; set; }
        public dynamic Warehouse { get; set; }
        public bool IsModifiedCode { get; set; }
        public DateTime VoucherDate { get; set; }
        public string Address { get; set; }
        public string LinkMan { get; set; }
        public string ContactPhone { get; set; }
        public string CustomerPhone { get; set; }
        public dynamic DeliveryMode { get; set; }
        public DateTime RecivingMaturity { get; set; }
        public dynamic ReciveType { get; set; }
        public object IdsettleCustomer { get; set; }
        public bool IsCounteractDelivery { get; set; }
        public bool HasRecordCredit { get; set; }
        public decimal? OrigPreReceiveAmount { get; set; }
        public object Idclerk { get; set; }
        public Ufida.T.AA.DTO.PersonDTO Clerk { get; set; }
        public decimal? OrigSettleAmount { get; set; }
        public decimal? OrigAllowances { get; set; }
        public dynamic VoucherState { get; set; }
        public string Auditor { get; set; }
        public string AuditorId { get; set; }
        public DateTime AuditedDate { get; set; }
        public Ufida.T.EAP.Domains.EnumItem LogisticsStatus { get; set; }
        public string TransDriverName { get; set; }
        public dynamic DistributionMode { get; set; }
        public string DriversName { get; set; }
        public object IdSendPerson { get; set; }
        public Ufida.T.AA.DTO.PersonDTO SendPerson { get; set; }
        public string TransDriverPhone { get; set; }
        public string TransVehicleInfo { get; set; }
        public string VehiclesName { get; set; }
        public Ufida.T.AA.DTO.TruckDTO TransVehicle { get; set; }
        public string TransDocNo { get; set; }
        public decimal? OrigTaxAmount { get; set; }
        public dynamic IsSaleOut { get; set; }
        public decimal? OrigAmount { get; set; }
        public dynamic DeliveryCode { get; set; }
        public dynamic LogisticsNetwork { get; set; }
        public object IdLogisticsNetwork { get; set; }
        public dynamic CustomerMemo { get; set; }
        public string IdmarketingOrgan { get; set; }
        public string Ts { get; set; }
        public bool IsBeforeSystemInuse { get; set; }
        public List<SaleDeliverySettlementDTO> SaleDeliverySettlements { get; set; } = new List<SaleDeliverySettlementDTO>();
        public dynamic ReceiveWarehouse { get; set; }
        public dynamic IsCancel { get; set; }
        public bool IsAutoGenerateSaleOut { get; set; }
        public dynamic CreatedTime { get; set; }
        public Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO SourceVoucherType { get; set; }
        public object IdsourceVoucherType { get; set; }
        public dynamic SourceVoucherCode { get; set; }
        public dynamic IdCollaborateDownDraftVoucher { get; set; }
        public dynamic CarDispatcher { get; set; }
        public dynamic IdCarDispatcher { get; set; }
        public dynamic DispatchTime { get; set; }
        public dynamic EntruckingTime { get; set; }
        public List<dynamic> MultiDrivers { get; set; }
        public dynamic DeliveryTime { get; set; }
        public dynamic BackToWarehouseTime { get; set; }
        public List<dynamic> SaleDeliveryPreReceives { get; set; } = new List<dynamic>();
        public dynamic IdMember { get; set; }
        public dynamic Member { get; set; }
        public decimal? ThisBalanceIntegral { get; set; }
        public object IdCollaborateUpVoucher { get; set; }
        public bool IsDstRDDelivery { get; set; }
        public bool IsDistributionBlueGenRed { get; set; }
        public dynamic CollaborateState { get; set; }
        public dynamic DirectCallSource { get; set; }
        public dynamic IdCollaborateUpVoucherType { get; set; }
        public bool IsReadOnly { get; set; }
        public dynamic Changer { get; set; }
        public dynamic ChangerId { get; set; }
        public dynamic ChangeDate { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public bool IsNoArapBookkeeping { get; set; }
        public bool SelfDistributionVoucherDisabled { get; set; }
        public dynamic DataSource { get; set; }
        public string Maker { get; set; }
        public string MakerId { get; set; }
        public bool IsStockRequestAutoTransfer { get; set; }
        public dynamic Project { get; set; }
        public dynamic Idproject { get; set; }
        public Ufida.T.AA.DTO.DepartmentDTO Department { get; set; }
        public object Iddepartment { get; set; }
        public dynamic Memo { get; set; }
        public decimal? PreReceiveAmount { get; set; }
        public decimal? SettleAmount { get; set; }
        public string ExternalCode { get; set; }
        public string FailSaleOutReason { get; set; }
        public DateTime SaleOutDate { get; set; }
        public object IdDistributionLine { get; set; }
        public Ufida.T.AA.DTO.RoutePlanDTO DistributionLine { get; set; }
        public object IdTransVehicle { get; set; }

        /// <summary>A copy of the delivery without its lines.</summary>
        public SaleDeliveryDTO CloneHead()
        {
            SaleDeliveryDTO head = (SaleDeliveryDTO)Clone();
            head.SaleDeliveryDetails = new List<SaleDeliveryDetailDTO>();
            return head;
        }

        /// <summary>Whether the delivery came from a PDA (its dynamic field FromPDA, which SetFromPDAgDy sets).</summary>
        public bool GetFromPDADy()
        {
            return Convert.ToBoolean(GetDynamicFieldValue("FromPDA") ?? false);
        }

        /// <summary>Marks the delivery as come from a PDA (GetFromPDADy).</summary>
        public void SetFromPDAgDy()
        {
            SetDynamicFieldValue("FromPDA", true);
        }

        /// <summary>A copy of the delivery and its lines, each with its status (Clone keeps them).</summary>
        public SaleDeliveryDTO CloneWithStatus()
        {
            return (SaleDeliveryDTO)Clone();
        }
    }
}
