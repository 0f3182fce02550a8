/*
 * Builds a six-tab import and export screen entirely in code. Page_PreLoad creates the head, form,
 * hidden field, table, a tab strip with six tabs, a multipage with six page views, three pairs of
 * download and import controls and an exit button, and adds them all to the page. Page_Load reads
 * VoucherName, ImportIsClear and VoucherTitle from the query string. From these it hides tab and
 * page-view pairs, gives each download or import control a voucher name, a title and a clear flag,
 * and registers a window.onload script that calls the client function show. Page_LoadComplete
 * publishes the client IDs of the multipage and the tab strip as replace-text results.
 */
namespace Lanmeria.EAP.RWS.UIP.Portal.Init.Initialization {
    using Lanmeria.EAP.RWS.Base;
    using Lanmeria.EAP.RWS.Base.Contexts;
    using Lanmeria.EAP.RWS.Base.Results;
    using Lanmeria.EAP.RWS.UIP.App_Code;
    using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
    using Lanmeria.EAP.TSystem.Web.UI.WebControls;
    using System;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.CommonInterface.SystemManagement;
    using Ufida.T.SM.AccountInfo.DTO;

    public class InitializationImportExprot : BasePage {
        private readonly HtmlHead Head1 = new HtmlHead { ID = "Head1" };
        private readonly HtmlForm form1 = new HtmlForm { ID = "form1" };
        private readonly HiddenField div_CurrentValue = new HiddenField { ID = "div_CurrentValue" };
        private readonly HtmlTable tabTs = new HtmlTable { ID = "tabTs", CellSpacing = 0, CellPadding = 0 };
        /// <summary>
        /// MultiPageID = "Pages" ties this strip to the Pages multipage by its ID, and
        /// OnClientTabSelected names the client function OnSelected. Tabs1 to Tabs6 pair with
        /// PageView1 to PageView6 in the order they are added.
        /// </summary>
        private readonly Ufida.T.EAP.WebControls.TabStrip Tabs = new Ufida.T.EAP.WebControls.TabStrip { ID = "Tabs", Skin = "Ufida", MultiPageID = "Pages", SelectedIndex = 0, Align = default(Ufida.T.EAP.WebControls.TabStripAlign), Width = new Unit("100%"), Height = new Unit("100%"), BorderWidth = new Unit("0px"), OnClientTabSelected = "OnSelected", MustRenderHtml = true };
        private readonly Ufida.T.EAP.WebControls.Tab Tabs1 = new Ufida.T.EAP.WebControls.Tab { ID = "Tabs1", Width = new Unit("95px") };
        private readonly Ufida.T.EAP.WebControls.Tab Tabs2 = new Ufida.T.EAP.WebControls.Tab { ID = "Tabs2", Width = new Unit("95px") };
        private readonly Ufida.T.EAP.WebControls.Tab Tabs3 = new Ufida.T.EAP.WebControls.Tab { ID = "Tabs3", Width = new Unit("95px") };
        private readonly Ufida.T.EAP.WebControls.Tab Tabs4 = new Ufida.T.EAP.WebControls.Tab { ID = "Tabs4", Width = new Unit("95px") };
        private readonly Ufida.T.EAP.WebControls.Tab Tabs5 = new Ufida.T.EAP.WebControls.Tab { ID = "Tabs5", Width = new Unit("95px") };
        private readonly Ufida.T.EAP.WebControls.Tab Tabs6 = new Ufida.T.EAP.WebControls.Tab { ID = "Tabs6", Width = new Unit("95px") };
        private readonly Ufida.T.EAP.WebControls.MultiPage Pages = new Ufida.T.EAP.WebControls.MultiPage { ID = "Pages", SelectedIndex = 0, Width = new Unit("98%"), Height = new Unit("98%") };
        private readonly Ufida.T.EAP.WebControls.PageView PageView1 = new Ufida.T.EAP.WebControls.PageView { ID = "PageView1", Width = new Unit("98%"), Height = new Unit("98%"), CssClass = "pageCss" };
        private readonly Ufida.T.EAP.WebControls.PageView PageView2 = new Ufida.T.EAP.WebControls.PageView { ID = "PageView2", Width = new Unit("98%"), Height = new Unit("98%"), CssClass = "pageCss" };
        private readonly Ufida.T.EAP.WebControls.PageView PageView3 = new Ufida.T.EAP.WebControls.PageView { ID = "PageView3", Width = new Unit("98%"), Height = new Unit("98%"), CssClass = "pageCss" };
        private readonly Ufida.T.EAP.WebControls.PageView PageView4 = new Ufida.T.EAP.WebControls.PageView { ID = "PageView4", Width = new Unit("98%"), Height = new Unit("98%"), CssClass = "pageCss" };
        private readonly Ufida.T.EAP.WebControls.PageView PageView5 = new Ufida.T.EAP.WebControls.PageView { ID = "PageView5", Width = new Unit("98%"), Height = new Unit("98%"), CssClass = "pageCss" };
        private readonly Ufida.T.EAP.WebControls.PageView PageView6 = new Ufida.T.EAP.WebControls.PageView { ID = "PageView6", Width = new Unit("98%"), Height = new Unit("98%"), CssClass = "pageCss" };
        /// <summary>
        /// The three pairs are configured together in Page_Load. The Group pair gets the voucher
        /// name with "Class" appended, or AccountPeriodBegin. The plain pair gets the voucher
        /// itself, or AccountAuxPeriodBegin. The pair numbered 3 is given a voucher name only for
        /// AccountPeriodBegin.
        /// </summary>
        private readonly InitializationDown InitializationDownGroup = new InitializationDown { ID = "InitializationDownGroup" };
        private readonly InitializationImport InitializationImportGroup = new InitializationImport { ID = "InitializationImportGroup" };
        private readonly InitializationDown InitializationDown = new InitializationDown { ID = "InitializationDown" };
        private readonly InitializationImport InitializationImport = new InitializationImport { ID = "InitializationImport" };
        private readonly InitializationDown InitializationDown3 = new InitializationDown { ID = "InitializationDown3" };
        private readonly InitializationImport InitializationImport3 = new InitializationImport { ID = "InitializationImport3" };
        /// <summary>
        /// The exit button closes through top.onclosetab when the top window defines it, and
        /// otherwise closes the browser window.
        /// </summary>
        private readonly Button ButtExit = new Button { ID = "ButtExit", CssClass = "btn_normal", OnClientClick = "if(top && top.onclosetab){top.onclosetab();}else{window.close()}" };
        /// <summary>
        /// The account-information service is obtained when the page is constructed. Page_Load
        /// reads the IsInventoryClass and IsPartnerClass settings from it.
        /// </summary>
        private AccountInfo aInfo = ServiceFactory.getService<AccountInfo>();
        /// <summary>
        /// Page_Load overwrites this from the query string. The "Person" default is kept only on
        /// the early-return path, where nothing reads it afterwards.
        /// </summary>
        private string VoucherName = "Person";
        /// <summary>
        /// Stays true when ImportIsClear is absent or cannot be parsed as a boolean.
        /// </summary>
        private bool isClear = true;

        /// <summary>
        /// Children are attached before their containers are added: tabs to the strip, and page
        /// views to the multipage. Captions are set from resources after the strip has been added.
        /// </summary>
        protected override void Page_PreLoad() {
            this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { this.Head1 });
            this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { this.form1 });
            this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { this.div_CurrentValue });
            // For AccountPeriodBegin, Page_Load adds a 672px width style to this table so that all
            // six tabs fit.
            tabTs.AddStyle("width: 450px; height: 400;");
            this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { this.tabTs });
            this.Tabs.Tabs.Add(this.Tabs1);
            this.Tabs.Tabs.Add(this.Tabs2);
            this.Tabs.Tabs.Add(this.Tabs3);
            this.Tabs.Tabs.Add(this.Tabs4);
            this.Tabs.Tabs.Add(this.Tabs5);
            this.Tabs.Tabs.Add(this.Tabs6);
            this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { this.Tabs });
            // Tabs5 and Tabs6 reuse the resource keys of Tabs3 and Tabs4, so the default captions
            // repeat. Only the AccountPeriodBegin branch gives the last two tabs their own
            // captions.
            this.Tabs1.Text = this.GetGlobalResourceObject("Account", "Account1140");
            this.Tabs2.Text = this.GetGlobalResourceObject("Account", "Account1132");
            this.Tabs3.Text = this.GetGlobalResourceObject("Account", "Account1131");
            this.Tabs4.Text = this.GetGlobalResourceObject("Account", "Account1141");
            this.Tabs5.Text = this.GetGlobalResourceObject("Account", "Account1131");
            this.Tabs6.Text = this.GetGlobalResourceObject("Account", "Account1141");
            this.Pages.PageViews.Add(this.PageView1);
            this.Pages.PageViews.Add(this.PageView2);
            this.Pages.PageViews.Add(this.PageView3);
            this.Pages.PageViews.Add(this.PageView4);
            this.Pages.PageViews.Add(this.PageView5);
            this.Pages.PageViews.Add(this.PageView6);
            this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { this.Pages });
            this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { this.InitializationDownGroup });
            this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { this.InitializationImportGroup });
            this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { this.InitializationDown });
            this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { this.InitializationImport });
            this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { this.InitializationDown3 });
            this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { this.InitializationImport3 });
            this.ButtExit.Text = this.GetGlobalResourceObject("Common", "CommonExit");
            this.AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { this.ButtExit });
        }

        /// <summary>
        /// Each ReplaceTextResult pairs a placeholder id with the control's generated client ID.
        /// The results are added before the base call so that they are included in the result set
        /// it notifies.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context) {
            //添加输出内容
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "Pages.ClientID", Text = this.Pages.ClientID } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "Tabs.ClientID", Text = this.Tabs.ClientID } });
            //调用基类通知结果集方法
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e) {
            // An Expires value of -1 minutes marks the response as already expired, so the browser
            // asks for a fresh copy instead of reusing a cached one.
            this.Response.Expires = -1;
            // With no VoucherName, only tabs 5 and 6 are hidden. The script calls show(0) and
            // shows the Account1142 message through Talert, and the method returns before any
            // download or import control is configured.
            if (this.Request.QueryString["VoucherName"] == null) {
                this.HiddenFive();
                this.HiddenSix();
                ClientScript.RegisterStartupScript(GetType(), "InitializationImportExprot", "<script>window.onload=function(){show(0);Talert('" + ResourceHelper.GetResourceValue("Account", "Account1142") + "',5)}</script>");
                return;
            }
            this.VoucherName = this.Request.QueryString["VoucherName"];
            // sVisible starts as the voucher name. For Inventory or Partner with class mode on, it
            // becomes the name plus "Class" (for example "Inventory" becomes "InventoryClass") and
            // is given to the Group pair.
            string sVisible = this.VoucherName;
            string body_onload = string.Empty;
            // Convert.ToBoolean accepts "true" or "false" in any letter case. Any other text
            // throws a FormatException, which the empty catch swallows, leaving isClear at true.
            if (this.Request.QueryString["ImportIsClear"] != null) {
                try {
                    this.isClear = Convert.ToBoolean(this.Request.QueryString["ImportIsClear"]);
                }
                catch { }
            }

            // An empty VoucherTitle is treated like a missing one: none of the six controls gets a
            // VoucherTitle assigned.
            string strVoucherFromTitle = this.Request.QueryString["VoucherTitle"] == null ? "" : this.Request.QueryString["VoucherTitle"].ToString();
            if (!string.IsNullOrEmpty(strVoucherFromTitle)) {
                this.InitializationDownGroup.VoucherTitle = strVoucherFromTitle;
                this.InitializationImportGroup.VoucherTitle = strVoucherFromTitle;
                this.InitializationDown.VoucherTitle = strVoucherFromTitle;
                this.InitializationImport.VoucherTitle = strVoucherFromTitle;
                this.InitializationDown3.VoucherTitle = strVoucherFromTitle;
                this.InitializationImport3.VoucherTitle = strVoucherFromTitle;
            }
            // The switch decides which tab pairs stay visible and which show call runs on load.
            // With class mode on, tabs 1 to 4 stay visible and show(1) runs. With class mode off,
            // or for any other voucher name, only tabs 3 and 4 stay visible and show(3) runs.
            // AccountPeriodBegin keeps all six tabs.
            switch (this.VoucherName) {
                case "Inventory":
                    // The setting's Value is converted with Convert.ToInt32, and only 1 enables
                    // class mode. A value that cannot be converted throws, and nothing here
                    // catches it.
                    if (Convert.ToInt32(((AccInformationDTO)this.aInfo.GetAccountInfo("AA", "IsInventoryClass")).Value) == 1) {
                        sVisible = this.VoucherName + "Class";
                        ((Lanmeria.EAP.TSystem.Web.UI.Page)this.InitializationDownGroup).Title = ResourceHelper.GetResourceValue("Account", "Account1140");
                        this.InitializationDownGroup.VoucherName = sVisible;
                        this.InitializationImportGroup.Title = ResourceHelper.GetResourceValue("Account", "Account1132");
                        this.InitializationImportGroup.VoucherName = sVisible;
                        body_onload = "show(1)";
                        this.HiddenFive();
                        this.HiddenSix();
                    } else {
                        this.HiddenOne();
                        this.HiddenTwo();
                        this.HiddenFive();
                        this.HiddenSix();
                        body_onload = "show(3)";
                    }
                    ((Lanmeria.EAP.TSystem.Web.UI.Page)this.InitializationDown).Title = ResourceHelper.GetResourceValue("Account", "Account1131");
                    this.InitializationDown.VoucherName = this.VoucherName;
                    this.InitializationImport.Title = ResourceHelper.GetResourceValue("Account", "Account1141");
                    this.InitializationImport.VoucherName = this.VoucherName;
                    // In the Inventory branch IsClear is set only on InitializationImport. The
                    // Partner branch also sets it on InitializationImportGroup.
                    this.InitializationImport.IsClear = this.isClear;
                    break;
                case "Partner":
                // Mirrors the Inventory case, using the IsPartnerClass setting, and also passes
                // isClear to the Group import.
                if (Convert.ToInt32(((AccInformationDTO)this.aInfo.GetAccountInfo("AA", "IsPartnerClass")).Value) == 1) {
                        sVisible = this.VoucherName + "Class";
                        ((Lanmeria.EAP.TSystem.Web.UI.Page)this.InitializationDownGroup).Title = ResourceHelper.GetResourceValue("Account", "Account1140");
                        this.InitializationDownGroup.VoucherName = sVisible;
                        this.InitializationImportGroup.Title = ResourceHelper.GetResourceValue("Account", "Account1132");
                        this.InitializationImportGroup.VoucherName = sVisible;
                        this.InitializationImportGroup.IsClear = this.isClear;
                        body_onload = "show(1)";
                        this.HiddenFive();
                        this.HiddenSix();
                    } else {
                        this.HiddenOne();
                        this.HiddenTwo();
                        this.HiddenFive();
                        this.HiddenSix();
                        body_onload = "show(3)";
                    }
                    ((Lanmeria.EAP.TSystem.Web.UI.Page)this.InitializationDown).Title = ResourceHelper.GetResourceValue("Account", "Account1131");
                    this.InitializationDown.VoucherName = this.VoucherName;
                    this.InitializationImport.Title = ResourceHelper.GetResourceValue("Account", "Account1141");
                    this.InitializationImport.VoucherName = this.VoucherName;
                    this.InitializationImport.IsClear = this.isClear;
                    break;
                case "AccountPeriodBegin":
                    // Only this branch widens the table and uses all six tabs.
                    this.tabTs.Style.Add("Width", "672px");

                    string skm = ResourceHelper.GetResourceValue("Account", "Account2073");
                    string putonghe = ResourceHelper.GetResourceValue("Account", "Account2074");
                    string year = ResourceHelper.GetResourceValue("Account", "Account2070");
                    string month = ResourceHelper.GetResourceValue("Account", "Account2071");
                    string enum4 = ResourceHelper.GetResourceValue("Account", "Account2072");
                    // Tabs 1, 3 and 5 start with the Account2073 text, and tabs 2, 4 and 6 start
                    // with the Account2074 text. The pairs 1–2, 3–4 and 5–6 end with the
                    // Account2070, Account2071 and Account2072 texts.
                    this.Tabs1.Text = skm + year;
                    this.Tabs2.Text = putonghe + year;
                    this.Tabs3.Text = skm + month;
                    this.Tabs4.Text = putonghe + month;
                    this.Tabs5.Text = skm + enum4;
                    this.Tabs6.Text = putonghe + enum4;
                    // These voucher names are fixed rather than taken from the query string, and
                    // no titles are set in this branch. InitializationDown3 and
                    // InitializationImport3 receive a voucher name only here.
                    this.InitializationDownGroup.VoucherName = "AccountPeriodBegin";
                    this.InitializationImportGroup.VoucherName = "AccountPeriodBegin";
                    this.InitializationImportGroup.IsClear = this.isClear;
                    this.InitializationDown.VoucherName = "AccountAuxPeriodBegin";
                    this.InitializationImport.VoucherName = "AccountAuxPeriodBegin";
                    this.InitializationImport.IsClear = this.isClear;
                    this.InitializationDown3.VoucherName = "AccountAuxPeriodBeginDetail";
                    this.InitializationImport3.VoucherName = "AccountAuxPeriodBeginDetail";
                    this.InitializationImport3.IsClear = this.isClear;
                    // Nothing is hidden in this branch, and the load script calls show(5) and then
                    // show(6).
                    body_onload = "show(5);show(6)";
                    break;
                // Any other voucher name, such as "Person", keeps only tabs 3 and 4, using the
                // same setup as the class-off branches.
                default:
                    this.HiddenOne();
                    this.HiddenTwo();
                    this.HiddenFive();
                    this.HiddenSix();
                    ((Lanmeria.EAP.TSystem.Web.UI.Page)this.InitializationDown).Title = ResourceHelper.GetResourceValue("Account", "Account1131");
                    this.InitializationDown.VoucherName = this.VoucherName;
                    this.InitializationImport.Title = ResourceHelper.GetResourceValue("Account", "Account1141");
                    this.InitializationImport.VoucherName = this.VoucherName;
                    this.InitializationImport.IsClear = this.isClear;
                    body_onload = "show(3)";
                    break;
            }
            // Every branch of the switch sets body_onload, so the handler is never empty. The
            // script tags are written into the string itself, because no addScriptTags argument is
            // passed.
            ClientScript.RegisterStartupScript(GetType(), "onload", "<script>window.onload = function(){" + body_onload + "}</script>");
        }

        /// <summary>
        /// 隐藏第一页控件
        /// </summary>
        public void HiddenOne() {
            ((Lanmeria.EAP.TSystem.Web.UI.Control)this.Tabs1).Visible = false;
            ((Lanmeria.EAP.TSystem.Web.UI.Control)this.PageView1).Visible = false;
        }

        /// <summary>
        /// 隐藏第二页控件
        /// </summary>
        public void HiddenTwo() {
            ((Lanmeria.EAP.TSystem.Web.UI.Control)this.Tabs2).Visible = false;
            ((Lanmeria.EAP.TSystem.Web.UI.Control)this.PageView2).Visible = false;
        }

        /// <summary>
        /// 隐藏第三页控件
        /// </summary>
        public void HiddenThree() {
            ((Lanmeria.EAP.TSystem.Web.UI.Control)this.Tabs3).Visible = false;
            ((Lanmeria.EAP.TSystem.Web.UI.Control)this.PageView3).Visible = false;
        }

        /// <summary>
        /// 隐藏第四页控件
        /// </summary>
        public void HiddenFour() {
            ((Lanmeria.EAP.TSystem.Web.UI.Control)this.Tabs4).Visible = false;
            ((Lanmeria.EAP.TSystem.Web.UI.Control)this.PageView4).Visible = false;
        }

        /// <summary>
        /// 隐藏第五页控件
        /// </summary>
        public void HiddenFive() {
            ((Lanmeria.EAP.TSystem.Web.UI.Control)this.Tabs5).Visible = false;
            ((Lanmeria.EAP.TSystem.Web.UI.Control)this.PageView5).Visible = false;
        }

        /// <summary>
        /// 隐藏第六页控件
        /// </summary>
        public void HiddenSix() {
            ((Lanmeria.EAP.TSystem.Web.UI.Control)this.Tabs6).Visible = false;
            ((Lanmeria.EAP.TSystem.Web.UI.Control)this.PageView6).Visible = false;
        }
    }
}
