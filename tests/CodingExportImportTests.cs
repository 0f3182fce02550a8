using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Ufida.T.AA.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.SA.BP;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The voucher types' coding rules, the data export, an order's instalment plans, the archives' imports and the
    /// README's example, each from its page or command on new input; the data transfer pages' export and upload, their
    /// sale orders' export and a user-defined archive's upload.
    /// </summary>
    public class CodingExportImportTests
    {
        /// <summary>
        /// Gives the first column of the first row, or null when the query returns no rows.
        /// </summary>
        private static object Value(string sql, Dictionary<string, object> parameters)
        {
            return Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(sql, parameters).DataTable.Rows.Cast<System.Data.DataRow>().Select(r => r[0]).FirstOrDefault();
        }

        /// <summary>A new sale order of one line, made through the sale order service (under a call session of its own).</summary>
        private static SaleOrderDTO NewOrder()
        {
            var order = new SaleOrderDTO { BusinessType = BusinessType.Common, IdsettleCustomer = Web.NewKey().ToString(), VoucherDate = DateTime.Today, SaleOrderDetails = new List<SaleOrderDetailDTO> { new SaleOrderDetailDTO { Quantity = 1 } } };
            (ServiceFactory.getService() as ISaleOrderService).Create(order);
            return order;
        }

        [Fact]
        public void ARuleSavedForASaleOrderFromTheCodingTreeNumbersTheNextOrderFromItsStart()
        {
            var session = new WebSession().SignIn("admin");
            const string tree = "Lanmeria.EAP.RWS.UIP.SM.CodingSetting.Main";
            // Each level is found by its node text. First throws if the tree has no such node.
            string module = (string)session.Ajax(tree, "LoadTreeNodes", new { value = "root", codingType = "voucher" })["value"].First(n => (string)n["Text"] == "销售管理")["Value"];
            string id = (string)session.Ajax(tree, "LoadTreeNodes", new { value = module, codingType = "voucher" })["value"].First(n => (string)n["Text"] == "销售订单")["Value"];
            JObject type = (JObject)session.Ajax("CodingSetting", "GetCodingTypeDTO", new { nodeValue = id })["value"];
            Assert.Equal("SA03", (string)type["Code"]);
            // Above the numbers that an earlier run gave today's orders: the next number is after them and from the start.
            int start = 100000 + (int)(DateTime.Now.TimeOfDay.TotalSeconds * 10);
            const string url = "/SM/CodingSetting/CodingSetting.aspx?type=voucher&r=1";
            try
            {
                // This edits the DTO just loaded, so Save sends every other field unchanged.
                type["StartOrdenalNumber"] = start;
                Assert.Equal("true", (string)session.Ajax("CodingSetting", "Save", new { url, dto = type })["value"]);
                // Reading back by the code SA03 rather than by the tree id shows that the number
                // was stored for that voucher type.
                Assert.Equal(start, (int)session.Ajax("CodingSetting", "GetCodingTypeDTO", new { nodeValue = "SA03" })["value"]["StartOrdenalNumber"]);
                // NewOrder calls the service directly, which needs a call session. The finally
                // block ends it before the reset.
                Web.SignInCalls();
                SaleOrderDTO order = NewOrder();
                // The ordinal number is the part after the last '-'. With no '-', LastIndexOf
                // gives -1 and the whole code is parsed.
                int number = int.Parse(order.Code.Substring(order.Code.LastIndexOf('-') + 1));
                // The 50 numbers of slack allow for orders made by other runs between the save and
                // this order.
                Assert.InRange(number, start, start + 50);
            }
            finally
            {
                Web.SignOutCalls();
                // The reset runs even on failure, so later runs and other tests number sale orders
                // from 1 again. The other fields of type are sent back as they were loaded.
                type["StartOrdenalNumber"] = 1;
                session.Ajax("CodingSetting", "Save", new { url, dto = type });
            }
        }

        [Fact]
        public void AnExportOfSaleOrdersFindsItsVoucherTypeAndHandsOnToTheEngineUpToItsLog()
        {
            var session = new WebSession().SignIn("admin");
            var items = new[] { new { Name = "SaleOrder", Title = "销售订单", DisposalType = "2", TbHidSqlValue = "" } };
            Assert.Contains("id=\"LogInfo_0_LabelSucceed\"", session.Get("/SM/DTS/ExportOperateLog.aspx?sid=" + Export(session, items)));
        }

        /// <summary>Exports the items from the data export page (ButtOk_Click) and waits for its result: the sid of the export's log.</summary>
        private static string Export(WebSession session, object items)
        {
            // Code "0" only means the export was accepted. It runs on, so its result is polled.
            Assert.Equal("0", (string)session.Ajax("SYSExportData", "ButtOk_Click", new { items, isExportStopped = false })["value"]["Code"]);
            string result = "";
            // This makes at most 100 polls of 200 ms, about 20 seconds, and stops at the first
            // non-empty result.
            for (int i = 0; i < 100 && result == ""; i++)
            {
                System.Threading.Thread.Sleep(200);
                result = (string)session.Ajax("SYSExportData", "GetExportResult", null)["value"];
            }
            // Group 1 is empty when the result holds no log link, and the assert then shows the
            // whole result.
            string sid = System.Text.RegularExpressions.Regex.Match(result, "SM/DTS/ExportOperateLog.aspx\\?sid=(\\w+)").Groups[1].Value;
            Assert.True(sid != "", result);
            return sid;
        }

        /// <summary>The rows of the one workbook (of the name) in the zip that the export's log page hands over (and its unload
        /// script deletes), the captions first, each its columns (from 1) joined by '|'.</summary>
        private static List<string> Exported(WebSession session, string sid, string name, params int[] columns)
        {
            string log = session.Get("/SM/DTS/ExportOperateLog.aspx?sid=" + sid);
            Assert.Equal("0", (string)session.Ajax("DTS_ExportOperateLog.ashx?sid=" + sid + "&", "ButtDownFile_Click", null)["value"]["Code"]);
            // The page writes the path with doubled backslashes, so the pattern needs two literal
            // backslashes before the name, as in Templates\\\\12_x.zip. The lazy match stops at
            // the first ".zip".
            string zip = System.Text.RegularExpressions.Regex.Match(log, @"Templates\\\\(\d+_[^']+?\.zip)").Groups[1].Value;
            // Escaping lets a file name with spaces or non-ASCII characters form a valid URL.
            byte[] bytes = new System.Net.WebClient().DownloadData(Web.BaseUrl + "/erp/Templates/" + Uri.EscapeDataString(zip));
            using (var archive = new ICSharpCode.SharpZipLib.Zip.ZipFile(new System.IO.MemoryStream(bytes)))
            using (var workbook = new System.IO.MemoryStream())
            {
                // The zip must hold exactly one entry, or Single fails.
                ICSharpCode.SharpZipLib.Zip.ZipEntry entry = Assert.Single(archive.Cast<ICSharpCode.SharpZipLib.Zip.ZipEntry>());
                Assert.Equal(name, entry.Name);
                archive.GetInputStream(entry).CopyTo(workbook);
                // RowsUsed skips empty rows, but GetString gives an empty string for an empty
                // cell. A row such as "M1|Bob||139" therefore keeps one column per requested
                // index.
                return new ClosedXML.Excel.XLWorkbook(workbook).Worksheet(1).RowsUsed().Select(r => string.Join("|", columns.Select(c => r.Cell(c).GetString()))).ToList();
            }
        }

        /// <summary>The filter's condition as the export page gets it (URL-encoded, then base64).</summary>
        private static string Condition(string sql)
        {
            // ASCII encoding loses nothing here, since EscapeDataString output is ASCII only.
            return Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(Uri.EscapeDataString(sql)));
        }

        /// <summary>Uploads the workbook on the data import page (ButtOk_Click: its grid's chosen rows as the JSON of the form's
        /// items field, beside the file) and waits for the import; the page's log of it.</summary>
        private static string Upload(WebSession session, string group, string items, byte[] file)
        {
            // All import options are off. The tests of refused rows rely on the import going on
            // past a failed row and counting it.
            var form = new Dictionary<string, string>
            {
                { "isTempNew", "false" }, { "group", group }, { "items", items }, { "RButtClear", "false" }, { "btnVouClear", "false" }, { "rbtnNewImport", "false" },
                { "rbtnNewCode", "false" }, { "chkOverrideImport", "false" }, { "CheckBoxStop", "false" }, { "chkImportMsg", "false" },
            };
            JObject started = session.Upload("SYSImportData.ashx", "ButtOk_Click", "UpLoadFile", "upload.xlsx", file, form);
            // The started JSON is the failure message, so a refusal shows the server's reason.
            Assert.True((string)started["value"]["Code"] == "0", started.ToString());
            Assert.Contains("ImportOperateLog.aspx", session.UploadResult("SYSImportData"));
            return session.Get("/SM/DTS/ImportOperateLog.aspx?needlog=false");
        }

        [Fact]
        public void MembersImportedAreExportedIntoAZipOfAWorkbookOfTheirRowsUnderTheirCaptions()
        {
            // A fresh key in the code keeps this run's members apart. The export filter and the
            // cleanup both select them by this prefix.
            string code = "M" + Web.NewKey();
            var session = new WebSession().SignIn("admin");
            const string import = "Lanmeria.EAP.RWS.UIP.UA.ImportExport.ImportData";
            string[] captions = { "会员编码", "会员姓名", "会员卡号", "手机号" };
            try
            {
                session.Upload(import + ".ashx?voucherName=Member", "btnImport_Click", "UpLoadControl1", "members.xlsx",
                    Web.Workbook(captions, new[] { code + "1", "Ann", "K" + code, "" }, new[] { code + "2", "Bob", "", "139" }));
                Assert.Contains("ImportOperateLog.aspx", session.UploadResult(import));
                string condition = Condition("code like '" + code + "%'");
                string sid = Export(session, new[] { new { Name = "Member", Title = "会员", DisposalType = "15", TbHidSqlValue = condition } });
                // The success count of 2 matches the two members imported.
                Assert.Contains("id=\"LogInfo_0_LabelSucceed\">2<", session.Get("/SM/DTS/ExportOperateLog.aspx?sid=" + sid));
                // The captions come first, then one row per member in code order.
                Assert.Equal(new[] { string.Join("|", captions), code + "1|Ann|K" + code + "|", code + "2|Bob||139" }, Exported(session, sid, "会员.xlsx", 1, 2, 3, 4));
            }
            finally
            {
                Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable("delete from AA_DR_Member where code like @code returning id", new Dictionary<string, object> { { "@code", code + "%" } });
            }
        }

        [Fact]
        public void AWorkbookOfMembersUploadedOnTheDataImportKeepsItsGoodRowsAndLogsTheRefusedOne()
        {
            string code = "M" + Web.NewKey();
            try
            {
                byte[] file = Web.Workbook(new[] { "会员编码", "会员姓名", "会员卡号", "手机号" },
                    new[] { code + "1", "Ann", "", "" }, new[] { code + "2", "", "K2", "" }, new[] { code + "3", "Cid", "K3", "" });
                string log = Upload(new WebSession().SignIn("admin"), "BaseRecord", "[{\"Name\":\"Member\",\"Title\":\"会员\",\"DisposalType\":\"15\"}]", file);
                Assert.Contains("LabelSucceed\">2<", log);
                Assert.Contains("LabelFail\">1<", log);
                // Ordering inside string_agg makes the joined codes deterministic.
                Assert.Equal(code + "1," + code + "3", Value("select string_agg(code, ',' order by code) from AA_DR_Member where code like @code",
                    new Dictionary<string, object> { { "@code", code + "%" } }));
            }
            finally
            {
                Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable("delete from AA_DR_Member where code like @code returning id", new Dictionary<string, object> { { "@code", code + "%" } });
            }
        }

        [Fact]
        public void SaleOrdersImportedOnTheDataImportAreExportedARowALineWithTheirHeadAndArchivesCodes()
        {
            long id = Web.NewKey();
            string code = "SO" + id;
            Web.Sql("insert into AA_Partner (id, code, name) values (@id, 'C' || @id, 'C'); insert into AA_Inventory (id, code, name) values (@id, 'I' || @id, 'I'), (@id + 1, 'J' || @id, 'J')", id);
            var session = new WebSession().SignIn("admin");
            try
            {
                string log = Upload(session, "Voucher", "[{\"Name\":\"SaleOrder\",\"Title\":\"销售订单\",\"DisposalType\":\"2\"}]", Web.Workbook(new[] { "单据编号", "客户编码", "存货编码", "数量" },
                    new[] { code + "a", "C" + id, "I" + id, "2" }, new[] { code + "a", "C" + id, "J" + id, "1" }, new[] { code + "b", "C" + id, "I" + id, "3" }));
                Assert.Contains("LabelSucceed\">2<", log);
                string sid = Export(session, new[] { new { Name = "SaleOrder", Title = "销售订单", DisposalType = "2", TbHidSqlValue = Condition("code like '" + code + "%'") } });
                // Columns 1, 3, 7 and 8 of the export sheet hold the voucher code, customer code,
                // inventory code and quantity, under the captions checked next.
                List<string> rows = Exported(session, sid, "销售订单.xlsx", 1, 3, 7, 8);
                Assert.Equal("单据编号|客户编码|存货编码|数量", rows[0]);
                Assert.Equal(new[] { code + "a|C" + id + "|I" + id + "|2", code + "a|C" + id + "|J" + id + "|1", code + "b|C" + id + "|I" + id + "|3" },
                    rows.Skip(1).Select(r => System.Text.RegularExpressions.Regex.Replace(r, @"\.0+$", "")));
            }
            finally
            {
                // The lines are deleted before their heads. Both are found through the head's code
                // prefix.
                Web.Sql("delete from SA_SaleOrder_b where idSaleOrderDTO in (select id from SA_SaleOrder where code like 'SO' || @id || '%'); delete from SA_SaleOrder where code like 'SO' || @id || '%';"
                    + "delete from AA_Partner where id = @id; delete from AA_Inventory where id in (@id, @id + 1)", id);
            }
        }

        [Fact]
        public void AUserDefinedArchivesWorkbookUploadedOnTheDataImportKeepsItsGoodRowsAndLogsTheNamelessOne()
        {
            long id = Web.NewKey();
            Web.Sql("insert into AA_UserDefineArticleDict (id, name, title) values (@id, 'UDA' || @id, 'A' || @id);"
                + "insert into AA_UserDefineArticleColumn (id, idarticledict, name, title, fieldtype) values (@id, @id, 'Shade', '色调', 'String')", id);
            try
            {
                string log = Upload(new WebSession().SignIn("admin"), "BaseRecord", "[{\"Name\":\"UDA" + id + "\",\"Title\":\"A" + id + "\",\"DisposalType\":\"6\"}]",
                    Web.Workbook(new[] { "编码", "名称", "色调" }, new[] { "A1", "Red", "dark" }, new[] { "A2", "", "pale" }, new[] { "A3", "Blue", "" }));
                Assert.Contains("LabelSucceed\">2<", log);
                Assert.Contains("LabelFail\">1<", log);
                // Only A1 and A3 are stored, in code order.
                Assert.Equal("A1,A3", Value("select string_agg(code, ',' order by code) from AA_UserDefineArticleRecord where idarticledict = @id", new Dictionary<string, object> { { "@id", id } }));
            }
            finally
            {
                Web.Sql("delete from AA_UserDefineArticleRecord where idarticledict = @id; delete from AA_UserDefineArticleColumn where id = @id; delete from AA_UserDefineArticleDict where id = @id", id);
            }
        }

        [Fact]
        public void AnInstalmentsAmountsAreTheOrdersPreReceiptsAndTheReceiptsOfItsDeliveriesWithinItsDates()
        {
            Web.SignInCalls();
            SaleOrderDTO order = NewOrder();
            Web.SignOutCalls();
            long key = Web.NewKey();
            // A pre-receipt taken with the order today (20), one a year ago (outside both plans), and a receipt of 15 in
            // 40 days' time against a delivery line drawn from the order's line.
            Web.Sql("insert into ARAP_ReceivePayment(id, voucherdate, idvouchertype, idbusitype, sourceVoucherId) values"
                + " (@id, current_date, 43, 16, " + order.ID + "), (@id + 1, current_date - 365, 43, 16, " + order.ID + "), (@id + 2, current_date + 40, null, null, null);"
                + "insert into ARAP_Detail(id, voucherID, idvouchertype, origSettleAmount) values (@id, @id, 92, 20), (@id + 1, @id + 1, 92, 7);"
                + "insert into SA_SaleDelivery_b(id, sourcevoucherdetailid) values (@id, " + order.SaleOrderDetails[0].ID + ");"
                + "insert into ARAP_ReceivePayment_b(id, idArapReceivePaymentDTO, idvouchertype, voucherDetailID, origCurrentAmount) values (@id, @id + 2, 104, @id, 15)", key);
            try
            {
                // Day 0 falls in the first plan (day -10 to 30), day 40 in the second (day 31 to
                // 60), and day -365 in neither. So the pre-receipts are 20 and 0 and the receipts
                // are 0 and 15, and the 7 never counts.
                var plans = new[]
                {
                    new { IdsaleOrderDTO = order.ID, BeginDate = DateTime.Today.AddDays(-10), ReceivingMaturity = DateTime.Today.AddDays(30) },
                    new { IdsaleOrderDTO = order.ID, BeginDate = DateTime.Today.AddDays(31), ReceivingMaturity = DateTime.Today.AddDays(60) },
                };
                JArray amounts = (JArray)Web.Ajax("Lanmeria.EAP.RWS.UIP.SA.SaleOrder.InstallmentPlan", "GetPreAmount", new { planList = plans })["value"];
                Assert.Equal(new[] { 20m, 0m }, amounts.Select(a => (decimal)a["PrePayAmount"]));
                Assert.Equal(new[] { 0m, 15m }, amounts.Select(a => (decimal)a["ReceiveAmount"]));
            }
            finally
            {
                Web.Sql("delete from ARAP_ReceivePayment where id between @id and @id + 2; delete from ARAP_Detail where id between @id and @id + 1;"
                    + "delete from SA_SaleDelivery_b where id = @id; delete from ARAP_ReceivePayment_b where id = @id", key);
            }
        }

        [Fact]
        public void TheSignedInUsersDefaultActionOfAMenusOperationIsKept()
        {
            var session = new WebSession().SignIn("admin");
            Assert.True((bool)session.Ajax("Lanmeria.EAP.RWS.UIP.SA.SaleOrder.InstallmentPlan", "SetBtnDefaultAction", new { menuCode = "SA0301", operationName = "Save", action = "SaveAndNew" })["value"]);
        }

        [Fact]
        public void MembersImportedFromTheirWorkbookAreFoundByTheMemberQueryAndAReimportReplacesThem()
        {
            string code = "M" + Web.NewKey();
            var session = new WebSession().SignIn("admin");
            const string page = "Lanmeria.EAP.RWS.UIP.UA.ImportExport.ImportData";
            string[] captions = { "会员编码", "会员姓名", "会员卡号", "手机号" };
            try
            {
                // The same member code is imported twice with different cards. The second import
                // must replace the first rather than add a member.
                foreach (string card in new[] { "K" + code, "L" + code })
                {
                    session.Upload(page + ".ashx?voucherName=Member", "btnImport_Click", "UpLoadControl1", "members.xlsx", Web.Workbook(captions, new[] { code, "Ann", card, "" }));
                    Assert.Contains("ImportOperateLog.aspx", session.UploadResult(page));
                }
                var found = (JArray)Web.Ajax("MemberAccuracyQuery", "GetMemberRes", new { codeno = code, cardno = "", cellphone = "" })["value"];
                // Single fails if the reimport left two members. The card must be the second one.
                Assert.Equal("L" + code, (string)Assert.Single(found)["Cardcode"]);
            }
            finally
            {
                Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable("delete from AA_DR_Member where code = @code returning id", new Dictionary<string, object> { { "@code", code } });
            }
        }

        [Fact]
        public void AUserDefinedArchivesImportedRowsAreReadBackByItsService()
        {
            long id = Web.NewKey();
            string name = "UDA" + id;
            Web.Sql("insert into AA_UserDefineArticleDict (id, name, title) values (@id, 'UDA' || @id, 'A' || @id);"
                + "insert into AA_UserDefineArticleColumn (id, idarticledict, name, title, fieldtype) values (@id, @id, 'Shade', '色调', 'String')", id);
            try
            {
                var saved = new WebSession().SignIn("admin").Upload("Lanmeria.EAP.RWS.UIP.BaseInfo.UserDefineArticle.UDAImportData.ashx?articleName=" + name + "&importType=Article",
                    "btnImport_Click", "UpLoadControl", "colors.xlsx", Web.Workbook(new[] { "编码", "名称", "色调" }, new[] { "A1", "Red", "dark" }))["value"];
                // The message is shown only when the save fails.
                Assert.True((string)saved["Code"] == "0", (string)saved["Message"]);
                object record = Value("select id from AA_UserDefineArticleRecord where idarticledict = @id and code = 'A1'", new Dictionary<string, object> { { "@id", id } });
                var dto = ServiceFactory.getService<Ufida.T.AA.Interface.UserDefineArticle.IUserDefineArticleService>().GetInstanceById(name, Convert.ToString(record));
                Assert.Equal("Red", (string)dto.Name);
                // The user-defined column is read by its field name, not its caption.
                Assert.Equal("dark", (string)dto.GetFieldValue("Shade"));
            }
            finally
            {
                Web.Sql("delete from AA_UserDefineArticleRecord where idarticledict = @id; delete from AA_UserDefineArticleColumn where id = @id; delete from AA_UserDefineArticleDict where id = @id", id);
            }
        }

        [Fact]
        public void TheExamplesSaleOrdersHaveABusinessTypeAndCopy()
        {
            Web.SignInCalls();
            try
            {
                // Main returns 0 when the example ran through.
                Assert.Equal(0, Examples.Vouchers.Program.Main());
                // This picks the newest order (highest id) of customer 9001, the one the example
                // has just made.
                string code = (string)Value("select code from SA_SaleOrder where idcustomer = 9001 order by id desc", new Dictionary<string, object>());
                var orders = new SaleOrderBP();
                SaleOrderDTO copy = orders.Copy(orders.FindByCode(code));
                // The copy must carry the business type code of the order it was made from.
                Assert.Equal("15", (string)copy.BusinessType.Code);
            }
            finally
            {
                Web.SignOutCalls();
            }
        }
    }
}
