/*
 * Serves an import dialog for print templates. On load it writes the voucher name into a client
 * script, then asks the cloud template service for templates matching a six-character product
 * version prefix and renders each "bof" entry as a radio-button row inside a hidden div. Its Ajax
 * methods let the client check whether a title is free, read print properties and pass state
 * through session. setPrintWizzardSetting stores a PrintWizzardSetting plus template XML, and
 * setTemplateFieldInfo stores a template DTO. getNewTemplateId and ExportTempSelect read the
 * newTemplateid session key, which nothing in this class sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.TP.EAP.Cloud.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Print.Controller;
using Ufida.T.EAP.Print.DTO;
using Ufida.T.EAP.Print.Interface;
using Ufida.T.SM.Interface;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.LocalPrintservices
{
    /// <summary>
    /// Client script reaches the AjaxMethod members of this page under this namespace once the type
    /// is registered in Page_Load.
    /// </summary>
    [AjaxNamespace("CommonPage_printservices_Import")]
    public class Import : PageAspx
    {
        private readonly HtmlGenericControl interdiv = new HtmlGenericControl("div") { ID = "interdiv" };
        private IPrintService printService = ServiceFactory.getService() as IPrintService;
        public string _clsid;
        public string _codebase;
        private IToCommunityService tocommunityService =
            ServiceFactory.getService() as IToCommunityService;
        private IBuildInfo ibuildInfo = ServiceFactory.getService() as IBuildInfo;
        protected override void Page_PreLoad()
        {
            // The div is styled visibility hidden, so the table built in SetInternetDIV is in the
            // markup but not shown until client script changes the style.
            interdiv.AddStyle("padding: 15px; height: 240px; overflow-y: auto; padding-top: 0px; visibility: hidden");
            AddControls(interdiv);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            var voucherName = Request.Params["voucherName"];
            // The voucher name is JavaScript-encoded before it goes between the single quotes. A
            // missing parameter yields an empty literal rather than a broken script.
            var strjs = "var templateType='0';\r\n var parent=top.window.dialogArguments;\r\n  var voucherName='" + System.Web.HttpUtility.JavaScriptStringEncode(voucherName) + "';";
            Page.ClientScript.RegisterClientScriptBlock(typeof(string), "dd", strjs, true);
            // Registration has to happen on every load for the AjaxMethod members below to be
            // callable from this page.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(Import));
            SetInternetDIV(voucherName);
        }

        #region 云端模板数据
        private void SetInternetDIV(string voucherName)
        {
            var table = new HtmlTable();
            (table as HtmlControl).Attributes["class"] = "table";
            HtmlTableCell td = new HtmlTableCell();
            HtmlTableRow trHead = new HtmlTableRow();
            (td as HtmlControl).Style.Value = "width: 15%";
            td.InnerText = "选择";
            trHead.Controls.Add(td);
            td = new HtmlTableCell();
            (td as HtmlControl).Style.Value = "width: 35%";
            td.InnerText = "模板名称";
            trHead.Controls.Add(td);
            td = new HtmlTableCell();
            (td as HtmlControl).Style.Value = "width: 50%";
            td.InnerText = "模板说明";
            trHead.Controls.Add(td);
            table.Controls.Add(trHead);
            Hashtable ret = null;
            var productVersion = ibuildInfo.GetProductBuildInfo().ProductVersion;
            // The cloud lookup runs only with a voucher name and a version longer than six
            // characters. For example, "ABCDEFGH" is cut to "ABCDEF", while a six-character
            // version skips the call and leads to the not-connected row.
            if (!string.IsNullOrEmpty(productVersion) && !string.IsNullOrEmpty(voucherName) && productVersion.Length > 6)
            {
                productVersion = productVersion.Substring(0, 6);
                try
                {
                    ret = tocommunityService.GetTemplateInfo(productVersion, 3, voucherName, string.Empty);
                }
                catch (Exception ex)
                {
                    // A failed call is only traced, so ret stays null and the else branch below
                    // renders the not-connected row.
                    Trace.WriteLine("获取云模板错误。" + ex.Message);
                }
            }
            // bool.Parse accepts only "True" or "False" text, ignoring case. A missing "success"
            // key or other text throws here, outside the try block.
            if (ret != null && bool.Parse(ret["success"].ToString()))
            {
                // "data" must be an object array whose items are string-keyed dictionaries, or the
                // casts here and in the loop throw.
                var max = ((object[])ret["data"]).Length;
                if (max > 0)
                {
                    for (var i=0;i< max;i++)
                    {
                        // Entries with any other file_ext are skipped. A non-empty list holding no
                        // "bof" entries therefore renders the header row alone, without the
                        // empty-list message.
                        if (((Dictionary<string, object>)((object[])ret["data"])[i])["file_ext"].ToString() == "bof")
                        {
                            trHead = new HtmlTableRow();
                            var temp = string.Empty;
                            var name = string.Empty;
                            name = ((Dictionary<string, object>)((object[])ret["data"])[i])["tplName"].ToString();
                            temp = ((Dictionary<string, object>)((object[])ret["data"])[i])["original_path"].ToString();
                            // The radio id is the index i into the full data array, so ids skip
                            // numbers where entries were filtered out. The matching hidden input
                            // is found as "hidden" plus that id.
                            var str = " <input id=\"" + i.ToString() + "\" type=\"radio\" name=\"selecttemplaterad\" />";
                            // The hidden input holds original_path as its value and tplName as its
                            // name. Both are attribute-encoded because they come from the cloud
                            // response.
                            str += " <input id=\"hidden" + i.ToString() + "\" type=\"hidden\" value=\"" + System.Web.HttpUtility.HtmlAttributeEncode(temp) + "\" name=\"" + System.Web.HttpUtility.HtmlAttributeEncode(name) + "\" />";
                            td = new HtmlTableCell();
                            td.InnerHtml = str;
                            trHead.Controls.Add(td);
                            td = new HtmlTableCell();
                            td.InnerText = ((Dictionary<string, object>)((object[])ret["data"])[i])["tplName"].ToString();
                            trHead.Controls.Add(td);
                            td = new HtmlTableCell();
                            td.InnerText = ((Dictionary<string, object>)((object[])ret["data"])[i])["subscribe"].ToString();
                            trHead.Controls.Add(td);
                            table.Controls.Add(trHead);
                        }
                    }
                }
                else
                {
                    // A successful response with an empty data array gets one full-width row
                    // spanning all three header columns.
                    td = new HtmlTableCell();
                    td.ColSpan = 3;
                    td.InnerText = "云端无模板！";
                    trHead = new HtmlTableRow();
                    trHead.Controls.Add(td);
                    table.Controls.Add(trHead);
                }
            }
            else
            {
                // Reached when the lookup was skipped, threw, or reported success as false.
                td = new HtmlTableCell();
                td.ColSpan = 3;
                td.InnerText = "没有连接到云服务器！";
                trHead = new HtmlTableRow();
                trHead.Controls.Add(td);
                table.Controls.Add(trHead);
            }
            // The table is attached only after every row is added, whichever branch ran.
            interdiv.Controls.Add(table);
        }
        #endregion

        /// <summary>
        /// 获取打印属性
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public List<PrintProperty> GetPrintPropertys(string vouchername, string printDirType, string taskSessionID)
        {
            var printPropertys = new List<PrintProperty>();
            // The result comes straight from SetDataSource.GetRootNode1 with an empty second
            // argument and fixed false and true flags.
            return SetDataSource.GetRootNode1(vouchername, string.Empty, printDirType, false, taskSessionID, true);
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public bool notExistTemplateTitle(string voucherName, string title, bool isNeprint = false)
        {
            bool exist;

            // With isNeprint set, the extra filter text limits the title search to new-print
            // templates. The method returns true when no template holds the title.
            if (!isNeprint)
            {
                exist = printService.HasTheTemplateByTitle(voucherName, title);
            }
            else
            {
                exist = printService.HasTheTemplateByTitle(voucherName, title, "and isnewprint=1");
            }

            return !exist;
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void setPrintWizzardSetting(string voucherName, string title, string templateXml, bool isnewprint, string _PrintType)
        {
            var pws = new PrintWizzardSetting();
            pws.VoucherName = voucherName;
            // The code is the current local time as a Windows file time, a count of 100-nanosecond
            // ticks, so calls within one clock tick get the same code.
            pws.code = DateTime.Now.ToFileTime().ToString();
            pws.name = title;
            pws.templateTitle = title;
            pws.isBackup = false;
            pws.isNewPrint = isnewprint;
            // Print type "1" becomes a report with template type 3, except for InvBarCodeSolution,
            // which like every other value gets a document with type 0.
            if (_PrintType == "1" && voucherName != "InvBarCodeSolution")
            {
                pws.printType = PrintType.Report;
                pws.TemplateType = 3;
            }
            else
            {
                pws.printType = PrintType.Document;
                pws.TemplateType = 0;
            }
            // Both values are overwritten by the next call in the same session.
            TPContext.Current.Session["PrintWizzardSetting"] = pws;
            TPContext.Current.Session["PrintTemplateXml"] = templateXml;
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string getNewTemplateId()
        {
            var newId = string.Empty;
            // An empty string is returned when the session holds no new template id.
            if (TPContext.Current.Session["newTemplateid"] != null)
            {
                newId = TPContext.Current.Session["newTemplateid"].ToString();
            }

            return newId;
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string ExportTempSelect()
        {
            var newId = string.Empty;
            if (TPContext.Current.Session["newTemplateid"] != null)
            {
                newId = TPContext.Current.Session["newTemplateid"].ToString();
                // The template with the stored id is marked selected and saved. Nothing is updated
                // when the key is absent.
                var ne = printService.GetTemplateByID(newId);
                ne.IsSelect = true;
                printService.Update(ne);
            }
            return newId;
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void setTemplateFieldInfo(PrintTemplateDTO templateDto)
        {
            // The DTO is stored as given, replacing any earlier one in this session.
            TPContext.Current.Session["PrintDesign_TempateInfo"] = templateDto;
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string GetVoucherTieleByName(string name)
        {
            var voucherTitle = printService.GetDirTitleByName(name);

            // A null or empty directory title falls back to the name passed in.
            if (string.IsNullOrEmpty(voucherTitle))
            {
                voucherTitle = name;
            }

            return voucherTitle;
        }
    }
}
