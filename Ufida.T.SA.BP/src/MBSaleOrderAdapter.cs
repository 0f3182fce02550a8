/*
 * Turns a mobile sale-order entity into a SaleOrderDTO that the MBAdapter pipeline can validate
 * and save. Convert first refuses edits to orders that have a workflow process in progress, then
 * calls ConvertToSaleOrderDTO. That method loads or creates the head and maps each client line. It
 * then runs GetInstance for defaults, customer, currency and per-line pricing, SetSubscription for
 * the deposit rows and their project split, and SetPriceTrace for promotion and gift data. Last,
 * it adds stored lines the client dropped as Deleted rows and may set reference prices. The order
 * matters because SetSubscription sums line amounts only after GetInstance has priced the lines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.AA.DTO;
using Ufida.T.AA.DTO.PriceStrategy;
using Ufida.T.AA.Interface;
using Ufida.T.AA.Interface.PriceStrategy;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Session;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.MB.Interface;
using Ufida.T.SA.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.Base.Algorithm;
using Ufida.T.SCM.Base.Algorithm.Adapter;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.UA.SA;

namespace Ufida.T.SA.BP
{
/// <summary>
/// Only Convert and Validate override MBAdapter; every other member is a helper reached from
/// Convert, so changes to a helper affect only this conversion path unless the protected or public
/// ones are called elsewhere.
/// </summary>
public class MBSaleOrderAdapter : MBAdapter
{
    /// <summary>
    /// The entity is cast with as, so the rest of the method expects a SaleOrderDTOEntity. The
    /// returned DTO carries all lines, including rows marked Deleted for lines the client no longer
    /// sends.
    /// </summary>
    protected override Ufida.T.EAP.Domains.DTO Convert(object obj)
    {
        var dy = obj as SaleOrderDTOEntity;
        var dto = new SaleOrderDTO();
        if (dy.Operation == 1)
        {
            // Operation 1 is the path that loads an existing order by ID. Before anything is
            // loaded, the workflow audit service is asked whether that ID has a process in
            // progress under "SA03". If it does, an exception is thrown so an order under approval
            // is never rebuilt or saved.
            var id = (ServiceFactory.getService() as IWFAuditService).ChecHasInProcess("SA03", dy.ID.ToString());
            if (id)
            {
                throw new Exception("单据正在审批中，不允许修改");
            }
        }
        var session = SessionManager.getSession();
        // Both branches convert the same way, and ConvertToSaleOrderDTO already stores the four
        // submit flags on the head. The real difference is SelNextNodeID, which is copied onto the
        // DTO only when it is non-empty.
        if (dy.AvailableSubmit ||
            dy.PriceSubmit ||
            dy.CustomerCreditSubmit ||
            dy.ClerkCreditSubmit ||
            !string.IsNullOrEmpty(dy.SelNextNodeID))
        {
            dto = ConvertToSaleOrderDTO(dy);
            dto.SetFieldValue("PriceSubmit", dy.PriceSubmit);
            dto.SetFieldValue("AvailableSubmit", dy.AvailableSubmit);
            dto.SetFieldValue("CustomerCreditSubmit", dy.CustomerCreditSubmit);
            dto.SetFieldValue("ClerkCreditSubmit", dy.ClerkCreditSubmit);
            if (!string.IsNullOrEmpty(dy.SelNextNodeID))
            {
                dto.SetFieldValue("SelNextNodeID", dy.SelNextNodeID);
            }
        }
        else
        {
            dto = ConvertToSaleOrderDTO(dy);
        }
        // The inherited base-info permission check runs on the finished DTO, after pricing,
        // subscriptions and deleted-line rows have all been applied.
        ValidateBaseInfoAuth(dto);
        // Price strategy names are set on every detail in the collection, including stored lines
        // that were appended as Deleted.
        foreach (var label in dto.SaleOrderDetails)
        {
            MBBusinessLogicForSale.SetPriceStrageName(label);
        }
        return dto;
    }
    /// <summary>
    /// Validation is handed off completely to a new MBSaleOrderBPForValidate, with the DTO cast
    /// back to SaleOrderDTO.
    /// </summary>
    protected override void Validate(Ufida.T.EAP.Domains.DTO dto)
    {
        var soDto = dto as SaleOrderDTO;
        var iBP = new MBSaleOrderBPForValidate();
        iBP.Validate(soDto);
    }
    /// <summary>
    /// Rebuilds the deposit (EarnestMoney) settlement rows. For Operation 1 it reconciles the
    /// stored rows that ConvertToSaleOrderDTO appended. Otherwise it creates a single row, but only
    /// when the deposit is nonzero. When the ARAP project-management option is on, it also spreads
    /// the deposit across the projects of the order lines. dy.EarnestMoney is never null here,
    /// because ConvertToSaleOrderDTO sets null to 0 first.
    /// </summary>
    private void SetSubscription(SaleOrderDTO dto, SaleOrderDTOEntity dy)
    {
        bool isProjectManagement = SCMOption.GetBoolAccValue("ARAP", "ARAPProjectManagement");
        if (dy.Operation == 1)
        {
            // The stored rows are rewritten only when something differs: the deposit amount, the
            // row count (more than one), or the settle style or bank account of the single row.
            // The stored OrigEarnestMoney is read here, before the end of the method overwrites
            // it.
            if (dto.OrigEarnestMoney != dy.EarnestMoney ||
                dto.Subscriptions.Count > 1 ||
                (dto.Subscriptions.Count == 1 && (
                            ((SaleSettlementDTO)dto.Subscriptions[0]).IdsettleStyle?.ToString() != dy.IdsettleStyle ||
                            ((SaleSettlementDTO)dto.Subscriptions[0]).IdbankAccount?.ToString() != dy.IdbankAccount)))
            {
                // When several stored rows exist, the deposit collapses onto the first one. For
                // example, with three stored rows and a deposit of 500, row 0 becomes 500 and is
                // marked Updated with the client's settle style and bank account, and rows 1 and 2
                // are marked Deleted.
                if (dto.Subscriptions.Count > 1)
                {
                    int i = 0;
                    foreach (SaleOrderSubscriptionDTO label in dto.Subscriptions)
                    {
                        if (i == 0)
                        {
                            label.OrigAmount = dy.EarnestMoney;
                            label.Amount = label.OrigAmount;
                            label.Status = DTOStatus.Updated;
                            label.IdsettleStyle = dy.IdsettleStyle;
                            label.IdbankAccount = dy.IdbankAccount;
                        }
                        else
                        {
                            label.Status = DTOStatus.Deleted;
                        }
                        i++;
                    }
                }
                else
                {
                    // With no stored row, a new one is added as New. With exactly one, it is
                    // reused as Updated. Either way it takes the client's settle style, bank
                    // account and deposit, and Amount is copied from OrigAmount.
                    if (dto.Subscriptions.Count == 0)
                    {
                        dto.Subscriptions.Add(new SaleOrderSubscriptionDTO());
                        dto.Subscriptions[0].Status = DTOStatus.New;
                    }
                    else
                    {
                        dto.Subscriptions[0].Status = DTOStatus.Updated;
                    }
                    ((SaleSettlementDTO)dto.Subscriptions[0]).IdsettleStyle = dy.IdsettleStyle;
                    ((SaleSettlementDTO)dto.Subscriptions[0]).IdbankAccount = dy.IdbankAccount;
                    ((SaleSettlementDTO)dto.Subscriptions[0]).OrigAmount = dy.EarnestMoney;
                    ((SaleSettlementDTO)dto.Subscriptions[0]).Amount = ((SaleSettlementDTO)dto.Subscriptions[0]).OrigAmount;
                }
            }
            // The check uses only the first row's ID. When that ID is set and the deposit is 0,
            // every row is marked Deleted, including a row that was just marked Updated.
            if (dto.Subscriptions != null && dto.Subscriptions.Count > 0 && dto.Subscriptions[0].ID != null)
            {
                foreach (SaleOrderSubscriptionDTO label2 in dto.Subscriptions)
                {
                    if (dy.EarnestMoney == 0m)
                    {
                        label2.Status = DTOStatus.Deleted;
                    }
                }
            }
        }
        else if (dy.EarnestMoney != 0m)
        {
            List<SaleOrderSubscriptionDTO> list = new List<SaleOrderSubscriptionDTO>();
            SaleOrderSubscriptionDTO saleOrderSubscriptionDTO = new SaleOrderSubscriptionDTO();
            saleOrderSubscriptionDTO.IdbankAccount = dy.IdbankAccount;
            saleOrderSubscriptionDTO.IdsettleStyle = dy.IdsettleStyle;
            saleOrderSubscriptionDTO.Status = DTOStatus.New;
            saleOrderSubscriptionDTO.IdsaleOrderDTO = dto.ID;
            saleOrderSubscriptionDTO.OrigAmount = dy.EarnestMoney;
            saleOrderSubscriptionDTO.Amount = dy.EarnestMoney;
            list.Add(saleOrderSubscriptionDTO);
            dto.Subscriptions = list;
        }
        // Non-deleted lines are totalled by project in the order each key is first seen, using
        // OrigTaxAmount with null counted as 0. Lines without a project share the empty-string
        // key. For example, lines P1 300, no project 200 and P1 100 give [P1:400, "":200].
        if (isProjectManagement)
        {
            List<MBProjectAmount> projectAmounts = new List<MBProjectAmount>();
            using (IEnumerator<SaleOrderDetailDTO> enumerator = dto.SaleOrderDetails.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    SaleOrderDetailDTO detail = enumerator.Current;
                    if (detail.Status != DTOStatus.Deleted)
                    {
                        // A null project and a project whose text is empty are treated alike and
                        // both go under the empty key.
                        if (detail.Idproject == null || string.IsNullOrEmpty(detail.Idproject.ToString()))
                        {
                            if (projectAmounts.Exists((MBProjectAmount a) =>
                            {
                                return a.Key == string.Empty;
                            }))
                            {
                                MBProjectAmount projectAmount = projectAmounts.Find((MBProjectAmount a) =>
                                {
                                    return a.Key == string.Empty;
                                });
                                // When the key already has an entry, this line's amount is added
                                // to that entry's Value instead of creating a second entry for the
                                // same key.
                                projectAmount.Value += detail.OrigTaxAmount.GetValueOrDefault();
                            }
                            else
                            {
                                projectAmounts.Add(new MBProjectAmount
                                {
                                    Key = string.Empty,
                                    Value = detail.OrigTaxAmount.GetValueOrDefault()
                                });
                            }
                        }
                        else
                        {
                            if (projectAmounts.Exists((MBProjectAmount a) =>
                            {
                                return a.Key == detail.Idproject.ToString();
                            }))
                            {
                                MBProjectAmount projectAmount = projectAmounts.Find((MBProjectAmount a) =>
                                {
                                    return a.Key == detail.Idproject.ToString();
                                });
                                projectAmount.Value += detail.OrigTaxAmount.GetValueOrDefault();
                            }
                            else
                            {
                                projectAmounts.Add(new MBProjectAmount
                                {
                                    Key = detail.Idproject.ToString(),
                                    Value = detail.OrigTaxAmount.GetValueOrDefault()
                                });
                            }
                        }
                    }
                }
            }
            // projectAmounts is indexed at [0] below. It is only non-empty when at least one line is not
            // deleted, so a deposit on an order whose lines are all deleted reaches projectAmounts[0] with
            // an empty list.
            if (dto.Subscriptions.Count > 0)
            {
                // The deposit to distribute is the sum of Amount over rows that are not Deleted,
                // with null amounts counted as 0. Rows deleted during the reconciliation step are
                // therefore excluded.
                decimal remainingDeposit = dto.Subscriptions.Sum((SaleOrderSubscriptionDTO a) =>
                {
                    if (a.Status != DTOStatus.Deleted)
                    {
                        return a.Amount.GetValueOrDefault();
                    }
                    return decimal.Zero;
                });
                // If the first project alone needs more than the whole deposit, the deposit stays
                // on row 0 and is only tagged with that project. For example, with [P1:400,
                // "":200] and a deposit of 300, row 0 becomes P1 with 300.
                if (projectAmounts[0].Value > remainingDeposit)
                {
                    ((SaleSettlementDTO)dto.Subscriptions[0]).Idproject = projectAmounts[0].Key;
                }
                else
                {
                    // Otherwise row 0 takes the first project's full amount. Each later project
                    // gets a clone of row 0 with the smaller of its amount and what is left. For
                    // example, with a deposit of 700 and [P1:400, P2:200], row 0 is 400, the P2
                    // clone is 200, and 100 is left over.
                    int projectIndex = 0;
                    foreach (MBProjectAmount projectAmount in projectAmounts)
                    {
                        if (projectIndex == 0)
                        {
                            ((SaleSettlementDTO)dto.Subscriptions[projectIndex]).Idproject = projectAmount.Key;
                            ((SaleSettlementDTO)dto.Subscriptions[projectIndex]).OrigAmount = new decimal?(projectAmount.Value);
                            ((SaleSettlementDTO)dto.Subscriptions[projectIndex]).Amount = ((SaleSettlementDTO)dto.Subscriptions[projectIndex]).OrigAmount;
                            ((SaleSettlementDTO)dto.Subscriptions[projectIndex]).OrigProjectAmount = new decimal?(projectAmount.Value);
                            remainingDeposit -= projectAmount.Value;
                        }
                        else if (remainingDeposit > decimal.Zero)
                        {
                            // Row 0 is used as the template, so each new row carries its settle
                            // style and bank account. Status is reset to New so the clone is
                            // inserted rather than matched to row 0.
                            SaleOrderSubscriptionDTO projectSubscription = dto.Subscriptions[0].Clone() as SaleOrderSubscriptionDTO;
                            projectSubscription.Status = DTOStatus.New;
                            // When the amount left equals the project amount, the else branch runs
                            // and gives the same result: the whole remainder goes to the row and
                            // nothing is left. For example, with 100 left and P2:200, the clone
                            // gets 100 while OrigProjectAmount keeps 200.
                            if (remainingDeposit > projectAmount.Value)
                            {
                                ((SaleSettlementDTO)projectSubscription).Idproject = projectAmount.Key;
                                ((SaleSettlementDTO)projectSubscription).OrigAmount = new decimal?(projectAmount.Value);
                                ((SaleSettlementDTO)projectSubscription).Amount = ((SaleSettlementDTO)projectSubscription).OrigAmount;
                                ((SaleSettlementDTO)projectSubscription).OrigProjectAmount = new decimal?(projectAmount.Value);
                                // This line parses as (remainingDeposit - OrigAmount) ?? 0. OrigAmount was just
                                // set, so this is the plain subtraction.
                                remainingDeposit = remainingDeposit - ((SaleSettlementDTO)projectSubscription).OrigAmount ?? default(decimal);
                            }
                            else
                            {
                                ((SaleSettlementDTO)projectSubscription).Idproject = projectAmount.Key;
                                ((SaleSettlementDTO)projectSubscription).OrigAmount = new decimal?(remainingDeposit);
                                ((SaleSettlementDTO)projectSubscription).Amount = ((SaleSettlementDTO)projectSubscription).OrigAmount;
                                ((SaleSettlementDTO)projectSubscription).OrigProjectAmount = new decimal?(projectAmount.Value);
                                remainingDeposit = default(decimal);
                            }
                            dto.Subscriptions.Add(projectSubscription);
                        }
                        projectIndex++;
                    }
                    // Any deposit still left after all projects is added to the last row that is
                    // not Deleted. In the 700 example, the 100 left goes onto the P2 clone, which
                    // ends at 300, so the rows still sum to 700.
                    if (remainingDeposit > decimal.Zero)
                    {
                        SaleOrderSubscriptionDTO lastSubscription = dto.Subscriptions.Last((SaleOrderSubscriptionDTO a) => a.Status != DTOStatus.Deleted);
                        lastSubscription.OrigAmount = ((SaleSettlementDTO)lastSubscription).OrigAmount + remainingDeposit;
                        ((SaleSettlementDTO)lastSubscription).Amount = ((SaleSettlementDTO)lastSubscription).OrigAmount;
                    }
                }
            }
        }
        // The deposit is written to both head fields for every operation. This comes after the
        // comparison at the top of the method, which needs the old OrigEarnestMoney.
        dto.EarnestMoney = dy.EarnestMoney;
        dto.OrigEarnestMoney = dy.EarnestMoney;
    }
    /// <summary>
    /// Builds the SaleOrderDTO from the client entity. Operation 1 loads the stored head and its
    /// deposit rows; any other value creates a new head using the client's ID. Detail lines are
    /// mapped one by one, then GetInstance, SetSubscription and SetPriceTrace run in that order.
    /// For Operation 1, stored lines the client omitted are appended as Deleted. storedDetailIds
    /// and sentDetailIds hold lower-case line IDs for that comparison.
    /// </summary>
    private SaleOrderDTO ConvertToSaleOrderDTO(SaleOrderDTOEntity dy)
    {
        SaleOrderDTO saleOrderDTO = null;
        SaleOrderBP saleOrderBP = new SaleOrderBP();
        IEnumService enumService = ServiceFactory.getService() as IEnumService;
        ITxBusCommon txBusCommon = ServiceFactory.getService() as ITxBusCommon;
        IInventoryService inventoryService = ServiceFactory.getService() as IInventoryService;
        ICurrencyService currencyService = (ServiceFactory.getService() as ICurrencyService);
        IList<string> storedDetailIds = new List<string>();
        List<string> sentDetailIds = new List<string>();
        try
        {
            // A null deposit is set to 0 on the entity itself, so SetSubscription can compare it
            // and test it against zero without null handling.
            if (dy.EarnestMoney == null)
            {
                dy.EarnestMoney = new decimal?(0m);
            }
            if (dy.Operation == 1)
            {
                // The stored head is loaded by ID. The voucher date is parsed with DateTime.Parse
                // and only its date part is kept, and Status is set to Updated so the head is
                // saved as a change.
                saleOrderDTO = saleOrderBP.FindHeadDTO(dy.ID, null);
                if (!string.IsNullOrEmpty(dy.VoucherDate))
                {
                    saleOrderDTO.VoucherDate = DateTime.Parse(dy.VoucherDate).Date;
                }
                saleOrderDTO.Status = DTOStatus.Updated;
                // A stored order whose currency is not the native currency is rejected with
                // business error "SA22001". The check runs only when the loaded head has a
                // Currency object.
                if (saleOrderDTO.Currency != null)
                {
                    CurrencyDTO @native = currencyService.GetNative();
                    if (saleOrderDTO.Currency.ID.ToString() != @native.ID.ToString())
                    {
                        throw new BusinessException("SA22001");
                    }
                }
                // An explicit settle customer ID wins, and the loaded SettleCustomer object is
                // cleared so it cannot disagree with the new ID. With no ID sent, the settle
                // customer ID is emptied only when the client's customer differs from the stored
                // one.
                if (!string.IsNullOrEmpty(dy.IdSettleCustomer))
                {
                    saleOrderDTO.IdsettleCustomer = dy.IdSettleCustomer;
                    saleOrderDTO.SettleCustomer = null;
                }
                else
                {
                    if (saleOrderDTO.Idcustomer.ToString() != dy.CustomerID.ToString())
                    {
                        saleOrderDTO.IdsettleCustomer = string.Empty;
                    }
                }
                if (!string.IsNullOrEmpty(dy.ExternalCode))
                {
                    saleOrderDTO.ExternalCode = dy.ExternalCode;
                }
                saleOrderDTO.Idproject = dy.Idproject;
                if (!string.IsNullOrEmpty(dy.DeliveryMode))
                {
                    saleOrderDTO.DeliveryMode = enumService.getEnumItem(dy.DeliveryMode);
                }
                saleOrderDTO.Address = dy.Address;
                saleOrderDTO.LinkMan = dy.LinkMan;
                saleOrderDTO.ContactPhone = dy.ContactPhone;
                saleOrderDTO.CustomerPhone = dy.CustomerPhone;
                saleOrderDTO.IsAutoWarehouse = dy.IsAutoWarehouse;
                saleOrderDTO.Ts = dy.Ts;
                // The stored deposit rows are appended to the head so that SetSubscription can
                // compare them with the client's deposit and reuse or delete them.
                IList saleOrderSybDTO = GetSaleOrderSybDTO(saleOrderDTO.ID);
                if (saleOrderSybDTO.Count > 0)
                {
                    foreach (SaleOrderSubscriptionDTO subscriptionDTO in saleOrderSybDTO)
                    {
                        saleOrderDTO.Subscriptions.Add(subscriptionDTO);
                    }
                }
            }
            else
            {
                // A new head takes the client's ID as its own, and each new detail line later
                // links to it through IdsaleOrderDTO. The marketing organisation comes from the
                // current user.
                saleOrderDTO = new SaleOrderDTO();
                saleOrderDTO.ID = dy.ID;
                saleOrderDTO.Status = DTOStatus.New;
                saleOrderDTO.IdsettleCustomer = dy.IdSettleCustomer;
                if (!string.IsNullOrEmpty(dy.ExternalCode))
                {
                    saleOrderDTO.ExternalCode = dy.ExternalCode;
                }
                saleOrderDTO.IsAutoWarehouse = dy.IsAutoWarehouse;
                if (!string.IsNullOrEmpty(dy.DeliveryMode))
                {
                    saleOrderDTO.DeliveryMode = enumService.getEnumItem(dy.DeliveryMode);
                }
                saleOrderDTO.Address = dy.Address;
                saleOrderDTO.LinkMan = dy.LinkMan;
                saleOrderDTO.ContactPhone = dy.ContactPhone;
                saleOrderDTO.CustomerPhone = dy.CustomerPhone;
                Ufida.T.EAP.Privilege.DTO.UserDTO currentUser = (Ufida.T.EAP.Privilege.DTO.UserDTO)(ServiceFactory.getService() as IUserService).GetCurrentUser();
                saleOrderDTO.IdmarketingOrgan = currentUser.IdMarketingOrgan;
                saleOrderDTO.ContactPhone = dy.ContactPhone;
            }
            // The clerk is set only when an enabled person with that ID exists and IsSalesman is
            // true. The ID has its quotes doubled inside the filter text. If no such person is
            // found, an edited order keeps its loaded clerk. An empty clerk ID clears both the
            // object and the ID.
            if (dy.Idclerk != null && !string.IsNullOrEmpty(dy.Idclerk))
            {
                IList persons = (ServiceFactory.getService() as IPersonService).FindList("PersonDTO.Id ='" + dy.Idclerk.Replace("'", "''") + "' and  disabled=0 ");
                if (persons.Count > 0)
                {
                    PersonDTO personDTO = persons[0] as PersonDTO;
                    if (personDTO.IsSalesman)
                    {
                        saleOrderDTO.Clerk = personDTO;
                        saleOrderDTO.Idclerk = personDTO.ID;
                    }
                }
            }
            else
            {
                saleOrderDTO.Clerk = null;
                saleOrderDTO.Idclerk = null;
            }
            IProjectService projectService = ServiceFactory.getService() as IProjectService;
            // The project ID is always replaced with the client's value, even when that value is
            // null. The Project object is fetched only for a non-empty ID.
            saleOrderDTO.Idproject = dy.Idproject;
            if (saleOrderDTO.Idproject != null && !string.IsNullOrEmpty(saleOrderDTO.Idproject.ToString()))
            {
                saleOrderDTO.Project = projectService.FindById(saleOrderDTO.Idproject);
            }
            IDepartmentService departmentService = ServiceFactory.getService() as IDepartmentService;
            saleOrderDTO.Iddepartment = dy.Iddepartment;
            if (dy.Iddepartment != null && !string.IsNullOrEmpty(dy.Iddepartment))
            {
                saleOrderDTO.Department = departmentService.FindById(dy.Iddepartment);
            }
            saleOrderDTO.Idcustomer = dy.CustomerID;
            // The voucher date is parsed again for both operations. For a new order,
            // SetDefaultVlaue later keeps this date because it is not DateTime.MinValue.
            if (!string.IsNullOrEmpty(dy.VoucherDate))
            {
                saleOrderDTO.VoucherDate = DateTime.Parse(dy.VoucherDate).Date;
            }
            // When the formatted delivery date is "0001-01-01", the head is given
            // DateTime.MinValue. Each detail line later copies this head date.
            if (TPDateTime.ToString(dy.DeliveryDate) != "0001-01-01")
            {
                saleOrderDTO.DeliveryDate = dy.DeliveryDate;
            }
            else
            {
                saleOrderDTO.DeliveryDate = DateTime.MinValue;
            }
            // A zero total keeps the head's existing OrigAmount; only a nonzero client total
            // replaces it.
            if (dy.TotalAmount != 0m)
            {
                saleOrderDTO.OrigAmount = dy.TotalAmount;
            }
            saleOrderDTO.Memo = dy.Memo;
            // An empty warehouse string becomes null. The Warehouse object is fetched again only
            // when an ID is set and it differs from the loaded object's ID.
            saleOrderDTO.Idwarehouse = ((dy.WarehouseID == string.Empty) ? null : dy.WarehouseID);
            if (saleOrderDTO.Idwarehouse != null && (saleOrderDTO.Warehouse == null
                        || !saleOrderDTO.Idwarehouse
                            .ToString().Equals(saleOrderDTO.Warehouse.ID.ToString())))
            {
                IWarehouseService warehouseService = ServiceFactory.getService() as IWarehouseService;
                saleOrderDTO.Warehouse = warehouseService.FindById(saleOrderDTO.Idwarehouse);
            }
            // lineNumber becomes each line's Code, padded to four digits, so the first line is
            // "0000" and the eleventh is "0010".
            int lineNumber = 0;
            // The OrigTaxPrice field permission for "SA03" is checked once for the current user.
            // Without it, the client's Price is never copied, so OrigTaxPrice keeps its loaded
            // value or stays empty. An empty OrigTaxPrice makes GetInstance fetch the price from
            // the price strategy.
            bool hasOrigTaxPriceAuth = txBusCommon.IsHaveFieldAuth(ctx.UserID, "SA03", "OrigTaxPrice");
            foreach (DetailsEntity detailsEntity in dy.Details)
            {
                SaleOrderDetailDTO saleOrderDetailDTO = null;
                // A line with a DetailID is loaded from storage, marked Updated and given the
                // client's Ts. A line without one is created as New.
                if (!string.IsNullOrEmpty(detailsEntity.DetailID))
                {
                    saleOrderDetailDTO = saleOrderBP.FindDetailById(detailsEntity.DetailID);
                    saleOrderDetailDTO.Status = DTOStatus.Updated;
                    saleOrderDetailDTO.Ts = detailsEntity.Ts;
                }
                else
                {
                    saleOrderDetailDTO = new SaleOrderDetailDTO();
                    saleOrderDetailDTO.Status = DTOStatus.New;
                }
                saleOrderDetailDTO.InventoryBarCode = detailsEntity.InventoryBarCode;
                saleOrderDetailDTO.SetFieldValue("IsScanInv", detailsEntity.IsScanInv);
                // Quantity2 is copied only when it is positive. The isHaveQuantity2 flag records
                // which case applied, and a zero or negative value leaves the stored Quantity2
                // untouched.
                if (detailsEntity.Quantity2 > 0m)
                {
                    saleOrderDetailDTO.SetDynamicFieldValue("isHaveQuantity2", true);
                    saleOrderDetailDTO.Quantity2 = detailsEntity.Quantity2;
                }
                else
                {
                    saleOrderDetailDTO.SetDynamicFieldValue("isHaveQuantity2", false);
                }
                saleOrderDetailDTO.IdsaleOrderDTO = saleOrderDTO.ID;
                saleOrderDetailDTO.SaleOrder = saleOrderDTO;
                // inventoryDTO only holds the client's inventory ID. The line's Inventory object
                // is fetched through the inventory service instead.
                InventoryDTO inventoryDTO = new InventoryDTO();
                inventoryDTO.ID = detailsEntity.InventoryID;
                saleOrderDetailDTO.Idproject = detailsEntity.Idproject;
                saleOrderDetailDTO.Inventory = inventoryService.FindById(inventoryDTO.ID);
                saleOrderDetailDTO.Idwarehouse = detailsEntity.WarehouseID;
                saleOrderDetailDTO.Idreceivewarehouse = saleOrderDTO.IdReceiveWarehouse;
                saleOrderDetailDTO.Quantity = detailsEntity.Quantity;
                if (hasOrigTaxPriceAuth)
                {
                    saleOrderDetailDTO.OrigTaxPrice = detailsEntity.Price;
                }
                saleOrderDetailDTO.OrigPrice = detailsEntity.OrigPrice;
                // The client amount is always kept in origtaxamount11, but OrigTaxAmount is
                // overwritten only when the amount is nonzero. A zero amount therefore leaves any
                // loaded OrigTaxAmount in place.
                saleOrderDetailDTO.SetDynamicFieldValue("origtaxamount11", detailsEntity.Amount);
                saleOrderDetailDTO.IsPresent = detailsEntity.IsPresent;
                saleOrderDetailDTO.Idunit = detailsEntity.UnitID;
                if (detailsEntity.Amount != 0m)
                {
                    saleOrderDetailDTO.OrigTaxAmount = detailsEntity.Amount;
                }
                saleOrderDetailDTO.DetailMemo = detailsEntity.DetailMemo;
                // oldOrigTaxPrice and oldBaseQuantity are captured before GetInstance recalculates
                // prices and quantities. oldBaseQuantity is the loaded line's value, or the new
                // line's default.
                saleOrderDetailDTO.SetDynamicFieldValue("oldOrigTaxPrice", detailsEntity.Price);
                saleOrderDetailDTO.SetDynamicFieldValue("oldBaseQuantity", saleOrderDetailDTO.BaseQuantity);
                // Free items freeitem0 to freeitem9 are saved into oldFreelist under keys spelled
                // "Freeitem" plus the index, then all ten are cleared. The client's [name, value]
                // pairs are then applied when the value is non-empty. For example, a stored
                // freeitem2 "Red" that the client does not resend is kept in oldFreelist as
                // "Freeitem2" but ends up null on the line.
                Dictionary<string, string> oldFreeItems = new Dictionary<string, string>();
                for (int i = 0; i < 10; i++)
                {
                    if (saleOrderDetailDTO.GetFieldValue("freeitem" + i.ToString()) != null
                                && saleOrderDetailDTO.GetFieldValue("freeitem" + i.ToString()).ToString() != string.Empty
                                && !oldFreeItems.ContainsKey("Freeitem" + i.ToString()))
                    {
                        oldFreeItems.Add("Freeitem" + i.ToString(),
                                saleOrderDetailDTO.GetFieldValue("freeitem" + i.ToString()).ToString());
                    }
                    saleOrderDetailDTO.SetDynamicFieldValue("freeitem" + i.ToString(), null);
                }
                saleOrderDetailDTO.SetDynamicFieldValue("oldFreelist", oldFreeItems);
                if (detailsEntity.FreeItems != null)
                {
                    foreach (List<object> freeItem in detailsEntity.FreeItems)
                    {
                        if (freeItem.Count > 0 && freeItem[1] != null && !string.IsNullOrEmpty(freeItem[1].ToString()))
                        {
                            saleOrderDetailDTO.SetDynamicFieldValue(freeItem[0].ToString(), freeItem[1]);
                        }
                    }
                }
                // Each line takes the head's delivery date, so a head date of DateTime.MinValue
                // reaches every line too. RetailPrice set here may later be replaced by
                // SetRetailPrice in GetInstance.
                saleOrderDetailDTO.Idinventory = inventoryDTO.ID;
                saleOrderDetailDTO.DeliveryDate = saleOrderDTO.DeliveryDate;
                saleOrderDetailDTO.RetailPrice = MBBusinessLogicForSale.GetRetailPrice(saleOrderDetailDTO);
                saleOrderDetailDTO.IsPresent = detailsEntity.IsPresent;
                // All price-strategy and promotion fields are reset to empty, null or false before
                // the client's promotion IDs are copied. Values from an earlier save therefore
                // never mix with the new ones, and SetPromotionPresentInfo appends onto the reset
                // text.
                saleOrderDetailDTO.SetFieldValue("PriceStrategyTypeName", string.Empty);
                saleOrderDetailDTO.SetFieldValue("PriceStrategySchemeIds", string.Empty);
                saleOrderDetailDTO.SetFieldValue("PriceStrategySchemeNames", string.Empty);
                saleOrderDetailDTO.SetFieldValue("PromotionVoucherCodes", string.Empty);
                saleOrderDetailDTO.SetFieldValue("PromotionVoucherIds", null);
                saleOrderDetailDTO.SetFieldValue("IsMemberIntegral", false);
                saleOrderDetailDTO.SetFieldValue("IsPromotionPresent", false);
                saleOrderDetailDTO.SetFieldValue("PromotionPresentVoucherID", null);
                saleOrderDetailDTO.SetFieldValue("PromotionPresentTypeID", null);
                saleOrderDetailDTO.SetFieldValue("PromotionSingleTypeID", null);
                saleOrderDetailDTO.SetFieldValue("ModifyFieldsForPromotion", string.Empty);
                saleOrderDetailDTO.SetFieldValue("PromotionPresentVoucherCode", string.Empty);
                saleOrderDetailDTO.SetFieldValue("PromotionSingleVoucherCode", string.Empty);
                saleOrderDetailDTO.SetFieldValue("PromotionPresentGroupID", null);
                saleOrderDetailDTO.SetFieldValue("PromotionSingleGroupID", null);
                saleOrderDetailDTO.SetFieldValue("PromotionSingleVoucherTs", string.Empty);
                saleOrderDetailDTO.SetFieldValue("PromotionPresentVoucherTs", string.Empty);
                saleOrderDetailDTO.PriceStrategyTypeId = detailsEntity.PriceStrategyTypeId;
                saleOrderDetailDTO.IsPromotionPresent = detailsEntity.IsPromotionPresent;
                saleOrderDetailDTO.PromotionSingleVoucherID = detailsEntity.PromotionSingleVoucherID;
                saleOrderDetailDTO.PromotionPresentTypeID = detailsEntity.PromotionPresentTypeID;
                saleOrderDetailDTO.PromotionPresentGroupID = detailsEntity.PromotionPresentGroupID;
                saleOrderDetailDTO.PromotionPresentBatchInfo = detailsEntity.PromotionPresentBatchInfo;
                saleOrderDetailDTO.PromotionPresentBatchType = detailsEntity.PromotionPresentBatchType;
                saleOrderDetailDTO.PromotionPresentVoucherID = detailsEntity.PromotionPresentVoucherID;
                saleOrderDetailDTO.PromotionPriceBatchInfo = detailsEntity.PromotionPriceBatchInfo;
                saleOrderDetailDTO.PromotionPriceBatchType = detailsEntity.PromotionPriceBatchType;
                saleOrderDetailDTO.PromotionSingleTypeID = detailsEntity.PromotionSingleTypeID;
                saleOrderDetailDTO.PromotionSingleGroupID = detailsEntity.PromotionSingleGroupID;
                SetPromotionPresentInfo(saleOrderDetailDTO);
                PromotionHelper.SetPromotionBatchMemo(saleOrderDetailDTO);
                saleOrderDetailDTO.Code = lineNumber.ToString().PadLeft(4, '0');
                lineNumber++;
                // Only lines that already have an ID are recorded, in lower case to match the
                // lower-cased IDs read from the database. New lines are never treated as stored
                // lines.
                if (saleOrderDetailDTO.ID != null)
                {
                    sentDetailIds.Add(saleOrderDetailDTO.ID.ToString().ToLower());
                }
                ConvertUserDefine(detailsEntity.CustomItems, saleOrderDetailDTO);
                saleOrderDTO.SaleOrderDetails.Add(saleOrderDetailDTO);
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        // GetInstance prices the lines before SetSubscription runs, so the project totals in
        // SetSubscription use the line amounts after pricing.
        GetInstance(saleOrderDTO);
        SetSubscription(saleOrderDTO, dy);
        // The price-trace list is built before stored-but-omitted lines are appended as Deleted,
        // so those rows get no promotion processing.
        List<SaDetailDTO> saDetails = new List<SaDetailDTO>();
        foreach (SaleOrderDetailDTO item in saleOrderDTO.SaleOrderDetails)
        {
            saDetails.Add(item);
        }
        SetPriceTrace(saleOrderDTO, saDetails, "SA03");
        // For an edited order, every stored line ID for this order is read, with the ID's quotes
        // doubled in the SQL. Any ID the client did not send is loaded and appended as Deleted.
        // For example, with stored lines a, b and c and sent lines a and c, line b is appended as
        // Deleted.
        if (dy.Operation == 1)
        {
            string sql = "select id from sa_saleorder_b where idsaleorderdto='" + saleOrderDTO.ID?.ToString().Replace("'", "''") + "'";
            foreach (DataRow dataRow in DBSessionFactory.getUserCtrlTranSession().findTable(sql).DataTable.Rows)
            {
                storedDetailIds.Add(dataRow["id"].ToString().ToLower());
            }
            foreach (string storedDetailId in storedDetailIds)
            {
                if (!sentDetailIds.Contains(storedDetailId))
                {
                    SaleOrderDetailDTO deletedDetail = new SaleOrderBP().FindDetailById(storedDetailId);
                    deletedDetail.Status = DTOStatus.Deleted;
                    saleOrderDTO.SaleOrderDetails.Add(deletedDetail);
                }
            }
        }
        ConvertUserDefine(dy.CustomItems, saleOrderDTO);
        MBSaleOrderForSearch mBSaleOrderForSearch = new MBSaleOrderForSearch();
        // Reference prices are set when the "GetRefPriceForSaleOrderMobile" option is empty or
        // "1"; any other value skips it.
        string accValue = SCMOption.GetAccValue("SA", "GetRefPriceForSaleOrderMobile");
        if (string.IsNullOrEmpty(accValue) || accValue == "1")
        {
            mBSaleOrderForSearch.SetRefPrice(saleOrderDTO);
        }
        saleOrderDTO.SetFieldValue("PriceSubmit", dy.PriceSubmit);
        saleOrderDTO.SetFieldValue("AvailableSubmit", dy.AvailableSubmit);
        saleOrderDTO.SetFieldValue("CustomerCreditSubmit", dy.CustomerCreditSubmit);
        saleOrderDTO.SetFieldValue("ClerkCreditSubmit", dy.ClerkCreditSubmit);
        return saleOrderDTO;
    }
    /// <summary>
    /// For each given line, PriceStrategyTypeId and PromotionSingleVoucherID are read and written
    /// back through the field API before SAUaUtil.SetPricePromotionInfo runs on the line. Promotion
    /// gifts are fetched only when at least one sales promotion exists whose type is the
    /// "DR_PromotionType" enum item with code '11'. Afterwards, gift lines on the DTO get their
    /// units and quantities updated.
    /// </summary>
    protected void SetPriceTrace(SADTO dto, IList<SaDetailDTO> detailDtoList, string vouchercode)
    {
        for (int i = 0; i < detailDtoList.Count; i++)
        {
            object fieldValue = detailDtoList[i].GetFieldValue("PriceStrategyTypeId");
            object fieldValue2 = detailDtoList[i].GetFieldValue("PromotionSingleVoucherID");
            detailDtoList[i].SetFieldValue("PriceStrategyTypeId", fieldValue);
            detailDtoList[i].SetFieldValue("PromotionSingleVoucherID", fieldValue2);
            SAUaUtil.SetPricePromotionInfo(detailDtoList[i]);
        }
        string sql = "select count(1) from PR_SalesPromotion where promotiontype in \r\n            (\r\n            select id from eap_EnumItem where idEnum in (select id from eap_Enum where Name = 'DR_PromotionType')\r\n            and Code = '11'\r\n            )";
        object promotionCount = DBSessionFactory.getDBSession().findValue(sql);
        // A DBNull count is treated as no promotions; any other value is converted to an int and
        // must be above zero to trigger GetPromotePresents.
        if (promotionCount != DBNull.Value && System.Convert.ToInt32(promotionCount) > 0)
        {
            SAUaUtil.GetPromotePresents(dto, detailDtoList, vouchercode);
        }
        // The final pass reads the DTO's own detail collection instead of detailDtoList, so it
        // covers whatever lines the DTO holds after GetPromotePresents. A DTO that is neither a
        // SaleOrderDTO nor a SaleDeliveryDTO gives an empty list.
        IList<SaDetailDTO> list = new List<SaDetailDTO>();
        if (dto is SaleOrderDTO)
        {
            foreach (SaleOrderDetailDTO item in (dto as SaleOrderDTO).SaleOrderDetails)
            {
                list.Add(item);
            }
        }
        else
        {
            if (dto is SaleDeliveryDTO)
            {
                foreach (SaleDeliveryDetailDTO item2 in (dto as SaleDeliveryDTO).SaleDeliveryDetails)
                {
                    list.Add(item2);
                }
            }
        }
        for (int j = 0; j < list.Count; j++)
        {
            // Only lines flagged as both present and promotion present are adjusted.
            // IsPromotionPresent is compared through its text form "True". Delivery lines also get
            // Quantity2 and base sub-quantities recalculated before composition quantities are
            // updated.
            if ((bool)list[j].GetFieldValue("IsPresent") && list[j].GetFieldValue("IsPromotionPresent").ToString() == "True")
            {
                MBBusinessLogicForSale.SetUnit(list[j]);
                if (list[j] is SaleDeliveryDetailDTO)
                {
                    SaleDeliveryDetailDTO saleDeliveryDetailDTO = (SaleDeliveryDetailDTO)list[j];
                    MBBusinessLogicForSale.SetQuantity2(saleDeliveryDetailDTO);
                    MBBusinessLogicForSale.CaculateBaseSubQuantity(saleDeliveryDetailDTO);
                }
                MBBusinessLogicForSale.UpdateCompositionQuantity(list[j]);
            }
        }
    }

    /// <summary>
    /// Fills in defaults and customer data through SetDefaultVlaue and resolves the currency ID. It
    /// then runs the settle-customer, member and promotion-price processors on the head, and prices
    /// each line. The EqualOrigPriceField option decides the pricing path: when empty, the strategy
    /// or tax-price path is used; otherwise the option names a line field whose value becomes
    /// OrigPrice.
    /// </summary>
    private SaleOrderDTO GetInstance(Ufida.T.EAP.Domains.DTO dto)
    {
        int num = 1;
        SaleOrderDTO saleOrderDTO = dto as SaleOrderDTO;
        SCMOption.IsPriceReportingWithTax();
        IInventoryService inventoryService = ServiceFactory.getService() as IInventoryService;
        SetDefaultVlaue(saleOrderDTO);
        if (saleOrderDTO.BusinessType != null)
        {
            saleOrderDTO.IdbusinessType = saleOrderDTO.BusinessType.ID;
        }
        CurrencyDTO currencyDTO = saleOrderDTO.Currency;
        // A new head already has the native currency from SetDefaultValue. Only a head without a
        // Currency object queries aa_currency by Idcurrency, with quotes doubled. A DBNull result
        // leaves the currency ID null.
        if (currencyDTO == null)
        {
            string sql = " select id, isNative,CalDirection,ExchangeRate from aa_currency where id='" + saleOrderDTO.Idcurrency?.ToString().Replace("'", "''") + "'";
            object currencyId = DBSessionFactory.getUserCtrlTranSession().findValue(sql);
            currencyDTO = new CurrencyDTO();
            currencyDTO.ID = (currencyId == DBNull.Value) ? null : currencyId;
        }
        saleOrderDTO.Idcurrency = currencyDTO.ID;
        // The head processors run in a fixed order: settle customer, then member, then promotion
        // price. All of them run before any line is priced.
        new SetSettleCustomerProcessor().Execute(saleOrderDTO);
        IUserService userService = (IUserService)ServiceFactory.getService();
        PriceAmountUtil priceAmountUtil = new PriceAmountUtil();
        userService.GetCurrentUser();
        MemberProcessor memberProcessor = new MemberProcessor();
        memberProcessor.Execute(saleOrderDTO);
        new SetPromotionPriceProcessor().Execute(saleOrderDTO);
        foreach (SaleOrderDetailDTO saleOrderDetailDTO in saleOrderDTO.SaleOrderDetails)
        {
            MBBusinessLogicForSale.SetUnit(saleOrderDetailDTO);
            BusinessLogicForSale.SetDetailTaxRate(saleOrderDTO, saleOrderDetailDTO, false);
            if (!saleOrderDetailDTO.IsPresent)
            {
                saleOrderDetailDTO.DiscountRate = saleOrderDTO.DiscountRate;
            }
            else
            {
                SaleOrderDetailDTO saleOrderDetailDTO2 = saleOrderDetailDTO;
                decimal value = default(decimal);
                saleOrderDetailDTO2.DiscountRate = new decimal?(value);
            }
            saleOrderDetailDTO.DiscountRate = saleOrderDTO.DiscountRate;
            MBBusinessLogicForSale.SetQuantity2(saleOrderDetailDTO);
            MBBusinessLogicForSale.CaculateBaseSubQuantity(saleOrderDetailDTO);
            MBBusinessLogicForSale.UpdateCompositionQuantity(saleOrderDetailDTO);
            CustomerInventoryCodeProcessor customerInventoryCodeProcessor = new CustomerInventoryCodeProcessor();
            customerInventoryCodeProcessor.Execute(saleOrderDetailDTO);
            // A line without a warehouse takes its inventory's default warehouse, but only when
            // the user has permission for that warehouse. The first line filled this way also
            // fills an empty head warehouse.
            if (saleOrderDetailDTO.Idwarehouse == null || string.IsNullOrEmpty(saleOrderDetailDTO.Idwarehouse.ToString()))
            {
                InventoryDTO inventoryDTO = inventoryService.FindById(saleOrderDetailDTO.Idinventory);
                SCMMBHelper scmmbhelper = new SCMMBHelper();
                if (inventoryDTO.Idwarehouse != null && !string.IsNullOrEmpty(inventoryDTO.Idwarehouse.ToString()) && scmmbhelper.IsHasWarehoseAuth(ctx, inventoryDTO.Idwarehouse.ToString()))
                {
                    saleOrderDetailDTO.Idwarehouse = inventoryDTO.Idwarehouse;
                    saleOrderDetailDTO.Warehouse = inventoryDTO.Warehouse;
                    if (saleOrderDTO.Idwarehouse == null)
                    {
                        saleOrderDTO.Idwarehouse = inventoryDTO.Idwarehouse;
                        saleOrderDTO.Warehouse = inventoryDTO.Warehouse;
                    }
                }
            }
            string accValue = SCMOption.GetAccValue("SA", "EqualOrigPriceField");
            if (string.IsNullOrEmpty(accValue))
            {
                // A line with no OrigTaxPrice is priced from the price strategy. A gift line is
                // priced on a clone, and only Price and OrigPrice are copied back, so its other
                // fields stay as they were.
                if (!saleOrderDetailDTO.OrigTaxPrice.HasValue)
                {
                    if (!saleOrderDetailDTO.IsPresent)
                    {
                        priceAmountUtil.CarryPriceStrategy(saleOrderDetailDTO);
                    }
                    else
                    {
                        SaleOrderDetailDTO saleOrderDetailDTO3 = priceAmountUtil.CloneWithPrice(saleOrderDetailDTO) as SaleOrderDetailDTO;
                        priceAmountUtil.CarryPriceStrategy(saleOrderDetailDTO3);
                        PriceAmountUtil.NativePriceAmountFromOrig(saleOrderDetailDTO3, false);
                        saleOrderDetailDTO.Price = saleOrderDetailDTO3.Price;
                        saleOrderDetailDTO.OrigPrice = saleOrderDetailDTO3.OrigPrice;
                    }
                }
                else
                {
                    // When a tax price is given but OrigPrice is missing or zero, a clone with its
                    // tax price and discount price cleared is run through the price strategy to
                    // get OrigPrice. The clone's discount rate is copied only when its strategy
                    // type is "7", the line already has a strategy type, and CashBackWayId equals
                    // CashBackWay.Discount.Id.
                    if (!saleOrderDetailDTO.OrigPrice.HasValue || saleOrderDetailDTO.OrigPrice == 0m)
                    {
                        SaleOrderDetailDTO saleOrderDetailDTO4 = priceAmountUtil.CloneWithPrice(saleOrderDetailDTO) as SaleOrderDetailDTO;
                        saleOrderDetailDTO4.OrigTaxPrice = null;
                        saleOrderDetailDTO4.OrigDiscountPrice = null;
                        priceAmountUtil.CarryPriceStrategy(saleOrderDetailDTO4);
                        saleOrderDetailDTO.OrigPrice = saleOrderDetailDTO4.OrigPrice;
                        if (saleOrderDetailDTO4.PriceStrategyTypeId != null &&
                                    saleOrderDetailDTO4.PriceStrategyTypeId.ToString() == "7" &&
                                    saleOrderDetailDTO.PriceStrategyTypeId != null &&
                                    saleOrderDetailDTO.PriceStrategyTypeId.ToString() != string.Empty &&
                                    saleOrderDetailDTO4.GetFieldValue("CashBackWayId") != null &&
                                    saleOrderDetailDTO4.GetFieldValue("CashBackWayId").ToString() ==
                                    CashBackWay.Discount.Id)
                        {
                            saleOrderDetailDTO.DiscountRate = saleOrderDetailDTO4.DiscountRate;
                        }
                    }
                    // After the amounts are computed from the tax price, the 2-decimal text of
                    // OrigTaxAmount or OrigDiscountAmount may not exceed 14 characters, or
                    // "SA_MB00013" is thrown. For example, text "12345678901.23" (14 characters)
                    // passes and "123456789012.34" (15) fails. A minus sign counts toward the
                    // limit.
                    MBSaleOrderPriceHelper.CaculateByTaxPrice(saleOrderDetailDTO, false);
                    if (SCMFormat.FormatDecimal(saleOrderDetailDTO.OrigTaxAmount, 2).ToString().Length > 14 ||
                                SCMFormat.FormatDecimal(saleOrderDetailDTO.OrigDiscountAmount, 2).ToString().Length > 14)
                    {
                        throw new BusinessException("SA_MB00013");
                    }
                }
                SetRetailPrice(saleOrderDetailDTO);
                // A line whose tax price is null or zero after pricing is handed to
                // SetPriceZeroProcessor.
                if (saleOrderDetailDTO.OrigTaxPrice == null || saleOrderDetailDTO.OrigTaxPrice == 0m)
                {
                    SetPriceZeroProcessor setPriceZeroProcessor = new SetPriceZeroProcessor();
                    setPriceZeroProcessor.Execute(saleOrderDetailDTO);
                }
                // Cost amount is CostPrice times Quantity, for example 2.5 × 4 = 10. It becomes
                // null when either value is missing.
                if (saleOrderDetailDTO.CostPrice != null && saleOrderDetailDTO.Quantity != null)
                {
                    saleOrderDetailDTO.CostAmount = saleOrderDetailDTO.CostPrice * saleOrderDetailDTO.Quantity;
                }
                else
                {
                    saleOrderDetailDTO.CostAmount = null;
                }
            }
            else
            {
                // With the option set, a null field value zeroes both prices. Otherwise the value
                // becomes OrigPrice, and the discount is the customer-inventory discount when it
                // is nonzero, or else 1. The strategy type is set to 11, and AlgorithmHelper
                // recalculates the line with the head exchange rate, CalDirection "00" and module
                // "SA04".
                object fieldValue = saleOrderDetailDTO.GetFieldValue(accValue);
                if (fieldValue == null)
                {
                    saleOrderDetailDTO.OrigPrice = new decimal?(0m);
                    saleOrderDetailDTO.OrigTaxPrice = new decimal?(0m);
                }
                else
                {
                    IPriceStrategyService priceStrategyService = ServiceFactory.getService() as IPriceStrategyService;
                    saleOrderDetailDTO.OrigPrice = new decimal?(System.Convert.ToDecimal(fieldValue));
                    decimal? customerInventoryDiscount = priceStrategyService.GetCustomerInventoryDiscount(saleOrderDTO
                                .Customer, saleOrderDetailDTO.Inventory);
                    if (customerInventoryDiscount != null && customerInventoryDiscount.Value != 0m)
                    {
                        saleOrderDetailDTO.DiscountRate = customerInventoryDiscount;
                    }
                    else
                    {
                        saleOrderDetailDTO.DiscountRate = new decimal?(num);
                    }
                    saleOrderDetailDTO.PriceStrategyTypeId = 11;
                    AlgorithmHelper<SaleOrderDetailDTO> algorithmHelper =
                                new AlgorithmHelper<SaleOrderDetailDTO>(new ScmDataParam
                                {
                                    IsInvoice = false, isPriceInTax = SCMOption.IsPriceReportingWithTax(),
                                    CalDirection = "00", ExchangeRate = saleOrderDTO.ExchangeRate, Module = "SA04"
                                });
                    DetailAdapter<SaleOrderDetailDTO> voucherDetail = new SAAdapter<SaleOrderDetailDTO>(
                        saleOrderDetailDTO);
                    algorithmHelper.SetVoucherDetail(voucherDetail);
                    algorithmHelper.PriceChange();
                }
            }
        }
        return saleOrderDTO;
    }

    /// <summary>
    /// Every inventory price entry is checked, and each entry whose unit ID text matches the line's
    /// unit overwrites RetailPrice, so the last match wins. With no match, or no price list,
    /// RetailPrice stays unchanged.
    /// </summary>
    protected void SetRetailPrice(SaleOrderDetailDTO detail)
    {
        InventoryDTO inventory = detail.Inventory;
        if (inventory != null && inventory.InventoryPriceDTOs != null)
        {
            foreach (InventoryPriceDTO inventoryPriceDTO2 in inventory.InventoryPriceDTOs)
            {
                if (inventoryPriceDTO2.Idunit != null && detail.Idunit != null && inventoryPriceDTO2.Idunit
                                       .ToString() == detail.Idunit.ToString())
                {
                    detail.RetailPrice = inventoryPriceDTO2.RetailPriceNew;
                }
            }
        }
    }

    /// <summary>
    /// Applies defaults that depend on whether the order is new or edited. For a new order, the
    /// voucher date is saved before SetDefaultValue replaces it with the login date, and restored
    /// unless it is DateTime.MinValue, in which case today's date is used. Customer contact
    /// defaults are applied only for a new order, or an edited order whose customer changed, and
    /// only when the client sent no address, contact or phone.
    /// </summary>
    private void SetDefaultVlaue(SaleOrderDTO dto)
    {
        int num = 1;
        SaleOrderBP saleOrderBP = new SaleOrderBP();
        if (dto.Status == DTOStatus.Updated)
        {
            dto.GetDynamicFieldValue("__old_dto__");
        }
        if (dto.Status == DTOStatus.New)
        {
            dto.IsModifiedCode = false;
            dto.SetFieldValue("IsAutoCodeByMB", true);
            DateTime voucherDate = dto.VoucherDate;
            SetDefaultValue(dto);
            if (voucherDate != DateTime.MinValue)
            {
                dto.VoucherDate = voucherDate;
            }
            else
            {
                dto.VoucherDate = DateTime.Now.Date;
            }
            dto.DiscountRate = new decimal?(num);
        }
        if (dto.Idcustomer != null)
        {
            IPartnerService partnerService = ServiceFactory.getService() as IPartnerService;
            dto.Customer = partnerService.FindById(dto.Idcustomer);
            SaleOrderDTO saleOrderDTO = null;
            if (dto.Status == DTOStatus.Updated)
            {
                saleOrderDTO = (saleOrderBP.FindById(dto.ID));
            }
            if (saleOrderDTO == null || (saleOrderDTO != null && saleOrderDTO.Idcustomer.ToString() != dto.Idcustomer
                                      .ToString()))
            {
                if (string.IsNullOrEmpty(dto.Address) && string.IsNullOrEmpty(dto.LinkMan) && string.IsNullOrEmpty(dto
                                .ContactPhone))
                {
                    // With no customer addresses, the three contact fields are set to null.
                    // Otherwise each address flagged as default overwrites them, so if several are
                    // flagged, the last one wins.
                    if (dto.Customer.PartnerAddresDTOs.Count == 0)
                    {
                        dto.LinkMan = null;
                        dto.Address = null;
                        dto.ContactPhone = null;
                    }
                    using (IEnumerator<PartnerAddressDTO> enumerator = dto.Customer.PartnerAddresDTOs.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            PartnerAddressDTO partnerAddressDTO = enumerator.Current;
                            if (partnerAddressDTO.IsDefaultAddress)
                            {
                                dto.LinkMan = partnerAddressDTO.Contact;
                                dto.Address = partnerAddressDTO.ShipmentAddress;
                                // When the option to take the mobile phone is on, ContactPhone
                                // uses the mobile number and falls back to the telephone number if
                                // the mobile is null. CustomerPhone always takes the mobile
                                // number.
                                if (SCMOption.ContactPhoneGetMobilePhone())
                                {
                                    dto.ContactPhone = ((partnerAddressDTO.MobilePhone == null)
                                                    ? partnerAddressDTO.TelephoneNo : partnerAddressDTO.MobilePhone);
                                }
                                else
                                {
                                    dto.ContactPhone = partnerAddressDTO.TelephoneNo;
                                }
                                dto.CustomerPhone = partnerAddressDTO.MobilePhone;
                            }
                        }
                    }
                }
            }
        }
        // A new order takes the customer's sale settle style as its receive type, with Installment
        // replaced by Others.
        if (dto.Status == DTOStatus.New)
        {
            dto.ReciveType = dto.Customer.SaleSettleStyle;
            if (dto.ReciveType.Id == SaleReciveType.Installment.Id)
            {
                dto.ReciveType = SaleReciveType.Others;
            }
        }
    }
    /// <summary>
    /// Overwrites the head with new-order defaults: login date, native currency, exchange and
    /// discount rates of 1, common business type, the current user as maker, voucher state "00",
    /// not stocked out and not delivered, and Status New. A null deposit becomes 0 with two decimal
    /// places (0.00).
    /// </summary>
    public void SetDefaultValue(SaleOrderDTO dto)
    {
        int num = 1;
        dto.VoucherDate = SCMDate.GetLoginDate();
        dto.Currency = SCMAA.GetNative();
        dto.ExchangeRate = new decimal?(num);
        dto.BusinessType = SaleDeliveryBusinessType.Common;
        dto.DiscountRate = new decimal?(num);
        dto.MakerId = SCMSystem.GetUserID();
        dto.Maker = SCMSystem.GetUserName();
        dto.MadeDate = SCMDate.GetLoginDate();
        dto.CreatedTime = DateTime.Now;
        if (dto.OrigEarnestMoney == null || string.IsNullOrEmpty((dto.OrigEarnestMoney).ToString()))
        {
            dto.OrigEarnestMoney = new decimal?(new decimal(0, 0, 0, false, 2));
        }
        dto.VoucherState = SCMEnum.GetEnumValue("VoucherState", "00");
        dto.IsSaleOut = VoucherOutStockState.UnStockOut;
        dto.IsSaleDelivery = VoucherDeliveryState.UnDelivery;
        dto.Status = DTOStatus.New;
    }
    /// <summary>
    /// Loads the stored deposit rows whose idsaleorderdto matches the given ID, with quotes in the
    /// ID doubled. A null ID produces an empty value in the filter.
    /// </summary>
    private IList GetSaleOrderSybDTO(object id)
    {
        OqlCommand oqlCommand = new OqlCommand();
        oqlCommand.WhereOql = "idsaleorderdto = '" + id?.ToString().Replace("'", "''") + "'";
        return new NewDTOPersister().Search(new SaleOrderSubscriptionDTO(), oqlCommand);
    }
    /// <summary>
    /// Runs only for a line with a non-empty PromotionPresentVoucherID. It adds the gift
    /// promotion's voucher code and type to the line's promotion text fields.
    /// </summary>
    private void SetPromotionPresentInfo(SaleOrderDetailDTO saleOrderDetail)
    {
        if (saleOrderDetail.PromotionPresentVoucherID != null && !string.IsNullOrEmpty(saleOrderDetail.PromotionPresentVoucherID.ToString()))
        {
            // The voucher code is looked up, and it must not be null. The code and the gift
            // promotion id are appended with a comma only when the list already has text.
            // PromotionVoucherIds starts with a comma when the scheme ids were non-empty.
            string sql = string.Format("select code from PR_SalesPromotion where id='{0}'", saleOrderDetail.PromotionPresentVoucherID.ToString().Replace("'", "''"));
            object presentVoucherCode = DBSessionFactory.getDBSession().findValue(sql);
            saleOrderDetail.PromotionPresentVoucherCode = presentVoucherCode.ToString();
            // For example, with empty codes and a voucher code "V1", PromotionVoucherCodes becomes
            // "V1"; with existing codes "C1", it becomes "C1,V1".
            string separator = string.Empty;
            if (!string.IsNullOrEmpty(saleOrderDetail.PromotionVoucherCodes))
            {
                separator = ",";
            }
            saleOrderDetail.PromotionVoucherCodes = saleOrderDetail.PromotionVoucherCodes + separator + presentVoucherCode.ToString();
            // The separator is recomputed from PriceStrategySchemeIds and is also used for the
            // scheme names, so the names get a comma exactly when the IDs do. With IDs "S1" and
            // type "T1", the IDs become "S1,T1".
            separator = string.Empty;
            if (!string.IsNullOrEmpty(saleOrderDetail.PriceStrategySchemeIds))
            {
                separator = ",";
            }
            saleOrderDetail.PriceStrategySchemeIds = saleOrderDetail.PriceStrategySchemeIds + separator + saleOrderDetail.PromotionPresentTypeID?.ToString();
            // The scheme names get a fixed Chinese label appended, joined with the same separator
            // as the IDs.
            saleOrderDetail.PriceStrategySchemeNames = saleOrderDetail.PriceStrategySchemeNames + separator + "销售单品满赠";
            saleOrderDetail.PromotionVoucherIds = separator + saleOrderDetail.PromotionPresentVoucherID?.ToString();
        }
    }
}
}
