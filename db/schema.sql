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

-- Stand-in CurrencyService.GetNative (SCMAA.GetNative; the sales vouchers' processes, 006's checks): the currency
-- archive. An account set is made with its native currency, which this row stands for.
CREATE TABLE IF NOT EXISTS AA_Currency (
    id bigint PRIMARY KEY,
    code varchar(100),
    name varchar(200),
    currencysign varchar(10),
    isnative int DEFAULT 0
);
INSERT INTO AA_Currency (id, code, name, currencysign, isnative) VALUES (1, 'RMB', '人民币', '￥', 1) ON CONFLICT (id) DO NOTHING;
