/*
 * Builds the promotion guide page, a template of texts and hyperlinks. Each hyperlink ID has the
 * form "hl_<function code>_…". Page_PreLoad adds a stylesheet link and every hyperlink to the
 * page's controls. Page_Load sets each link's text and default URL from the "PR" resource set and
 * registers types with AjaxPro. On the first request only, it runs InitLinks and reads the skin
 * from the session. InitLinks decides from account options and user rights whether each link stays
 * enabled, and rewrites the URLs of the enabled ones. Page_LoadComplete runs after Page_Load and
 * replaces placeholders in the template with resource texts and the skin names.
 */
namespace Lanmeria.EAP.RWS.UIP.DR.Promotion.PromotionGuide
{
    using AjaxPro;
    using Lanmeria.EAP.RWS.Base.Abstractions;
    using Lanmeria.EAP.RWS.Base.Contexts;
    using Lanmeria.EAP.RWS.Base.Results;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
    using Lanmeria.EAP.TSystem.Web.UI.WebControls;
    using System;
    using Ufida.T.SM.AccountOption.Interface;
    using Ufida.T.SM.AccountInfo.DTO;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.Domains;
    using Ufida.T.EAP.Privilege;
    using Ufida.T.EAP.Privilege.Interface;
    using Ufida.T.EAP.WebController;
    using Ufida.T.UIP.Base;
    using Ufida.T.EAP.DataStruct.Context;
    using Ufida.T.UIP.Util;

    /// <summary>
    /// 促销管理
    /// </summary>
    public class PRPromotionGuide : PageAspx
    {
        /// <summary>
        /// Holds "Ufida" unless the first-request branch of Page_Load reads the session skin. On
        /// postbacks, that default is what fills the "currSkin" placeholder.
        /// </summary>
        public string currSkin = "Ufida";

        /// <summary>
        /// Empty on postbacks, because it is set only in the first-request branch.
        /// </summary>
        public string CurrentSkin = "";

        /// <summary>
        /// Href is set only on the first request, as "&lt;skin&gt;/css/style.css"; with skin
        /// "Ufida" it becomes "Ufida/css/style.css".
        /// </summary>
        private readonly HtmlLink transitionColorCss = new HtmlLink
        {
            ID = "transitionColorCss",
        };
        /// <summary>
        /// InitLinks takes the second underscore-separated part of each ID as the function code.
        /// For example, "hl_PR0509_01_04_01" gives "PR0509", and "hl_PR0511_03_10" gives "PR0511".
        /// </summary>
        private HyperLink hl_PR0501_01_02 = new HyperLink { ID = "hl_PR0501_01_02", MustRenderHtml = true };
        private HyperLink hl_PR0501_01_04 = new HyperLink { ID = "hl_PR0501_01_04", MustRenderHtml = true };
        private HyperLink hl_PR0509_01_04_01 = new HyperLink { ID = "hl_PR0509_01_04_01", MustRenderHtml = true };
        private HyperLink hl_PR0502_01_06 = new HyperLink { ID = "hl_PR0502_01_06", MustRenderHtml = true };
        private HyperLink hl_PR0509_01_06_01 = new HyperLink { ID = "hl_PR0509_01_06_01", MustRenderHtml = true };
        private HyperLink hl_PR0503_01_08 = new HyperLink { ID = "hl_PR0503_01_08", MustRenderHtml = true };
        private HyperLink hl_PR0504_01_10 = new HyperLink { ID = "hl_PR0504_01_10", MustRenderHtml = true };
        private HyperLink hl_PR0505_01_12 = new HyperLink { ID = "hl_PR0505_01_12", MustRenderHtml = true };
        private HyperLink hl_PR0502_02_02 = new HyperLink { ID = "hl_PR0502_02_02", MustRenderHtml = true };
        private HyperLink hl_PR0509_02_02_01 = new HyperLink { ID = "hl_PR0509_02_02_01", MustRenderHtml = true };
        private HyperLink hl_PR0503_02_04 = new HyperLink { ID = "hl_PR0503_02_04", MustRenderHtml = true };
        private HyperLink hl_PR0504_02_06 = new HyperLink { ID = "hl_PR0504_02_06", MustRenderHtml = true };
        private HyperLink hl_PR0505_02_08 = new HyperLink { ID = "hl_PR0505_02_08", MustRenderHtml = true };
        private HyperLink hl_PR0506_03_02 = new HyperLink { ID = "hl_PR0506_03_02", MustRenderHtml = true };
        private HyperLink hl_PR0510_03_02_01 = new HyperLink { ID = "hl_PR0510_03_02_01", MustRenderHtml = true };
        private HyperLink hl_PR0506_03_04 = new HyperLink { ID = "hl_PR0506_03_04", MustRenderHtml = true };
        private HyperLink hl_PR0507_03_06 = new HyperLink { ID = "hl_PR0507_03_06", MustRenderHtml = true };
        private HyperLink hl_PR0508_03_08 = new HyperLink { ID = "hl_PR0508_03_08", MustRenderHtml = true };
        private HyperLink hl_PR0511_03_08 = new HyperLink { ID = "hl_PR0511_03_08", MustRenderHtml = true };
        private HyperLink hl_PR0508_03_10 = new HyperLink { ID = "hl_PR0508_03_10", MustRenderHtml = true };
        private HyperLink hl_PR0511_03_10 = new HyperLink { ID = "hl_PR0511_03_10", MustRenderHtml = true };
        #region 事件
        /// <summary>
        /// OnPreLoad
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(transitionColorCss);
            this.AddControls(hl_PR0501_01_02);
            this.AddControls(hl_PR0501_01_04);

            this.AddControls(hl_PR0509_01_04_01);
            this.AddControls(hl_PR0502_01_06);
            this.AddControls(hl_PR0509_01_06_01);
            this.AddControls(hl_PR0503_01_08);
            this.AddControls(hl_PR0504_01_10);
            this.AddControls(hl_PR0505_01_12);
            this.AddControls(hl_PR0502_02_02);
            this.AddControls(hl_PR0509_02_02_01);
            this.AddControls(hl_PR0503_02_04);
            this.AddControls(hl_PR0504_02_06);
            this.AddControls(hl_PR0505_02_08);
            this.AddControls(hl_PR0506_03_02);
            this.AddControls(hl_PR0510_03_02_01);
            this.AddControls(hl_PR0506_03_04);
            this.AddControls(hl_PR0507_03_06);
            this.AddControls(hl_PR0508_03_08);
            this.AddControls(hl_PR0511_03_08);
            this.AddControls(hl_PR0508_03_10);
            this.AddControls(hl_PR0511_03_10);
        }

        /// <summary>
        /// OnLoadComplete
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult[]{
                new ReplaceTextResult { Id = "PR01_01", Text = GetGlobalResourceObject("PR", "PR01_01") }
            });

            // Gets currSkin as it stands after Page_Load, because LoadComplete runs later in the
            // page cycle.
            context.AddResults(new ReplaceTextResult[]{
                new ReplaceTextResult { Id = "currSkin", Text = currSkin }
            });
            context.AddResults(new ReplaceTextResult[]{
                new ReplaceTextResult { Id = "PR01_02", Text = GetGlobalResourceObject("PR", "PR01_02") }
            });
            context.AddResults(new ReplaceTextResult[]{
                new ReplaceTextResult { Id = "PR0501_01_01", Text = GetGlobalResourceObject("PR", "PR0501_01_01") }
            });

            context.AddResults(new ReplaceTextResult[]{
                new ReplaceTextResult { Id = "PR0501_01_03", Text = GetGlobalResourceObject("PR", "PR0501_01_03") }
            });

            context.AddResults(new ReplaceTextResult[]{
                new ReplaceTextResult { Id = "PR0502_01_05", Text = GetGlobalResourceObject("PR", "PR0502_01_05") }
            });

            context.AddResults(new ReplaceTextResult[]{
                new ReplaceTextResult { Id = "PR0503_01_07", Text = GetGlobalResourceObject("PR", "PR0503_01_07") }
            });

            context.AddResults(new ReplaceTextResult[]{
                new ReplaceTextResult { Id = "PR0504_01_09", Text = GetGlobalResourceObject("PR", "PR0504_01_09") }
            });

            context.AddResults(new ReplaceTextResult[]{
                new ReplaceTextResult { Id = "PR0505_01_11", Text = GetGlobalResourceObject("PR", "PR0505_01_11") }
            });

            context.AddResults(new ReplaceTextResult[]{
                new ReplaceTextResult { Id = "PR0502_02_01", Text = GetGlobalResourceObject("PR", "PR0502_02_01") }
            });

            context.AddResults(new ReplaceTextResult[]{
                new ReplaceTextResult { Id = "PR0503_02_03", Text = GetGlobalResourceObject("PR", "PR0503_02_03") }
            });

            context.AddResults(new ReplaceTextResult[]{
                new ReplaceTextResult { Id = "PR0504_02_05", Text = GetGlobalResourceObject("PR", "PR0504_02_05") }
            });

            context.AddResults(new ReplaceTextResult[]{
                new ReplaceTextResult { Id = "PR0505_02_07", Text = GetGlobalResourceObject("PR", "PR0505_02_07") }
            });

            context.AddResults(new ReplaceTextResult[]{
                new ReplaceTextResult { Id = "PR0506_03_01", Text = GetGlobalResourceObject("PR", "PR0506_03_01") }
            });

            context.AddResults(new ReplaceTextResult[]{
                new ReplaceTextResult { Id = "PR0506_03_03", Text = GetGlobalResourceObject("PR", "PR0506_03_03") }
            });

            context.AddResults(new ReplaceTextResult[]{
                new ReplaceTextResult { Id = "PR0507_03_05", Text = GetGlobalResourceObject("PR", "PR0507_03_05") }
            });

            context.AddResults(new ReplaceTextResult[]{
                new ReplaceTextResult { Id = "PR0508_03_07", Text = GetGlobalResourceObject("PR", "PR0508_03_07") }
            });

            context.AddResults(new ReplaceTextResult[]{
                new ReplaceTextResult { Id = "PR0508_03_09", Text = GetGlobalResourceObject("PR", "PR0508_03_09") }
            });

            // Empty on postbacks, so the "CurrentSkin" placeholder is then replaced with an empty
            // string.
            context.AddResults(new ReplaceTextResult[]{
                new ReplaceTextResult { Id = "CurrentSkin", Text = CurrentSkin }
            });
            // The base call comes after all results are added, so the base class sees the full
            // set.
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Page_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            //判断国际化，设置链接的文本
            hl_PR0501_01_02.Text = GetGlobalResourceObject("PR", "PR0501_01_02").ToString();
            // Each ToString here throws if the "PR" key is missing, which stops the whole page
            // load.
            hl_PR0501_01_04.Text = GetGlobalResourceObject("PR", "PR0501_01_04").ToString();

            hl_PR0509_01_04_01.Text = GetGlobalResourceObject("PR", "PR0509_01_04_01").ToString();
            hl_PR0502_01_06.Text = GetGlobalResourceObject("PR", "PR0502_01_06").ToString();
            hl_PR0509_01_06_01.Text = GetGlobalResourceObject("PR", "PR0509_01_06_01").ToString();
            hl_PR0503_01_08.Text = GetGlobalResourceObject("PR", "PR0503_01_08").ToString();
            hl_PR0504_01_10.Text = GetGlobalResourceObject("PR", "PR0504_01_10").ToString();
            hl_PR0505_01_12.Text = GetGlobalResourceObject("PR", "PR0505_01_12").ToString();
           hl_PR0502_02_02.Text = GetGlobalResourceObject("PR", "PR0502_02_02").ToString();
            hl_PR0509_02_02_01.Text = GetGlobalResourceObject("PR", "PR0509_02_02_01").ToString();
            hl_PR0503_02_04.Text = GetGlobalResourceObject("PR", "PR0503_02_04").ToString();
            hl_PR0504_02_06.Text = GetGlobalResourceObject("PR", "PR0504_02_06").ToString();
            hl_PR0505_02_08.Text = GetGlobalResourceObject("PR", "PR0505_02_08").ToString();
            hl_PR0506_03_02.Text = GetGlobalResourceObject("PR", "PR0506_03_02").ToString();
            hl_PR0510_03_02_01.Text = GetGlobalResourceObject("PR", "PR0510_03_02_01").ToString();
            hl_PR0506_03_04.Text = GetGlobalResourceObject("PR", "PR0506_03_04").ToString();
            hl_PR0507_03_06.Text = GetGlobalResourceObject("PR", "PR0507_03_06").ToString();
            hl_PR0508_03_08.Text = GetGlobalResourceObject("PR", "PR0508_03_08").ToString();
            hl_PR0511_03_08.Text = GetGlobalResourceObject("PR", "PR0511_03_08").ToString();
            hl_PR0508_03_10.Text = GetGlobalResourceObject("PR", "PR0508_03_10").ToString();
            hl_PR0511_03_10.Text = GetGlobalResourceObject("PR", "PR0511_03_10").ToString();

            //为链接动态赋值
            hl_PR0501_01_02.NavigateUrl = GetGlobalResourceObject("PR", "PR0501_URL").ToString();
            // Links with the same function code share the same "<code>_URL" resource. The three
            // PR0509 links and hl_PR0510_03_02_01 get no default URL here and get one only when
            // InitLinks finds them authorized.
            hl_PR0501_01_04.NavigateUrl = GetGlobalResourceObject("PR", "PR0501_URL").ToString();

            hl_PR0502_01_06.NavigateUrl = GetGlobalResourceObject("PR", "PR0502_URL").ToString();

            hl_PR0503_01_08.NavigateUrl = GetGlobalResourceObject("PR", "PR0503_URL").ToString();
            hl_PR0504_01_10.NavigateUrl = GetGlobalResourceObject("PR", "PR0504_URL").ToString();
            hl_PR0505_01_12.NavigateUrl = GetGlobalResourceObject("PR", "PR0505_URL").ToString();
            hl_PR0502_02_02.NavigateUrl = GetGlobalResourceObject("PR", "PR0502_URL").ToString();
            hl_PR0503_02_04.NavigateUrl = GetGlobalResourceObject("PR", "PR0503_URL").ToString();

            hl_PR0504_02_06.NavigateUrl = GetGlobalResourceObject("PR", "PR0504_URL").ToString();
            hl_PR0505_02_08.NavigateUrl = GetGlobalResourceObject("PR", "PR0505_URL").ToString();
            hl_PR0506_03_02.NavigateUrl = GetGlobalResourceObject("PR", "PR0506_URL").ToString();
            hl_PR0506_03_04.NavigateUrl = GetGlobalResourceObject("PR", "PR0506_URL").ToString();
            hl_PR0507_03_06.NavigateUrl = GetGlobalResourceObject("PR", "PR0507_URL").ToString();
            hl_PR0508_03_08.NavigateUrl = GetGlobalResourceObject("PR", "PR0508_URL").ToString();
            hl_PR0508_03_10.NavigateUrl = GetGlobalResourceObject("PR", "PR0508_URL").ToString();

            hl_PR0511_03_08.NavigateUrl = GetGlobalResourceObject("PR", "PR0511_URL").ToString();
            hl_PR0511_03_10.NavigateUrl = GetGlobalResourceObject("PR", "PR0511_URL").ToString();

            // Lets client script call server methods on PagePreConditionManager and on this page
            // type.
            Utility_RWS.RegisterTypeForAjax(typeof(PagePreConditionManager));
            Utility_RWS.RegisterTypeForAjax(typeof(PRPromotionGuide));

            // Link authorization and the skin are set only on the first request; on postbacks,
            // only the texts and default URLs above are applied.
            if (!IsPostBack)
            {
                // 1.初始化链接
                InitLinks();
                currSkin = TPContext.Current.Session["Skin"].ToString();
                CurrentSkin = currSkin;
                // The skin name from the session is the folder prefix of the stylesheet path.
                this.transitionColorCss.Href = currSkin + "/css/style.css";
            }
        }
        #endregion
        /// <summary>
        /// 初始化链接地址
        /// </summary>
        private void InitLinks()
        {
            IAccountOptionService iAccountOptionService = ServiceFactory.getService() as IAccountOptionService;
            // Reads the "Retail" and "NewRetail" options of module "SM". Their Value decides
            // whether most links are checked for rights at all.
            AccInformationDTO oldRetailDTO = iAccountOptionService.GetAccountInfo("SM", "Retail");
            AccInformationDTO newRetailDTO = iAccountOptionService.GetAccountInfo("SM", "NewRetail");
            IMenuService iMenuService = ServiceFactory.getService() as IMenuService;
            IHoldFunctionAuthService iHoldFunctionAuthService = ServiceFactory.getService() as IHoldFunctionAuthService;
            UserInfo user = TPContext.Current.User as UserInfo;

            // Only direct children of the page are visited; hyperlinks nested inside other
            // controls would be skipped.
            foreach (Lanmeria.EAP.TSystem.Web.UI.Control ctrl in this.Controls)
            {
                //链接
                if (ctrl is Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink && ctrl.ID.StartsWith("hl_"))
                {
                    HyperLink hyperlink = (HyperLink)ctrl;

                    // Split('_')[1] gives the function code. For "hl_PR0503_02_04" it is "PR0503",
                    // which is used both as the rights key and as the URL resource prefix.
                    string key = hyperlink.ID.Split('_')[1];

                    // isAuth starts true when either retail option has the value "1".
                    bool isAuth = oldRetailDTO.Value == "1" || newRetailDTO.Value == "1";

                    string result = "Read";
                    // For PR0509, PR0510 and PR0511 links, the rights check always runs. Any other
                    // link is checked only when a retail option is on. Example: with both options
                    // "0", a PR0501 link skips the check and is disabled, while a PR0510 link gets
                    // whatever IsHasAuth returns.
                    if (isAuth || key == "PR0509" || key == "PR0510" || key == "PR0511")
                    {
                        // The user's "Read" right for this function code replaces the earlier
                        // value of isAuth.
                        isAuth = iHoldFunctionAuthService.IsHasAuth(user.UserID, key, result);
                    }
                    if (isAuth)
                    {
                        //根据key值即功能接点编码取得功能名称和链接
                        MenuDTO data = iMenuService.GetMenuNameByCode(key);

                        // Replaces the default URL from Page_Load with the "<code>_URL" resource,
                        // which then gets the suffixes below and the prefix.
                        string relativeURL = GetGlobalResourceObject("PR", key + "_URL").ToString();
                        // The three PR0509 links share PR0509_URL and differ only in the appended
                        // MeetCondition and CashBackWay values. For example, hl_PR0509_02_02_01
                        // gets "&MeetCondition=true&CashBackWay=01". The suffix begins with "&",
                        // so it extends the query string of the resource URL.
                        if (hyperlink.ID == "hl_PR0509_01_04_01")
                        {
                            relativeURL = relativeURL + string.Format("&MeetCondition={0}&CashBackWay={1}", "false", "00");
                        }
                        else if (hyperlink.ID == "hl_PR0509_01_06_01")
                        {
                            relativeURL = relativeURL + string.Format("&MeetCondition={0}&CashBackWay={1}", "true", "00"); ;
                        }
                        else if (hyperlink.ID == "hl_PR0509_02_02_01")
                        {
                            relativeURL = relativeURL + string.Format("&MeetCondition={0}&CashBackWay={1}", "true", "01"); ;
                        }
                        // The "../../" prefix resolves the resource URL two folders above this
                        // page's folder.
                        hyperlink.NavigateUrl = "../../" + relativeURL;
                        // These attributes render on the link element for client script.
                        // relativeURL holds the URL without the "../../" prefix, and menuName
                        // comes from the menu service lookup by code.
                        hyperlink.Attributes.Add("menuCode", key);
                        hyperlink.Attributes.Add("menuName", data.Name);
                        hyperlink.Attributes.Add("relativeURL", relativeURL);
                    }
                    else
                    {

                        // A link without rights is disabled but keeps the text and default URL set
                        // in Page_Load.
                        hyperlink.Enabled = false;

                    }
                }
            }
        }
    }
}
