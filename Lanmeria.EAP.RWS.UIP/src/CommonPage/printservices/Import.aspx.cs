/*
 * Shows a dialog that lists the print templates a cloud service offers for one voucher, and gives
 * client script AjaxPro methods to go on from there. Page_PreLoad adds a hidden, scrolling div to
 * the page. Page_Load writes the voucher name into client variables, registers the class for Ajax,
 * then calls SetInternetDIV to fill that div with a table built from the community service's
 * reply. The Ajax methods check whether a template title is taken, and store a PrintWizzardSetting
 * and the template XML in the TPContext session. They also read the session key "newTemplateid"
 * back, and ExportTempSelect marks that template as selected.
 */
namespace Lanmeria.EAP.RWS.UIP.CommonPage.printservices
{
    #region using

    using AjaxPro;
    using Lanmeria.EAP.RWS.Base;
    using Lanmeria.EAP.RWS.Base.Abstractions;
    using Lanmeria.EAP.RWS.Base.Contexts;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
    using Lanmeria.EAP.TSystem.Web.UI.WebControls;
    using Lanmeria.TP.EAP.Cloud.Interface;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.Print.Controller;
    using Ufida.T.EAP.Print.Interface;
    using Ufida.T.SM.Interface;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    #endregion

    [AjaxNamespace("CommonPage_printservices_Import")]
    public class Import : PageAspx
    {
        /// <summary>
        /// Fixed at 240px high with vertical scrolling, and kept hidden through visibility;
        /// SetInternetDIV adds the template table into it.
        /// </summary>
        private readonly HtmlGenericControl interdiv = new HtmlGenericControl("div") { ID = "interdiv" };
        /// <summary>
        /// Each service is resolved once per page instance, and the as cast leaves the field null
        /// if the returned object does not implement the interface.
        /// </summary>
        private IPrintService printService = ServiceFactory.getService() as IPrintService;
        private IToCommunityService tocommunityService = ServiceFactory.getService() as IToCommunityService;
        private IBuildInfo ibuildInfo = ServiceFactory.getService() as IBuildInfo;
        public string _clsid;
        public string _codebase;

        protected override void Page_PreLoad()
        {
            this.interdiv.AddStyle("padding: 15px; height: 240px; overflow-y: auto; padding-top: 0px; visibility: hidden");
            this.AddControls(this.interdiv);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Request.Params looks in the query string, the form, cookies and server variables for
        /// voucherName. JavaScriptStringEncode escapes quotes and backslashes so the value can sit
        /// inside the single-quoted literal. The Ajax registration must happen before the page
        /// renders so that client proxies for the AjaxMethod members are emitted.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            string voucherName = Request.Params["voucherName"];
            var script = "var templateType='0';\r\n var parent=top.window.dialogArguments;\r\n  var voucherName='" + System.Web.HttpUtility.JavaScriptStringEncode(voucherName) + "';";
            Page.ClientScript.RegisterClientScriptBlock(typeof(string), "dd", script, true);
            Utility_RWS.RegisterTypeForAjax(typeof(Import));
            this.SetInternetDIV(voucherName);
        }

        /// <summary>
        /// Builds a table whose header row has three columns at 15%, 35% and 50% width, then adds
        /// one row per cloud template or one message row.
        /// </summary>
        private void SetInternetDIV(string voucherName)
        {
            var table = new HtmlTable();
            table.Attributes["class"] = "table";
            var th = new HtmlTableCell();
            th.Style.Value = "width: 15%";
            th.InnerText = "选择";
            var tr = new HtmlTableRow();
            tr.Controls.Add(th);

            th = new HtmlTableCell();
            th.Style.Value = "width: 35%";
            th.InnerText = "模板名称";
            tr.Controls.Add(th);

            th = new HtmlTableCell();
            th.Style.Value = "width: 50%";
            th.InnerText = "模板说明";
            tr.Controls.Add(th);

            table.Controls.Add(tr);

            Hashtable returnCloudData = null;
            // The service is queried only when the version is longer than six characters and a
            // voucher name was given; otherwise returnCloudData stays null and the "not connected"
            // row is shown.
            string productVersion = this.ibuildInfo.GetProductBuildInfo().ProductVersion;

            if (!string.IsNullOrEmpty(productVersion) && !string.IsNullOrEmpty(voucherName) &&
                productVersion.Length > 6)
            {
                // Keeps the first six characters, so "13.000.123" becomes "13.000".
                productVersion = productVersion.Substring(0, 6);
                try
                {
                    returnCloudData = this.tocommunityService.GetTemplateInfo(productVersion, 3, voucherName, string.Empty);
                }
                catch (Exception ex)
                {
                    // A failing call is traced and swallowed, which leaves returnCloudData null
                    // and falls through to the same message row as an unreachable server.
                    System.Diagnostics.Trace.WriteLine("获取云模板错误。" + ex.Message);
                }
            }

            // The success flag is parsed from its string form, so both a boolean true and the text
            // "True" pass.
            if (returnCloudData != null && Convert.ToBoolean(returnCloudData["success"].ToString()))
            {
                // "data" is read as an object[] whose entries are Dictionary<string, object>, and
                // it is re-cast from the hashtable at every use.
                int count = ((object[])returnCloudData["data"]).Length;

                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        // Only entries whose file_ext is "bof" produce rows, so a non-empty list
                        // can still leave just the header row.
                        if (((Dictionary<string, object>)((object[])returnCloudData["data"])[i])["file_ext"].ToString() == "bof")
                        {
                            tr = new HtmlTableRow();
                            var program_id = string.Empty;
                            var program_version = string.Empty;
                            program_version = ((Dictionary<string, object>)((object[])returnCloudData["data"])[i])["tplName"].ToString();
                            program_id = ((Dictionary<string, object>)((object[])returnCloudData["data"])[i])["original_path"].ToString();

                            // Ids come from the data index i rather than the row count, so they
                            // skip numbers where entries were filtered out. Radio i pairs with
                            // hidden input "hidden"+i, which carries original_path as its value
                            // and tplName as its name, both attribute-encoded.
                            var html = " <input id=\"" + i + "\" type=\"radio\" name=\"selecttemplaterad\" />";
                            html = html + (" <input id=\"hidden" + i + "\" type=\"hidden\" value=\"" + System.Web.HttpUtility.HtmlAttributeEncode(program_id)) + "\" name=\"" + System.Web.HttpUtility.HtmlAttributeEncode(program_version) + "\" />";

                            th = new HtmlTableCell();
                            th.InnerHtml = html;
                            tr.Controls.Add(th);

                            th = new HtmlTableCell();
                            // InnerText HTML-encodes the template name and description, unlike the
                            // hand-built InnerHtml above.
                            th.InnerText = ((Dictionary<string, object>)((object[])returnCloudData["data"])[i])["tplName"].ToString();
                            tr.Controls.Add(th);

                            th = new HtmlTableCell();
                            th.InnerText = ((Dictionary<string, object>)((object[])returnCloudData["data"])[i])["subscribe"].ToString();
                            tr.Controls.Add(th);
                            table.Controls.Add(tr);
                        }
                    }
                }
                else
                {
                    // The reply succeeded but held no entries, so a single row spanning all three
                    // columns carries the message.
                    th = new HtmlTableCell();
                    th.ColSpan = 3;
                    th.InnerText = "云端无模板！";
                    tr = new HtmlTableRow();
                    tr.Controls.Add(th);
                    table.Controls.Add(tr);
                }
            }
            else
            {
                th = new HtmlTableCell();
                th.ColSpan = 3;
                th.InnerText = "没有连接到云服务器！";

                tr = new HtmlTableRow();
                tr.Controls.Add(th);
                table.Controls.Add(tr);
            }

            this.interdiv.Controls.Add(table);
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public List<PrintProperty> GetPrintPropertys(string vouchername, string printDirType, string taskSessionID)
        {
            // Delegates to SetDataSource.GetRootNode1, passing an empty second argument and fixed
            // flags false and true.
            return SetDataSource.GetRootNode1(vouchername, string.Empty, printDirType, false, taskSessionID, true);
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public bool notExistTemplateTitle(string voucherName, string title, bool isNeprint = false)
        {
            bool titleExists;
            if (!isNeprint)
            {
                titleExists = this.printService.HasTheTemplateByTitle(voucherName, title);
            }
            else
            {
                titleExists = this.printService.HasTheTemplateByTitle(voucherName, title, "and isnewprint=1");
            }

            return !titleExists;
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void setPrintWizzardSetting(string voucherName, string title, string templateXml, bool isnewprint, string _PrintType)
        {
            var printWizzardSetting = new PrintWizzardSetting();
            printWizzardSetting.VoucherName = voucherName;
            // ToFileTime gives a count of 100-nanosecond intervals as a numeric string, used here
            // as the template code.
            printWizzardSetting.code = DateTime.Now.ToFileTime().ToString();
            printWizzardSetting.name = title;
            printWizzardSetting.templateTitle = title;
            printWizzardSetting.isBackup = false;
            printWizzardSetting.isNewPrint = isnewprint;
            // Print type "1" gives a FormReport with TemplateType 3, except for
            // InvBarCodeSolution, which like every other case gets Custom with TemplateType 0.
            if (_PrintType == "1" && voucherName!="InvBarCodeSolution")
            {
                printWizzardSetting.printType = PrintType.FormReport;
                printWizzardSetting.TemplateType = 3;
            }
            else
            {
                printWizzardSetting.printType = PrintType.Custom;
                printWizzardSetting.TemplateType = 0;
            }

            //打印参数的临时变量
            Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["PrintWizzardSetting"] = printWizzardSetting;
            // The XML is stored beside the setting. Both keys are overwritten on every call in the
            // same session.
            Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["PrintTemplateXml"] = templateXml;
        }
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string getNewTemplateId()
        {
            string newid = string.Empty;
            if (Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["newTemplateid"] != null)
            {
                newid = Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["newTemplateid"].ToString();
            }
            return newid;
        }
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string ExportTempSelect()
        {
            string newid = string.Empty;
            if (Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["newTemplateid"] != null)
            {
                newid = Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["newTemplateid"].ToString();
                var dto = printService.GetTemplateByID(newid);
                dto.IsSelect = true;
                printService.Update(dto);
            }
            return newid;
        }
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void setTemplateFieldInfo(Ufida.T.EAP.Print.DTO.PrintTemplateDTO templateDto)
        {

            // The DTO is stored as-is under "PrintDesign_TempateInfo", replacing any earlier
            // value.
            Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["PrintDesign_TempateInfo"] = templateDto;
        }
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string GetVoucherTieleByName(string name)
        {
            string ret = printService.GetDirTitleByName(name);
            if (string.IsNullOrEmpty(ret))
            {
                ret = name;
            }
            return ret;
        }
    }
}
