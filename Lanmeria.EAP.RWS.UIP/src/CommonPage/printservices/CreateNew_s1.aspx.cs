/*
 * Runs a page for starting a new print template. Page_PreLoad registers the controls. On the first
 * request Page_Load fills dto_select with print directories from the print service, taking the
 * report or the voucher list according to the "type" query value. It preselects the directory
 * named by the "vouchername" or "name" query value and decides whether the template-type choice is
 * shown. dto_select_SelectedIndexChanged copies the chosen directory into the title and name
 * fields. The client calls the Ajax methods: two lookups check whether a template title or name is
 * free, and finish_btn_Click stores a PrintWizzardSetting in session under "PrintWizzardSetting"
 * and returns a delimited result string.
 */
using System;
using System.Web;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Print.Controller;
using Ufida.T.EAP.Print.DTO;
using Ufida.T.EAP.Print.Interface;
using Ufida.T.EAP.UIP;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.EAP.UIP.Util;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.printservices
{
    [AjaxNamespace("printservices_CreateNew_s1")]
    public class CreateNew_s1 : BasePage
    {
        /// <summary>
        /// Page_Load hides sysUseDiv unless the "sys" query value is "1", and hides userSpanHeight
        /// when it is "1".
        /// </summary>
        readonly HtmlGenericControl sysUseDiv = new HtmlGenericControl("div") {ID="sysUseDiv"};
        readonly HtmlGenericControl userSpanHeight = new HtmlGenericControl("div") {ID="userSpanHeight"};
        /// <summary>
        /// Stays invisible and only carries the template title: finish_btn_Click writes its
        /// templateTitle argument here and later reads it back into printSetting.templateTitle.
        /// </summary>
        readonly TextBox contentTitle_text = new TextBox { ID = "contentTitle_text", Width = new Unit("350px"), MaxLength = 30, Visible=false };
        /// <summary>
        /// AutoPostBack makes a change of selection submit the page so the title and name fields
        /// can be refilled from the new item.
        /// </summary>
        readonly DropDownList dto_select = new DropDownList {ID="dto_select", Width=new Unit("150px"), AutoPostBack=true, Height=new Unit("16px")} ;
        readonly TextBox name_text = new TextBox { ID = "name_text", Width = new Unit("150px"), MaxLength = 20 };
        readonly Label Label3 = new Label { ID = "Label3", Text = "模板名称：" };
        readonly TextBox title_text = new TextBox { ID = "title_text", Width = new Unit("350px"), MaxLength = 20 };
        readonly TextBox describe = new TextBox { ID = "describe", Height = new Unit("250px"), TextMode = TextBoxMode.MultiLine, Width = new Unit("350px") };

        /// <summary>
        /// Hidden until Page_Load shows it, either for report directories or for voucher prints
        /// that are not label prints.
        /// </summary>
        readonly RadioButtonList RBTLTemplateType = new RadioButtonList {ID="RBTLTemplateType" ,RepeatDirection=RepeatDirection.Horizontal,Visible=false};
        readonly Button finish_btn = new Button { ID = "finish_btn", CssClass = "btn_normal big", Text = "确定" };
        readonly Button ButtonCancel = new Button { ID = "ButtonCancel", CssClass = "btn_normal big", OnClientClick = "window.close();return false;", Text = "取消" };

        private IPrintService printService = ServiceFactory.getService() as IPrintService;
        /// <summary>
        /// Set to "1" only when the request has newprint=1; finish_btn_Click then checks for a
        /// duplicate code with the "and isnewprint=1" filter.
        /// </summary>
        private string isnewprint;

        protected override void Page_PreLoad()
        {
            sysUseDiv.AddStyle("width: 100%;");
            AddControls(sysUseDiv);

            userSpanHeight.AddStyle("height: 20px;");
            AddControls(userSpanHeight);

            AddControls(contentTitle_text);
            AddControls(dto_select);
            AddControls(name_text);
            Label3.Font.Bold = true;
            AddControls(Label3);
            AddControls(title_text);
            AddControls(describe);
            AddControls(RBTLTemplateType);
            
            // The first of the three items is selected, so index 0 is the default type; label
            // printing switches the selection to index 1.
            var item1 = new ListItem
            {
                Selected = true
            };

            RBTLTemplateType.Items.Add(item1);
            var item2 = new ListItem();

            RBTLTemplateType.Items.Add(item2);
            var item3 = new ListItem();

            RBTLTemplateType.Items.Add(item3);
            AddControls(RBTLTemplateType);
            AddControls(finish_btn);
            AddControls(ButtonCancel);
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        public int PrintDirType
        {
            get
            {
                // Example: type=report or type=1 gives 1, and any other value, or no value, gives
                // 0.
                if (Request.QueryString["type"] == "report" || Request.QueryString["type"] == "1") return 1;
                return 0;
            }
        }

        public string DefaultName
        {
            get
            {
                // Appending string.Empty turns a missing parameter into "", so the empty check can
                // fall back to "name". With only name=X given, the result is X.
                string query = Server.UrlDecode(Request.QueryString["vouchername"] + string.Empty);
                if (query == string.Empty)
                {
                    query = Server.UrlDecode(Request.QueryString["name"] + string.Empty);
                }

                return query;
            }
        }
        public string IsLablePrint
        {
            get
            {
                // Returns the decoded "PrintType" value, or "" when the parameter is absent.
                string query = Server.UrlDecode(Request.QueryString["PrintType"] + string.Empty);
                if (query == string.Empty)
                {
                    query = Server.UrlDecode(Request.QueryString["PrintType"] + string.Empty);
                }

                return query;
            }
        }
        public bool IsSystemSetup
        {
            get
            {
                return Request.QueryString["sys"] == "1";
            }
        }
        [AjaxMethod]
        public bool notExistTemplateTitle(string voucherName,string title,string wherestr)
        {
            bool _rs;
            // Null becomes empty before the trim. Only the exact filter text "and isnewprint=1"
            // reaches the three-argument overload; any other wherestr is ignored.
            if ((wherestr ?? string.Empty).Trim() != "and isnewprint=1")
            {
              _rs=printService.HasTheTemplateByTitle(voucherName, title);
            }
            else
            {
              _rs=printService.HasTheTemplateByTitle(voucherName, title, wherestr);  
            }

            // The service result is negated, so true means that no template with this title exists
            // for the voucher.
            return !_rs;
        }

        [AjaxMethod]
        public bool notExistTemplateName(string name)
        {
            // True when the lookup by name returns null.
            return printService.GetTemplateByTemplateName(name) == null;
        }

        public string ThemeName
        {
            get { return TPContext.Current.Session["Skin"].ToString(); }
        }
        protected void Page_Load(object sender, EventArgs e)
        {   

            if (Request.QueryString["newprint"] == "1")
            {
                isnewprint = "1";

            }
                Title = GetGlobalResourceObject("Voucher", "Voucher_PrintNewTitle") + string.Empty;
            RegCtlCss(this);
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(CreateNew_s1));

            // The directory list and the session reset run only on the first request; postbacks
            // skip them.
            if (!IsPostBack)
            {
            
            if (!IsSystemSetup)
            {
              sysUseDiv.Style.Add(HtmlTextWriterStyle.Display,"none");
            }
            else
                    {
                        userSpanHeight.Visible = false;
                    }
                // Clears any wizard setting from an earlier run, so only finish_btn_Click fills it
                // again.
                TPContext.Current.Session["PrintWizzardSetting"] = null;
                System.Collections.Generic.IList<PrintDirDTO> dirs;
                if (PrintDirType == 1)
                {
                    dirs = printService.GetDirsFromReportList();
                    RBTLTemplateType.Visible = true;
                }
                else
                {
                    dirs = printService.GetDirsFromVoucherList();
                    // A label print (PrintType=VoucherLabelPrint) or the barcode directory selects
                    // the second type item and keeps the list hidden, so the user cannot change
                    // it.
                    if ((!string.IsNullOrEmpty(IsLablePrint) && IsLablePrint == "VoucherLabelPrint") || DefaultName == "InvBarCodeSolution")
                    {
                        RBTLTemplateType.SelectedIndex = 1;
                    }
                    else
                    {
                        RBTLTemplateType.Visible = true;
                    }
                    
                }
                string voucherName = string.Empty;
                if (dirs != null && dirs.Count > 0)
                {
                    foreach (PrintDirDTO dr in dirs)
                    {
                        var item = new ListItem(dr.Title, dr.Name);
                        dto_select.Items.Add(item);
                        // The match ignores case and the last matching directory wins. For
                        // example, DefaultName "saleorder" matches Name "SaleOrder", and
                        // voucherName takes the directory's own casing.
                        if (dr.Name.Equals(DefaultName, StringComparison.CurrentCultureIgnoreCase))
                        {
                            voucherName = dr.Name;
                        }
                    }
                }
                if (voucherName != string.Empty)
                {
                    dto_select.SelectedValue = voucherName;
                }
                // Called directly with null arguments to fill the title and name fields for the
                // initial selection; the handler does not use its arguments.
                dto_select_SelectedIndexChanged(null, null);
                // Exposes the matched directory name to client script as a global variable; it is
                // '' when no directory matched.
                Page.ClientScript.RegisterStartupScript(GetType(), "PrintPage", "var voucherName = '" + voucherName + "'");
            }
        }
        [AjaxMethod]
        public string finish_btn_Click(string voucherName, string templateTitle, string describ,string templtaeType)
        {
            contentTitle_text.Text = templateTitle;
            var printSetting = new PrintWizzardSetting();
            string vouid = voucherName;
            string indentify = "onestepfinished";
            PrintType printType = default(PrintType);
            printSetting.TemplateType = 0;
            // TemplateType starts at 0, and the label text sets it to 3. The barcode check below
            // runs later and so wins with 1. The mobile text only sets target and leaves the type
            // unchanged.
            if(templtaeType == "标签/条码打印模板")
            {
                printSetting.TemplateType = 3;
            }
            if(templtaeType == "移动打印模板")
            {
                printSetting.target = 1;//设置属性为"移动"
            }
            if (vouid == "InvBarCodeSolution")
            {
                printSetting.TemplateType = 1;
            }
            printSetting.Describe = describ;
            printSetting.VoucherName = vouid;

            // The code is the current time as a Windows file time, a count of 100-nanosecond ticks
            // written as decimal digits. Outside system setup the setting is also marked isSelect.
            printSetting.code = DateTime.Now.ToFileTime().ToString();
            if (!IsSystemSetup)
            {
                printSetting.code = DateTime.Now.ToFileTime().ToString(); 
                printSetting.isSelect = true;
            }
 
            bool IscodeExit;//设置编码重复的标识
            // The generated code is checked as a template title for this voucher. If it is already
            // taken, the method returns "" and stores nothing in session.
            if (isnewprint != null)
            {
               IscodeExit=notExistTemplateTitle(vouid, printSetting.code, "and isnewprint=1");
            }
            else
            {
                IscodeExit = notExistTemplateTitle(vouid, printSetting.code,string.Empty);
            }
            if (!IscodeExit)
            {
                return ("");
            }
            printSetting.name = templateTitle;
            // Holds the same value as templateTitle, because that value was written into the
            // hidden box at the start of the method.
            printSetting.templateTitle = contentTitle_text.Text;
            printSetting.isBackup = IsSystemSetup;

            printSetting.printType = printType;
            TPContext.Current.Session["PrintWizzardSetting"] = printSetting;
            int setTemplateType = printSetting.TemplateType;
            // For InvBarCodeSolution the returned type is 3, while the stored setting keeps
            // TemplateType 1.
            if (voucherName == "InvBarCodeSolution")
            {
                setTemplateType = 3;
            }
            // Example: vouid "SaleOrder", describ "abc" and type 0 give
            // "action=onestepfinished&VoucherName=SaleOrder@#$abc@#$0".
            return "action=" + indentify + "&VoucherName=" + vouid + "@#$" + describ + "@#$" + setTemplateType;
        }

        private string getClientScript(string indentify, string vouName, string Describe,int TemplateType)
        {
            var sb = new System.Text.StringBuilder();

            sb.Append("function close(revalue) {");
            sb.Append("if (revalue != undefined) {");
            sb.Append("returnValue = revalue;");
            sb.Append("}");
            sb.Append("frameElement.modalDialog.modal('hide');");
            sb.Append("return false;");
            sb.Append("}");
            sb.Append("returnValue = 'action=" + indentify + "&VoucherName=" + vouName + "@#$" + Describe + "@#$"+ TemplateType+ "';").Append("\r\n");

            sb.Append("window.close();");
            return sb.ToString();
        }

        protected void dto_select_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListItem sourceItem = this.dto_select.SelectedItem;
            if (sourceItem != null)
            {
                this.title_text.Text = sourceItem.Text;
                this.contentTitle_text.Text = sourceItem.Text;//代开模板默认打开后，默认选择的模板
                // Request["sys"] looks beyond the query string. Outside system setup the name
                // becomes a fresh file-time string, and in system setup it becomes the selected
                // directory's value.
                if (Request["sys"] != "1")
                {
                    this.name_text.Text = DateTime.Now.ToFileTime().ToString();
                }
                else
                {
                    this.name_text.Text = sourceItem.Value;
                }
           
            }
        }
    }
}
