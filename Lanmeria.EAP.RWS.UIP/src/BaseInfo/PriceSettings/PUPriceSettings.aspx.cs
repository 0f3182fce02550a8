/*
 * Serves a price-settings page that shows hyperlinks to related menus, with text drawn from the
 * "AA" global resources, and offers an Ajax check that client script can run before it opens a
 * linked page. Page_PreLoad registers the declared controls. Page_Load then sets the link texts,
 * registers the Ajax types and reads the skin from the session, and on the first request InitLinks
 * fills in each link's target or hides it. Page_LoadComplete runs after Page_Load in the ASP.NET
 * lifecycle and queues replacement texts, so it reads the currSkin value that Page_Load set on the
 * same request. PagePreCheck is the Ajax entry point and reports its result as a string, where
 * empty means the check passed.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Configuration;
using System.Data;
using System.Web.Configuration;
using Ufida.T.AA.UIP;
using Ufida.T.AA.UIP.Privilige;
using Ufida.T.AA.DTO.PriceStrategy;
using Ufida.T.AA.Interface.PriceStrategy;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Privilege;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.UIP.Util;
using Ufida.T.SM.Login.UIP;
using DataTable = System.Data.DataTable;

namespace Lanmeria.EAP.RWS.UIP.BaseInfo.PriceSettings
{
    /// <summary>
    /// AjaxPro exposes this class's [AjaxMethod] members, here PagePreCheck, to client script under
    /// this namespace name.
    /// </summary>
    [AjaxNamespace("UA_PriceSettings_PUPriceSettings")]
    public class PUPriceSettings : PageAspx
    {
        #region Variables

        /// <summary>
        ///     皮肤
        /// </summary>
        public string currSkin = "Ufida";

        // 声明页面控件
        private readonly HtmlLink transitionColorCss = new HtmlLink { ID = "transitionColorCss" };
        /// <summary>
        /// Carries the skin name to the client; Page_Load sets its value only on the first request.
        /// </summary>
        private readonly HiddenField CurrentSkin = new HiddenField { ID = "CurrentSkin" };
        /// <summary>
        /// The ID format carries meaning: InitLinks takes the part between the first and second
        /// underscore as the menu code, so "hl_AA4001_3" gives "AA4001". Several links therefore
        /// share one menu code and one access check, and differ only in their text.
        /// </summary>
        private readonly HyperLink hl_AA4004 = new HyperLink { ID = "hl_AA4004", NavigateUrl = "#" };
        private readonly HyperLink hl_AA4001_3 = new HyperLink { ID = "hl_AA4001_3", NavigateUrl = "#" };
        private readonly HyperLink hl_AA4001_2 = new HyperLink { ID = "hl_AA4001_2", NavigateUrl = "#" };
        private readonly HyperLink hl_AA4005 = new HyperLink { ID = "hl_AA4005", NavigateUrl = "#" };
        private readonly HyperLink hl_SYS0404 = new HyperLink { ID = "hl_SYS0404", NavigateUrl = "#" };
        private readonly HyperLink hl_AA4001_1 = new HyperLink { ID = "hl_AA4001_1", NavigateUrl = "#" };
        private readonly HyperLink hl_AA4004_1 = new HyperLink { ID = "hl_AA4004_1", NavigateUrl = "#" };
        private readonly HyperLink hl_AA4004_2 = new HyperLink { ID = "hl_AA4004_2", NavigateUrl = "#" };
        #endregion

        /// <summary>
        /// Registers each declared control through AddControls before Page_Load gives the links
        /// their text and targets.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(transitionColorCss);
            AddControls(CurrentSkin);
            AddControls(hl_AA4004);
            AddControls(hl_AA4001_3);
            AddControls(hl_AA4001_2);
            AddControls(hl_AA4005);
            AddControls(hl_SYS0404);
            AddControls(hl_AA4001_1);
            AddControls(hl_AA4004_1);
            AddControls(hl_AA4004_2);
        }

        /// <summary>
        /// Each ReplaceTextResult pairs an element Id with the text to put there. Most Ids equal
        /// their key in the "AA" resource group, so adding a text means adding a matching Id and
        /// key. These texts are sent on every request, postbacks included.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "AA4010_001",
                    Text = GetGlobalResourceObject("AA", "AA4010_001")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "currSkin",
                    Text = currSkin
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "AA4030_003",
                    Text = GetGlobalResourceObject("AA", "AA4030_003")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "AA4010_002",
                    Text = GetGlobalResourceObject("AA", "AA4010_002")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "AA4010_003",
                    Text = GetGlobalResourceObject("AA", "AA4010_003")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "AA4010_004",
                    Text = GetGlobalResourceObject("AA", "AA4010_004")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "AA4010_006",
                    Text = GetGlobalResourceObject("AA", "AA4010_006")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "AA4010_007",
                    Text = GetGlobalResourceObject("AA", "AA4010_007")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "AA4030_010",
                    Text = GetGlobalResourceObject("AA", "AA4030_010")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "AA4010_008",
                    Text = GetGlobalResourceObject("AA", "AA4010_008")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "AA4010_009",
                    Text = GetGlobalResourceObject("AA", "AA4010_009")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "AA4010_029",
                    Text = GetGlobalResourceObject("AA", "AA4010_029")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "AA4010_023",
                    Text = GetGlobalResourceObject("AA", "AA4010_023")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "AA4010_010",
                    Text = GetGlobalResourceObject("AA", "AA4010_010")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "AA4010_012",
                    Text = GetGlobalResourceObject("AA", "AA4010_012")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "AA4010_014",
                    Text = GetGlobalResourceObject("AA", "AA4010_014")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "AA4010_015",
                    Text = GetGlobalResourceObject("AA", "AA4010_015")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "AA4010_017",
                    Text = GetGlobalResourceObject("AA", "AA4010_017")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "AA4010_019",
                    Text = GetGlobalResourceObject("AA", "AA4010_019")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "AA4010_020",
                    Text = GetGlobalResourceObject("AA", "AA4010_020")
                });
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "AA4010_021",
                    Text = GetGlobalResourceObject("AA", "AA4010_021")
                });
            // The stylesheet path is sent on every request, while Page_Load sets the control's
            // Href only on the first. For example, skin "Ufida" gives "Ufida/css/style.css".
            context.AddResults(
                new ReplaceTextResult
                {
                    Id = "transitionColorCss.href",
                    Text = currSkin + "/css/style.css"
                });

            // The base class is called only after all results have been added to the context.
            base.Page_LoadComplete(context);
        }

        #region 初始化
        protected void Page_Load(object sender, EventArgs e)
        {
            // Link texts are set on every request, but their resource keys do not follow the link
            // IDs; for example, hl_AA4005 gets AA4010_011. InitLinks later replaces nothing here
            // except for the menu name stored in tabTitle.
            hl_AA4004.Text = GetGlobalResourceObject("AA", "AA4010_005").ToString();
            hl_AA4005.Text = GetGlobalResourceObject("AA", "AA4010_011").ToString();
            hl_SYS0404.Text = GetGlobalResourceObject("AA", "AA4010_013").ToString();
            hl_AA4001_1.Text = GetGlobalResourceObject("AA", "AA4010_016").ToString();
            hl_AA4001_2.Text = GetGlobalResourceObject("AA", "AA4010_024").ToString();
            hl_AA4001_3.Text = GetGlobalResourceObject("AA", "AA4010_028").ToString();
            hl_AA4004_1.Text = GetGlobalResourceObject("AA", "AA4010_018").ToString();
            hl_AA4004_2.Text = GetGlobalResourceObject("AA", "AA4010_022").ToString();
            // Both types are registered on every request, postbacks included, so the page's Ajax
            // calls stay available after a postback.
            Utility_RWS.RegisterTypeForAjax(typeof(PagePreConditionManager));
            Utility_RWS.RegisterTypeForAjax(typeof(PUPriceSettings));
            // The skin is read on each request, as Page_LoadComplete sends it; links, the hidden
            // field and the stylesheet link are set only on the first request, and a postback
            // keeps them. This requires a "Skin" entry in the session.
            currSkin = TPContext.Current.Session["Skin"].ToString();
            // Link targets, the access checks and the skin controls run only on the first request
            // and rely on the postback to keep their state.
            if (!IsPostBack)
            {
                InitLinks();
                CurrentSkin.Value = currSkin;
                transitionColorCss.Href = currSkin + "/css/style.css";
            }
        }

        /// <summary>
        /// Walks every sale price source from the price strategy service and looks for a control
        /// named "chk" plus the trimmed code; for example, code " 01 " gives "chk01". Sources with
        /// no matching control are skipped. A found control shows IsInUse as its checked state and
        /// can be edited only with the "Update" right on AA4005.
        /// </summary>
        private void InitChechedBox()
        {
            bool hasEditPrevilige = PreviligeControl.HavePrevilige("AA4005", "Update");

            var ISalePriceSourceService =
               ServiceFactory.getService<IPriceStrategyManagementService>();

            foreach (SalePriceSourceDTO item in ISalePriceSourceService.GetInstance().SalePriceSources)
            {
                var chkControl = this.FindControl("chk" + item.Code.Trim());
                if (chkControl != null)
                {
                    CheckBox chk = (CheckBox)chkControl;
                    chk.Checked = item.IsInUse;
                    chk.Enabled = hasEditPrevilige;
                }
            }
        }

        /// <summary>
        /// Looks only at the page's direct Controls, not nested ones, and processes each HyperLink
        /// whose ID starts with "hl_".
        /// </summary>
        private void InitLinks()
        {
            IMenuService menuService = ServiceFactory.getService<IMenuService>();

            IHoldFunctionAuthService holdFunctionAuthService =
            ServiceFactory.getService<IHoldFunctionAuthService>();

            Ufida.T.EAP.DataStruct.Context.UserInfo user = TPContext.Current.User as UserInfo;
            foreach (Control c in Controls)
            {
                if (c is HyperLink && c.ID.StartsWith("hl_"))
                {
                    HyperLink hl = (HyperLink)c;
                    // Takes the second segment of the ID; for example, "hl_SYS0404" gives
                    // "SYS0404", and "hl_AA4004_2" gives "AA4004".
                    string menuCode = hl.ID.Split('_')[1];

                    // Viewing a link normally needs the "Read" right. SYS0404 needs "AddAndUpdate"
                    // instead, and the code comparison ignores case.
                    string funcid = "Read";
                    if (menuCode.ToUpper() == "SYS0404")
                    {
                        funcid = "AddAndUpdate";
                    }
                    if (holdFunctionAuthService.IsHasAuth(user.UserID, menuCode, funcid))
                    {
                        MenuDTO menu = menuService.GetMenuNameByCode(menuCode);
                        // The AA4005 link reuses the same menu entry but is renamed, and its tab
                        // is switched from sale to purchase; for example, "x.aspx?tabPage=sale"
                        // becomes "x.aspx?tabPage=purchase".
                        if (hl.ID == "hl_AA4005")
                        {
                            menu.Name = this.GetGlobalResourceObject("AA", "AA4010_025").ToString();
                            menu.RequestUrl = menu.RequestUrl.Replace("tabPage=sale", "tabPage=purchase");
                        }
                        // The href goes up two directory levels from this page, while the
                        // relativeURL, menuCode and tabTitle attributes hold the raw values for
                        // client-side use.
                        hl.NavigateUrl = "../../" + menu.RequestUrl;
                        hl.Attributes.Add("menuCode", menuCode);
                        hl.Attributes.Add("relativeURL", menu.RequestUrl);
                        hl.Attributes.Add("tabTitle", menu.Name);
                    }
                    else
                    {
                        // A link the user has no right to is both disabled and hidden.
                        hl.Enabled = false;
                        hl.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Picks the user menu by the account-type setting, compared without regard to case: "1"
        /// uses UNKNOW and "0" uses NETUF. Any other value returns the DataTable of a freshly
        /// created UFTable.
        /// </summary>
        private DataTable GetMenuTable()
        {
            var userService = ServiceFactory.getService<IUserService>();
            string userId = PreviligeControl.GetUserID();
            var uftable = new UFTable();

            var account = ServiceFactory.getService<Ufida.T.EAP.CommonInterface.SystemManagement.AccountInfo>().GetAccountInfo(string.Empty, "AccoutType");
            if (string.Compare(account.Value, "1", true) == 0)
            {
                uftable = userService.GetUserMenu(userId, AccountCharacterEnum.UNKNOW);
            }
            else if (string.Compare(account.Value, "0", true) == 0)
            {
                uftable = userService.GetUserMenu(userId, AccountCharacterEnum.NETUF);
            }
            return uftable.DataTable;
        }
        #endregion

        #region 页面前置检查
        /// <summary>
        /// 页面前置条件检查
        /// 检查结果：""为通过，其他为错误提示信息
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public string PagePreCheck(string requestUrl,string menuCode)
        {
            // An empty result means the check passed; any other text is the message to show.
            string checkResult = string.Empty;
            // "SessionError" is returned when the current user is not a UserInfo or the login
            // manager finds the user offline, so client script can treat a lost session apart from
            // validation messages.
            if(!(TPContext.Current.User is UserInfo))
            {
                return "SessionError";
            }
            LoginManager loginmanager = new LoginManager();
            if (!loginmanager.CheckUserOnline())
            {
                return "SessionError";
            }
            PagePreConditionManager pageManager =
                new PagePreConditionManager();
            try
            {
                // Validate reports problems by throwing exceptions; if no exception is thrown, the
                // empty checkResult is returned.
                pageManager.Validate(requestUrl, menuCode);
            }
            catch(BusinessException ex)
            {
                // The error code is looked up in the "SysManage" resources as a format string, and
                // its placeholder is filled with the resource text for OperatingValue. If no text
                // is found for the code, the exception's own message is used.
                string errorcode = ResourceHelper.GetResourceValue("SysManage", ex.ErrorCode);
                if (!string.IsNullOrEmpty(errorcode))
                {
                    checkResult = string.Format(errorcode, ResourceHelper.GetResourceValue("SysManage", ex.OperatingValue));
                }
                else
                {
                    checkResult = ex.Message;
                }
            }
            catch(MutexException ex)
            {
                // Mutex conflicts return their formatted mutex message, and any other exception
                // returns its message, so no exception leaves this Ajax method.
                return ex.MutexMsg.MutexMessage();
            }
            catch(Exception ex)
            {
                return ex.Message;
            }
            return checkResult;
        }

        /// <summary>
        /// Reads "SessionLog" from the appSettings of the application's root web.config. The result
        /// is true only when the value is "true" in any letter case; a missing key, an empty value
        /// or any other text gives false.
        /// </summary>
        private bool GetIsLog()
        {
            AppSettingsSection appSettings = (AppSettingsSection)WebConfigurationManager.OpenWebConfiguration("~").GetSection("appSettings");
            KeyValueConfigurationElement appSeting = appSettings.Settings["SessionLog"];

            if (appSeting != null)
            {
                string isLog = appSeting.Value;

                if (!string.IsNullOrEmpty(isLog) && isLog.ToLower() == "true")
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
