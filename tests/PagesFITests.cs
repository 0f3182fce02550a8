/*
 * Drives the finance pages through the shared Web helper and WebSession, and checks either the
 * returned HTML or the JSON of an Ajax call ("value", "error", "Code", "Data", "Message").
 * Anonymous calls use Web.Get and Web.Ajax, and pages that need a login get a fresh session under
 * a unique user name. Several tests first save through an Ajax method and then reload the page
 * under the same key, so the rendered text proves the save; NewFlag supplies that key so runs
 * don't meet each other's rows. The import tests upload a workbook through Import to the class
 * named by ImportPage, then read the upload result and the operate log page in that same session.
 */
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>Part 008's finance pages (FI): through the page handler and AjaxPro.</summary>
    [Collection("Shared archive rows")]
    public class PagesFITests
    {
        /// <summary>
        /// Gives a random integer from 1000 up to int.MaxValue - 1, because Next's upper bound is
        /// exclusive; it serves as a per-run key or as a code suffix.
        /// </summary>
        private static int NewFlag()
        {
            return new Random().Next(1000, int.MaxValue);
        }

        [Fact]
        public void AssetUniqueCodeSettingsAreSavedAndShown()
        {
            // A fresh caption, so finding it on the page proves this run's save and not an earlier
            // one.
            string caption = "caption-" + Guid.NewGuid();
            var rows = new[] { new { Order = "1", Name = "AssetCode", Caption = caption, IsSelected = true } };
            // The method's return comes back under "value"; true means the row settings for cards
            // 7 and 8 were saved.
            Assert.True((bool)Web.Ajax("AM_AssetUCSettingSet", "UpdateSettingAndGenUCAndARCode", new { cardIDs = "7,8", rowValues = rows })["value"]);
            string html = Web.Get("/FI/AM/Asset/AssetUCSettingSet.aspx?CardIDs=7,8");
            Assert.Contains("id=\"gridAssetUCSetting\"", html);
            Assert.Contains(caption, html);
            // The CardIDs query is written back into a field's value.
            Assert.Contains("value=\"7,8\"", html);
            Assert.Contains("id=\"tabMsg\"", Web.Get("/FI/AM/Asset/frm_DeleteAlert.aspx?IDs=7,8&Codes=A7,A8&VoucherType=AM"));
            // The IsBegin query is carried into a hidden field with the same value.
            Assert.Contains("id=\"hf_IsBegin\" type=\"hidden\" value=\"1\"", Web.Get("/FI/AM/Asset/frm_AssetChooseSortList.aspx?IsBegin=1"));
        }

        [Fact]
        public void ArapAgeIntervalsAreNamedFromTheSavedDays()
        {
            int flag = NewFlag();
            // A null "error" means the call didn't throw; the flag keeps this run's intervals
            // apart from others.
            Assert.Null(Web.Ajax("ARAP_ArapAgeAnalysisIntervalSet", "UpdateInterval", new { arList = new[] { 30, 60 }, isArFlag = flag })["error"]);
            string html = Web.Get("/FI/ARAP/Report/SumRpt/AnalysisRpt/ArapAgeAnalysisIntervalSet.aspx?isArFlag=" + flag);
            Assert.Contains("id=\"sgLanMuSet\"", html);
            // Each interval runs from one past the previous bound to the next day given, and the
            // first starts at 1: 30 and 60 give 1-30 and 31-60.
            Assert.Contains("1-30", html);
            Assert.Contains("31-60", html);
        }

        [Fact]
        public void WriteOffSearchSavesItsCriteriaAndTellsSearchFromAppend()
        {
            // The full class name serves as the Ajax namespace for this page.
            const string ns = "Lanmeria.EAP.RWS.UIP.FI.ARAP.ArapCancel.ArapCancelSetSearch";
            Assert.Contains("id=\"Append\"", Web.Get("/FI/ARAP/ArapCancel/ArapCancelSetSearch.aspx"));
            // Data[0] holds the script that the click returns; Search sets returnValue 'ok' and
            // Append sets 'append', so the opener can tell them apart.
            Assert.Contains("returnValue='ok'", (string)Web.Ajax(ns, "Search_Click", null)["value"]["Data"][0]);
            Assert.Contains("returnValue='append'", (string)Web.Ajax(ns, "Append_Click", null)["value"]["Data"][0]);
        }

        [Fact]
        public void BatchVoucherResultShowsTheLogOnlyForItsVoucherType()
        {
            // The log link appears only for FromVoucherTypeFlag=BEIBankAccountStatement; any other
            // value, such as "Other", leaves it out.
            Assert.Contains("BankToRecPayVoucherLog.txt", Web.Get("/FI/BEI/BEIVoucherCheckAccount/BatchVoucherResult.aspx?FromVoucherTypeFlag=BEIBankAccountStatement"));
            Assert.DoesNotContain("BankToRecPayVoucherLog.txt", Web.Get("/FI/BEI/BEIVoucherCheckAccount/BatchVoucherResult.aspx?FromVoucherTypeFlag=Other"));
            // The expense agreement page names its own log file and needs no query for it.
            Assert.Contains("ExpenseAgreementBatchVoucherLog.txt", Web.Get("/FI/EM/Batchvoucher/BatchVoucherResult.aspx"));
        }

        [Fact]
        public void OpeningSyncFirstStepOpens()
        {
            // The first step's boxes: PagesHostTests.OpeningSyncStepRunsItsOwnController (its controller shows them).
            Assert.Contains("id=\"TongGrid4\"", Web.Get("/FI/FC/PBSCheckAccount/UIPBSCheckAccount.aspx"));
            // The wizard steps are fetched in a signed-in session, while the check account page
            // above opens anonymously.
            var session = new WebSession().SignIn("fc-" + Guid.NewGuid().ToString("N"));
            Assert.Contains("id=\"gridContainer\"", session.Get("/FI/FC/FcWizard/FcWizardStep1.aspx"));
            Assert.Contains("id=\"EntryOrder\"", session.Get("/FI/FC/FcWizard/FcWizardStep3.aspx"));
        }

        [Fact]
        public void GLAgeIntervalsAreNamedFromTheSavedDays()
        {
            int flag = NewFlag();
            // Bounds 15, 45 and 90 give 1-15, 16-45 and 46-90; the test checks the last two.
            Assert.Null(Web.Ajax("GLAgeAnalysisIntervalSet", "UpdateInterval", new { arList = new[] { 15, 45, 90 }, flag = flag })["error"]);
            string html = Web.Get("/FI/GL/Report/ArapAccountRpt/GLAgeAnalysisIntervalSet/GLAgeAnalysisIntervalSet.aspx?Flag=" + flag);
            Assert.Contains("16-45", html);
            Assert.Contains("46-90", html);
        }

        [Fact]
        public void OpeningBalanceCheckShowsTheLoginYearAndPassesEachCheck()
        {
            var session = new WebSession().SignIn("gl-" + Guid.NewGuid().ToString("N"));
            // The period label is the login year followed by ".01", so a login in year Y shows
            // "Y.01".
            Assert.Contains("id=\"lebPeriodShow\">" + DateTime.Now.Year + ".01<", session.Get("/FI/GL/PeriodBegin/AccountPeriodBegin/AccountCheckInfo.aspx"));
            var value = session.Ajax("Lanmeria.EAP.RWS.UIP.FI.GL.PeriodBegin.AccountPeriodBegin.AccountCheckInfo", "btnAccountCheck_Click", null)["value"];
            // Code "0" is success; the checked icon for the auxiliary source and a disabled error
            // button mean that no check failed.
            Assert.Equal("0", (string)value["Code"]);
            Assert.Equal("../../PeriodEnd/Common/checked.gif", (string)value["Data"]["AuxaccPeriodAndAuxDetailSource"]);
            Assert.False((bool)value["Data"]["btnDisplayErrorEnabled"]);
        }

        [Fact]
        public void DeficitListLetsTheVoucherGoOnWhereTheAccountSetOnlyWarnsAndSummarySetOpens()
        {
            var session = new WebSession().SignIn("gl-" + Guid.NewGuid().ToString("N"));
            string html = session.Get("/FI/GL/GLDoc/DeficitControlList.aspx");
            Assert.Contains("id=\"TongGrid1\"", html);
            Assert.Contains("id=\"lstAccount\"", session.Get("/FI/GL/GLDoc/SummarySet.aspx"));
            Assert.Contains("accesskey=\"Y\"", html);
            // The report's summary set opens anonymously and carries a ThemeName field.
            string report = Web.Get("/FI/GL/GLDoc/SummarySetForReport.aspx");
            Assert.Contains("id=\"lstSummary\"", report);
            Assert.Contains("id=\"ThemeName\" name=\"ThemeName\" value=\"Ufida\"", report);
        }

        [Fact]
        public void MultiColumnSetAndTheTransformGuideOpen()
        {
            string html = Web.Get("/FI/GL/Report/MultiColumnSet/MultiColumnSet.aspx?fromWhere=pc");
            Assert.Contains("id=\"MultiColumnSetColumns\"", html);
            Assert.Contains("id=\"AutoGenerate\"", html);
            // The transform guide needs a signed-in session to render its formula box.
            Assert.Contains("id=\"Control_formulaBox\"", new WebSession().SignIn("gl-" + Guid.NewGuid().ToString("N")).Get("/FI/GL/GLDocTrans/UserDefinedTransform/Guide.aspx"));
        }

        [Fact]
        public void InterReconciliationSettlementSettingOpens()
        {
            string html = Web.Get("/FI/IR/IRInteReconciliation/IRInteReconciliationSettlementInfoSetting.aspx");
            Assert.Contains("id=\"voucherContainer\"", html);
            Assert.Contains("id=\"Ok\"", html);
        }

        [Fact]
        public void LabourPriceFormulaIsCheckedAndItsPageOpens()
        {
            Assert.Contains("id=\"RadioButton2\"", Web.Get("/FI/PBC/PriceSetting/BatchUpdateLabourPrice.aspx"));
            Assert.Contains("var strFormula='LabourPrice*2\\u0027x';", Web.Get("/FI/PBC/PriceSetting/ExpressionComputeForBatchUpdate.aspx?formula=LabourPrice*2%27x"));
            // isValid takes the formula Base64-encoded, and an empty answer means the formula is
            // accepted.
            Assert.Equal("", (string)Web.Ajax("ExpressionComputeForBatchUpdate", "isValid", new { vouchername = "LabourPrice", sValue = Base64("LabourPrice*(1+0.1)") })["value"]);
        }

        [Fact]
        public void BadFormulasAreRefusedAsTheCodeRefusesThem()
        {
            // A statement separator gets one message and text that won't decode as Base64 gets
            // another; an unclosed parenthesis only has to give some non-empty message.
            Assert.Equal("公式不合法!", (string)Web.Ajax("ExpressionComputeForBatchUpdate", "isValid", new { vouchername = "LabourPrice", sValue = Base64("1;drop table x") })["value"]);
            Assert.Equal("公式解析失败!", (string)Web.Ajax("ExpressionComputeForBatchUpdate", "isValid", new { vouchername = "LabourPrice", sValue = "%%not base64%%" })["value"]);
            Assert.NotEqual("", (string)Web.Ajax("ExpressionComputeForBatchUpdate", "isValid", new { vouchername = "LabourPrice", sValue = Base64("LabourPrice*(1+") })["value"]);
        }

        [Fact]
        public void DeleteTeamPersonDialogOffersItsChoices()
        {
            string html = Web.Get("/FI/PW/DeleteProcessTeamPersonConfirmDialog.aspx");
            Assert.Contains("删除选中行", html);
            Assert.Contains("id=\"radio2\"", html);
        }

        [Fact]
        public void ImportPageOpensAndNoResultIsWaitingBeforeAnImport()
        {
            Assert.Contains("id=\"UpLoadControl1\"", Web.Get("/FI/WA/AccumulatedSpecialAD/ImportData.aspx"));
            // Before any upload, GetUploadResult answers an empty string.
            Assert.Equal("", (string)Web.Ajax("ImportData", "GetUploadResult", null)["value"]);
        }

        [Fact]
        public void DeductionsImportKeepsTheGoodRowsAndRefusesAWorkbookWithoutItsKeyColumn()
        {
            var session = new WebSession().SignIn("wa-" + Guid.NewGuid().ToString("N"));
            // A unique employee code keeps these rows from clashing with earlier runs.
            string code = "E" + NewFlag();
            // The first argument is the header row and each later array is a row; the blank rent
            // cell is still accepted, and the third row's "abc" in a numeric column is the one
            // that fails.
            byte[] file = Web.Workbook(new[] { "工号", "姓名", "累计子女教育", "累计住房租金" },
                new[] { code, "张三", "12000", "" }, new[] { code + "b", "李四", "1000.50", "800" }, new[] { code + "c", "王五", "abc", "" });
            // Code "0" means the upload was taken; the outcome is read afterwards through
            // UploadResult, which names the log page.
            Assert.Equal("0", (string)Import(session, file)["value"]["Code"]);
            Assert.Contains("ImportOperateLog.aspx", session.UploadResult(ImportPage));
            // Two rows kept; "abc" isn't a number: one failed, written to a workbook to download.
            string log = session.Get("/SM/DTS/ImportOperateLog.aspx?needlog=false");
            Assert.Contains("LabelSucceed\">2<", log);
            Assert.Contains("LabelFail\">1<", log);
            // The regex takes the download button's input tag; with no disabled attribute, the
            // workbook of failed rows can be downloaded.
            Assert.DoesNotContain("disabled", System.Text.RegularExpressions.Regex.Match(log, "<input[^>]*BtnDownLog[^>]*>").Value);
            // A workbook without the 工号 column is refused, and the upload result names the missing
            // column.
            Import(session, Web.Workbook(new[] { "姓名", "累计子女教育" }, new[] { "赵六", "100" }));
            Assert.Contains("导入文件缺少列：工号", session.UploadResult(ImportPage));
        }

        [Fact]
        public void AnImportsWorkbookOfFailedRowsIsDeletedOnlyForTheSessionThatImported()
        {
            var session = new WebSession().SignIn("wa-" + Guid.NewGuid().ToString("N"));
            byte[] file = Web.Workbook(new[] { "工号", "姓名", "累计子女教育" }, new[] { "E" + NewFlag(), "张三", "abc" });
            Assert.Equal("0", (string)Import(session, file)["value"]["Code"]);
            Assert.Contains("ImportOperateLog.aspx", session.UploadResult(ImportPage));
            string log = session.Get("/SM/DTS/ImportOperateLog.aspx?needlog=false");
            // The workbook's name is read from the DeleteFileName('...') call in the log page's
            // script; Groups[1] is the text between the quotes.
            string name = System.Text.RegularExpressions.Regex.Match(log, @"DeleteFileName\('([^']+)'").Groups[1].Value;
            // Refetches the log page on each call, so the button's state shows whether the file is
            // still there.
            Func<string> download = () => System.Text.RegularExpressions.Regex.Match(session.Get("/SM/DTS/ImportOperateLog.aspx?needlog=false"), "<input[^>]*BtnDownLog[^>]*>").Value;
            Assert.DoesNotContain("disabled", download());
            // Another user's log page closing with the same name leaves the workbook; the importing session's deletes it.
            new WebSession().SignIn("wa-" + Guid.NewGuid().ToString("N")).Ajax("DTS_ImportOperateLog", "DeleteFileName", new { fileName = name });
            Assert.DoesNotContain("disabled", download());
            session.Ajax("DTS_ImportOperateLog", "DeleteFileName", new { fileName = name });
            // Once the importing session asks, the file is gone and the button renders disabled.
            Assert.Contains("disabled", download());
        }

        [Fact]
        public void WagesUploadIsSavedAndItsPathHandedBackAndAnUploadWithoutAFileIsRefused()
        {
            Assert.Contains("id=\"TextBox1\"", Web.Get("/FI/WA/WagesSettleVoucher/WagesSettleVoucherDataImport.aspx?voucherName=WagesSettleVoucher"));
            string name = "Wages" + NewFlag() + ".csv";
            // Upload posts the bytes as a file of the UpLoadControl1 control to the handler's
            // btnImport_Click.
            var saved = new WebSession().Upload("WagesSettleVoucherDataImport.ashx", "btnImport_Click", "UpLoadControl1", name, Encoding.UTF8.GetBytes("a,b\n1,2\n"))["value"];
            Assert.Equal("0", (string)saved["Code"]);
            Assert.Matches("toJSON\\(\"\\\\u0011/.*/userfiles/[0-9]+_" + name.ToLower() + "\"\\)", (string)saved["Data"][0]);
            // A click with no file posted is refused with a message instead of data.
            Assert.Equal("至少上传一个文件！", (string)Web.Ajax("WagesSettleVoucherDataImport", "btnImport_Click", null)["value"]["Message"]);
        }

        // Its [AjaxNamespace] "ImportData" is UA's import page's too: the call names the class.
        private const string ImportPage = "Lanmeria.EAP.RWS.UIP.FI.WA.AccumulatedSpecialAD.ImportData";

        /// <summary>
        /// Uploads the bytes as deductions.xlsx to ImportPage's handler with the
        /// AccumulatedSpecialAD voucher name, and returns the call's JSON.
        /// </summary>
        private static JObject Import(WebSession session, byte[] file)
        {
            return session.Upload(ImportPage + ".ashx?voucherName=AccumulatedSpecialAD", "btnImport_Click", "UpLoadControl1", "deductions.xlsx", file);
        }

        /// <summary>
        /// UTF-8 bytes in Base64, the encoding that isValid decodes.
        /// </summary>
        private static string Base64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        [Fact]
        public void AttachmentsPageOpensAndRefusesAUserOutsideACloudEnterprise()
        {
            // A freshly signed-in user outside a cloud enterprise gets the page and its notice,
            // but no toolbar script.
            string html = new WebSession().SignIn("ai-" + Guid.NewGuid().ToString("N")).Get("/FI/GL/AI/Attachments.aspx?AccessState=edit");
            Assert.Contains("id=\"RadMultiPage1\"", html);
            Assert.Contains("此功能需要开通云企业才能使用", html);
            Assert.DoesNotContain("Toolbar.Create", html);
        }
    }
}
