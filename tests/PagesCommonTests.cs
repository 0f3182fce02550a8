using System;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 008's common pages (BAPView, CommonPage, TUFO/FormReport, Voucher): each page through the page handler, an [AjaxMethod] of it
    /// through AjaxPro, on the platform's stand-ins, which keep what earlier calls gave them.
    /// </summary>
    public class PagesCommonTests
    {
        [Fact]
        public void BapViewImagePageOpens()
        {
            Assert.Contains("id=\"results\"", Web.Get("/BAPView/ImageToPDF.aspx"));
        }

        [Fact]
        public void CardDesignerSalaryItemSequencePageOpensWithItsGrid()
        {
            Assert.Contains("id=\"gridItem\"", Web.Get("/CommonPage/CardDesigner/SetSalaryItemSequence.aspx"));
        }

        [Fact]
        public void CardDesignerWageSlipPrintPagesAskForEmployeesOnceTheirCachedListIsGone()
        {
            // Reopened with a cache key whose list was already read (and deleted): the page asks for employees.
            foreach (string page in new[] { "WagesSettleDetailRptPrint", "PieceWageSplitPersonPrint" })
            {
                // No list is ever cached under "gone" here, so each page meets the state it has
                // after its one read of a real key. Both print pages must give the same alert
                // text.
                Assert.Contains("top.alert('请勾选需要打印的员工！')", Web.Get("/CommonPage/CardDesigner/" + page + ".aspx?cacheKeyIdPersons=gone"));
            }
        }

        [Fact]
        public void LocalPrintSaveAsKeepsTheTemplateNameAndTitleAndEncodesNames()
        {
            Assert.Contains("id=\"results\"", Web.Get("/CommonPage/LocalPrintservices/BillOnePrint/DataSource.aspx"));

            // Each member is sent under the method's parameter name, so the names stay spelled
            // exactly as the method spells them.
            var saved = Web.Ajax("printservices_SaveAsDialog", "SaveAsTemplate",
                new { templateName = "t1", templateTile = "SaleOrder", selectIndex = "2", describ = "d" });
            // The answer joins the template name and title with a comma, so "t1" and "SaleOrder"
            // give "t1,SaleOrder". The select index and description do not appear in it.
            Assert.Equal("t1,SaleOrder", (string)saved["value"]);
            // The name comes back HTML-encoded, so "<b>" becomes "&lt;b&gt;".
            Assert.Equal("&lt;b&gt;", (string)Web.Ajax("printservices_SaveAsDialog", "GetSafeName", new { name = "<b>" })["value"]);
            // An empty name is answered as empty, not encoded.
            Assert.Equal("", (string)Web.Ajax("printservices_SaveAsDialog", "GetSafeName", new { name = "" })["value"]);
        }

        [Fact]
        public void FreeItemsEditKeepsAControlsSettingAndIgnoresAnEmptyControlId()
        {
            Assert.Contains("id=\"btnSaveData\"", Web.Get("/CommonPage/VoucherExt/FreeItemsEdit.aspx"));

            // The control ID is unique to this run because saved settings persist across calls,
            // and a leftover one would make the first read true.
            string control = "cb" + Guid.NewGuid().ToString("N");
            // A control with no stored setting reads as false.
            Assert.False((bool)Web.Ajax("AppAjax", "ReadSettings", new { controlID = control })["value"]);
            Web.Ajax("AppAjax", "SaveSettings", new { controlID = control, newValue = "1" });
            Assert.True((bool)Web.Ajax("AppAjax", "ReadSettings", new { controlID = control })["value"]);
            // Values travel as strings. "1" reads back as true and "false" as false, so a setting
            // once turned on can be turned off again.
            Web.Ajax("AppAjax", "SaveSettings", new { controlID = control, newValue = "false" });
            Assert.False((bool)Web.Ajax("AppAjax", "ReadSettings", new { controlID = control })["value"]);

            // No setting is stored under an empty control ID.
            Web.Ajax("AppAjax", "SaveSettings", new { controlID = "", newValue = "1" });
            Assert.False((bool)Web.Ajax("AppAjax", "ReadSettings", new { controlID = "" })["value"]);
        }

        [Fact]
        public void PrintServicesDialogOpensAndANewTemplateTitleIsFree()
        {
            string html = Web.Get("/CommonPage/printservices/AddDetailDialog.aspx");
            Assert.Contains("id=\"ok_btn\"", html);
            Assert.Contains("id=\"interdiv\"", Web.Get("/CommonPage/printservices/Import.aspx"));

            // The title is built from a new GUID, so no template saved by an earlier call holds
            // it. True means the title is free.
            var free = Web.Ajax("CommonPage_printservices_Import", "notExistTemplateTitle",
                new { voucherName = "SaleOrder", title = "t" + Guid.NewGuid().ToString("N"), isNeprint = false });
            Assert.True((bool)free["value"]);
        }

        [Fact]
        public void CustomFileReferenceOpensAndOffersNoPropertiesForAnEmptyArchiveName()
        {
            Assert.Contains("id=\"rcbBaseFiles\"", Web.Get("/CommonPage/CardDesigner/RefCustomFiles.aspx"));
            // A name no archive has been defined under yields an empty list, unlike the null given
            // below for an empty name.
            Assert.Empty(Web.Ajax("RefCustomFiles", "GetRcbBasePropsItems", new { DtoName = "UDA" + Guid.NewGuid().ToString("N"), strVoucherName = "", rcbBaseFilesText = "t" })["value"]);
            // An empty archive name is answered with no list at all.
            Assert.Equal(Newtonsoft.Json.Linq.JTokenType.Null, Web.Ajax("RefCustomFiles", "GetRcbBasePropsItems", new { DtoName = "", strVoucherName = "", rcbBaseFilesText = "" })["value"].Type);
        }

        [Fact]
        public void FreeItemGridPageOpensWithItsContainer()
        {
            Assert.Contains("id=\"gridContainer\"", Web.Get("/Voucher/FreeItem2DInput_GridPage.aspx"));
        }

        [Fact]
        public void ImagePreviewShowsTheImageItIsGiven()
        {
            // The img query value goes into the src attribute as given.
            Assert.Contains("<img id=\"ifr\" src=\"/erp/files/a.png\"", Web.Get("/CommonPage/imgpreview.aspx?img=/erp/files/a.png"));
        }

        [Fact]
        public void FormReportExportCountsTheReportsAndWarnsWhenNoneIsChosen()
        {
            var session = new WebSession().SignIn("alice");
            // The empty entry between the commas is not counted, so "r1,r2,,r3" gives 3 reports.
            string html = session.Get("/TUFO/FormReport/Export.aspx?OperatorType=EXPORT&ReportId=r1,r2,,r3");
            Assert.Contains("<span id=\"exportResult\" data-result=\"ReplaceText\">3个FP0117FP0119", html);
            // The operator type from the query is echoed into the page.
            Assert.Contains(">EXPORT</span>", html);
            // Without ReportId no report is chosen, and the page raises the alert instead of
            // exporting.
            Assert.Contains("alert('FP0053')", session.Get("/TUFO/FormReport/Export.aspx?OperatorType=EXPORT"));
        }

        [Fact]
        public void FormReportTemplateImportedFromTheCloudDownloadsAsItCameAndAnEmptyOneIsRefused()
        {
            var session = new WebSession().SignIn("alice");
            Assert.Contains("id=\"reportType\"", session.Get("/TUFO/FormReport/GetData.aspx"));
            // A cell name takes 1-9, A-Z and a-z only: a '0' is refused.
            Assert.True((bool)session.Ajax("ReportPage", "CheckCell", new { strCell = "1A2", reportId = "r1" })["value"]);
            Assert.False((bool)session.Ajax("ReportPage", "CheckCell", new { strCell = "1A0", reportId = "r1" })["value"]);

            // The content is unique per run, so the download below can only match this import.
            string data = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("template " + Guid.NewGuid()));
            string imported = (string)session.Ajax("CloudImport", "ImportTemplate", new { templateName = "t.cll", BillData = data, templateTypeId = "ty" })["value"];
            // A successful answer is "1&" followed by the new ID. Substring(2) strips those two
            // characters.
            Assert.StartsWith("1&", imported);
            Assert.Equal(data, (string)session.Ajax("Refmain", "Download", new { ID = imported.Substring(2), OperatorType = "Template" })["value"]);
            // A template of one byte counts as empty: it is not imported.
            Assert.StartsWith("0&", (string)session.Ajax("CloudImport", "ImportTemplate", new { templateName = "t.cll", BillData = "AA==", templateTypeId = "ty" })["value"]);
        }

        [Fact]
        public void FormReportPageEndsUnrenderedWithoutAnIdAndReadsNoCellsFromAFormulaFreeTemplate()
        {
            var session = new WebSession().SignIn("alice");
            // With no report or template id the page ends before it renders anything.
            Assert.Equal("", session.Get("/TUFO/FormReport/ReportPage.aspx"));

            string data = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("template " + Guid.NewGuid()));
            string id = ((string)session.Ajax("CloudImport", "ImportTemplate", new { templateName = "t.cll", BillData = data, templateTypeId = "ty" })["value"]).Substring(2);
            // One entry per sheet; the imported sheet holds no formula, so no cells are read.
            Assert.Equal(new[] { "" }, session.Ajax("ReportPage", "GetReportTemplateFormulas", new { infoId = id })["value"].ToObject<string[]>());
            // An update check on a page id that isn't a GUID answers false.
            Assert.False((bool)session.Ajax("ReportPage", "HasUpdated", new { thisUpdateId = "1", pageId = id + "x", operateType = "ReportData" })["value"]);
        }

        [Fact]
        public void PrintBusinessSettingsKeepTheChosenGroupFieldAndSaveNothingWhenNothingIsChosen()
        {
            var session = new WebSession().SignIn("alice");
            // The template ID is unique to this run, so no group field saved earlier can show up.
            string template = "t" + Guid.NewGuid().ToString("N");
            string page = "/CommonPage/printservices/BillOnePrint/PrintBusSetting.aspx?voucherName=CMOptionSetting&PrintClass=p&templateid=";
            session.Ajax("PrintBusSettingPage", "ok_Click", new { userId = "", voucherName = "CMOptionSetting", templateid = template, pageCtrls = "", checkString = "IDD_dpGroupField,Head:Code:String;", printClass = "p" });
            // The saved field comes back lower-cased and without the control name, so
            // "IDD_dpGroupField,Head:Code:String;" gives 'head:code:string'.
            Assert.Contains("var groupword = 'head:code:string'", session.Get(page + template));

            // With nothing chosen, nothing is saved: another template keeps no group field.
            session.Ajax("PrintBusSettingPage", "ok_Click", new { userId = "", voucherName = "CMOptionSetting", templateid = template + "x", pageCtrls = "", checkString = "", printClass = "p" });
            Assert.Contains("var groupword = ''", session.Get(page + template + "x"));
        }

        [Fact]
        public void PrintTemplateSelectPageOpensWithItsDoubleSelectList()
        {
            // The user control's lists, laid out by its own RenderControl, under the control's naming container.
            string html = Web.Get("/CommonPage/printservices/TemplateSelect.aspx");
            Assert.Contains("id=\"DoubleSelectList1_leftList\"", html);
            Assert.Contains("id=\"DoubleSelectList1_rightList\"", html);
            // With every template moved out of the chosen list, OK still saves.
            Assert.Equal("ok", (string)Web.Ajax("TemplateSelect", "ButtOk_Click", new { voucherName = "NoSuchVoucher", isnew = (string)null, leftItems = "", rightItems = "" })["value"]);
        }

        [Fact]
        public void PrintTemplateSelectSavesWithEveryTemplateMovedToTheUnselectedSide()
        {
            // The full class name addresses the LocalPrintservices page, not the class that
            // answers to the short name used above.
            Assert.Equal("ok", (string)Web.Ajax("Lanmeria.EAP.RWS.UIP.CommonPage.LocalPrintservices.TemplateSelect", "ButtOk_Click",
                new { voucherName = "SaleOrder", isnew = (string)null, leftItems = "", rightItems = "" })["value"]);
        }

        [Fact]
        public void PrintDesignerTreeShowsTheVouchersTitleAndFallsBackToTheFirstDirectory()
        {
            // The user name is unique to this run, so print settings saved for another user don't
            // show.
            var session = new WebSession().SignIn("pr-" + Guid.NewGuid().ToString("N"));
            string page = "/CommonPage/printservices/BillOnePrint/LeftPrintPland.aspx?vouchername=";
            string html = session.Get(page + "SaleDelivery");
            Assert.Contains("var _voucherTitle='销货单'", html);
            Assert.Contains("\"id\":\"rtSaveAs\"", html);
            // A voucher without a print directory shows the first one's title.
            Assert.Contains("var _voucherTitle='销货订单'", session.Get(page + "NoSuchVoucher"));
            // A directory's title, else the name itself.
            Assert.Equal("销货单", (string)session.Ajax("CommonPage_printservices_Import", "GetVoucherTieleByName", new { name = "SaleDelivery" })["value"]);
            // With no matching directory, the name is returned unchanged.
            Assert.Equal("Nope", (string)session.Ajax("CommonPage_printservices_Import", "GetVoucherTieleByName", new { name = "Nope" })["value"]);
        }

        [Fact]
        public void NewPrintTemplateWizardListsTheDirectoriesAndTypesALabelTemplate()
        {
            var session = new WebSession().SignIn("pr-" + Guid.NewGuid().ToString("N"));
            // The directory named in the query is the one preselected.
            Assert.Contains("<option selected=\"selected\" value=\"SaleInvoice\">销售发票", session.Get("/CommonPage/printservices/CreateNew_s1.aspx?vouchername=SaleInvoice"));
            // The answer carries the voucher name, then the description and a type number, joined
            // by "@#$". A label template gives 3 and an empty type gives 0. Parameter names, odd
            // spelling included, must stay as the method has them.
            Assert.Equal("action=onestepfinished&VoucherName=SaleOrder@#$d@#$3", (string)session.Ajax("printservices_CreateNew_s1", "finish_btn_Click",
                new { voucherName = "SaleOrder", templateTitle = "t", describ = "d", templtaeType = "标签/条码打印模板" })["value"]);
            Assert.Equal("action=onestepfinished&VoucherName=SaleOrder@#$d@#$0", (string)session.Ajax("printservices_CreateNew_s1", "finish_btn_Click",
                new { voucherName = "SaleOrder", templateTitle = "t", describ = "d", templtaeType = "" })["value"]);
        }

        [Fact]
        public void PrintPageOpensAndRefusesAPrintTaskItNeverStarted()
        {
            var session = new WebSession().SignIn("pr-" + Guid.NewGuid().ToString("N"));
            string html = session.Get("/CommonPage/printservices/BillOnePrint/PrintPage.aspx?vouchername=SaleOrder&printclass=voucher&action=print");
            Assert.Contains("id=\"_configinf\"", html);
            // Each of the page's client variables is written, not only the first.
            Assert.Contains("var p_vouchername='SaleOrder'", html);
            // An asynchronous print task that this session never started is refused.
            Assert.Equal("ERR:不存在的任务", (string)session.Ajax("PrintPage", "GetBillOneTask", new { tparam = new { Async = "1", TaskID = Guid.NewGuid().ToString(), PrintClass = "Voucher" } })["value"]);
            Assert.Contains("id=\"psw\"", session.Get("/CommonPage/printservices/BillOnePrint/PrintPswCheck.aspx?voucherName=SaleOrder"));
        }

        [Fact]
        public void PrintHelperGivesTheFactoryFontsWhereNoneIsSet()
        {
            var session = new WebSession().SignIn("pr-" + Guid.NewGuid().ToString("N"));
            string help = "Lanmeria.EAP.RWS.UIP.CommonPage.printservices.BillOnePrint.AjaxPrintHelp";
            // No font is set in the account options: a report prints in the factory's font and size.
            Assert.Equal(new[] { "微软雅黑", "10" }, session.Ajax(help, "GetDefFontNameSize", new { isVoucher = false })["value"].ToObject<string[]>());
        }

        [Fact]
        public void PrintDataSourceTreeLeavesOutAFieldTheDesignerHid()
        {
            var session = new WebSession().SignIn("pr-" + Guid.NewGuid().ToString("N"));
            string ds = "Lanmeria.EAP.RWS.UIP.CommonPage.printservices.BillOnePrint.DataSource";
            var tree = new { nodeValue = "CMOptionSetting.Head", voucherName = "CMOptionSetting", templetaID = "", printDirType = "0", isSys = false, taskSessionID = "" };
            // The page takes the field's name before its ':'.
            session.Ajax(ds, "setMustShow", new { printDirName = "CMOptionSetting", fieldName = "rbtnUpdateAll:Head", mustShowCode = -1 });
            // A code of -1 takes the field out of the tree.
            Assert.DoesNotContain("rbtnUpdateAll", session.Ajax(ds, "LoadTreeNodes", tree)["value"].ToString());
            // A code of 0 brings it back, here given by the bare name without ':'.
            session.Ajax(ds, "setMustShow", new { printDirName = "CMOptionSetting", fieldName = "rbtnUpdateAll", mustShowCode = 0 });
            Assert.Contains("rbtnUpdateAll", session.Ajax(ds, "LoadTreeNodes", tree)["value"].ToString());
        }

        [Fact]
        public void AttachmentsKeepAVouchersUploadedFileUntilItIsDeleted()
        {
            var session = new WebSession().SignIn("at-" + Guid.NewGuid().ToString("N"));
            // The associate ID is unique to this run, so the list holds only the file uploaded
            // here.
            string page = "/CommonPage/VoucherExt/Attachments.aspx?TemplateName=SaleOrder&AccessState=edit&AssociateID=" + Guid.NewGuid().ToString("N");
            // "m=u" posts the upload, and "m=d" below downloads a file by its ID.
            session.UploadToPage(page + "&m=u", "file", "a.txt", "hello");
            // The list names each file by an ID of its own, which the page maps back to the attachment.
            string id = System.Text.RegularExpressions.Regex.Match(session.Get(page), "<td>a.txt</td><td>.txt</td><td>([0-9a-f-]{36})</td>").Groups[1].Value;
            Assert.Equal("hello", session.Get(page + "&m=d&id=" + id));
            // After the success message, the file name must be gone from the list.
            Assert.Equal("删除成功", (string)session.Ajax("Lanmeria.EAP.RWS.UIP.CommonPage.VoucherExt.Attachments", "Del_Click",
                new { items = new[] { new { AttachmentId = id, TemplateName = "SaleOrder" } }, hfNewCellIdValue = "", hfDetailIdValue = "" })["value"]);
            Assert.DoesNotContain("a.txt", session.Get(page));
        }

        [Fact]
        public void ColumnSetOpensAGridsColumnSetAndKeepsTheOnePosted()
        {
            var session = new WebSession().SignIn("cs-" + Guid.NewGuid().ToString("N"));
            string html = session.Get("/CommonPage/ColumnSet.aspx?ColumnSetKey=SaleOrder_Grid&BussCode=SA01");
            Assert.Contains("id='ColumnSetCtrl0'", html);
            // No alert means the key and business code in the query were accepted.
            Assert.DoesNotContain("alert(", html);
            // This is a single column row, and UpdateColumnSetData answers true when it stores it.
            string columns = "<NewDataSet><T><Field>Code</Field><Title>c</Title><Width>80</Width><colPos>3</colPos><Display>true</Display></T></NewDataSet>";
            Assert.True((bool)session.Ajax("RefControl_ColumnSet", "UpdateColumnSetData", new { strSaveData = columns, strDBAccount = "", isShowDetail = false,
                solutionName = "SaleOrder_Grid", isShowDetailControl = true, isShowFistDetailControl = false, bizCode = "SA01", searchName = "" })["value"]);
        }

        [Fact]
        public void ColumnSetPagesOpenAndAMissingColumnSetKeyIsRefused()
        {
            var session = new WebSession().SignIn("cs-" + Guid.NewGuid().ToString("N"));
            string html = session.Get("/CommonPage/ColumnSet.aspx");
            Assert.Contains("id=\"btSystemDefault\"", html);
            // The page names its columns' set in the URL: without one it stops before any column is read.
            Assert.Contains("URL缺少参数refColumnSetKey!", html);
            Assert.Contains("id=\"sgLanMuSetControl\"", session.Get("/CommonPage/DropDownGridColumnSet.aspx"));
        }
    }
}
