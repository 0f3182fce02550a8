// Stand-in for Ufida.T.SA.BP.AbstractSalesBP<T1,T2,T3>, which no part holds: written from its callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ufida.T.SA.BP
{
    public class AbstractSalesBP<T1, T2, T3>
    {
        public AbstractSalesBP()
        {
            Be = new Ufida.T.SA.BE.VoucherBE<T2>();
            SCMCollaborate = new Ufida.T.SCM.Base.SCMCollaborate();
            SCMVoucherCode = new Ufida.T.SCM.Base.SCMVoucherCode();
            TransportDistributionGenVoucherSv = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.LM.DTO.TransportDistribution.ITransportDistributionGenVoucher>();
            isAmountBySaleDelivery = Ufida.T.SA.BE.SaleOption.IsAmountBySaleDelivery();
        }

        public dynamic SCMCollaborate { get; set; }
        public dynamic log { get; set; }
        public bool isAmountBySaleDelivery { get; set; }
        public dynamic SCMVoucherCode { get; set; }
        public dynamic AutoGenerateSaleOutHolder { get; set; }
        public dynamic CollaborateState { get; set; }
        public dynamic Be { get; set; }
        public dynamic TransportDistributionGenVoucherSv { get; set; }
        public bool isAutoAuditSaleOut { get; set; }
        public string voucherTypeId { get; set; }
        public dynamic saleDispatchSvc { get; set; }
        public dynamic DistributionMode { get; set; }
        public dynamic SCMAutoStockRequest { get; set; }
        public dynamic SCMPriceStrategy { get; set; }
        public dynamic SCMPriceStretegy { get; set; }
        public List<dynamic> nonIntegralCustomers { get; set; }
        public dynamic Session { get; set; }
        public dynamic ProjectForPM { get; set; }
        public dynamic SCMLMHelp { get; set; }
        public dynamic DynamicProp { get; set; }
        public dynamic SCMOpenEcologInteVoucher { get; set; }
        public dynamic AccCode { get; set; }
        public bool HasAuditProcess { get; set; }
        /// <summary>The current request's context, and its user (the signed-in one).</summary>
        public dynamic BusinessContext
        {
            get { return Ufida.T.BAP.Base.BusinessContext.Current; }
        }

        public dynamic UserInfo
        {
            get { return Ufida.T.BAP.Base.BusinessContext.Current.UserInfo; }
        }

        public virtual Ufida.T.EAP.Data.UFTable FindPage(out int totalCount, out int totalPage, string whereOql, int currentPage, int pageSize, string selectFields, string aggregateField)
        {
            throw new NotImplementedException();
        }

        /// <summary>The find's condition for the voucher's own fields: no replacement common to the sales vouchers is known
        /// (each voucher's override makes its own), so it stays as given.</summary>
        protected virtual string ReplaceWhereOql(string whereOql)
        {
            return whereOql;
        }

        protected virtual string ReplaceSelectFields(string selectFields)
        {
            throw new NotImplementedException();
        }

        public virtual void CreateBatch(IList<T2> dtos, Dictionary<string, object> param)
        {
            throw new NotImplementedException();
        }

        /// <summary>What every sales voucher's create starts with: a new voucher.</summary>
        public virtual void Create(T2 saleOrderDTO)
        {
            ((dynamic)saleOrderDTO).Status = Ufida.T.EAP.Domains.DTOStatus.New;
        }

        /// <summary>What every sales voucher's update starts with: a changed voucher.</summary>
        public virtual void Update(T2 saleOrderDTO)
        {
            ((dynamic)saleOrderDTO).Status = Ufida.T.EAP.Domains.DTOStatus.Modified;
        }

        public virtual void Delete(T2 saleOrderDTO)
        {
            throw new NotImplementedException();
        }

        public virtual void Audit(T2 saleOrderDTO)
        {
            throw new NotImplementedException();
        }

        public virtual void Unaudit(T2 saleOrderDTO)
        {
            throw new NotImplementedException();
        }

        public virtual void Open(T2 saleOrderDTO)
        {
            throw new NotImplementedException();
        }

        public virtual void Close(T2 saleOrderDTO)
        {
            throw new NotImplementedException();
        }

        public virtual Ufida.T.EAP.Data.UFTable FindTable(string fields, string whereOql)
        {
            throw new NotImplementedException();
        }

        public virtual int FindCurrentIndex(T2 dto, string whereOql, out int totalCount)
        {
            throw new NotImplementedException();
        }

        /// <summary>The voucher's own rules of an update (SaleOrderBP's override); a voucher that has none has nothing more to check.</summary>
        public virtual void ValidateUpdate(T2 saleOrderDTO)
        {
        }

        public virtual T2 Copy(T2 saleOrderDTO)
        {
            throw new NotImplementedException();
        }

        public void OffEffectiveValidate(T3 saleDeliveryDetail, string p1)
        {
            throw new NotImplementedException();
        }

        public void CheckSingleUnitQuantity(T3 saleDeliveryDetailDTO)
        {
            throw new NotImplementedException();
        }

        public void DeleteDraft(T2 saleOrderDTO)
        {
            throw new NotImplementedException();
        }

        /// <summary>Refuses the voucher (SA11011) where its lowest price control does not pass.</summary>
        public void IsLowestSalePriceControlPass(T2 saleOrderDTO)
        {
            System.Data.DataTable table;
            if (!new Ufida.T.SA.DTO.SaleControlBP().LowestPriceControl(saleOrderDTO as Ufida.T.SA.DTO.SADTO, out table).IsPassed)
            {
                throw new Ufida.T.EAP.ErrorInfo.BusinessException("SA11011");
            }
        }

        /// <summary>The copy's prices from the price strategy: no price history per voucher line is kept to look up here, so
        /// the copy keeps the prices of the voucher copied.</summary>
        public void SetRefPriceCollection(T2 result)
        {
        }

        /// <summary>The saved vouchers that meet the OQL where.</summary>
        public System.Collections.IList FindList(string where)
        {
            return Be.FindList(where);
        }

        /// <summary>Fills the voucher's references from their ids (the vouchers here come with their references, so this fills only those that are empty).</summary>
        public void SyncReferenceProperty(bool p0, object saleInvoiceDTO, object oldSaleInvoiceDTO)
        {
            SyncReferenceProperty(p0, saleInvoiceDTO);
        }

        /// <summary>Fills the voucher's empty references that have an id (a reference of that id).</summary>
        public void SyncReferenceProperty(bool p0, object saleOrderDTO)
        {
            Ufida.T.EAP.Domains.DTO dto = saleOrderDTO as Ufida.T.EAP.Domains.DTO;
            if (dto == null)
            {
                return;
            }
            Dictionary<string, string> references = new Dictionary<string, string>();
            foreach (System.Reflection.PropertyInfo property in dto.GetType().GetProperties())
            {
                if (typeof(Ufida.T.EAP.Domains.DTO).IsAssignableFrom(property.PropertyType) && !references.ContainsKey(property.PropertyType.Name + property.Name))
                {
                    references.Add(property.PropertyType.Name + property.Name, property.Name);
                }
            }
            new Ufida.T.SA.DTO.AbstractSyncReference().SyncReferenceProperty(new List<Ufida.T.EAP.Domains.DTO> { dto }, references);
        }

        /// <summary>The fields of the saved vouchers' lines that meet the OQL where.</summary>
        public Ufida.T.EAP.Data.UFTable FindDetailTable(string p0, string condition)
        {
            return Be.FindDetailTable(p0, condition);
        }

        /// <summary>The inventory values that the platform copies onto a converted voucher's lines: the archive's fields that
        /// it copies aren't here, so each line keeps what its conversion gave it.</summary>
        public void SetVal_Inventory(T2 so)
        {
        }

        public void SaveStockSalesReport(T2 so)
        {
            throw new NotImplementedException();
        }

        public void Deletes(IList<T2> waitDeleteDTOs)
        {
            throw new NotImplementedException();
        }

        /// <summary>The saved vouchers' lines that meet the OQL where.</summary>
        public T3[] FindDetailList(string p0, string oql)
        {
            return ((System.Collections.IList)Be.FindDetailList(p0, oql)).Cast<T3>().ToArray();
        }

        public System.Collections.IList FindDetailList(Ufida.T.EAP.Dal.DBSession dBSession, string sql, string whereSql)
        {
            throw new NotImplementedException();
        }

        /// <summary>The saved vouchers' lines that meet dctParm's whereOql.</summary>
        public System.Collections.IList FindDetailList(Dictionary<string, string> dctParm)
        {
            return (System.Collections.IList)Be.FindDetailList(null, dctParm["whereOql"]);
        }

        /// <summary>The saved voucher of the ID, or null (no row rights are kept here).</summary>
        public T2 FindByIdNoAuth(object key)
        {
            return FindById(key);
        }

        /// <summary>
        /// The price history of the saved vouchers' lines that meet the conditions before the '+' (OQL over the voucher,
        /// {Voucher}.X, and its line, {Voucher}DetailDTO.X), as SaleDeliveryBP's own: lines that are no gifts and have a
        /// quantity, one row per price (with tax where bWithTax) and the number of lines at it, the latest first, at most
        /// 10; and the inventories' price lists (the conditions after the '+').
        /// </summary>
        public Ufida.T.EAP.Data.UFTable[] FindHistoryPrice(string p0, bool bWithTax)
        {
            string voucher = typeof(T2).Name.Substring(0, typeof(T2).Name.Length - 3);
            string[] parts = (p0 ?? string.Empty).Split('+');
            var where = new List<string>();
            if (parts[0].Trim().Length > 0)
            {
                where.Add(parts[0]);
            }
            where.Add(voucher + "DetailDTO.IsPresent = 0");
            where.Add(voucher + "DetailDTO.Quantity > 0");
            string sql = new Ufida.T.SA.DTO.SqlWhereBuilder().GetPriceQuerySql(string.Join(" And ", where), bWithTax, voucher, true, "OrigDiscountPrice", "OrigTaxPrice", 10);
            return new[] { Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(sql), GetPriceTable(new List<string> { parts.Length > 1 ? parts[1] : string.Empty }) };
        }

        /// <summary>The saved line of the ID, or null.</summary>
        public T3 FindDetailById(string label)
        {
            return FindDetailList(null, typeof(T3).Name + ".ID = '" + (label ?? string.Empty).Replace("'", "''") + "'").FirstOrDefault();
        }

        /// <summary>The saved voucher of the ID, or null.</summary>
        public T2 FindById(object id)
        {
            return Be.FindById(id);
        }

        /// <summary>The inventories' price lists that meet the conditions: they are not kept here, so none (no table).</summary>
        public Ufida.T.EAP.Data.UFTable GetPriceTable(List<string> priceWhereOqlList)
        {
            return new Ufida.T.EAP.Data.UFTable();
        }

        public string VerifyPM(Ufida.T.SA.DTO.SaleInvoiceDTO currentDTO)
        {
            throw new NotImplementedException();
        }

        /// <summary>Fills the lines' references: the lines here are held with their references, so there is nothing to fill.</summary>
        public void SyncDetailRefernceProperties(T3[] sourceVoucherDetails)
        {
        }

        public void checkExternalCodeReplication(T2 saleOrderDTO)
        {
            throw new NotImplementedException();
        }

                /// <summary>Available-quantity control: the stock module's available quantities are not here, so nothing is held back.</summary>
        public void QuantityAvailableControl(object p0, T2 saleOrderDTO, bool isNeedAudit)
        {
        }

        /// <summary>The voucher's head: the saved voucher of the ID, or null.</summary>
        public dynamic FindHeadDTO(object id)
        {
            return FindById(id);
        }

        /// <summary>The fields (only those named) of the saved vouchers' lines that meet the OQL where.</summary>
        public dynamic FindDetailTableNoID(string columns, string where)
        {
            return Be.FindDetailTable(columns, where);
        }

        /// <summary>The voucher's head: the saved voucher of the ID, or null.</summary>
        public T2 FindHeadDTO(string idSaleOrderDTO, object p1)
        {
            return FindById(idSaleOrderDTO);
        }

        /// <summary>Whether deliveries wait for an audit (the voucher type's setting).</summary>
        public bool HasAudit(object saleDeliveryDTO)
        {
            return Ufida.T.SCM.Base.SCMOption.IsNeedAudit("SA04");
        }

        /// <summary>Whether the change is handed to the transport management server (TMS): that server is not here, so never.</summary>
        public bool CheckDistributionToTMS(object saleDeliveryDTO, object p1)
        {
            return false;
        }

        /// <summary>Whether the delivery is handed to the transport management server (TMS): that server is not here, so never.</summary>
        public bool CheckDistributionToTMS(object saleDeliveryDTO)
        {
            return false;
        }

        public bool CheckDistributionVoucherStatus(object saleDeliveryDTO)
        {
            throw new NotImplementedException();
        }

        public bool IsALLLaborCostOrRefundDifference(object saleDeliveryDetails)
        {
            throw new NotImplementedException();
        }

        public object FindById(object p0, bool p1)
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether the delivery makes its sale-out at once: an option of the stock module, off here.</summary>
        public void SetIsAutoGenerateSaleOut(object saleDeliveryDTO)
        {
        }

        public void UpdateAuditedDate(object saleDeliveryDTO)
        {
            throw new NotImplementedException();
        }

        /// <summary>The voucher's invoice medium where none is given: the customers' invoice settings are not here, so it stays as given.</summary>
        public void SetDefaultSaleInvoiceMediaValue(object saleDeliveryDTO)
        {
        }

        /// <summary>The header's marketing organ against the user's warehouses: marketing organs (collaboration) are not here, so none is checked.</summary>
        public void ValidMarketingOrgan(object saleDeliveryDTO)
        {
        }

        public void AuditFromAutoGenerationSaleDispatch(object saleDeliveryDTO, bool p1)
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether a sale dispatch already made this delivery: sale dispatches (stock module) are not here.</summary>
        public void CheckHadSaleDeliveryFromSaleDispatch(object saleDeliveryDTO, string p1)
        {
        }

        /// <summary>Guards the sources that two users execute at once: the vouchers are held in this one process's memory, with no row versions to compare, so nothing is in conflict.</summary>
        public void SaleConcurrencyControl(object saleDeliveryDTO)
        {
        }

        /// <summary>The stock module's current stock of the voucher's goods: the stock module is not here, so nothing is updated.</summary>
        public void QuantityCurrentStock(object p0, object clone, string p2)
        {
        }

        /// <summary>Takes back the points that the delivery earned its member: none were added (AddMemberIntegral), so none.</summary>
        public void DeleteMemberIntergral(object saleDeliveryDTO)
        {
        }

        /// <summary>Removes the stock requests that the delivery's save made: stock requests (stock module) are not here, so none
        /// was made.</summary>
        public void DeleteAutoStockRequestTransferPurchaseBase(object saleDeliveryDTO)
        {
        }

        /// <summary>Adds the points that the delivery earns its member: the members' point rules are not here, so none are added.</summary>
        public void AddMemberIntegral(object saleDeliveryDTO)
        {
        }

        /// <summary>The receivables' book of the delivery: the receivables module is not here, so nothing is booked.</summary>
        public void DoAccount(object saleDeliveryDTO)
        {
        }

        /// <summary>Refuses to undo the audit of a voucher that isn't audited (Unaudit_NotAudited) or whose lines were already
        /// invoiced or sent out (Voucher_Executed): these codes are this stand-in's.</summary>
        public void ValidateUnaudit(object saleDeliveryDTO)
        {
            var voucher = (Ufida.T.SCM.DTO.SCMVoucherBaseDTO)saleDeliveryDTO;
            dynamic state = Ufida.T.EAP.Domains.NewDTOPersister.GetValue(voucher, "VoucherState");
            if (state == null || Convert.ToString(state.Id) != Convert.ToString(Ufida.T.SA.DTO.VoucherState.Effective.Id))
            {
                throw new Ufida.T.EAP.ErrorInfo.BusinessException("Unaudit_NotAudited");
            }
            foreach (object line in voucher.GetDetails())
            {
                foreach (string executed in new[] { "InvoiceQuantity", "SaleOutQuantity" })
                {
                    object quantity = Ufida.T.EAP.Domains.NewDTOPersister.GetValue(line, executed);
                    if (quantity != null && Convert.ToDecimal(quantity) != 0m)
                    {
                        throw new Ufida.T.EAP.ErrorInfo.BusinessException("Voucher_Executed");
                    }
                }
            }
        }

        /// <summary>Undoes the stock request transfers that the audit made: stock requests (stock module) are not here, so none
        /// was made.</summary>
        public void UnauditStockRequestAutoTransfer(object saleDeliveryDTO)
        {
        }

        /// <summary>The saved voucher of the code, or null.</summary>
        public dynamic FindByCode(string refVoucherCode)
        {
            return Be.FindByCode(refVoucherCode);
        }

        /// <summary>Whether the voucher's invoice type fits its customer: the customers' invoice settings are not here, so any does.</summary>
        public void CheckInvoiceType(object saleDeliveryDTO)
        {
        }

        /// <summary>The advance receipts the delivery may settle against: the receivables module is not here, so none.</summary>
        public void GetPreReceiveList(object saleDeliveryDTO)
        {
        }

        /// <summary>The points that the delivery earns its member: the members' point rules are not here, so none.</summary>
        public void CreateThisBalanceIntegral(object saleDeliveryDTO)
        {
        }

        /// <summary>Whether the invoice medium fits the customer: the customers' invoice settings are not here, so any does.</summary>
        public void ValidateSaleInvoiceMedia(object saleDeliveryDTO)
        {
        }

        /// <summary>The delivery's settled amounts: the sums of its settlements, where it has any.</summary>
        public void SetSaleDeliverySettlementAmount(object saleDeliveryDTO)
        {
            Ufida.T.SA.DTO.SaleDeliveryDTO delivery = saleDeliveryDTO as Ufida.T.SA.DTO.SaleDeliveryDTO;
            if (delivery == null || delivery.SaleDeliverySettlements.Count == 0)
            {
                return;
            }
            delivery.OrigSettleAmount = delivery.SaleDeliverySettlements.FindAll(x => x.Status != Ufida.T.EAP.Domains.DTOStatus.Delete).ConvertAll(x => x.OrigAmount ?? 0m).Sum();
            delivery.SettleAmount = delivery.SaleDeliverySettlements.FindAll(x => x.Status != Ufida.T.EAP.Domains.DTOStatus.Delete).ConvertAll(x => x.Amount ?? 0m).Sum();
        }

        /// <summary>The voucher's copartner (CPM) details: the copartner module is not here, so none are set.</summary>
        public void SetCPMCopartnerInfo(object saleDeliveryDTO)
        {
        }

        public void AuditFromAutoGenerationVoucherAudit(object saleDeliveryDTO, bool p1)
        {
            throw new NotImplementedException();
        }

        public void AutoGenerationSaleDispatchVoucherLocationAccount(object saleDeliveryDTO, bool p1)
        {
            throw new NotImplementedException();
        }

        /// <summary>The sources' row versions: vouchers are held in memory here, without row versions, so none is synchronised.</summary>
        public void SyncSourceDetailTS(bool p0, bool isBeforeSystemInuse, object saleDelivery)
        {
        }

        public void AutoGenerationSaleDispatchDoCostAndArApExtendAccount(object saleDeliveryDTO, bool p1)
        {
            throw new NotImplementedException();
        }

        public void SendMsg(object saleInvoiceDTO, string p1, string errorMessage)
        {
            throw new NotImplementedException();
        }

        public void SetDynamicScmSourceDetailForSaleOrder(object saleDeliveryDTO)
        {
            throw new NotImplementedException();
        }

        /// <summary>Books the goods sent out in the stock ledger, which records nothing here (CurrentStockContext).</summary>
        public void DoAccountSendOutGoodsBook(object saleDeliveryDTO, object saleDeliveryOldDTO, bool p2)
        {
        }

        /// <summary>Whether the delivery makes its sale out at once, as SetIsAutoGenerateSaleOut(dto) gives it: as given.</summary>
        public void SetIsAutoGenerateSaleOut(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO, Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryOldDTO, bool p2)
        {
            SetIsAutoGenerateSaleOut(saleDeliveryDTO);
        }

                /// <summary>Available-quantity control: the stock module's available quantities are not here, so nothing is held back.</summary>
        public void QuantityAvailableControl(object saleDeliveryOldDTO, object saleDeliveryDTO, object hadAudited, object p3, object p4)
        {
        }

        public string VerifyPM(Ufida.T.SA.DTO.SaleDeliveryDTO currentDTO)
        {
            throw new NotImplementedException();
        }
    }
}
