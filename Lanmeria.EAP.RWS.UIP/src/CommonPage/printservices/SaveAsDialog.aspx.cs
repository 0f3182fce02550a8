/*
 * Shows a dialog for saving a print template under a new title, name and description. The
 * constructor creates every control and the print service; Page_PreLoad styles the controls, adds
 * them to the page and seeds three unlabeled radio options. Page_Load sets the texts and
 * preselects an option from the template being copied. On postback it stores a PrintWizzardSetting
 * in the session and emits script that returns "name,title" and closes the window. SaveAsTemplate
 * does the same through Ajax. In both paths option 1 maps to TemplateType 3, option 2 to target 1,
 * and anything else to TemplateType 0 with target 0.
 */
namespace Lanmeria.EAP.RWS.UIP.CommonPage.printservices
{
    using AjaxPro;
    using Lanmeria.EAP.RWS.Base;
    using Lanmeria.EAP.RWS.Base.Contexts;
    using Lanmeria.EAP.RWS.Base.Results;
    using Lanmeria.EAP.RWS.UIP.Properties;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
    using Lanmeria.EAP.TSystem.Web.UI.WebControls;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.Print.Controller;
    using Ufida.T.EAP.Print.DTO;
    using Ufida.T.EAP.Print.Interface;
    using Ufida.T.EAP.UIP.Base;
    using Ufida.T.EAP.Utils.Security;
    using System;

    [AjaxNamespace("printservices_SaveAsDialog")]
    public class SaveAsDialog : BasePage
    {
        /// <summary>
        /// Readonly controls can only be assigned in the constructor, which creates each one before
        /// Page_PreLoad styles it and adds it.
        /// </summary>
        private readonly HtmlGenericControl themaindiv;
        private readonly Label Label_title;
        private readonly HtmlInputText title_txt;
        private readonly HtmlTextArea describe;
        private readonly HiddenField hiddescribe;
        private readonly RadioButtonList RBTLTemplateType;
        private readonly HtmlInputButton ok_btn;
        private readonly HtmlInputButton cancel_btn;
        private readonly HtmlGenericControl theSysDiv;
        private readonly Label label_name;
        private readonly HtmlInputText name_txt;
        private IPrintService printService;

        protected override void Page_PreLoad()
        {
            this.AddControls(themaindiv);
            Label_title.Font.Bold = true;
            this.AddControls(Label_title);
            title_txt.AddStyle("width: 350px;");
            this.AddControls(title_txt);
            describe.AddStyle("width: 350px; height: 250px;");
            this.AddControls(describe);
            this.AddControls(hiddescribe);
            this.AddControls(RBTLTemplateType);
            // The three options carry no text here. The first is selected, so SelectedIndex starts
            // at 0 unless it is preselected later or changed on postback.
            var listitem = new ListItem();
            listitem.Selected = true;
            RBTLTemplateType.Items.Add(listitem);
            var listitem2 = new ListItem();
            RBTLTemplateType.Items.Add(listitem2);
            var listitem3 = new ListItem();
            RBTLTemplateType.Items.Add(listitem3);
            this.AddControls(RBTLTemplateType);
            ok_btn.Attributes["class"] = "btn_normal big";
            this.AddControls(ok_btn);
            cancel_btn.Attributes["class"] = "btn_normal big";
            this.AddControls(cancel_btn);
            this.AddControls(theSysDiv);
            this.AddControls(label_name);
            this.AddControls(name_txt);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // The result pairs the literal placeholder text Request["vouchername"] with the
            // request's value. It is added before the base call so that the base processing
            // receives it.
            context.AddResults(new[] { new ReplaceTextResult { Id = "Request[\"vouchername\"]", Text = Request["vouchername"] } });
            base.Page_LoadComplete(context);
        }

        [AjaxMethod]
        public bool notExistTemplateTitle(string voucherName, string title, bool isNewPrint = false)
        {
            bool titleExists;
            if (!isNewPrint)
            {
                titleExists = printService.HasTheTemplateByTitle(voucherName, title);
            }
            else
            {
                titleExists = printService.HasTheTemplateByTitle(voucherName, title, "and isnewprint=1");
            }

            return !titleExists;
        }

        [AjaxMethod]
        public bool notExistTemplateName(string name)
        {
            var printDto = printService.GetTemplateByTemplateName(name);
            return printDto == null;
        }

        [AjaxMethod]
        public string GetSafeName(string name)
        {
            // Null or empty input gives an empty string; any other input is HTML-encoded by
            // HttpInterceptor.
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }
            return HttpInterceptor.HtmlEncode(name);
        }

        public string ThemeName
        {
            // Reads the session's "Skin" entry through ToString.
            get { return Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["Skin"].ToString(); }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Title = GetGlobalResourceObject("Voucher", "Voucher_PrintSaveAsTitle") + string.Empty;
            cancel_btn.Value = GetGlobalResourceObject("Common", "CommonCancel") + string.Empty;
            ok_btn.Value = GetGlobalResourceObject("Common", "CommonOK") + string.Empty;
            Utility_RWS.RegisterTypeForAjax(typeof(SaveAsDialog));
            // Unless the caller passes sys=1, the name label is hidden and the name is filled with
            // a file-time string. The sys div is hidden through visibility, so it still takes up
            // layout space.
            if (Request.QueryString["sys"] != "1")
            {
                label_name.Visible = false;
                name_txt.Value = DateTime.Now.ToFileTime().ToString();
                theSysDiv.Style.Add(HtmlTextWriterStyle.Visibility,"hidden");
            }
            if (Request.QueryString["templateid"] != null)
            {
                PrintTemplateDTO templateDTO = printService.GetTemplateByID(Request.QueryString["templateid"].ToString());
                describe.Value = templateDTO.Describe;
                // On first load a type-3 template preselects the second option unless the caller
                // says the type is "report" or "1"; other templates preselect the third option when
                // their target is 1.
                if (templateDTO.TemplateType == 3)
                {
                    if (!IsPostBack && Request.QueryString["type"] != "report" && Request.QueryString["type"] != "1")
                    {
                        RBTLTemplateType.SelectedIndex = 1;
                    }
                }
                else if (!IsPostBack)
                {
                    if (templateDTO.Target == 1)
                    {
                        RBTLTemplateType.SelectedIndex = 2;
                    }
                }
            }
            // The constructor starts the list invisible, so the option stays hidden only for
            // InvBarCodeSolution.
            if (Request.QueryString["vouchername"] != "InvBarCodeSolution")
            {
                RBTLTemplateType.Visible = true;
            }
            if (IsPostBack)
            {
                
                PrintWizzardSetting printWizzardSetting = new PrintWizzardSetting();
                // Example: SelectedIndex 2 gives TemplateType 0 with target 1; index 1 gives
                // TemplateType 3 with target 0; index 0 gives 0 and 0.
                printWizzardSetting.TemplateType = RBTLTemplateType.SelectedIndex == 1 ? 3 : 0;
                if (RBTLTemplateType.SelectedIndex == 2)
                {
                    printWizzardSetting.target = 1;
                }
                else {
                    printWizzardSetting.target = 0;
                }
                // The description is taken from the hidden field, not from the describe text area.
                printWizzardSetting.Describe = this.hiddescribe.Value;
                printWizzardSetting.isSelect = true;
                printWizzardSetting.isBackup = false;
                printWizzardSetting.name = name_txt.Value;
                printWizzardSetting.code = DateTime.Now.ToFileTime().ToString();
                // VoucherName receives the title text, not the voucher name from the query string.
                printWizzardSetting.VoucherName = title_txt.Value;
                //打印参数的临时变量
                Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["PrintWizzardSetting"] = printWizzardSetting;
                themaindiv.Style.Add(HtmlTextWriterStyle.Display, "none");
                
                // Both values are JavaScript-encoded and joined with a comma. The script hands
                // them to the opener through returnValue and closes the dialog.
                String script = "var returnStr=\"" + System.Web.HttpUtility.JavaScriptStringEncode(name_txt.Value) + "," + System.Web.HttpUtility.JavaScriptStringEncode(title_txt.Value) + "\";\r\n  " +
                                     "returnValue =returnStr; \r\n window.close();";
                Page.ClientScript.RegisterClientScriptBlock(typeof(string), "saveOK", script, true);
            }

            // defaultIndex reports the option selected after the preselection and postback
            // handling above, and templateName is a fresh file-time string.
            Page.ClientScript.RegisterStartupScript(typeof(string), "saveOK", string.Format(" var voucherName = '{0}';var templateName = '{1}';var defaultIndex = '{2}';", System.Web.HttpUtility.JavaScriptStringEncode(Request.QueryString["vouchername"]), DateTime.Now.ToFileTime().ToString(),RBTLTemplateType.SelectedIndex), true);
        }

        [AjaxMethod]
        public string SaveAsTemplate(string templateName, string templateTile, string selectIndex, string describ)
        {
            PrintWizzardSetting printWizzardSetting = new PrintWizzardSetting();
            // int.Parse throws a FormatException for a non-numeric selectIndex. Otherwise "1"
            // gives TemplateType 3 and "2" gives target 1, the same mapping as on postback.
            printWizzardSetting.TemplateType = int.Parse(selectIndex) == 1 ? 3 : 0;
            if (int.Parse(selectIndex) == 2)
            {
                printWizzardSetting.target = 1;
            }
            else
            {
                printWizzardSetting.target = 0;
            }
            printWizzardSetting.Describe = describ;
            printWizzardSetting.isSelect = true;
            printWizzardSetting.isBackup = false;
            printWizzardSetting.name = templateName;
            printWizzardSetting.code = DateTime.Now.ToFileTime().ToString();
            printWizzardSetting.VoucherName = templateTile;
            //打印参数的临时变量
            Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["PrintWizzardSetting"] = printWizzardSetting;
          
            themaindiv.Style.Add(HtmlTextWriterStyle.Display, "none");
            // Returns the same "name,title" pair that the postback script hands back.
            return templateName + "," + templateTile;
        }

        public SaveAsDialog()
        {
            // Both text inputs are limited to 20 characters, and the radio list starts invisible
            // until Page_Load shows it.
            this.themaindiv = new HtmlGenericControl("div") { ID = "themaindiv" };
            this.Label_title = new Label()
            {
                ID = "Label_title",
                Text = Resources.print_textview_setbill
            };
             this.title_txt = new HtmlInputText()
            {
                ID = "title_txt",
                MaxLength = 20
            };
             this.describe = new HtmlTextArea()
            {
                ID = "describe"
            };
             this.hiddescribe = new HiddenField()
            {
                ID = "hiddescribe"
            };
             this.RBTLTemplateType = new RadioButtonList()
            {
                ID = "RBTLTemplateType",
                RepeatDirection = RepeatDirection.Vertical,
                Visible = false,
                Enabled = true,
            };
             this.ok_btn = new HtmlInputButton()
            {
                ID = "ok_btn",
                Value = "确定"
            };
             this.cancel_btn = new HtmlInputButton()
            {
                ID = "cancel_btn",
                Value = "取消"
            };
             this.theSysDiv = new HtmlGenericControl("div") { ID = "theSysDiv" };
             this.label_name = new Label()
            {
                ID = "label_name",
                Text = Resources.print_textview_billnum
            };
             this.name_txt = new HtmlInputText()
            {
                ID = "name_txt",
                MaxLength = 20
            };
            // The as cast leaves printService null if the factory's object does not implement
            // IPrintService.
            printService = ServiceFactory.getService() as IPrintService;
        }
    }
}
