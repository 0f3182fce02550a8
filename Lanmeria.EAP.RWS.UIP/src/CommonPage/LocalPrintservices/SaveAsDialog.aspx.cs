/*
 * Runs a "save as" dialog for a print template. Page_PreLoad builds the form: a title box, a
 * description area, a hidden description field, a three-option template-type list and a
 * template-number box. Page_Load fills it from query parameters and an existing template, and on
 * postback stores a PrintWizzardSetting in session and returns "name,title" to the opener through
 * a script that closes the window. The Ajax methods let the client check title and name
 * availability, encode a name, and build the same session setting without a postback. Option index
 * 1 means template type 3, index 2 means target 1, and index 0 means type 0 with target 0.
 */
using System;
using Ufida.T.EAP.Print.Controller;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.UIP.Base;
using Lanmeria.EAP.RWS.Base;
using Ufida.T.EAP.Print.Interface;
using Ufida.T.EAP.Utils.Security;
using Ufida.T.EAP.DataStruct.Context;
using Lanmeria.EAP.TSystem.Web.UI;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.LocalPrintservices
{
    [AjaxNamespace("printservices_SaveAsDialog")]
    public class SaveAsDialog : BasePage
    {
        /// <summary>
        /// Holds the form. It is hidden with display none once a save has been handled.
        /// </summary>
        private readonly HtmlGenericControl themaindiv =
            new HtmlGenericControl("div") { ID = "themaindiv" };

        private readonly Label Label_title =
            new Label { ID = "Label_title", Text = "模板名称：" };

        private readonly HtmlInputText title_txt = new HtmlInputText { ID = "title_txt", MaxLength = 20 };

        private readonly HtmlTextArea describe = new HtmlTextArea { ID = "describe" };
        /// <summary>
        /// Postback and SaveAsTemplate read the description from this field, not from the text
        /// area, so client script must copy it over before submitting.
        /// </summary>
        private readonly HiddenField hiddescribe = new HiddenField { ID = "hiddescribe" };

        /// <summary>
        /// Created hidden. Page_Load shows it for every voucher except InvBarCodeSolution.
        /// </summary>
        private readonly RadioButtonList RBTLTemplateType =
            new RadioButtonList
            {
                ID = "RBTLTemplateType",
                RepeatDirection = RepeatDirection.Horizontal,
                Visible = false,
                Enabled = true
            };

        private readonly HtmlInputButton ok_btn = new HtmlInputButton { ID = "ok_btn", Value = "确定" };
        private readonly HtmlInputButton cancel_btn = new HtmlInputButton { ID = "cancel_btn", Value = "取消" };

        private readonly HtmlGenericControl theSysDiv =
            new HtmlGenericControl("div") { ID = "theSysDiv" };
        /// <summary>
        /// Shown only when the query has sys=1. Otherwise Page_Load hides it and fills the number
        /// with a file time.
        /// </summary>
        private readonly Label label_name = new Label { ID = "label_name", Text = "模板编号:" };
        private readonly HtmlInputText name_txt = new HtmlInputText { ID = "name_txt", MaxLength = 20 };

        private IPrintService printService = ServiceFactory.getService() as IPrintService;
        protected override void Page_PreLoad()
        {
            AddControls(themaindiv);
            Label_title.Font.Bold = true;
            AddControls(Label_title);
            title_txt.AddStyle("width: 350px;");
            AddControls(title_txt);
            describe.AddStyle("width: 350px; height: 250px;");
            AddControls(describe);
            AddControls(hiddescribe);
            AddControls(RBTLTemplateType);
            // Index 0 starts selected, so a request with no preselection keeps type 0 and target
            // 0.
            var rd = new ListItem
            {
                Selected = true
            };
            RBTLTemplateType.Items.Add(rd);
            var rd1 = new ListItem();

            RBTLTemplateType.Items.Add(rd1);

            var rd2 = new ListItem();

            RBTLTemplateType.Items.Add(rd2);
            AddControls(RBTLTemplateType);
            ok_btn.Attributes["class"] = "btn_normal big";
            AddControls(ok_btn);
            cancel_btn.Attributes["class"] = "btn_normal big";
            AddControls(cancel_btn);
            AddControls(theSysDiv);
            AddControls(label_name);
            AddControls(name_txt);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Adds a result that pairs the literal token Request["vouchername"] with the request's
            // vouchername value.
            context.AddResults(new ReplaceTextResult
            {
                Id = "Request[\"vouchername\"]",
                Text = Request["vouchername"]
            });

            base.Page_LoadComplete(context);
        }

        [AjaxMethod]
        public bool notExistTemplateTitle(string voucherName,string title, bool isNewPrint = false)
        {
            bool exist;

            // With isNewPrint set, the extra filter limits the title search to new-print
            // templates. The method returns true when the title is free.
            if (!isNewPrint)
            {
                exist = printService.HasTheTemplateByTitle(voucherName, title);
            }
            else
            {
                exist = printService.HasTheTemplateByTitle(voucherName, title, "and isnewprint=1");
            }
            
            return !exist;
        }

        [AjaxMethod]
        public bool notExistTemplateName(string name)
        {
            // True when no template has this name.
            return (null == printService.GetTemplateByTemplateName(name));
        }

        [AjaxMethod]
        public string GetSafeName(string name)
        {
            // Null or empty input returns an empty string. Anything else goes through
            // HttpInterceptor.HtmlEncode.
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }

            return HttpInterceptor.HtmlEncode(name);
        }

        public string ThemeName
        {
            get
            {
                // Throws when the session has no Skin entry.
                return TPContext.Current.Session["Skin"].ToString();
            }
        }
        
        protected void Page_Load(object sender, EventArgs e)
        {
            Title = GetGlobalResourceObject("Voucher", "Voucher_PrintSaveAsTitle") + string.Empty;
			//新增按钮资源
			cancel_btn.Value = GetGlobalResourceObject("Common", "CommonCancel") + string.Empty;
			ok_btn.Value = GetGlobalResourceObject("Common", "CommonOK") + string.Empty;
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(SaveAsDialog));
            if (Request.QueryString["sys"] != "1")
            {
                label_name.Visible = false;
                // Without sys=1 the template number is the current file time, a count of
                // 100-nanosecond ticks, so the user never types it.
                name_txt.Value = DateTime.Now.ToFileTime().ToString();
                theSysDiv.Style.Add(HtmlTextWriterStyle.Visibility, "hidden");
            }
            if (Request.QueryString["templateid"] != null)
            {
                // When a template id is given, its description is copied into the form and the
                // template type list is preselected from it.
                var ne = printService.GetTemplateByID(Request.QueryString["templateid"].ToString());
                describe.Value = ne.Describe;
                if (ne.TemplateType == 3)
                {
                    // A type-3 template selects index 1 on first load, unless the query asks for
                    // type "report" or "1". In that case index 0 stays selected.
                    if (!IsPostBack && Request.QueryString["type"] != "report" && Request.QueryString["type"] != "1")
                    {
                        RBTLTemplateType.SelectedIndex = 1;
                    }
                }
                else
                {
                    if (!IsPostBack)
                    {
                        // Other templates select index 2 only when their Target is 1, again only
                        // on first load so a posted choice is not overwritten.
                        if (ne.Target == 1)
                        {
                            RBTLTemplateType.SelectedIndex = 2;
                        }
                    }
                }
            }
            if (Request.QueryString["vouchername"] != "InvBarCodeSolution")
            {
                RBTLTemplateType.Visible = true;
            }
            if (IsPostBack)
            {
                var pws = new PrintWizzardSetting();
                // Maps the posted choice with the same rule as SaveAsTemplate. For example, index
                // 2 gives TemplateType 0 and target 1.
                pws.TemplateType = RBTLTemplateType.SelectedIndex == 1
                    ? 3
                    : 0;
                if (RBTLTemplateType.SelectedIndex == 2)
                {
                    pws.target = 1;
                }
                else
                {
                    pws.target = 0;
                }
                pws.Describe = hiddescribe.Value;
                pws.isSelect = true;
                pws.isBackup = false; //　是否备份 false不备份
                pws.name = name_txt.Value;
                pws.code = DateTime.Now.ToFileTime().ToString();
                // VoucherName receives the title box value, not the vouchername query value.
                pws.VoucherName = title_txt.Value;
                TPContext.Current.Session["PrintWizzardSetting"] = pws;
                themaindiv.Style.Add(HtmlTextWriterStyle.Display, "none");
                // The encoded number and title, joined by a comma, become the dialog's returnValue
                // before the window closes. For example, number 42 and title "A" return "42,A".
                var strjs = "var returnStr=\"" + System.Web.HttpUtility.JavaScriptStringEncode(name_txt.Value) + "," + System.Web.HttpUtility.JavaScriptStringEncode(title_txt.Value) + "\";\r\n  returnValue =returnStr; \r\n window.close();";
                Page.ClientScript.RegisterClientScriptBlock(typeof(string), "saveOK", strjs, true);
            }

            // defaultIndex carries the list selection as it stands after the preselection and
            // postback steps. A type-3 template opened with no type parameter gives '1'.
            Page.ClientScript.RegisterStartupScript(
                typeof (string), 
                "saveOK", 
                string.Format(" var voucherName = '{0}';var templateName = '{1}';var defaultIndex = '{2}';",
                    System.Web.HttpUtility.JavaScriptStringEncode(Request.QueryString["vouchername"]),
                    DateTime.Now.ToFileTime().ToString(),
                    RBTLTemplateType.SelectedIndex),
                true);
        }

        [AjaxMethod]
        public string SaveAsTemplate(string templateName, string templateTile, string selectIndex, string describ)
        {
            var pws = new PrintWizzardSetting();
            // int.Parse throws on text that is not a number. Any value other than 1 or 2 falls
            // through to type 0 and target 0.
            pws.TemplateType = int.Parse(selectIndex) == 1
                ? 3
                : 0;
            if (int.Parse(selectIndex) == 2)
            {
                pws.target = 1;
            }
            else
            {
                pws.target = 0;
            }
            pws.Describe = describ;
            pws.isSelect = true;
            pws.isBackup = false; //　是否备份 false不备份
            pws.name = templateName;
            pws.code = DateTime.Now.ToFileTime().ToString();
            pws.VoucherName = templateTile;
            TPContext.Current.Session["PrintWizzardSetting"] = pws;
            themaindiv.Style.Add(HtmlTextWriterStyle.Display, "none");
            // Returns the same "name,title" shape the postback script hands back, without
            // encoding.
            return templateName + "," + templateTile;
        }
    }
}
