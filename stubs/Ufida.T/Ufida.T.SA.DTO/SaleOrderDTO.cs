// Stand-in for Ufida.T.SA.DTO.SaleOrderDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.SA.DTO
{
    public class SaleOrderDTO : SADTO
    {
        /// <summary>The order's ID, an object as the vouchers hold it.</summary>
        public new object ID { get { return base.ID; } set { base.ID = value; } }
        public IList<SaleOrderDetailDTO> SaleOrderDetails { get; set; } = new List<SaleOrderDetailDTO>();
        public dynamic BusinessType { get; set; }
        public bool HasRecordCredit { get; set; }
        public dynamic Idclerk { get; set; }
        public dynamic VoucherState { get; set; }
        public dynamic LogisticsStatus { get; set; }
        public dynamic DistributionMode { get; set; }
        public string DriversName { get; set; }
        public object IdSendPerson { get; set; }
        public Ufida.T.AA.DTO.PersonDTO SendPerson { get; set; }
        public string VehiclesName { get; set; }
        public Ufida.T.AA.DTO.TruckDTO TransVehicle { get; set; }
        public string TransDocNo { get; set; }
        public DateTime VoucherDate { get; set; }
        public DateTime AuditedDate { get; set; }
        public decimal? OrigAmount { get; set; }
        public decimal? OrigTaxAmount { get; set; }
        public decimal? DiscountRate { get; set; }
        public LogisticsNetworkDTO LogisticsNetwork { get; set; }
        public dynamic IdLogisticsNetwork { get; set; }
        public decimal? OrigEarnestMoney { get; set; }
        public dynamic ReturnOrderType { get; set; }
        public Ufida.T.AA.DTO.CurrencyDTO Currency { get; set; }
        public decimal? ExchangeRate { get; set; }
        public string IdbusinessType { get; set; }
        public dynamic Idcurrency { get; set; }
        public string Idwarehouse { get; set; }
        public dynamic Warehouse { get; set; }
        public bool IsModifiedCode { get; set; }
        public string Address { get; set; }
        public string LinkMan { get; set; }
        public string ContactPhone { get; set; }
        public dynamic CustomerPhone { get; set; }
        public dynamic ReciveType { get; set; }
        public object MakerId { get; set; }
        public dynamic Maker { get; set; }
        public dynamic MadeDate { get; set; }
        public DateTime CreatedTime { get; set; }
        public dynamic IsSaleOut { get; set; }
        public VoucherDeliveryState IsSaleDelivery { get; set; }
        public string IdsettleCustomer { get; set; }
        public dynamic SettleCustomer { get; set; }
        public List<SaleOrderSubscriptionDTO> Subscriptions { get; set; } = new List<SaleOrderSubscriptionDTO>();
        public decimal? EarnestMoney { get; set; }
        public string ExternalCode { get; set; }
        public object Idproject { get; set; }
        public dynamic DeliveryMode { get; set; }
        public dynamic IsAutoWarehouse { get; set; }
        public string Ts { get; set; }
        public object IdmarketingOrgan { get; set; }
        public Ufida.T.AA.DTO.PersonDTO Clerk { get; set; }
        public dynamic Project { get; set; }
        public object Iddepartment { get; set; }
        public dynamic Department { get; set; }
        public DateTime DeliveryDate { get; set; }
        public string Memo { get; set; }
        public dynamic SourceVoucherType { get; set; }
        public List<object> ChangedProperty { get; set; } = new List<object>();
        public string SourceVoucherCode { get; set; }
        public dynamic IdReceiveWarehouse { get; set; }
        public dynamic Agency { get; set; }
        public dynamic AgencyId { get; set; }
        public dynamic Auditor { get; set; }
        public dynamic AuditorId { get; set; }
        public dynamic IdCollaborateUpVoucher { get; set; }
        public dynamic DataSource { get; set; }
        public bool SelfDistributionVoucherDisabled { get; set; }
        public dynamic IdDistributionLine { get; set; }
        public Ufida.T.AA.DTO.RoutePlanDTO DistributionLine { get; set; }
        public string TransDriverPhone { get; set; }
        public dynamic IdTransVehicle { get; set; }
        public dynamic IdCarDispatcher { get; set; }
        public dynamic CarDispatcher { get; set; }
        public dynamic DispatchTime { get; set; }
        public dynamic EntruckingTime { get; set; }
        public dynamic DeliveryTime { get; set; }
        public dynamic BackToWarehouseTime { get; set; }
        public List<dynamic> MultiDrivers { get; set; }
        public dynamic ShiftNumber { get; set; }
        public dynamic DriverCount { get; set; }
        public string DeliveryPhoto { get; set; }
        public dynamic ReturnOrderRelationID { get; set; }
        public string IdsourceVoucherType { get; set; }
        public bool IsDistributionBlueGenRed { get; set; }
        public dynamic SourceVoucherId { get; set; }
        public decimal? TaxAmount { get; set; }
        public bool IsBackgroundHandleSuccess { get; set; }
        public dynamic ReceiveWarehouse { get; set; }
        public bool IsCarriedForwardIn { get; set; }
        public decimal? OrigReceiveAmount { get; set; }
        public decimal? ReceiveAmount { get; set; }
        public dynamic IdCollaborateDownDraftVoucher { get; set; }
        public dynamic Closer { get; set; }
        public dynamic CloseDate { get; set; }
        public dynamic CollaborateState { get; set; }
        public dynamic DirectCallSource { get; set; }
        public dynamic Changer { get; set; }
        public DataTable ChangerId { get; set; }
        public dynamic ChangeDate { get; set; }
        public dynamic Member { get; set; }
        public dynamic IdMember { get; set; }
        public dynamic Mobilephone { get; set; }
        public dynamic Memberaddress { get; set; }
        public Ufida.T.EAP.Domains.EnumItem LogisticsSettlementModes { get; set; }
        public string TransDriverName { get; set; }
        public string TransVehicleInfo { get; set; }
        public object IdCollaborateUpVoucherType { get; set; }
        public dynamic DeliveryCode { get; set; }
        public dynamic CustomerMemo { get; set; }
        public dynamic DynamicPropertyKeys { get; set; }

        public dynamic this[string name]
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public object GetDynamicFieldValue(object p0)
        {
            return base.GetDynamicFieldValue(Convert.ToString(p0));
        }

        /// <summary>The voucher's lines.</summary>
        public List<SaleOrderDetailDTO> GetDetails()
        {
            return SaleOrderDetails as List<SaleOrderDetailDTO> ?? new List<SaleOrderDetailDTO>(SaleOrderDetails);
        }

        public new void RemoveDynamicFieldValue(string p0)
        {
            base.RemoveDynamicFieldValue(p0);
        }

        /// <summary>A copy of the order without its lines.</summary>
        public object CloneHead()
        {
            SaleOrderDTO head = (SaleOrderDTO)Clone();
            head.SaleOrderDetails = new List<SaleOrderDetailDTO>();
            return head;
        }
    }
}
