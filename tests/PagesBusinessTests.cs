using System;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 008's business module pages (B2BMall, BaseInfo, DR, ST, ...): each opens through the page handler, and one of its
    /// [AjaxMethod]s runs through AjaxPro on the platform's services. Nobody is signed in over HTTP.
    /// </summary>
    public class PagesBusinessTests
    {
        private static string Page(string path)
        {
            string html = Web.Get(path);
            Assert.Contains("id=\"results\"", html);
            return html;
        }

        [Fact]
        public void B2BMallManualSyncPageStartsTheUploadWhoseProgressItsAjaxMethodReads()
        {
            // Opening the page starts a manual upload when none runs; GetProgress reads it through the stock service.
            Page("/B2BMall/ManualSync.aspx");
            Assert.Equal(100, (int)Web.Ajax("B2BMall_ManualSync", "GetProgress", null)["value"]);
            Page("/B2BMall/PartnerPriceSync.aspx");
            Assert.Equal(100, (int)Web.Ajax("B2BMall_PartnerPriceSync", "GetProgress", null)["value"]["Item1"]);
            Assert.Contains("id=\"openBtn\"", Page("/B2BMall/OpenAccount.aspx"));
        }

        [Fact]
        public void B2BMallStockConfigTellsASignedInUserWithoutTheRightThatHeHasNone()
        {
            // The signed-in user whom no user list holds is still the current user; holding no right, the page says so.
            WebSession session = new WebSession().SignIn("stockconfig" + Guid.NewGuid().ToString("N"));
            Assert.Contains("var hasAuth=false;", session.Get("/B2BMall/StockConfig.aspx"));
        }

        [Fact]
        public void B2BMallCustomerOrderPageOpens()
        {
            Page("/B2BMall/CustomerOrder/CustomerOrder.aspx");
        }

        [Fact]
        public void MemberAccuracyQueryPageOpensAndReadsAnAccountOption()
        {
            // The query's input boxes; GetICAccinformation reads an option through the account option service.
            string html = Page("/DR/Member/MemberAccuracyQuery/MemberAccuracyQuery.aspx");
            Assert.Contains("id=\"codeno\"", html);
            Assert.Contains("id=\"cellphone\"", html);
            Assert.Equal("1", (string)Web.Ajax("MemberAccuracyQuery", "GetICAccinformation", new { sysID = "SM", name = "UseRWS" })["value"]);
            // No condition given: no member is looked up, and the list is empty.
            Assert.Empty(Web.Ajax("MemberAccuracyQuery", "GetMemberRes", new { codeno = "", cardno = "", cellphone = "" })["value"]);
            // Nobody signed in holds no function right.
            Assert.False((bool)Web.Ajax("MemberAccuracyQuery", "GetHoldFunctionAuth", new { menucode = "ME06", functionName = "AccuracyQuery" })["value"]);
        }

        [Fact]
        public void RetailBranchStrikeBalancePageOpensWithItsGrid()
        {
            Assert.Contains("id=\"grid\"", Page("/DR/Retail/BranchStrikeBalance/BranchStrikeBalance.aspx"));
        }

        [Fact]
        public void SafeStockStepPagesOpen()
        {
            Page("/ST/StockTools/SafeStockSetpTwo.aspx");
            Page("/ST/StockTools/SafeStockSetpFour.aspx");
        }

        [Fact]
        public void BaseInfoPagesOpen()
        {
            Page("/BaseInfo/DownLoadWmsUploadedFileLog.aspx");
            HttpStatusCode status;
            Web.Get("/BaseInfo/UserDefineArticle/UDAExportData.aspx", out status);
            Assert.Equal(HttpStatusCode.OK, status);
        }
        [Fact]
        public void MemberExpiryDatePageOpensAndRefusesAnEmptyMemberList()
        {
            // The day count and date boxes; no member chosen is refused as ProIntIds refuses it, before the service.
            string html = Page("/BaseInfo/DR/Member/ExtendExpiryDate.aspx");
            Assert.Contains("id=\"txt_moreDays\"", html);
            Assert.Contains("id=\"dd_toDate\"", html);
            var answer = Web.Ajax("ExtendExpiryDate", "ExtendExpiryDateMoreDays", new { ids = "", moreDays = 3 });
            Assert.Equal("System.Exception", (string)answer["error"]["Type"]);
        }

        [Fact]
        public void DataCheckPagesOpenedWithoutTheCheckedRowsAreRefused()
        {
            // The rows to show are stored in the session by the check that opens the page; none, and it refuses.
            foreach (string path in new[] { "/DR/Distributor/Common/DataCheck.aspx", "/MP/Common/HighestPriceControl.aspx" })
            {
                HttpStatusCode status;
                string body = Web.Get(path, out status);
                Assert.Equal(HttpStatusCode.InternalServerError, status);
                Assert.Contains("Session Control Is Null", body);
            }
        }

        [Fact]
        public void ManufacturingPagesOpen()
        {
            string html = Page("/MP/Common/AvailableOptionPage/MRPAvailableOption.aspx");
            Assert.Contains("id=\"voucherContainer\"", html);
            Assert.Contains("id=\"lblInventory\"", Page("/MP/MrpPra/Wizard/MRP/ProgressBar.aspx"));
            Page("/MP/Report/ManufactureOrderTraceTool/ManufactureOrderTraceBody.aspx");
        }

        [Fact]
        public void RebuildCreditPageOpensWithItsButtons()
        {
            string html = Page("/SA/Common/RebuildCredit.aspx");
            Assert.Contains("id=\"btn_RebuildCredit\"", html);
            Assert.Contains("id=\"btn_RebuilCheckCC\"", html);
        }
        [Fact]
        public void IntervalSettingShowsTheIntervalsThatItsAjaxMethodSaved()
        {
            // UpdateInterval keeps the bounds of a report's field; the page lists each with its name.
            string report = "Report-" + Guid.NewGuid();
            Web.Ajax("IntervalSet", "UpdateInterval", new { arList = new[] { 30, 60 }, ReportName = report, FieldName = "VisitCount" });
            string html = Page("/CM/Report/IntervalSet.aspx?ReportName=" + report + "&marketingAchievingData=VisitCount&devValue=1");
            Assert.Contains("<td data-column=\"Interval\">0-30</td><td data-column=\"values\">30</td>", html);
            Assert.Contains("<td data-column=\"Interval\">30-60</td><td data-column=\"values\">60</td>", html);
        }

        [Fact]
        public void PriceQueryAndProcessDispatchPagesOpen()
        {
            Assert.Contains("id=\"lblHighestPrice\"", Page("/OM/PriceSearch/PriceQuery.aspx"));
            Assert.Contains("id=\"RadioButton1\"", Page("/SW/ProcessDispatch/NewClose.aspx"));
        }

        [Fact]
        public void CharacterCentrePagesOpenWithTheirReferenceBoxes()
        {
            // The partner and inventory reference boxes, marked as DTO fields for the browser's script.
            Assert.Contains("<select name=\"refCoustomer\" id=\"refCoustomer\" fieldType=\"DTO\">", Page("/BaseInfo/CharacterCentre/CustomerCentre.aspx"));
            Assert.Contains("<select name=\"refInventory\" id=\"refInventory\" fieldType=\"DTO\">", Page("/BaseInfo/CharacterCentre/InventoryCentre.aspx"));
        }

        [Fact]
        public void GenerateDetailPriceReadsThePricePrecisionAndRefusesAnEndBeforeTheStart()
        {
            // The price precision is the account option; a period that ends before it starts is refused.
            Assert.Contains("id=\"txtAgreementPrice\"", Page("/BaseInfo/PriceStrategy/GenerateDetailPrice.aspx?mId=aa4009"));
            const string ns = "BaseInfo_PriceStrategy_GenerateDetailPrice";
            Assert.Equal(2, (int)Web.Ajax(ns, "GetPriceDecimalDigits", null)["value"]);
            var answer = Web.Ajax(ns, "Execute1", new { priceType = 0, agreementPrice = "1", agreementPriceHidden = "", agreementDiscount = 1, transactionPrice = "", transactionPriceHidden = "", dtStartDate = "2026-02-01", dtEndDate = "2026-01-01", updateAll = 1 });
            Assert.Equal("AA_PriceDetail_DateError", (string)answer["value"]);
        }

        [Fact]
        public void LogisticsPagesOpen()
        {
            Assert.Contains("id=\"lstWljg\"", Page("/LM/LMTrace/LMTrace.aspx"));
            Assert.Contains("id=\"EBusinessID\"", Page("/LM/LMTrace/LMPrintElecOrder.aspx"));
        }

        [Fact]
        public void PurchasePagesOpen()
        {
            Assert.Contains("id=\"GridDoc1\"", Page("/PU/Common/OrderTracking.aspx"));
            Assert.Contains("id=\"combRefInventory\"", Page("/PU/PurchaseOrder/SelectMatchPurchase.aspx"));
        }

        [Fact]
        public void InspectProjectDetailOpensAndAnswersNoProjectForAnEmptyId()
        {
            // An empty project ID is answered with none, before the service is asked.
            Assert.Contains("id=\"btnSaveData\"", Page("/QM/QualityInspect/Page/InspectProjectDetail.aspx"));
            Assert.Equal(JTokenType.Null, Web.Ajax("InspectProjectDetailsAjax", "GetInspectProjectDTOByID", new { idInspectProject = "" })["value"].Type);
        }

        [Fact]
        public void InspectProjectDetailReadsAnInspectionLinesCountAndItsPlan()
        {
            // The line's inspection count and the plan come from the quality inspection's lines and the plan archive.
            int id = new Random().Next(100000, int.MaxValue);
            Web.Sql("insert into QM_QualityInspect_b(id, idQualityInspectDTO, InspectDetailCount) values (@id, 1, 3); insert into AA_InspectPlan(id, code, name) values (@id, 'IP' || @id, 'Plan')", id);
            Assert.Equal(3, (int)Web.Ajax("InspectProjectDetailsAjax", "GetQualityInspectCountByID", new { idQualityInspectDetails = id.ToString() })["value"]);
            Assert.Equal("IP" + id, (string)Web.Ajax("InspectProjectDetailsAjax", "GetInspectPlanByID", new { idInspectPlan = id })["value"]["Code"]);
        }

        [Fact]
        public void AgeAnalysisIntervalSetListsTheIntervalsThatItsAjaxMethodSaved()
        {
            // UpdateInterval keeps one side's day boundaries; the page names each interval.
            int side = new Random().Next(1000, 1000000);
            Web.Ajax("AgeAnalysisIntervalSet", "UpdateInterval", new { arList = new[] { 30, 60 }, isArFlag = side, taskSessionID = "", solutionID = "" });
            string html = Page("/ST/Report/AgeAnalysisIntervalSet.aspx?isArFlag=" + side);
            Assert.Contains("<td data-column=\"Interval\">1-30</td><td data-column=\"Days\">30</td>", html);
            Assert.Contains("<td data-column=\"Interval\">31-60</td><td data-column=\"Days\">60</td>", html);
        }

        [Fact]
        public void StockCheckPagesOpen()
        {
            // The inventory class picker needs a signed-in user.
            Assert.Contains("id=\"Label1\"", Page("/ST/StockInnerProcess/CheckVoucherGuide.aspx"));
            Assert.Contains("id=\"hdSelectedInventoryClass\"", new WebSession().SignIn("st-" + Guid.NewGuid()).Get("/ST/StockInnerProcess/SelectInventoryClass.aspx"));
        }

        [Fact]
        public void ProcessDispatchListPagesOpen()
        {
            // The platform's list controller isn't here; the pages open with their grid's container.
            Assert.Contains("id=\"gridContainer\"", Page("/SW/BatchProcessDispatch/BatchProcessDispatch.aspx"));
            Assert.Contains("id=\"gridContainer\"", Page("/SW/ProcessDispatchWorkbench/ProcessDispatchWorkbench.aspx"));
        }

        [Fact]
        public void PlatformVoucherListAndSearchPagesOpen()
        {
            // The platform's list and search controllers aren't here; the pages open with the grid's container and buttons.
            Assert.Contains("id=\"gridContainer\"", Page("/BAPView/OpenList.aspx"));
            Assert.Contains("id=\"Search1\"", Page("/BAPView/Search.aspx"));
        }

        [Fact]
        public void PriceDetailReportsShowTheirSearchWhenNoQueryRan()
        {
            // No query script registered, so the search stays shown beside the two grids.
            foreach (string path in new[] { "/PU/Report/PurchasePriceDetailRpt.aspx", "/SA/SalePriceQuery/SalePriceDetailRpt.aspx" })
            {
                string html = Page(path);
                Assert.Contains("id=\"grid2\"", html);
                Assert.Contains("id=\"searchContainerVisible\" data-result=\"ReplaceText\">block<", html);
            }
        }

        [Fact]
        public void ToVoucherOffersTheTargetsOfTheSourceTypeAndChoosesTheFirst()
        {
            // A production order goes on to a material issue or a finished goods receipt; nothing remembered, the first.
            var session = new WebSession().SignIn("tv-" + Guid.NewGuid().ToString("N"));
            const string path = "/ST/StockTools/ToVoucher.aspx?voucherTypeCode=MP05&voucherCode=A%201";
            string html = session.Get(path);
            Assert.Matches("value=\"ST1022\" checked=\"checked\"", html);
            Assert.Contains("value=\"ST1002\"", html);
            Assert.DoesNotContain("value=\"ST1024\"", html);
            // A transfer (ST1031), chosen from another source type, isn't offered here: the first again.
            session.Ajax("ToVoucher", "btnOK_Click", new { rbl_toVoucher = "ST1031" });
            Assert.Matches("value=\"ST1022\" checked=\"checked\"", session.Get(path));
        }

        [Fact]
        public void RatioDispatchShowsTheSignedInUserAndSizesTheQuantityByItsPrecision()
        {
            // The quantity box takes nine integer digits plus the quantity precision's decimals.
            string user = "rd-" + Guid.NewGuid().ToString("N");
            string html = new WebSession().SignIn(user).Get("/ST/ReceiveAndDispatch/RatioDispatch.aspx");
            Assert.Contains("id=\"txtQuantity\" fieldType=\"Decimal\" precision=\"2\" maxLength=\"11\"", html);
            Assert.Contains("id=\"UserID\" data-result=\"ReplaceText\">" + user + "<", html);
            Assert.DoesNotContain("alert(", html);
        }

        [Fact]
        public void PurchasePriceSettingsHidesTheLinksTheUserHoldsNoRightForAndItsPreCheckRefuses()
        {
            // Links found among the page's controls as TSystem controls; with no right held, each is hidden.
            var session = new WebSession().SignIn("pp-" + Guid.NewGuid().ToString("N"));
            string html = session.Get("/BaseInfo/PriceSettings/PUPriceSettings.aspx");
            Assert.Contains("id=\"CurrentSkin\"", html);
            Assert.DoesNotContain("id=\"hl_AA4004\"", html);
            var args = new { requestUrl = "BaseInfo/PriceStrategy/PriceStrategy.aspx", menuCode = "AA4004" };
            Assert.Equal("NoFunctionAuth", (string)session.Ajax("UA_PriceSettings_PUPriceSettings", "PagePreCheck", args)["value"]);
            Assert.Equal("SessionError", (string)Web.Ajax("UA_PriceSettings_PUPriceSettings", "PagePreCheck", args)["value"]);
        }

        [Fact]
        public void GuidePagesFindTheirLinksAmongThePagesControls()
        {
            // Without the retail options or the rights, the promotion links are disabled; the distributor guide opens with its links.
            var session = new WebSession().SignIn("pg-" + Guid.NewGuid().ToString("N"));
            Assert.Contains("class=\"aspNetDisabled\" id=\"hl_PR0509_01_04_01\">PR0509_01_04_01<", session.Get("/DR/Promotion/PromotionGuide/PRPromotionGuide.aspx"));
            Assert.Contains("id=\"hl_PU02_01_01\"", session.Get("/DR/Distributor/DistributorGuide/DIDistributorGuide.aspx"));
        }

        [Fact]
        public void ReferenceHistoryDataOffersThePeriodsSinceTheEnablePeriodAndStartsThreeBeforeTheVoucherDate()
        {
            // The account set is enabled in 2025-03 (Web.config); the range ends one period before the voucher date's.
            var session = new WebSession().SignIn("rh-" + Guid.NewGuid().ToString("N"));
            string html = session.Get("/MP/IntendSaleOrder/ReferenceHistoryData.aspx?VoucherDate=2026-05-10");
            Assert.Matches("id=\"Period_Begin\">\\s*<option value=\"2025-03\">", html);
            Assert.Contains("value=\"2026-02\" selected=\"selected\"", html);
            Assert.Contains("value=\"2026-04\" selected=\"selected\"", html);
            Assert.Contains("id=\"ReferenceType\"", html);
            // Within a year of the enable period there is no history to refer to by type.
            Assert.DoesNotContain("id=\"ReferenceType\"", session.Get("/MP/IntendSaleOrder/ReferenceHistoryData.aspx?VoucherDate=2025-06-10"));
            Assert.Equal(202602, (int)session.Ajax("MP_ReferenceHistoryData", "GetBeginPeriod", new { o = "2026-05-20" })["value"]["ID"]);
            // Three periods before 2025-02 fall before the account set's first year: the enable period instead.
            Assert.Equal(202503, (int)session.Ajax("MP_ReferenceHistoryData", "GetBeginPeriod", new { o = "2025-02-10" })["value"]["ID"]);
            // OK hands the filters' values back to the order as JSON, and closes the dialog.
            Assert.StartsWith("window.returnValue ='{", (string)session.Ajax("MP_ReferenceHistoryData", "btnOK_Click", null)["value"]["Data"][0]);
        }

        [Fact]
        public void OptionSettingUpdateLoadsItsLayoutWithTheClearingFlowAndRefusesAnEmptyFlow()
        {
            // The head's controls come from the voucher layout CMOptionSetting; the page adds the flow that clears.
            var session = new WebSession().SignIn("os-" + Guid.NewGuid().ToString("N"));
            string html = session.Get("/CM/OptionSetting/OptionSettingUpdate.aspx");
            Assert.Matches("<option value=\"Clear\">\\s*CM_OptionSetting_FlowAddItem", html);
            Assert.Contains("id=\"rbtnUpdateSelected\"", html);
            var data = session.Ajax("Lanmeria.EAP.RWS.UIP.CM.OptionSetting.OptionSettingUpdate", "SimpleSearchButton_Click", null)["value"]["Data"];
            Assert.Equal("MessageBox.Alert('d','CM_RouteBatchUpdateError01');", (string)data[0]);
        }

        [Fact]
        public void RoutePlanBatchUpdateLoadsItsLayoutAndRefusesAnUpdateWithoutItemOrClerk()
        {
            // The head's controls come from the voucher layout RoutePlanBatchUpdate.
            var session = new WebSession().SignIn("rp-" + Guid.NewGuid().ToString("N"));
            string html = session.Get("/CM/RoutePlan/RoutePlanBatchUpdate.aspx");
            Assert.Contains("id=\"UpdateItem\"", html);
            Assert.Contains("id=\"Clerk\"", html);
            var data = session.Ajax("Lanmeria.EAP.RWS.UIP.CM.RoutePlan.RoutePlanBatchUpdate", "SimpleSearchButton_Click", null)["value"]["Data"];
            Assert.Equal("MessageBox.Alert('d','CM_RouteBatchUpdateError01');", (string)data[0]);
        }

        [Fact]
        public void BatchUpdatesTakeTheChosenValuesAndRefuseUpdatingSelectedRowsWhenNoneIsSelected()
        {
            // The values posted with the call reach the head's controls; "selected rows" with none chosen on the list.
            var session = new WebSession().SignIn("bu-" + Guid.NewGuid().ToString("N"));
            var flow = session.Ajax("Lanmeria.EAP.RWS.UIP.CM.OptionSetting.OptionSettingUpdate", "SimpleSearchButton_Click",
                new { VisitFlow = "Clear", rbtnUpdateSelected = true })["value"]["Data"];
            Assert.Equal("MessageBox.Alert('d','AA_BatchUpdate_NotSelectData！');", (string)flow[0]);
            var clerk = session.Ajax("Lanmeria.EAP.RWS.UIP.CM.RoutePlan.RoutePlanBatchUpdate", "SimpleSearchButton_Click",
                new { UpdateItem = "1", Clerk = "7", rbtnUpdateSelected = true })["value"]["Data"];
            Assert.Equal("MessageBox.Alert('d','AA_BatchUpdate_NotSelectData！');", (string)clerk[0]);
        }

        [Fact]
        public void MrpResultHidesTheTabsOfFunctionsNotEnabledAndShowsItsVoucher()
        {
            // No PS, manufacture or outsourcing option is set here, so each result tab is hidden.
            var session = new WebSession().SignIn("mr-" + Guid.NewGuid().ToString("N"));
            string html = session.Get("/MP/MrpPra/Wizard/MRP/MrpResult.aspx?voucherID=MRP-7");
            Assert.Matches("id=\"MRP10Tab\"[^>]*display:none", html);
            Assert.Matches("id=\"VoucherID\"[^>]*>MRP-7<", html);
        }

        [Fact]
        public void ReplenishmentPriorityLevelShowsItsGridAndKeepsTheRowsThatItSaves()
        {
            // The grid's columns come from its table layout; without the DI1010 right the page can't be saved from.
            var session = new WebSession().SignIn("pl-" + Guid.NewGuid().ToString("N"));
            string html = session.Get("/DR/Distributor/RRA/PriorityLevel.aspx");
            Assert.Contains("<th data-column=\"PriorityLevel\">", html);
            Assert.Contains("disabled=\"disabled\" id=\"btnOK\"", html);
            // The account set's administrator holds the right, and saves.
            var admin = new WebSession().SignIn("admin");
            int before = ((JArray)admin.Ajax("PriorityLevel", "Select", null)["value"]).Count;
            admin.Ajax("PriorityLevel", "Save", new { dtolist = new[] { new { Status = "New" }, new { Status = "New" } } });
            Assert.True(((JArray)admin.Ajax("PriorityLevel", "Select", null)["value"]).Count >= before + 2);
        }

        [Fact]
        public void ReplenishmentRuleBatchDeleteShowsTheFiltersOfTheRuleAndRefusesDeletingByNoCondition()
        {
            // A store's rule (2116) has no code or description filters; "part of the inventories" needs a condition.
            var session = new WebSession().SignIn("bd-" + Guid.NewGuid().ToString("N"));
            string store = session.Get("/DR/Distributor/RRA/BatchDelete.aspx?ReplenishmentRuleObj=2116&flag=store");
            Assert.Contains("id=\"idinventoryclass\"", store);
            Assert.DoesNotContain("id=\"Code_Begin\"", store);
            Assert.Contains("id=\"Code_Begin\"", session.Get("/DR/Distributor/RRA/BatchDelete.aspx?flag=store"));
            Assert.Contains("id=\"ProductInfo\"", session.Get("/DR/Distributor/RRA/BatchUpdate.aspx?flag=customer"));
            var data = session.Ajax("BatchDelete", "btnDeleteClick", new { rbtnPartInventory = true })["value"]["Data"];
            Assert.Equal("MessageBox.Alert('DI1004');", (string)data[0]);
        }

        [Fact]
        public void MemberColumnImportOffersTheMemberImportsColumnsAndRefusesNoChoice()
        {
            // The columns are the member import's, less its key; a chosen column goes on to the template download.
            var session = new WebSession().SignIn("mc-" + Guid.NewGuid().ToString("N"));
            string html = session.Get("/BaseInfo/DR/Member/MemberColumnImport.aspx");
            Assert.Contains("<option value=\"CardCode\">", html);
            Assert.DoesNotContain("<option value=\"Code\">", html);
            var chosen = session.Ajax("MemberColumnImport", "DownLoadTempButton_Click", new { DropDownList_memberColumn = "CardCode" })["value"];
            Assert.Equal("302", (string)chosen["Code"]);
            Assert.Equal("UA/ImportExport/DownloadTemplate.aspx?voucherName=Member", (string)chosen["Data"][0]);
            var none = session.Ajax("MemberColumnImport", "DownLoadTempButton_Click", null)["value"];
            Assert.Equal("MessageBox.Alert('提示', '请选择下载列!');", (string)none["Data"][0]);
            Assert.Contains("id=\"NewCardCode\"", session.Get("/BaseInfo/DR/Member/ChangeCard.aspx"));
        }

        [Fact]
        public void MemberChangePasswordChecksTheKeptPasswordAndRefusesAChangeOfAMemberChangedSince()
        {
            // The password is the member archive's; none kept never checks; a stale ts is DTOManage1003.
            long id = DateTime.UtcNow.Ticks % 1000000000000L + new Random().Next(1000);
            Web.Sql("insert into AA_DR_Member(id, code, name, ts) values (@id, 'M' || @id, 'Member', 4)", id);
            Assert.Contains("id=\"btnOK\"", Page("/BaseInfo/DR/Member/ChangePassword.aspx?id=" + id + "&ts=4"));
            const string ns = "MemberChangePwd";
            Assert.False((bool)Web.Ajax(ns, "CheckPwd", new { memberDTO = new { ID = id.ToString(), Password = "" } })["value"]);
            Assert.Equal("5", (string)Web.Ajax(ns, "ChangePwd", new { memberDTO = new { ID = id.ToString(), Ts = "4", Password = "pw1" } })["value"]["Ts"]);
            Assert.True((bool)Web.Ajax(ns, "CheckPwd", new { memberDTO = new { ID = id.ToString(), Password = "pw1" } })["value"]);
            Assert.False((bool)Web.Ajax(ns, "CheckPwd", new { memberDTO = new { ID = id.ToString(), Password = "pw2" } })["value"]);
            var stale = Web.Ajax(ns, "ChangePwd", new { memberDTO = new { ID = id.ToString(), Ts = "4", Password = "pw2" } })["error"];
            Assert.Contains("DTOManage1003", stale.ToString());
            Assert.True((bool)Web.Ajax(ns, "CheckPwd", new { memberDTO = new { ID = id.ToString(), Password = "pw1" } })["value"]);
        }

        [Fact]
        public void TotalCopyBomOpensWithItsLayoutAndRefusesACopyWithoutInventoryBomOrVersion()
        {
            var session = new WebSession().SignIn("tc-" + Guid.NewGuid().ToString("N"));
            string html = session.Get("/BaseInfo/TotalCopyBOM.aspx");
            Assert.Contains("id=\"ChildBOM\"", html);
            Assert.Contains("id=\"NewVersion\"", html);
            var data = session.Ajax("TotalCopyBOM", "CopyButton_Click", null)["value"]["Data"];
            Assert.Equal("MessageBox.Alert('d','TotalCopyBOMError01');", (string)data[0]);
        }

        [Fact]
        public void ProductDownloadPagesOpenAndADownloadLeavesTheProgramAnswering()
        {
            // The download runs after the call, under the caller's user; its end must not stop the program.
            var session = new WebSession().SignIn("dl-" + Guid.NewGuid().ToString("N"));
            Assert.Contains("id=\"EShop\"", session.Get("/BaseInfo/DownLoadProductFromAlibaba.aspx"));
            Assert.Contains("id=\"Store\"", session.Get("/DR/Retail/ThirdRetail/DownLoadProductFromMt.aspx"));
            Assert.Contains("window.close()", session.Ajax("DownLoadProductFromMt", "DownLoadTempButton_Click", new { Store = "1" }).ToString());
            System.Threading.Thread.Sleep(500);
            Assert.Contains("id=\"refTxtBoxSrc\"", session.Get("/BaseInfo/InvLocationCopy.aspx"));
            Assert.Contains("id=\"divGrid_Grid\"", session.Get("/ST/StockTools/PositionInitMultiLocation.aspx?IDWarehouse=1"));
        }

        [Fact]
        public void IntelligentIdentityOpensWithItsAttachmentGrid()
        {
            string html = new WebSession().SignIn("ii-" + Guid.NewGuid().ToString("N")).Get("/SA/Common/IntelligentIdentity.aspx");
            Assert.Contains("id=\"GridView1\" data-result=\"GridView\"", html);
        }
    }
}
