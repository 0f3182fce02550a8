/*
 * Serves the outsourced price settings page: it creates a stylesheet link and a set of menu
 * hyperlinks, fills their texts, and hands labels and field values to the client as text
 * replacements by element id. Page_PreLoad adds the controls. Page_Load then sets the link texts
 * and switches the labels to per-process wording when the account's "Process" pricing option is
 * on. It also reads the skin and, on the first request only, resolves the links against the user's
 * menu rights. Page_LoadComplete runs after Page_Load and sends the values Page_Load left in the
 * fields. PagePreCheck is an Ajax method that validates a request URL and menu code and returns an
 * error text, "SessionError" or an empty string.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Ufida.T.AA.Interface.PriceStrategy;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Privilege;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Util;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.SM.Login.UIP;
using Ufida.T.UIP.Util;

using Context = Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.DTO.AccountProcess;
using Ufida.T.SM.Interface;

namespace Lanmeria.EAP.RWS.UIP.BaseInfo.PriceSettings
{
    [AjaxNamespace("UA_PriceSettings_OutSourcedPriceSettings")]
    public partial class OutSourcedPriceSettings : PageAspx
    {
        /// <summary>
        /// Holds a default until Page_Load replaces it with the session's skin; it feeds both the
        /// "currSkin" replacement and the stylesheet path.
        /// </summary>
        public string currSkin = "Ufida";

        /// <summary>
        /// Its Href is set in Page_Load only on the first request, but Page_LoadComplete also sends
        /// "transitionColorCss.href" on every request.
        /// </summary>
        private readonly HtmlLink transitionColorCss = new HtmlLink() { ID = "transitionColorCss" };

        /// <summary>
        /// CSS display value for the process part of the page, "none" unless Page_Load turns it to
        /// "block".
        /// </summary>
        protected string IsdisplayProcess = "none";

        /// <summary>
        /// This label and the next one keep their per-supplier, per-inventory wording unless
        /// Page_Load swaps in the per-process versions.
        /// </summary>
        protected string trackLebalText = "以委外费用单价格为准，分供应商分存货自动跟踪记录";

        protected string highestOutsourcedPriceText = "不同委外供应商不同存货不同的最高委外价？";

        /// <summary>
        /// Each link ID encodes a menu code between its first and second underscore, which
        /// InitLinks extracts, so "hl_AA4001_6" and "hl_AA4001_1" are both checked against AA4001;
        /// the trailing suffix lets one menu back several links.
        /// </summary>
        private readonly HyperLink hl_AA4009 = new HyperLink() { ID = "hl_AA4009", NavigateUrl = "#" };

        private readonly HyperLink hl_AA4001_6 = new HyperLink() { ID = "hl_AA4001_6", NavigateUrl = "#" };

        private readonly HyperLink hl_AA1111_1 = new HyperLink() { ID = "hl_AA1111_1", NavigateUrl = "#" };

        private readonly HyperLink hl_AA5007 = new HyperLink() { ID = "hl_AA5007", NavigateUrl = "#" };

        private readonly HyperLink hl_SYS0404 = new HyperLink() { ID = "hl_SYS0404", NavigateUrl = "#" };

        private readonly HyperLink hl_AA4001_1 = new HyperLink() { ID = "hl_AA4001_1", NavigateUrl = "#" };

        private readonly HyperLink hl_AA4009_1 = new HyperLink() { ID = "hl_AA4009_1", NavigateUrl = "#" };

        private readonly HyperLink hl_AA1111_2 = new HyperLink() { ID = "hl_AA1111_2", NavigateUrl = "#" };

        private readonly HyperLink hl_AA4004_2 = new HyperLink() { ID = "hl_AA4004_2", NavigateUrl = "#" };

        /// <summary>
        /// Adds the stylesheet link and every hyperlink before Page_Load runs, which is where their
        /// texts and, on the first request, their URLs are set.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(transitionColorCss);
            this.AddControls(hl_AA4009);
            this.AddControls(hl_AA4001_6);
            this.AddControls(hl_AA1111_1);
            this.AddControls(hl_AA5007);
            this.AddControls(hl_SYS0404);
            this.AddControls(hl_AA4001_1);
            this.AddControls(hl_AA4009_1);
            this.AddControls(hl_AA1111_2);
            this.AddControls(hl_AA4004_2);
        }

        /// <summary>
        /// Sends each label to the client under its element id; the resource texts come from the
        /// "AA" class, and the field values are whatever Page_Load set, which is why this must run
        /// after it. The base call comes last.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult { Id = "AA4030_001", Text = GetGlobalResourceObject("AA", "AA4030_001") });
            context.AddResults(new ReplaceTextResult { Id = "currSkin", Text = currSkin });
            context.AddResults(new ReplaceTextResult { Id = "AA4030_003", Text = GetGlobalResourceObject("AA", "AA4030_003") });

            context.AddResults(new ReplaceTextResult { Id = "AA4030_004", Text = GetGlobalResourceObject("AA", "AA4030_004") });
            context.AddResults(new ReplaceTextResult { Id = "AA4030_005", Text = GetGlobalResourceObject("AA", "AA4030_005") });
            context.AddResults(new ReplaceTextResult { Id = "AA4030_006", Text = GetGlobalResourceObject("AA", "AA4030_006") });
            context.AddResults(new ReplaceTextResult { Id = "AA4030_007", Text = GetGlobalResourceObject("AA", "AA4030_007") });

            context.AddResults(new ReplaceTextResult { Id = "AA4030_008", Text = GetGlobalResourceObject("AA", "AA4030_008") });
            context.AddResults(new ReplaceTextResult { Id = "trackLebalText", Text = trackLebalText});
            context.AddResults(new ReplaceTextResult { Id = "AA4030_010", Text = GetGlobalResourceObject("AA", "AA4030_010") });
            context.AddResults(new ReplaceTextResult { Id = "AA4030_011", Text = GetGlobalResourceObject("AA", "AA4030_011") });

            // Sent as text, so the markup receives the literal "none" or "block".
            context.AddResults(new ReplaceTextResult { Id = "IsdisplayProcess", Text = IsdisplayProcess });
            context.AddResults(new ReplaceTextResult { Id = "AA4030_013", Text = GetGlobalResourceObject("AA", "AA4030_013") });
            context.AddResults(new ReplaceTextResult { Id = "AA4030_015", Text = GetGlobalResourceObject("AA", "AA4030_015") });
            context.AddResults(new ReplaceTextResult { Id = "AA4030_017", Text = GetGlobalResourceObject("AA", "AA4030_017") });

            context.AddResults(new ReplaceTextResult { Id = "AA4030_018", Text = GetGlobalResourceObject("AA", "AA4030_018") });
            context.AddResults(new ReplaceTextResult { Id = "highestOutsourcedPriceText", Text = highestOutsourcedPriceText });
            context.AddResults(new ReplaceTextResult { Id = "AA4030_022", Text = GetGlobalResourceObject("AA", "AA4030_022") });
            context.AddResults(new ReplaceTextResult { Id = "AA4030_023", Text = GetGlobalResourceObject("AA", "AA4030_023") });

            context.AddResults(new ReplaceTextResult { Id = "AA4030_024", Text = GetGlobalResourceObject("AA", "AA4030_024") });
            // Recomputed from currSkin on every request, postbacks included, unlike the Href that
            // Page_Load sets only on the first request.
            context.AddResults(new ReplaceTextResult { Id = "transitionColorCss.href", Text = currSkin + "/css/style.css" });
            base.Page_LoadComplete(context);
        }

        #region Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            // When the "Process" pricing option converts to true, the process section is shown and
            // both labels switch to the wording that also splits by process.
            if (Convert.ToBoolean(ServiceFactory.getService<IAccountOptionService>().GetAccValue<PricingOptions>("Process")))
            {
                IsdisplayProcess = "block";
                trackLebalText = " 以委外费用单价格为准，分供应商分存货分工序自动跟踪记录";
                highestOutsourcedPriceText = "不同委外供应商不同存货不同工序不同的最高委外价？";
            }

            hl_AA5007.Text = GetGlobalResourceObject("AA", "AA4030_014").ToString();
            hl_SYS0404.Text = GetGlobalResourceObject("AA", "AA4030_016").ToString();
            hl_AA4001_1.Text = GetGlobalResourceObject("AA", "AA4030_019").ToString();

            hl_AA4009_1.Text = "设置供应商的最高委外价";
            hl_AA4009.Text = GetGlobalResourceObject("AA", "AA4030_007").ToString();

            hl_AA4004_2.Text = GetGlobalResourceObject("AA", "AA4030_025").ToString();

            hl_AA4001_6.Text = "设置存货委外价";
            hl_AA1111_1.Text = "设置工序委外价";
            hl_AA1111_2.Text = "设置工序的最高委外价";

            // Registers both types with the Ajax layer so that their [AjaxMethod] members, such as
            // PagePreCheck, can be called from client script.
            Utility_RWS.RegisterTypeForAjax(typeof(PagePreConditionManager));
            Utility_RWS.RegisterTypeForAjax(typeof(OutSourcedPriceSettings));

            // The skin is read on each request, as Page_LoadComplete sends it; links and the
            // stylesheet are set only on the first request, and a postback keeps them.
            // Throws if the session has no "Skin" entry.
            currSkin = Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["Skin"].ToString();
            if (!IsPostBack)
            {
                InitLinks();
                transitionColorCss.Href = currSkin + "/css/style.css";
            }
        }
        #endregion

        /// <summary>
        /// For each outsourced price source, finds the checkbox named "chk" plus its trimmed code,
        /// ticks it when the source is in use, and enables it only for users who hold the "Update"
        /// right on AA4005.
        /// </summary>
        private void InitChechedBox()
        {
            bool haveRight = Ufida.T.AA.UIP.Privilige.PreviligeControl.HavePrevilige("AA4005", "Update");
            IList<Ufida.T.AA.DTO.PriceStrategy.OutSourcedPriceSourceDTO> strategies = ServiceFactory.getService<IPriceStrategyManagementService>().GetInstance().OutSourcedPriceSources;
            foreach (Ufida.T.AA.DTO.PriceStrategy.OutSourcedPriceSourceDTO strategy in strategies)
            {
                object obj = this.FindControl("chk" + strategy.Code.Trim());
                //窗体页面复选框同步化完成后，BaseInfo.Dictionary.xsd_price_strategyStrategyCheckBoxList为每行之后增加换行符，有遍历时，代码FindControl返回为空对象
                if (obj == null) continue;
                CheckBox chkBox = (CheckBox)obj;
                chkBox.Checked = strategy.IsInUse;
                chkBox.Enabled = haveRight;
            }
        }

        /// <summary>
        /// Walks the page's Controls, and for each hyperlink whose ID starts with "hl_" either
        /// points it at the menu's page or hides it, depending on the current user's right on that
        /// menu.
        /// </summary>
        private void InitLinks()
        {
            IMenuService menuService = ServiceFactory.getService<IMenuService>();
            IHoldFunctionAuthService funcAuthService = ServiceFactory.getService<IHoldFunctionAuthService>();
            Context.UserInfo userInfo = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as  Context.UserInfo;
            foreach (Control  control in Controls)
            {
                if (control is HyperLink && control.ID.StartsWith("hl_"))
                {
                    HyperLink link = (HyperLink)control;
                    // Split on '_' gives ["hl", "AA4009", "1"] for "hl_AA4009_1", so the menu code
                    // is "AA4009".
                    string menuCode = link.ID.Split('_')[1];
                    bool hasFunction = false;
                    // Menus AA4005 and AA5006 are checked against the "LookOver" function and all
                    // other menus against "Read".
                    if (menuCode == "AA4005" || menuCode == "AA5006")
                    {
                        hasFunction = funcAuthService.IsHasHoldFunctionAuth(userInfo.UserID, menuCode, "LookOver");
                    }
                    else
                    {
                        hasFunction = funcAuthService.IsHasHoldFunctionAuth(userInfo.UserID, menuCode, "Read");
                    }
                    if (hasFunction)
                    {
                        Ufida.T.EAP.Privilege.Interface.MenuDTO menu = menuService.GetMenuNameByCode(menuCode);
                        // The URL is made relative by going two folders up from this page, and the
                        // attributes carry the menu code, the relative URL and the tab title for
                        // client script to read.
                        link.NavigateUrl = "../../" + menu.RequestUrl;
                        link.Attributes.Add("menuCode", menuCode);
                        link.Attributes.Add("relativeURL", menu.RequestUrl);
                        link.Attributes.Add("tabTitle", menu.Name);
                    }
                    else
                    {
                        // Links the user has no right to are both disabled and hidden rather than
                        // left pointing at "#".
                        link.Enabled = false;
                        link.Visible = false;
                    }

                    // The query is appended after the rights check, so it is added to whatever
                    // NavigateUrl holds at that point.
                    if (link.ID == "hl_AA4005")
                    {
                        link.NavigateUrl = link.NavigateUrl + "?entrance=settings&tabPage=outsourced";
                    }
                }
            }

        }
        /// <summary>
        /// Returns the user's menu table for the account's type: "1" selects the Accounting menus
        /// and "0" the Trade menus. Any other value leaves the new, empty UFTable, whose DataTable
        /// is returned.
        /// </summary>
        private DataTable GetMenuTable()
        {
            IUserService service = ServiceFactory.getService<IUserService>();
            string userID = Ufida.T.AA.UIP.Privilige.PreviligeControl.GetUserID();
            UFTable tableOfUserMenu = new UFTable();
            Context.AccountInfoDTO acc = ServiceFactory.getService<Ufida.T.EAP.CommonInterface.SystemManagement.AccountInfo>().GetAccountInfo(string.Empty, "AccoutType");
            if (string.Compare(acc.Value, "1", true) == 0)
            {
                tableOfUserMenu = service.GetUserMenu(userID, AccountCharacterEnum.Accounting);
            }
            else if (string.Compare(acc.Value, "0", true) == 0)
            {
                tableOfUserMenu = service.GetUserMenu(userID, AccountCharacterEnum.Trade);
            }
            return tableOfUserMenu.DataTable;
        }


        /// <summary>
        /// Returns "SessionError" when there is no logged-in UserInfo or the user is not online,
        /// and an empty string when validation passes. Otherwise it returns an error text taken
        /// from the exception that was thrown.
        /// </summary>
        [AjaxMethod]
        public string PagePreCheck(string requestUrl, string menuCode)
        {
            string msg = string.Empty;
            if(!(Ufida.T.EAP.DataStruct.Context.TPContext.Current.User is Context.UserInfo))
            {
                return "SessionError";
            }
            else if(!new LoginManager().CheckUserOnline())
            {
                return "SessionError";
            }
            try
            {
                PagePreConditionManager validator = new PagePreConditionManager();
                validator.Validate(requestUrl, menuCode);
            }
            catch (BusinessException bex)
            {
                // A BusinessException's error code is looked up in the "SysManage" resources, and
                // the text found is formatted with the resource text for its operating value. When
                // no text is found, the exception's own message is used instead.
                string tmpMsg = ResourceHelper.GetResourceValue("SysManage", bex.ErrorCode);
                if (!string.IsNullOrEmpty(tmpMsg))
                {
                    msg = string.Format(tmpMsg, ResourceHelper.GetResourceValue("SysManage", bex.OperatingValue));
                }
                else
                {
                    msg = bex.Message;
                }
            }
            catch (MutexException mutalex)
            {
                // A mutex conflict returns its own message at once, and any other exception
                // returns its message.
                return mutalex.MutexMsg.MutexMessage();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return msg;
        }
    }
}
