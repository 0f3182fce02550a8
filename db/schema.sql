-- The program's schema on PostgreSQL: the tables and columns that the given SQL names, and SQL functions for the
-- T-SQL built-ins that it calls. Idempotent: it runs on each start.

SET client_min_messages = warning;

-- T-SQL built-ins.
CREATE OR REPLACE FUNCTION isnull(anycompatible, anycompatible) RETURNS anycompatible
    AS 'SELECT coalesce($1, $2)' LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION getdate() RETURNS timestamp
    AS 'SELECT localtimestamp' LANGUAGE sql STABLE;

-- 001 ControllerMappingService: the web API's controller codes and their types (Appserver/config/tapiroutes.xml names it).
CREATE TABLE IF NOT EXISTS tapiroutes (
    id int PRIMARY KEY,
    code varchar(100) NOT NULL,
    assemblyPath varchar(500) NOT NULL,
    versionNo varchar(50)
);

-- 006 SaleOrderBP (ValidDetailBOM, GetVoucherIDByExternVoucherCode, UpdateHasRecordCreditValue): sale orders, their lines, BOMs and inventories.
CREATE TABLE IF NOT EXISTS SA_SaleOrder (
    id bigint PRIMARY KEY,
    code varchar(100),
    ExternalVoucherCode varchar(200),
    HasRecordCredit int
);
ALTER TABLE SA_SaleOrder ADD COLUMN IF NOT EXISTS HasRecordCredit int;
CREATE TABLE IF NOT EXISTS SA_SaleOrder_b (
    id bigint PRIMARY KEY,
    idSaleOrderDTO bigint,
    idinventory bigint,
    idbom bigint
);
CREATE TABLE IF NOT EXISTS AA_BOM (
    id bigint PRIMARY KEY,
    idinventory bigint
);
CREATE TABLE IF NOT EXISTS AA_Inventory (
    id bigint PRIMARY KEY,
    code varchar(100),
    name varchar(200)
);

-- 006 SaleDeliveryForCyvaRia (GetCyvariaSearchPlanId, GetNormalSearchPlanId; the sale workbench pages): the search
-- plans of the query screens, and the screens by name.
CREATE TABLE IF NOT EXISTS EAP_SearchInfo_Ext (
    id bigint PRIMARY KEY,
    Name varchar(200)
);
CREATE TABLE IF NOT EXISTS EAP_SearchPlanInfo_Ext (
    ID bigint PRIMARY KEY,
    SearchId bigint,
    PlanName varchar(200),
    IsPublicPlan int,
    IsDefault int,
    SearchStyle int,
    SourcePlanId bigint,
    UserId varchar(100)
);

-- 006 SaleOrderInstallmentPlanBP.DeleteInstallmentPlan: an order's instalment plan.
CREATE TABLE IF NOT EXISTS SA_SaleOrderInstallmentPlan (
    id bigint PRIMARY KEY,
    idsaleOrderDTO bigint
);

-- 006 *LowestPriceControlBP.Execute: whether any unit is a multiple unit.
CREATE TABLE IF NOT EXISTS AA_Unit (
    id bigint PRIMARY KEY,
    isSingleUnit int
);

-- 008 SA/Common/PatnerAddress: a partner's delivery addresses and the regions (province, city, district) they name.
CREATE TABLE IF NOT EXISTS AA_Region (
    id bigint PRIMARY KEY,
    code varchar(100),
    name varchar(200),
    idparent bigint
);
CREATE TABLE IF NOT EXISTS AA_PartnerAddress (
    id bigint PRIMARY KEY,
    code varchar(100),
    isDefaultAddress int,
    IdProvince bigint,
    IdCity bigint,
    IdDistrict bigint,
    shipmentAddress varchar(500),
    Coordinate varchar(100),
    idpartner varchar(100),
    ts varchar(50)
);

-- 008 CommonPage/VoucherExt/Attachments: the attachments of vouchers and their lines, with their files' contents; the
-- page lists them with its own condition (TemplateName, DTOProp, AssociateID, SourceType).
CREATE TABLE IF NOT EXISTS EAP_Attachment (
    ID varchar(50) PRIMARY KEY,
    TemplateName varchar(200),
    DTOProp varchar(200),
    AssociateID varchar(200),
    DetailID varchar(200),
    SourceType varchar(50) DEFAULT '',
    Creater varchar(200),
    CreateTime timestamp,
    FileName varchar(500),
    FileType varchar(50),
    FileSize bigint,
    ViewCount int DEFAULT 0,
    DownloadCount int DEFAULT 0,
    UploadPath varchar(500),
    FileContent bytea
);

-- 008 MP/MrpPra MrpSplit, MipSplit (GetAAData.GetPersonDTO, GetPartnerDTO): the person and partner archives.
CREATE TABLE IF NOT EXISTS AA_Person (
    id bigint PRIMARY KEY,
    code varchar(100),
    name varchar(200),
    iddepartment bigint,
    disabled int
);
-- 008 GZQ/SendInvitation: the employee's mobile phone, which the invitation grid shows.
ALTER TABLE AA_Person ADD COLUMN IF NOT EXISTS mobilephone varchar(50);
CREATE TABLE IF NOT EXISTS AA_Partner (
    id bigint PRIMARY KEY,
    code varchar(100),
    name varchar(200)
);

-- 008 SM/MessageCenter MessageSearchPage, SMSTemplate (IMessageAssociateInfo): what a message rule's object is tied to.
CREATE TABLE IF NOT EXISTS SM_MessageAssociateInfo (
    messageobject varchar(100),
    associatetype varchar(20),
    associatefield varchar(500)
);

-- 008 SM/Privilege/RefPage/GridRefPage (GetRefInfo through IDepartmentService) and 005's MRP SQL: the department archive.
CREATE TABLE IF NOT EXISTS AA_Department (
    id bigint PRIMARY KEY,
    code varchar(100),
    name varchar(200),
    disabled int DEFAULT 0
);

-- 008 BaseInfo/DR/Member ChangePassword (IMember.CheckPwd, ChangePwd), MemberAccuracyQuery's columns and 006's sale
-- order SQL: the retail member archive; a member's password is kept with it, ts counts its changes.
CREATE TABLE IF NOT EXISTS AA_DR_Member (
    id bigint PRIMARY KEY,
    code varchar(100),
    name varchar(200),
    cardcode varchar(100),
    mobilephone varchar(50),
    password varchar(200),
    ts bigint DEFAULT 0
);

-- 008 QM/QualityInspect/Page/InspectProjectDetail (IQualityInspectCommon.FindDetailByID) and 005's manufacture report
-- SQL: a quality inspection's detail lines; InspectDetailCount is how many inspections the line records.
CREATE TABLE IF NOT EXISTS QM_QualityInspect_b (
    id bigint PRIMARY KEY,
    idQualityInspectDTO bigint,
    ManufactureReportId bigint,
    InspectDetailCount int
);

-- 008 QM/QualityInspect/Page/InspectProjectDetail (IInspectPlanService.FindById): the inspection plan archive.
CREATE TABLE IF NOT EXISTS AA_InspectPlan (
    id int PRIMARY KEY,
    code varchar(100),
    name varchar(200)
);

-- 008 FI/GL/PeriodBegin/AccountPeriodBegin/AccountCheckInfo (IAccountPeriodBeginService, which reads and writes them; the
-- opening balance import writes through it): the general ledger's opening balances, debit positive. Kind 0 is an
-- account's balance, 1 the balance of one of its auxiliary items (AuxItem), 2 a detail (Detail) of such a balance.
CREATE TABLE IF NOT EXISTS GL_AccountPeriodBegin (
    id serial PRIMARY KEY,
    Kind int NOT NULL,
    AccountCode varchar(60) NOT NULL,
    AuxItem varchar(200) NOT NULL DEFAULT '',
    Detail varchar(200) NOT NULL DEFAULT '',
    Amount numeric(28, 2) NOT NULL DEFAULT 0,
    UNIQUE (Kind, AccountCode, AuxItem, Detail)
);

-- The vouchers of 005 and 006, kept by NewDTOPersister (SA.BE.VoucherBE, BusinessVoucherTemplate) and read by the given
-- SQL (update-backs, credit, the trace and price pages): each head row holds the voucher's whole DTO graph (dto, JSON)
-- and the columns that the SQL names; each line holds its voucher's link column (id{Voucher}DTO). IDs come from one
-- sequence. VoucherState holds the enumeration item's Id (181 unaudited, 189 audited, 231 closed).
CREATE SEQUENCE IF NOT EXISTS voucher_id_seq;
ALTER TABLE SA_SaleOrder ADD COLUMN IF NOT EXISTS dto text;
ALTER TABLE SA_SaleOrder ADD COLUMN IF NOT EXISTS voucherdate timestamp;
ALTER TABLE SA_SaleOrder ADD COLUMN IF NOT EXISTS voucherstate int;
ALTER TABLE SA_SaleOrder ADD COLUMN IF NOT EXISTS idcustomer bigint;
ALTER TABLE SA_SaleOrder ADD COLUMN IF NOT EXISTS idsettlecustomer bigint;
ALTER TABLE SA_SaleOrder ADD COLUMN IF NOT EXISTS idmarketingorgan bigint;
ALTER TABLE SA_SaleOrder ADD COLUMN IF NOT EXISTS iddepartment bigint;
ALTER TABLE SA_SaleOrder ADD COLUMN IF NOT EXISTS idclerk bigint;
ALTER TABLE SA_SaleOrder ADD COLUMN IF NOT EXISTS idcurrency bigint;
ALTER TABLE SA_SaleOrder ADD COLUMN IF NOT EXISTS maker varchar(100);
ALTER TABLE SA_SaleOrder ADD COLUMN IF NOT EXISTS auditor varchar(100);
ALTER TABLE SA_SaleOrder ADD COLUMN IF NOT EXISTS origamount numeric(28,8);
ALTER TABLE SA_SaleOrder ADD COLUMN IF NOT EXISTS origtaxamount numeric(28,8);
ALTER TABLE SA_SaleOrder ADD COLUMN IF NOT EXISTS deliverydate timestamp;
ALTER TABLE SA_SaleOrder ADD COLUMN IF NOT EXISTS memo varchar(500);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS code varchar(100);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS idunit bigint;
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS idwarehouse bigint;
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS quantity numeric(28,8);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS quantity2 numeric(28,8);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS taxrate numeric(28,8);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS origdiscountprice numeric(28,8);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS origtaxprice numeric(28,8);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS discountprice numeric(28,8);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS taxprice numeric(28,8);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS origtaxamount numeric(28,8);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS taxamount numeric(28,8);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS discountamount numeric(28,8);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS executedquantity numeric(28,8);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS executedquantity2 numeric(28,8);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS deliveryquantity numeric(28,8);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS saleoutquantity numeric(28,8);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS manufacturequantity numeric(28,8);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS purchasequantity numeric(28,8);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS isclose int;
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS ispresent int;
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS deliverydate timestamp;
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS sourcevoucherid bigint;
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS sourcevoucherdetailid bigint;
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS sourcevouchercode varchar(100);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS idsourcevouchertype bigint;
-- 008 UA/CommonPage/CompositionQuantity (UnitService.FindById, GetAAData.GetUnitDTO) and 005's MRP SQL: a unit's code,
-- name, group, change type (the id of its ChangeType enumeration item), main-unit flag and rate to the group's main unit.
ALTER TABLE AA_Unit ADD COLUMN IF NOT EXISTS code varchar(100);
ALTER TABLE AA_Unit ADD COLUMN IF NOT EXISTS name varchar(200);
ALTER TABLE AA_Unit ADD COLUMN IF NOT EXISTS idunitgroup bigint;
ALTER TABLE AA_Unit ADD COLUMN IF NOT EXISTS changeType1 int;
ALTER TABLE AA_Unit ADD COLUMN IF NOT EXISTS isMainUnit int DEFAULT 0;
ALTER TABLE AA_Unit ADD COLUMN IF NOT EXISTS changeRate numeric(28, 8);
-- 008 UA/CommonPage/CompositionQuantity (InventoryService.FindInvUnitInfo) and 005's MRP SQL: an inventory's units and
-- their rates of exchange to its main unit.
CREATE TABLE IF NOT EXISTS AA_InventoryUnitPrice (
    id bigint PRIMARY KEY,
    idinventory bigint,
    idunit bigint,
    rateOfExchange numeric(28, 8)
);

-- More business module pages. Tables that another section may also create carry its columns too, so that
-- either section can come first.
-- 008 ST/StockInnerProcess/SelectInventoryClass (InventoryClassService.FindTable, ICheckVoucher): the inventory class
-- archive (a tree by idparent) and the classes that a saved stock check voucher chose.
CREATE TABLE IF NOT EXISTS AA_InventoryClass (id bigint PRIMARY KEY);
ALTER TABLE AA_InventoryClass ADD COLUMN IF NOT EXISTS code varchar(100), ADD COLUMN IF NOT EXISTS name varchar(200),
    ADD COLUMN IF NOT EXISTS idparent bigint;
CREATE TABLE IF NOT EXISTS ST_CheckVoucherInventoryClass (id bigint PRIMARY KEY, idCheckVoucherDTO bigint, idInventoryClass bigint);

-- 008 QM/QualityInspect/Page/InspectProjectDetail (IInspectProjectService, QualityInspectCommonService.
-- FindInspectProjectDetails): the inspection project archive, and each inspection of a quality inspection's project line
-- with its result (an item name of the enumeration 56095).
CREATE TABLE IF NOT EXISTS AA_InspectProject (id bigint PRIMARY KEY, code varchar(100), name varchar(200));
CREATE TABLE IF NOT EXISTS QM_QualityInspectProject_b (id bigint PRIMARY KEY, idQualityInspectProjectDTO bigint,
    SequenceNumber int, InspectResult varchar(200));

-- 008 OM/PriceSearch/PriceQuery (OutSourceExpenseVoucherService.FindHistoryPrice) and 005's manufacture report SQL: the
-- outsourcing expense vouchers and their lines, with the fields that the price query filters on and shows.
CREATE TABLE IF NOT EXISTS OM_OutSourceExpenseVoucher (id bigint PRIMARY KEY, code varchar(100));
CREATE TABLE IF NOT EXISTS OM_OutSourceExpenseVoucher_b (id bigint PRIMARY KEY, IdOutSourceExpenseVoucherDTO bigint,
    IdsourceVoucherType bigint, SourceVoucherId bigint, SourceVoucherDetailId bigint);
ALTER TABLE OM_OutSourceExpenseVoucher ADD COLUMN IF NOT EXISTS code varchar(100), ADD COLUMN IF NOT EXISTS voucherdate timestamp,
    ADD COLUMN IF NOT EXISTS idpartner bigint;
ALTER TABLE OM_OutSourceExpenseVoucher_b ADD COLUMN IF NOT EXISTS IdOutSourceExpenseVoucherDTO bigint,
    ADD COLUMN IF NOT EXISTS idinventory bigint, ADD COLUMN IF NOT EXISTS idunit bigint, ADD COLUMN IF NOT EXISTS idProcess bigint,
    ADD COLUMN IF NOT EXISTS quantity numeric(28, 8), ADD COLUMN IF NOT EXISTS OrigDiscountPrice numeric(28, 8),
    ADD COLUMN IF NOT EXISTS OrigTaxPrice numeric(28, 8);

-- 008 PU/Common/OrderTracking (PurchaseOrderService.FindDetailTableForPurchaseOrderTrack): the purchase orders (voucher
-- state 189: audited) and their lines; the vendors' and inventories' state that its default condition reads.
CREATE TABLE IF NOT EXISTS PU_PurchaseOrder (id bigint PRIMARY KEY, code varchar(100), voucherdate timestamp,
    idpartner bigint, idmarketingorgan bigint, voucherstate int);
CREATE TABLE IF NOT EXISTS PU_PurchaseOrder_b (id bigint PRIMARY KEY, idPurchaseOrderDTO bigint, idinventory bigint,
    quantity numeric(28, 8), executedquantity numeric(28, 8), isclose int DEFAULT 0);
ALTER TABLE AA_Partner ADD COLUMN IF NOT EXISTS disabled int DEFAULT 0;
ALTER TABLE AA_Inventory ADD COLUMN IF NOT EXISTS disabled int DEFAULT 0;

-- 008 DR/Retail RetailDataClear (IRetail.ClearRetailData), SM/SetupAccount/FunctionEnabledMain (IRetail.HasVoucherData)
-- and 006's business report SQL: the retail vouchers, their lines and the retail settlements.
CREATE TABLE IF NOT EXISTS RE_Retail (id bigint PRIMARY KEY, code varchar(100), voucherdate timestamp);
CREATE TABLE IF NOT EXISTS RE_Retail_b (id bigint PRIMARY KEY, idRetailDTO bigint, idinventory bigint,
    quantity numeric(28, 8), taxamount numeric(28, 8));
CREATE TABLE IF NOT EXISTS RE_RetailSettle (id bigint PRIMARY KEY, code varchar(100), voucherDate timestamp,
    totaltaxamount numeric(28, 8));

-- 008 ST/StockTools (CurrentStock.RebuildCurrentStock, GetCurrentPosition; IInventoryCosting; IPositionInit) and 005's
-- and 006's SQL: the stock records (rddirectionflag 1 brings in, 0 takes out) and their lines, the current stock that is
-- rebuilt from them, the warehouses and their locations, a voucher line's quantities in several locations, and the
-- voucher types (a product receipt is ST1002).
-- The data access stand-in (DBSession, TSqlDialect) and all given SQL: the given SQL names its tables both plainly and
-- as SQL Server's default schema holds them (dbo.AA_PartnerAddress). PostgreSQL's default schema is named dbo here,
-- and it is the database's search path, so both forms find the same table.
DO $$
BEGIN
    IF NOT EXISTS (SELECT 1 FROM pg_namespace WHERE nspname = 'dbo') THEN
        ALTER SCHEMA public RENAME TO dbo;
    END IF;
    EXECUTE format('ALTER DATABASE %I SET search_path = dbo', current_database());
END $$;
SET search_path = dbo;

-- 006 MBSaleDeliveryBP.GetCustomerDebtByID: enumeration items by enumeration name and code, a customer's
-- credit line and advance receipts balance, and the deliveries' (or invoices') amounts that it sums.
CREATE TABLE IF NOT EXISTS eap_Enum (
    id bigint PRIMARY KEY,
    name varchar(200)
);
CREATE TABLE IF NOT EXISTS eap_EnumItem (
    id bigint PRIMARY KEY,
    idEnum bigint,
    code varchar(100),
    name varchar(200)
);
ALTER TABLE AA_Partner ADD COLUMN IF NOT EXISTS SaleCreditLine numeric(28,8);
CREATE TABLE IF NOT EXISTS AA_Partner_Receive (
    id bigint PRIMARY KEY,
    idPartner bigint,
    AdvRBalance numeric(28,8)
);
-- The sales vouchers' tables as the vouchers' keeping (NewDTOPersister) makes them.
CREATE TABLE IF NOT EXISTS SA_SaleDelivery (
    id bigint PRIMARY KEY,
    code varchar(100),
    voucherdate timestamp,
    voucherstate int,
    idcustomer bigint,
    idsettlecustomer bigint,
    idmarketingorgan bigint,
    iddepartment bigint,
    idclerk bigint,
    idcurrency bigint,
    maker varchar(100),
    auditor varchar(100),
    origamount numeric(28,8),
    origtaxamount numeric(28,8),
    recivingmaturity timestamp,
    iscancel int,
    isbeforesysteminuse int DEFAULT 0,
    saleinvoiceno varchar(100),
    issaleinvoicenofromsaleinvoice int,
    hasrecordcredit int,
    externalcode varchar(200),
    memo varchar(500),
    dto text
);
CREATE TABLE IF NOT EXISTS SA_SaleDelivery_b (
    id bigint PRIMARY KEY,
    idSaleDeliveryDTO bigint,
    code varchar(100),
    idinventory bigint,
    idunit bigint,
    idwarehouse bigint,
    quantity numeric(28,8),
    quantity2 numeric(28,8),
    taxrate numeric(28,8),
    origdiscountprice numeric(28,8),
    origtaxprice numeric(28,8),
    discountprice numeric(28,8),
    taxprice numeric(28,8),
    origtaxamount numeric(28,8),
    taxamount numeric(28,8),
    discountamount numeric(28,8),
    invoicequantity numeric(28,8),
    invoicequantity2 numeric(28,8),
    saleoutquantity numeric(28,8),
    settleamount numeric(28,8),
    origsettleamount numeric(28,8),
    latestcost numeric(28,8),
    singleinvgrossprofit numeric(28,8),
    ispresent int,
    sourcevoucherid bigint,
    sourcevoucherdetailid bigint,
    sourcevouchercode varchar(100),
    idsourcevouchertype bigint
);
CREATE TABLE IF NOT EXISTS SA_SaleInvoice (
    id bigint PRIMARY KEY,
    code varchar(100),
    voucherdate timestamp,
    voucherstate int,
    idcustomer bigint,
    idsettlecustomer bigint,
    idmarketingorgan bigint,
    iddepartment bigint,
    idclerk bigint,
    idcurrency bigint,
    maker varchar(100),
    auditor varchar(100),
    origamount numeric(28,8),
    origtaxamount numeric(28,8),
    recivingmaturity timestamp,
    iscancel int,
    saleinvoiceno varchar(100),
    hasrecordcredit int,
    memo varchar(500),
    dto text
);
CREATE TABLE IF NOT EXISTS SA_SaleInvoice_b (
    id bigint PRIMARY KEY,
    idSaleInvoiceDTO bigint,
    code varchar(100),
    idinventory bigint,
    idunit bigint,
    idwarehouse bigint,
    quantity numeric(28,8),
    quantity2 numeric(28,8),
    taxrate numeric(28,8),
    origdiscountprice numeric(28,8),
    origtaxprice numeric(28,8),
    discountprice numeric(28,8),
    taxprice numeric(28,8),
    origtaxamount numeric(28,8),
    taxamount numeric(28,8),
    discountamount numeric(28,8),
    settleamount numeric(28,8),
    origsettleamount numeric(28,8),
    ispresent int,
    sourcevoucherid bigint,
    sourcevoucherdetailid bigint,
    sourcevouchercode varchar(100),
    idsourcevouchertype bigint
);
CREATE TABLE IF NOT EXISTS MP_IntendSaleOrder (
    id bigint PRIMARY KEY,
    code varchar(100),
    voucherdate timestamp,
    voucherstate int,
    idmarketingorgan bigint,
    iddepartment bigint,
    auditor varchar(100),
    demandingdate timestamp,
    dto text
);
CREATE TABLE IF NOT EXISTS MP_IntendSaleOrder_b (
    id bigint PRIMARY KEY,
    idIntendSaleOrderDTO bigint,
    idinventory bigint,
    idbom bigint,
    quantity numeric(28,8),
    totalexecutedquantity numeric(28,8),
    totalmanufacturequantity numeric(28,8),
    totalpurchasequantity numeric(28,8)
);
CREATE TABLE IF NOT EXISTS MP_ManufactureOrder (
    id bigint PRIMARY KEY,
    code varchar(100),
    voucherdate timestamp,
    voucherstate int,
    finishstate int,
    idbusitype bigint,
    idmarketingorgan bigint,
    auditor varchar(100),
    memo varchar(500),
    dto text
);
CREATE TABLE IF NOT EXISTS MP_ManufactureOrder_b (
    id bigint PRIMARY KEY,
    idManufactureOrderDTO bigint,
    code varchar(100),
    idinventory bigint,
    idunit bigint,
    idbom bigint,
    quantity numeric(28,8),
    basequantity numeric(28,8),
    totalreportquantity numeric(28,8),
    totalstockinquantity numeric(28,8),
    prestartdate timestamp,
    prefinishdate timestamp,
    finishstate int,
    barcode varchar(200),
    qualityinspectionstate int,
    sourcevoucherid bigint,
    sourcevoucherdetailid bigint,
    sourcevouchercode varchar(100),
    idsourcevouchertype bigint
);
CREATE TABLE IF NOT EXISTS MP_ManufactureReport (
    id bigint PRIMARY KEY,
    code varchar(100),
    voucherdate timestamp,
    voucherstate int,
    iddepartment bigint,
    idperson bigint,
    maker varchar(100),
    auditor varchar(100),
    memo varchar(500),
    dto text
);
CREATE TABLE IF NOT EXISTS MP_ManufactureReport_b (
    id bigint PRIMARY KEY,
    IdManufactureReportDTO bigint,
    code varchar(100),
    idinventory bigint,
    idunit bigint,
    idperson bigint,
    quantity numeric(28,8),
    qualifiedquantity numeric(28,8),
    unqualifiedquantity numeric(28,8),
    effectivereportquantity numeric(28,8),
    manufactureorderid bigint,
    manufactureorderdetailid bigint,
    manufactureorderprocessdetailid bigint,
    sourcevoucherid bigint,
    sourcevoucherdetailid bigint,
    idsourcevouchertype bigint
);
-- 006 SaleOrderInstallmentPlanBP (NewDTOPersister), SA/SaleOrder/InstallmentPlan: an order's instalment plans, kept as
-- the vouchers are (the DTO in dto).
ALTER TABLE SA_SaleOrderInstallmentPlan ADD COLUMN IF NOT EXISTS dto text;
ALTER TABLE SA_SaleOrderInstallmentPlan ADD COLUMN IF NOT EXISTS plancode varchar(100);
ALTER TABLE SA_SaleOrderInstallmentPlan ADD COLUMN IF NOT EXISTS receiverate numeric(28,8);
ALTER TABLE SA_SaleOrderInstallmentPlan ADD COLUMN IF NOT EXISTS receiveplanamount numeric(28,8);
ALTER TABLE SA_SaleOrderInstallmentPlan ADD COLUMN IF NOT EXISTS origreceiveplanamount numeric(28,8);
ALTER TABLE SA_SaleOrderInstallmentPlan ADD COLUMN IF NOT EXISTS receivingmaturity timestamp;
ALTER TABLE SA_SaleOrderInstallmentPlan ADD COLUMN IF NOT EXISTS begindate timestamp;
-- 005 MBManufactureReportBP, ManufactureReportBP (IBusiTypeService.FindById): the business type archive.
CREATE TABLE IF NOT EXISTS AA_BusiType (
    id bigint PRIMARY KEY,
    code varchar(100),
    name varchar(200)
);

-- Stand-in CurrencyService.FindById and GetNative (MBSaleDeliveryBP.GetCustomerDebtByID): the currency archive;
-- an account set is made with its native currency, which the row stands for.
CREATE TABLE IF NOT EXISTS AA_Currency (
    id bigint PRIMARY KEY,
    code varchar(100),
    name varchar(200),
    currencysign varchar(10),
    isnative int DEFAULT 0
);
INSERT INTO AA_Currency (id, code, name, currencysign, isnative) VALUES (1, 'RMB', '人民币', '￥', 1) ON CONFLICT (id) DO NOTHING;

-- 006 SaleInvoiceUpdateSaleDeliveryBP.UpdateBack: the delivery's invoiced amount (the sum of its lines'), its
-- version, and the invoice number that it takes from its invoice.
ALTER TABLE SA_SaleDelivery ADD COLUMN IF NOT EXISTS ts varchar(50), ADD COLUMN IF NOT EXISTS OrigTS varchar(50),
    ADD COLUMN IF NOT EXISTS OrigInvoiceTaxAmount numeric(28,8), ADD COLUMN IF NOT EXISTS saleinvoiceno varchar(100),
    ADD COLUMN IF NOT EXISTS issaleinvoicenofromsaleinvoice int;
ALTER TABLE SA_SaleDelivery_b ADD COLUMN IF NOT EXISTS OrigInvoiceTaxAmount numeric(28,8);

-- 006 CreditOccupancyBP: each customer's or clerk's credit occupied by vouchers, and the log of its changes
-- (WriteCreditLog; the given SQL gives no id, SQL Server's identity numbers it).
CREATE TABLE IF NOT EXISTS SA_CreditOccupancy (
    id bigint PRIMARY KEY,
    idcustomer bigint,
    idclerk bigint,
    orderunoutamount numeric(28,8),
    outunsettleamount numeric(28,8),
    salesettleamount numeric(28,8),
    receiveuncancelamount numeric(28,8),
    incomeunsettleamount numeric(28,8),
    expenseSettleAmount numeric(28,8),
    retailOrderSettleAmount numeric(28,8),
    orderUnOutAmountForAudit numeric(28,8),
    outUnSettleAmountForAudit numeric(28,8),
    saleSettleAmountForAudit numeric(28,8),
    receiveUnCancelAmountForAudit numeric(28,8),
    incomeUnSettleAmountForAudit numeric(28,8),
    expenseSettleAmountForAudit numeric(28,8),
    retailOrderSettleAmountForAudit numeric(28,8),
    ts varchar(50)
);
CREATE TABLE IF NOT EXISTS SA_CreditOccupancyHistory (
    id bigint GENERATED BY DEFAULT AS IDENTITY PRIMARY KEY,
    idcustomer bigint,
    idclerk bigint,
    operationType varchar(100),
    voucherCode varchar(200),
    updated timestamp,
    orderunoutamount numeric(28,8),
    outunsettleamount numeric(28,8),
    salesettleamount numeric(28,8),
    receiveuncancelamount numeric(28,8),
    incomeunsettleamount numeric(28,8),
    expenseSettleAmount numeric(28,8),
    retailOrderSettleAmount numeric(28,8),
    orderunoutamountForAudit numeric(28,8),
    outunsettleamountForAudit numeric(28,8),
    salesettleamountForAudit numeric(28,8),
    receiveuncancelamountForAudit numeric(28,8),
    incomeunsettleamountForAudit numeric(28,8),
    expenseSettleAmountForAudit numeric(28,8),
    retailOrderSettleAmountForAudit numeric(28,8),
    DtoName varchar(200),
    VoucherID bigint
);

-- 005 ManufactureReportBP.IsExecuting, IsManufactureReportDetailExecuting, IsProductReceiveAudit, IsQualityArrivalAudit,
-- IsProcessTransferAudit: the vouchers that a manufacture report or its line was pushed to (inspection
-- arrivals, product receipts, outsourcing expenses, wage settlements, inspections, process transfers) and their types.
CREATE TABLE IF NOT EXISTS SM_VoucherType (
    id bigint PRIMARY KEY,
    code varchar(100),
    name varchar(200)
);
CREATE TABLE IF NOT EXISTS QM_QualityArrival (id bigint PRIMARY KEY, code varchar(100), idvouchertype bigint,
    isAutoGenerateByMR int DEFAULT 0, voucherState bigint);
CREATE TABLE IF NOT EXISTS QM_QualityArrival_b (id bigint PRIMARY KEY, idQualityArrivalDTO bigint,
    ManufactureReportId bigint, manufactureReportDetailId bigint);
CREATE TABLE IF NOT EXISTS ST_RDRecord (id bigint PRIMARY KEY, code varchar(100), idvouchertype bigint,
    isAutoGenerateByMR int DEFAULT 0, voucherState bigint);
CREATE TABLE IF NOT EXISTS ST_RDRecord_b (id bigint PRIMARY KEY, idRDRecordDTO bigint, ManufactureReportId bigint,
    manufactureReportDetailId bigint);
ALTER TABLE ST_RDRecord ADD COLUMN IF NOT EXISTS code varchar(100), ADD COLUMN IF NOT EXISTS idvouchertype bigint,
    ADD COLUMN IF NOT EXISTS voucherdate timestamp, ADD COLUMN IF NOT EXISTS idwarehouse bigint,
    ADD COLUMN IF NOT EXISTS rddirectionflag int,
    ADD COLUMN IF NOT EXISTS priuserdefnvc1 varchar(200), ADD COLUMN IF NOT EXISTS priuserdefnvc2 varchar(200),
    ADD COLUMN IF NOT EXISTS priuserdefnvc3 varchar(200), ADD COLUMN IF NOT EXISTS priuserdefnvc4 varchar(200),
    ADD COLUMN IF NOT EXISTS priuserdefnvc5 varchar(200), ADD COLUMN IF NOT EXISTS priuserdefnvc6 varchar(200),
    ADD COLUMN IF NOT EXISTS pubuserdefnvc1 varchar(200), ADD COLUMN IF NOT EXISTS pubuserdefnvc2 varchar(200),
    ADD COLUMN IF NOT EXISTS pubuserdefnvc3 varchar(200), ADD COLUMN IF NOT EXISTS pubuserdefnvc4 varchar(200),
    ADD COLUMN IF NOT EXISTS pubuserdefnvc5 varchar(200), ADD COLUMN IF NOT EXISTS pubuserdefnvc6 varchar(200),
    ADD COLUMN IF NOT EXISTS priuserdefdecm1 numeric(28, 8), ADD COLUMN IF NOT EXISTS priuserdefdecm2 numeric(28, 8),
    ADD COLUMN IF NOT EXISTS priuserdefdecm3 numeric(28, 8), ADD COLUMN IF NOT EXISTS priuserdefdecm4 numeric(28, 8),
    ADD COLUMN IF NOT EXISTS priuserdefdecm5 numeric(28, 8), ADD COLUMN IF NOT EXISTS priuserdefdecm6 numeric(28, 8),
    ADD COLUMN IF NOT EXISTS pubuserdefdecm1 numeric(28, 8), ADD COLUMN IF NOT EXISTS pubuserdefdecm2 numeric(28, 8),
    ADD COLUMN IF NOT EXISTS pubuserdefdecm3 numeric(28, 8), ADD COLUMN IF NOT EXISTS pubuserdefdecm4 numeric(28, 8),
    ADD COLUMN IF NOT EXISTS pubuserdefdecm5 numeric(28, 8), ADD COLUMN IF NOT EXISTS pubuserdefdecm6 numeric(28, 8);
ALTER TABLE ST_RDRecord_b ADD COLUMN IF NOT EXISTS idRDRecordDTO bigint, ADD COLUMN IF NOT EXISTS idinventory bigint,
    ADD COLUMN IF NOT EXISTS idinvlocation bigint, ADD COLUMN IF NOT EXISTS basequantity numeric(28, 8),
    ADD COLUMN IF NOT EXISTS quantity2 numeric(28, 8);
CREATE TABLE IF NOT EXISTS ST_CurrentStock (id bigserial PRIMARY KEY, idinventory bigint, idwarehouse bigint,
    idinvlocation bigint, basequantity numeric(28, 8), subquantity numeric(28, 8));
CREATE TABLE IF NOT EXISTS AA_Warehouse (id bigint PRIMARY KEY, code varchar(100), name varchar(200),
    hasposition int DEFAULT 0, disabled int DEFAULT 0);
CREATE TABLE IF NOT EXISTS AA_InventoryLocation (id bigint PRIMARY KEY, code varchar(100), name varchar(200),
    idwarehouse bigint, idparent bigint, inid varchar(1000), disabled int DEFAULT 0);
CREATE TABLE IF NOT EXISTS ST_MultiLocationDetail (id bigint PRIMARY KEY, iddetail bigint, idinvlocation bigint,
    quantity numeric(28, 8), quantity2 numeric(28, 8));
CREATE TABLE IF NOT EXISTS SM_VoucherType (id bigint PRIMARY KEY, code varchar(100), name varchar(200));
CREATE TABLE IF NOT EXISTS OM_OutSourceExpenseVoucher (id bigint PRIMARY KEY, code varchar(100));
CREATE TABLE IF NOT EXISTS OM_OutSourceExpenseVoucher_b (id bigint PRIMARY KEY, IdOutSourceExpenseVoucherDTO bigint,
    IdsourceVoucherType bigint, SourceVoucherId bigint, SourceVoucherDetailId bigint);
CREATE TABLE IF NOT EXISTS PW_PieceWageSettleVoucher (id bigint PRIMARY KEY, code varchar(100), PWVouType bigint);
CREATE TABLE IF NOT EXISTS PW_PieceWageSettleVoucher_b (id bigint PRIMARY KEY, idPieceWageSettleVoucherDTO bigint,
    ManufactureReportId bigint, ManufactureReportDetailId bigint);
CREATE TABLE IF NOT EXISTS QM_QualityInspect (id bigint PRIMARY KEY, code varchar(100), idvouchertype bigint);
ALTER TABLE QM_QualityInspect_b ADD COLUMN IF NOT EXISTS ManufactureReportDetailId bigint;
CREATE TABLE IF NOT EXISTS SW_ProcessTransfer (id bigint PRIMARY KEY, code varchar(100), IsAutoGenerateByMR int,
    VoucherState bigint);
CREATE TABLE IF NOT EXISTS SW_ProcessTransfer_b (id bigint PRIMARY KEY, idProcessTransferDTO bigint,
    ManufactureReportId bigint);
-- 008 B2BMall/StockConfig (IB2BWarehouse), BaseInfo/InvLocationCopy (IWarehouseService) and DR/Distributor/RRA
-- (IRRAService): the warehouse archive; HasPosition marks a warehouse that keeps locations.
CREATE TABLE IF NOT EXISTS AA_Warehouse (
    id bigint PRIMARY KEY,
    code varchar(100),
    name varchar(200),
    hasposition int DEFAULT 0,
    disabled int DEFAULT 0
);
-- 008 BaseInfo/InvLocationCopy (IInvLocationService): the warehouses' locations, a tree under each warehouse; inId is the
-- quoted ids of the location's path, its own last ('1','5').
CREATE TABLE IF NOT EXISTS AA_InventoryLocation (
    id bigint PRIMARY KEY,
    code varchar(100),
    name varchar(200),
    idwarehouse bigint,
    idparent bigint,
    inid varchar(1000),
    disabled int DEFAULT 0
);

-- 008 BaseInfo/TotalCopyBOM, PU/PurchaseOrder/SelectMatchPurchase, MP split dialogs (BOMService) and 005's SQL: the BOMs
-- with the columns that their conditions name, and their child lines.
ALTER TABLE AA_BOM ADD COLUMN IF NOT EXISTS code varchar(100);
ALTER TABLE AA_BOM ADD COLUMN IF NOT EXISTS name varchar(200);
ALTER TABLE AA_BOM ADD COLUMN IF NOT EXISTS version varchar(100);
ALTER TABLE AA_BOM ADD COLUMN IF NOT EXISTS isdefaultbom int DEFAULT 0;
ALTER TABLE AA_BOM ADD COLUMN IF NOT EXISTS voucherstate varchar(50);
ALTER TABLE AA_BOM ADD COLUMN IF NOT EXISTS disabled int DEFAULT 0;
ALTER TABLE AA_BOM ADD COLUMN IF NOT EXISTS idmanufactureplant bigint;
ALTER TABLE AA_BOM ADD COLUMN IF NOT EXISTS maker varchar(200);
CREATE TABLE IF NOT EXISTS AA_BOMChild (
    id bigint PRIMARY KEY,
    idbom bigint,
    idinventory bigint,
    idchildbom bigint,
    rateofexchange numeric(28, 8)
);
-- 008 InventoryService (TotalCopyBOM, RRA batch updates): an inventory's specification and state.
ALTER TABLE AA_Inventory ADD COLUMN IF NOT EXISTS specification varchar(200);
ALTER TABLE AA_Inventory ADD COLUMN IF NOT EXISTS disabled int DEFAULT 0;

-- 008 BaseInfo/ECodeSeting and FreeitemsEnum (InventoryService) and 005's SQL: of the enumerations, the free items'
-- (enumfreeitem0..9) are those in use where customuse = 1.
ALTER TABLE eap_Enum ADD COLUMN IF NOT EXISTS customuse int DEFAULT 0;
-- 008 BaseInfo/FreeitemsEnum (InventoryService.IsUsedByDst): the e-commerce goods archive, each good an inventory with
-- the free item values that it takes.
CREATE TABLE IF NOT EXISTS DST_Product (
    id bigint PRIMARY KEY,
    idinventory bigint,
    freeitem0 varchar(200), freeitem1 varchar(200), freeitem2 varchar(200), freeitem3 varchar(200), freeitem4 varchar(200),
    freeitem5 varchar(200), freeitem6 varchar(200), freeitem7 varchar(200), freeitem8 varchar(200), freeitem9 varchar(200)
);

-- 008 BaseInfo/DR/Member ExtendExpiryDate, ChangeCard and DR/Member/MemberIntegral (MemberService, IMemberChangeCard,
-- IIntegralClear): a member's expiry date, identification, state, and the integral points it gains and loses by date.
ALTER TABLE AA_DR_Member ADD COLUMN IF NOT EXISTS expirydate date;
ALTER TABLE AA_DR_Member ADD COLUMN IF NOT EXISTS identificationcode varchar(100);
ALTER TABLE AA_DR_Member ADD COLUMN IF NOT EXISTS disabled int DEFAULT 0;
CREATE TABLE IF NOT EXISTS ME_MemberIntegral (
    id bigserial PRIMARY KEY,
    idmember bigint,
    integral numeric(28, 4),
    integraldate timestamp,
    memo varchar(200)
);

-- 008 BaseInfo/PriceStrategy/GenerateDetailPrice (PriceStrategyService): the agreement prices (pricetype 0 customer's,
-- 1 vendor's, 2 partner class's, 3 outsourced vendor's inventory prices) and the detail prices generated for them.
CREATE TABLE IF NOT EXISTS AA_InventoryPrice (
    id bigint PRIMARY KEY,
    pricetype int,
    idpartner bigint,
    idinventory bigint
);
CREATE TABLE IF NOT EXISTS AA_InventoryPriceDetail (
    id bigserial PRIMARY KEY,
    idinventoryprice bigint,
    quantityfloor numeric(28, 8),
    quantityceiling numeric(28, 8),
    agreementprice numeric(28, 8),
    agreementpriceformula varchar(200),
    agreementdiscount numeric(28, 8),
    transactionprice numeric(28, 8),
    transactionpriceformula varchar(200),
    effectivestartdate date,
    effectiveenddate date
);

-- 008 CM/OptionSetting/OptionSettingUpdate and CM/RoutePlan/RoutePlanBatchUpdate (IOptionSetting, IRoutePlan): a
-- department's visit flow, and the route plans with their clerk.
ALTER TABLE AA_Department ADD COLUMN IF NOT EXISTS visitflow varchar(100);
CREATE TABLE IF NOT EXISTS AA_RoutePlan (
    id bigint PRIMARY KEY,
    code varchar(100),
    name varchar(200),
    idclerk bigint
);

-- 008 DR/Distributor/RRA (IRRAService, IReplenishmentRuleSetting): the stores with the warehouse each replenishes into,
-- and the replenishment rules set for stores' and customers' inventories or inventory classes.
CREATE TABLE IF NOT EXISTS AA_DR_Store (
    id bigint PRIMARY KEY,
    code varchar(100),
    name varchar(200),
    idwarehouse bigint
);
CREATE TABLE IF NOT EXISTS di_rraruleset_store (
    id bigint PRIMARY KEY,
    idstore bigint,
    idinventory bigint,
    idinventoryclass bigint,
    StoreReplenishmentRule varchar(50)
);
CREATE TABLE IF NOT EXISTS di_rraruleset_customer (
    id bigint PRIMARY KEY,
    idcustomer bigint,
    idinventory bigint,
    idinventoryclass bigint,
    CustomerReplenishmentRule varchar(50)
);

-- The account set's marketing organisations (MarketingOrganService; read by SM/Privilege/UserCard, SM/DTS/SYSExportData,
-- FITerminalProcess and the current user's organisation): a new account set has its head office (IsHeaderQuaters 1).
CREATE TABLE IF NOT EXISTS AA_MarketingOrgan (
    id bigint PRIMARY KEY,
    code varchar(100),
    name varchar(200),
    IsHeaderQuaters int DEFAULT 0,
    disabled int DEFAULT 0
);
INSERT INTO AA_MarketingOrgan (id, code, name, IsHeaderQuaters, disabled) VALUES (1, '00', '总部', 1, 0) ON CONFLICT (id) DO NOTHING;

-- The user-defined archives (UserDefineArticleDictService, UserDefineArticleIOService: BaseInfo/UserDefineArticle's import,
-- SM/DTS's templates, the card designer's references) and each archive's own columns (UserDefineArticleColumnService).
CREATE TABLE IF NOT EXISTS AA_UserDefineArticleDict (
    id bigint PRIMARY KEY,
    name varchar(100),
    title varchar(200),
    menucode varchar(50),
    classarticleid bigint
);
CREATE TABLE IF NOT EXISTS AA_UserDefineArticleColumn (
    id bigint PRIMARY KEY,
    idarticledict bigint,
    name varchar(100),
    title varchar(200),
    fieldtype varchar(50),
    isdisplayinset int DEFAULT 1
);
-- 006 SaleDeliveryBP/SaleInvoiceBP.FindHistoryPrice (SA/Common/SAPriceQuery, SqlWhereBuilder.GetPriceQuerySql): a line's
-- refund-difference flag (the enumeration item's Id) and the voucher's price-trace flag.
ALTER TABLE SA_SaleDelivery_b ADD COLUMN IF NOT EXISTS refunddifferenceflag int;
ALTER TABLE SA_SaleInvoice_b ADD COLUMN IF NOT EXISTS refunddifferenceflag int;
ALTER TABLE SA_SaleDelivery ADD COLUMN IF NOT EXISTS ispricetrace int;
ALTER TABLE SA_SaleInvoice ADD COLUMN IF NOT EXISTS ispricetrace int;

-- 006 MBSaleDeliveryBP.GetCustomerDebtByID and the other SQL that finds an enumeration item by its enumeration's name and
-- code: the voucher states and settle states that ship in Appserver/config/Enum/Voucher.xml, by the same Ids.
INSERT INTO eap_Enum (id, name) SELECT v.id, v.name FROM (VALUES (1001, 'VoucherState'), (1002, 'VoucherSettleState')) v(id, name)
    WHERE NOT EXISTS (SELECT 1 FROM eap_Enum e WHERE e.name = v.name);
INSERT INTO eap_EnumItem (id, idEnum, code, name)
    SELECT v.id, (SELECT min(e.id) FROM eap_Enum e WHERE e.name = v.enum), v.code, v.name
    FROM (VALUES (181, 'VoucherState', '00', '未审'), (189, 'VoucherState', '01', '已审'), (231, 'VoucherState', '02', '关闭'),
        (178, 'VoucherSettleState', 'NoSettle', '未核销')) v(id, enum, code, name)
    WHERE NOT EXISTS (SELECT 1 FROM eap_EnumItem i WHERE i.id = v.id);

-- 006 BusinessGrossProfitMax.GetGrossProfitSql (MBBusinessReport's gross profit; GrossProfitBase's cost): the sale
-- lines' base unit and quantity in it, the inventories' latest cost, the retail vouchers' state and kind and their
-- lines' amount.
ALTER TABLE SA_SaleDelivery_b ADD COLUMN IF NOT EXISTS idbaseunit bigint, ADD COLUMN IF NOT EXISTS basequantity numeric(28,8);
ALTER TABLE SA_SaleInvoice_b ADD COLUMN IF NOT EXISTS idbaseunit bigint, ADD COLUMN IF NOT EXISTS basequantity numeric(28,8);
ALTER TABLE AA_Inventory ADD COLUMN IF NOT EXISTS latestcost numeric(28,8);
ALTER TABLE RE_Retail ADD COLUMN IF NOT EXISTS voucherstate int, ADD COLUMN IF NOT EXISTS issaleout int;
ALTER TABLE RE_Retail_b ADD COLUMN IF NOT EXISTS amount numeric(28,8);

-- 006 MBBusinessReport: the sale and retail vouchers' auditor (auditorid IS NOT NULL: audited) and the
-- inventories' unit (BusinessStock).
ALTER TABLE SA_SaleDelivery ADD COLUMN IF NOT EXISTS auditorid varchar(100);
ALTER TABLE SA_SaleInvoice ADD COLUMN IF NOT EXISTS auditorid varchar(100);
ALTER TABLE RE_Retail ADD COLUMN IF NOT EXISTS auditorid varchar(100);
ALTER TABLE RE_RetailSettle ADD COLUMN IF NOT EXISTS auditorid varchar(100);
ALTER TABLE AA_Inventory ADD COLUMN IF NOT EXISTS idunit bigint;

-- 006 SaleControlBP.SetLastedPrice and MBInventory.GetInventoryPrices: each inventory's latest sale price in a unit.
CREATE TABLE IF NOT EXISTS SA_InventoryPriceTrace (
    id bigserial PRIMARY KEY,
    idinventory bigint,
    idunit bigint,
    latestsaleprice numeric(28,8),
    UNIQUE (idinventory, idunit)
);
-- 005 MrpSuggestVoucherBp (VoucherStore keeps MRPSuggestionDTO here) and the given SQL of MrpSuggestVoucherBp,
-- MrpVoucherBp.CheckDeleteSuggestion, MrpGenerateSuggestion and MrpBomTreeWorkFlow: the MRP suggestions.
CREATE TABLE IF NOT EXISTS MP_MRP_Suggestion (
    id bigint PRIMARY KEY,
    code varchar(100),
    voucherdate timestamp,
    voucherstate int,
    suggestiontype varchar(100),
    idmrpdto bigint,
    origsuggestionid bigint,
    isgeneratevoucher int DEFAULT 0,
    iduser bigint,
    idinventory bigint,
    idpartner bigint,
    iddepartment bigint,
    idwarehouse bigint,
    quantity numeric(28,8),
    executedquantity numeric(28,8),
    executedquantity2 numeric(28,8),
    historygeneratedvoucher varchar(500),
    currentgeneratedvoucher varchar(500),
    dto text
);
-- 005 AvailableQualityHelper: a voucher type's audit flag, the account options as the given SQL reads them
-- (AccountOptionService writes each option it keeps here too), and SQL Server's `+` that joins strings
-- (GetFreeItemSqlWhere).
ALTER TABLE SM_VoucherType ADD COLUMN IF NOT EXISTS isNeedAudit int;
CREATE TABLE IF NOT EXISTS EAP_AccInformation (
    sysid varchar(50) NOT NULL DEFAULT '',
    name varchar(200) NOT NULL,
    value varchar(2000),
    PRIMARY KEY (sysid, name)
);
DO $$ BEGIN
    IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '+' AND oprleft = 'text'::regtype AND oprright = 'text'::regtype) THEN
        CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);
    END IF;
END $$;
-- 005 MrpSuggestVoucherBp.GetInventoryClassLev: an inventory class's depth in its tree.
ALTER TABLE AA_InventoryClass ADD COLUMN IF NOT EXISTS depth int;
-- 005 MRPResultHistoryBp.GetSubstituteResultsBySuggestionID: the results of the multi-into-production runs and the
-- suggestions that they went to (the runs fill them; they are not rebuilt).
CREATE TABLE IF NOT EXISTS MP_Mip_Result_History (
    id bigint PRIMARY KEY,
    idvoucher bigint,
    idmainresult bigint,
    idsubstitutedto bigint,
    idsubstituteitemdto bigint,
    idbomchild bigint,
    substituteproperty int,
    subpriority int,
    idresultrealparent bigint,
    idresultrealparentnovirtual bigint,
    idinventory bigint,
    freeitem0 varchar(200), freeitem1 varchar(200), freeitem2 varchar(200), freeitem3 varchar(200), freeitem4 varchar(200),
    freeitem5 varchar(200), freeitem6 varchar(200), freeitem7 varchar(200), freeitem8 varchar(200), freeitem9 varchar(200),
    idunit bigint,
    idunit2 bigint,
    unitexchangerate numeric(28,8),
    submainitemquantity numeric(28,8),
    subsubitemquantity numeric(28,8),
    substituterate numeric(28,8),
    substitutequantity numeric(28,8),
    submainsubstitutequantity numeric(28,8),
    distributerequiredquantity numeric(28,8)
);
CREATE TABLE IF NOT EXISTS MP_MIP_MutiSourceReation (
    id bigint PRIMARY KEY,
    resultid bigint,
    idmrpsuggestion bigint
);
-- 005 ManufactureReportBP's generated product receipts (ProductReceiveService): the product receipt's voucher type,
-- by which the receipts and the report's checks (IsExecuting, IsProductReceiveAudit) find them.
INSERT INTO SM_VoucherType (id, code, name) VALUES (1002, 'ST1002', '产成品入库单') ON CONFLICT (id) DO NOTHING;
-- 008 CommonPage/CardDesigner/SetSalaryItemSequence and SetMobileSumSalaryItem (SalaryItemService): the wage module's
-- salary items, their display order and the items that the mobile report sums.
CREATE TABLE IF NOT EXISTS AA_SalaryItem (
    id bigint PRIMARY KEY,
    code varchar(100),
    name varchar(200),
    salaryclassid bigint,
    display int DEFAULT 1,
    issystem int DEFAULT 0,
    sequencenumber int DEFAULT 0,
    ismobiletotalitem int DEFAULT 0,
    mobiletotalitemindex int,
    mobiletotalitemshowtitle varchar(200)
);
-- 006 order sharing (SaleOrderExecuteTemplate, SaleDeliveryExecuteTemplate): the execution panels that a shared
-- voucher's view shows (a view model solution per voucher type, its displayed panels) and the mobile voucher's controls
-- of its execution-state tab.
CREATE TABLE IF NOT EXISTS scm_ViewModelDisplaySolution (
    id bigint PRIMARY KEY,
    code varchar(50),
    searchname varchar(100)
);
CREATE TABLE IF NOT EXISTS scm_ViewModelExecutedInfo (
    id bigint PRIMARY KEY,
    idviewmodeldisplaysolution bigint,
    name varchar(100),
    display int DEFAULT 1
);
CREATE TABLE IF NOT EXISTS eap_MBVoucher (
    id bigint PRIMARY KEY,
    name varchar(100)
);
CREATE TABLE IF NOT EXISTS eap_MBVoucherTab (
    id bigint PRIMARY KEY,
    mbvoucherid bigint,
    name varchar(100)
);
CREATE TABLE IF NOT EXISTS eap_MBVoucherControls (
    id bigint PRIMARY KEY,
    mbvoucherid bigint,
    mbtabid bigint,
    name varchar(100),
    showtitle varchar(200),
    isselected varchar(10),
    ctlindex int
);
-- 008 SM/MessageCenter/MassModifyReceivers (through IMessageReceivers) and GZQ/SubscribeRpt: the message rules'
-- receivers and the search (subscription) message rules, as the given SQL names them.
CREATE TABLE IF NOT EXISTS SM_SearchMessageRule (
    id bigint PRIMARY KEY,
    name varchar(200),
    messageobject varchar(200),
    messagetype bigint,
    gzq int DEFAULT 0
);
CREATE TABLE IF NOT EXISTS SM_MessageReceivers (
    id bigint PRIMARY KEY,
    idMessageRule bigint,
    messagetype bigint,
    iduser varchar(100),
    username varchar(200),
    useraccount varchar(200),
    email varchar(200),
    phone varchar(100)
);
-- 005 InventoryLineFromBomTreeGnerator.GetUnAuditBOM, GetUnAuditSubstitute and its checks: the BOMs and default
-- substitutes that a user's MRP/PRA run relates to its lines (the BOM-tree stored procedures write these rows; they are
-- not rebuilt), and the substitutes' archive.
CREATE TABLE IF NOT EXISTS MP_BomRelation (
    id bigint PRIMARY KEY,
    idUser bigint,
    voucherTypeID bigint,
    idBOM bigint,
    IdSubstituteDTO bigint
);
CREATE TABLE IF NOT EXISTS AA_Substitute (
    id bigint PRIMARY KEY,
    code varchar(100),
    name varchar(200),
    voucherstate bigint,
    disabled int DEFAULT 0,
    isDefault int DEFAULT 0
);
-- 005 ManufactureReportBP's generated arrival inspections and process transfers (QualityProductArrivalService,
-- ProcessTransferService): the arrival inspection's voucher type, and each voucher's day and its lines' inventory
-- and quantity.
INSERT INTO SM_VoucherType (id, code, name) VALUES (1010, 'QM10', '成品报检单') ON CONFLICT (id) DO NOTHING;
ALTER TABLE QM_QualityArrival ADD COLUMN IF NOT EXISTS voucherdate timestamp;
ALTER TABLE QM_QualityArrival_b ADD COLUMN IF NOT EXISTS idinventory bigint, ADD COLUMN IF NOT EXISTS quantity numeric(28, 8);
ALTER TABLE SW_ProcessTransfer ADD COLUMN IF NOT EXISTS voucherdate timestamp;
ALTER TABLE SW_ProcessTransfer_b ADD COLUMN IF NOT EXISTS manufactureReportDetailId bigint, ADD COLUMN IF NOT EXISTS idinventory bigint,
    ADD COLUMN IF NOT EXISTS quantity numeric(28, 8);
-- Stand-in IRowAuthService.GetSubLevelId (008 SM/Privilege/Main.GetAllLevel): the trees of the archives whose rows
-- the rights page grants, by idparent (departments, projects, and the partner classes of clients and suppliers).
ALTER TABLE AA_Department ADD COLUMN IF NOT EXISTS idparent bigint;
CREATE TABLE IF NOT EXISTS AA_Project (id bigint PRIMARY KEY, code varchar(100), name varchar(200), idparent bigint);
CREATE TABLE IF NOT EXISTS AA_PartnerClass (id bigint PRIMARY KEY, code varchar(100), name varchar(200), idparent bigint);

-- 006 MBSaleOrderBP (GetSaleOrderDTOForShow, GetSaleOrderDTOForCopy): an order's subscriptions (the receipts taken
-- with it), read through NewDTOPersister.Search as SaleOrderSubscriptionDTO.
CREATE TABLE IF NOT EXISTS SA_SaleOrderSubscription (
    id bigint PRIMARY KEY,
    idsaleOrderDTO bigint,
    code varchar(100),
    billNo varchar(100),
    idsettleStyle bigint,
    idbankAccount bigint,
    origAmount numeric(28,8),
    amount numeric(28,8)
);
-- 006 MBSaleOrderBP.GetInventoryInfo (GetSaleOrderDTOForShow): the order lines' free items, memo, timestamp,
-- promotion gift flag and project, as its given SQL reads them.
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS freeItem0 varchar(200);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS freeItem1 varchar(200);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS freeItem2 varchar(200);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS freeItem3 varchar(200);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS freeItem4 varchar(200);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS freeItem5 varchar(200);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS freeItem6 varchar(200);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS freeItem7 varchar(200);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS freeItem8 varchar(200);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS freeItem9 varchar(200);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS detailmemo varchar(500);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS Ts varchar(50);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS IsPromotionPresent int;
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS idproject bigint;
-- 005 ManufactureOrderBP.GetManufactureDetailExistsBatchNums, CheckBatchNumExists: a manufacture order line's batch.
ALTER TABLE MP_ManufactureOrder_b ADD COLUMN IF NOT EXISTS batch varchar(100);

-- 008 TotalCopyBOM.ValidateVersion (BOMDTO.ID<>''), the OM price query without a unit and the purchase BOM
-- match without an inventory compare an empty string with a number, which SQL Server reads as 0: TSqlDialect types
-- such a string text, and these operators compare text with a number as SQL Server converts it.
CREATE OR REPLACE FUNCTION tsql_number(text) RETURNS numeric
    AS 'SELECT CASE WHEN btrim($1) = '''' THEN 0 ELSE $1::numeric END' LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION tsql_eq(numeric, text) RETURNS boolean AS 'SELECT $1 = tsql_number($2)' LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION tsql_eq(text, numeric) RETURNS boolean AS 'SELECT tsql_number($1) = $2' LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION tsql_ne(numeric, text) RETURNS boolean AS 'SELECT $1 <> tsql_number($2)' LANGUAGE sql IMMUTABLE;
CREATE OR REPLACE FUNCTION tsql_ne(text, numeric) RETURNS boolean AS 'SELECT tsql_number($1) <> $2' LANGUAGE sql IMMUTABLE;
DO $$ BEGIN
    IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '=' AND oprleft = 'numeric'::regtype AND oprright = 'text'::regtype) THEN
        CREATE OPERATOR = (LEFTARG = numeric, RIGHTARG = text, FUNCTION = tsql_eq);
        CREATE OPERATOR = (LEFTARG = text, RIGHTARG = numeric, FUNCTION = tsql_eq);
        CREATE OPERATOR <> (LEFTARG = numeric, RIGHTARG = text, FUNCTION = tsql_ne);
        CREATE OPERATOR <> (LEFTARG = text, RIGHTARG = numeric, FUNCTION = tsql_ne);
    END IF;
END $$;

-- 008 SM/CodingSetting and SM/DTS, and the voucher numbering (SCMVoucherCode): the program's voucher types,
-- with their module, place and visibility in the coding tree, the voucher (layout, template) of the type and the start
-- number of its codes, which the coding page saves (VoucherTypeService). The sales types have the IDs that the given
-- SQL names (43, 104, 20).
ALTER TABLE SM_VoucherType ADD COLUMN IF NOT EXISTS moduleName varchar(100), ADD COLUMN IF NOT EXISTS isCodingVisible int DEFAULT 1,
    ADD COLUMN IF NOT EXISTS displayOrder int, ADD COLUMN IF NOT EXISTS voucherName varchar(100),
    ADD COLUMN IF NOT EXISTS startOrdenalNumber int DEFAULT 1;
INSERT INTO SM_VoucherType (id, code, name, moduleName, isCodingVisible, displayOrder, voucherName) VALUES
    (2301, 'SA01', '销售报价单', '销售管理', 1, 0, 'SaleQuotation'),
    (43, 'SA03', '销售订单', '销售管理', 1, 1, 'SaleOrder'),
    (104, 'SA04', '销货单', '销售管理', 1, 2, 'SaleDelivery'),
    (20, 'SA05', '销售发票', '销售管理', 1, 3, 'SaleInvoice'),
    (2001, 'MP01', '意向销售订单', '生产管理', 1, 11, 'IntendSaleOrder'),
    (2005, 'MP05', '生产加工单', '生产管理', 1, 12, 'ManufactureOrder'),
    (2010, 'MR10', '生产汇报单', '生产管理', 1, 13, 'ManufactureReport'),
    (2105, 'MRP05', 'MRP运算单', '生产管理', 1, 14, 'MRP'),
    (2205, 'OM05', '委外加工单', '委外管理', 1, 21, 'OutSourceOrder')
    ON CONFLICT (id) DO NOTHING;
-- 008 SA/SaleOrder/InstallmentPlan GetPreAmount (ArapDetailService) and 006's given SQL (SaleOrderReceiveInfo,
-- SaleOrderBP's import): the receivables' receipts, their lines (what each settles) and details (what each received).
CREATE TABLE IF NOT EXISTS ARAP_ReceivePayment (id bigint PRIMARY KEY, code varchar(100), idpartner bigint,
    voucherdate timestamp, idvouchertype bigint, idbusitype bigint, sourceVoucherId bigint, sourceVoucherCode varchar(100),
    SaleOrderID bigint, voucherstate bigint);
CREATE TABLE IF NOT EXISTS ARAP_ReceivePayment_b (id bigint PRIMARY KEY, idArapReceivePaymentDTO bigint, idvouchertype bigint,
    voucherDetailID bigint, origCurrentAmount numeric(28,8));
CREATE TABLE IF NOT EXISTS ARAP_Detail (id bigint PRIMARY KEY, voucherID bigint, idvouchertype bigint,
    origSettleAmount numeric(28,8), origAmount numeric(28,8), settleAmount numeric(28,8), amount numeric(28,8));
-- The import engine's archive tables (ImportExportService.WriteRow): a user-defined archive's records
-- (its code and name, its own columns' values as JSON), which IUserDefineArticleService reads, and the wages'
-- accumulated special deductions.
CREATE TABLE IF NOT EXISTS AA_UserDefineArticleRecord (id bigint PRIMARY KEY, idarticledict bigint, code varchar(100),
    name varchar(200), columnvalues text);
CREATE TABLE IF NOT EXISTS WA_AccumulatedSpecialAD (id bigint PRIMARY KEY, EmployeeCode varchar(100), EmployeeName varchar(200),
    ChildrenEducation numeric(28,8), ContinuingEducation numeric(28,8), HousingLoanInterest numeric(28,8),
    HousingRent numeric(28,8), ElderlySupport numeric(28,8));

-- 005 MrpBomTreeWorkFlow (CreateVoucher, RollBack): the MRP vouchers, kept as the other vouchers
-- are, their lines (the BOM that each is planned by, its source), and the suggestions' source relations and traces that
-- a run's rollback deletes with them, and what its update-back of the source lines (MrpVoucherBp.UpdateUpstreamVoucherBack)
-- writes and deletes; the PRA vouchers (BomTreeWorkFlow.CreateVoucher, PraVoucherBP). 005
-- MipVoucherService.GetUnAuditBOM: the multi-into-production voucher type.
CREATE TABLE IF NOT EXISTS MP_MRP (
    id bigint PRIMARY KEY,
    code varchar(100),
    voucherstate int,
    idmarketingorgan bigint,
    dto text
);
CREATE TABLE IF NOT EXISTS MP_MRP_b (
    id bigint PRIMARY KEY,
    idMRPDTO bigint,
    idbom bigint,
    sourcevoucherid bigint,
    sourcevoucherdetailid bigint,
    idsourcevouchertype bigint
);
CREATE TABLE IF NOT EXISTS MP_PraVoucher (id bigint PRIMARY KEY, code varchar(100), voucherstate int, dto text);
CREATE TABLE IF NOT EXISTS MP_Mrp_SuggestionSourceRelation (id bigint PRIMARY KEY, IDSuggestion bigint);
CREATE TABLE IF NOT EXISTS MP_Mrp_SuggestionSourceTrace (id bigint PRIMARY KEY, IDSuggestion bigint);
ALTER TABLE MP_Mip_Result_History ADD COLUMN IF NOT EXISTS voucherTypeCode varchar(50);
ALTER TABLE SA_SaleOrder_b ADD COLUMN IF NOT EXISTS hasMRP int, ADD COLUMN IF NOT EXISTS mrprequiretimes int;
ALTER TABLE MP_IntendSaleOrder_b ADD COLUMN IF NOT EXISTS hasMRP int, ADD COLUMN IF NOT EXISTS totalMRPCount int;
INSERT INTO SM_VoucherType (id, code, name, moduleName, isCodingVisible, displayOrder) VALUES (1004, 'MP04', '多阶投产', '生产管理', 1, 15)
    ON CONFLICT (id) DO NOTHING;

-- 005 manufacture orders: a BOM child line's quantity for one of its product (the manufacture order's material scale); the
-- material dispatches (ST1022) and product receipts that a manufacture order made from a delivery generates, their lines
-- keyed to the order and its lines (sourcevoucherid, sourcevoucherdetailid), with their business type.
ALTER TABLE AA_BOMChild ADD COLUMN IF NOT EXISTS requiredquantity numeric(28, 8);
INSERT INTO SM_VoucherType (id, code, name, moduleName, isCodingVisible, displayOrder) VALUES (1022, 'ST1022', '材料出库单', '库存管理', 1, 31)
    ON CONFLICT (id) DO NOTHING;
ALTER TABLE ST_RDRecord ADD COLUMN IF NOT EXISTS idbusitype bigint;
ALTER TABLE ST_RDRecord_b ADD COLUMN IF NOT EXISTS sourcevoucherid bigint,
    ADD COLUMN IF NOT EXISTS sourcevoucherdetailid bigint;

-- The supply chain's voucher numbering stand-in (SCMVoucherCode): the last number given of each voucher type and day,
-- shared by the processes that number vouchers (the web server, the tests, the example).
CREATE TABLE IF NOT EXISTS SCM_VoucherCodeNumber (codekey varchar(100) PRIMARY KEY, lastnumber int NOT NULL);
