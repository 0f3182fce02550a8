/*
 * Builds a guide page of shortcut links whose text, targets and access depend on resources,
 * account options and the user's function rights. On every request Page_Load fills each
 * hyperlink's text and default target from the "DI" resource set and registers types for AjaxPro.
 * Only on the first request it runs InitLinks, which disables a link, leaves it untouched or
 * rewrites it with menu attributes, and then applies the skin from the session. Page_PreLoad hands
 * every declared control to the base page first. Page_LoadComplete publishes resource texts,
 * option flags and the skin as ReplaceTextResult entries.
 */
using System;
using System.Web;
using Ufida.T.UIP.Util;
using System.Net.Http;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.BAP.Web.ImportExport;
using Ufida.T.SM.Login.Interface;
using Ufida.T.EAP.ErrorInfo;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

namespace Lanmeria.EAP.RWS.UIP.DR.Distributor.DistributorGuide
{
    public partial class DIDistributorGuide : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        /// <summary>
        /// Set to "Ufida" at the start of every request; only the first-load branch of Page_Load
        /// overwrites it from the session, so on a postback Page_LoadComplete publishes "Ufida"
        /// whatever skin the session holds.
        /// </summary>
        public string currSkin = "Ufida";

        //帮助菜单跳转
        protected void Page_Load(object sender, EventArgs e)
        {
            // This block runs on postbacks too, so texts and targets are set again on every
            // request. Every key read here must exist in the "DI" resource set, because ToString
            // on the null returned for a missing key throws.
            this.hl_AA1000_01_01.Text = GetGlobalResourceObject("DI", "AA1000_Text_01").ToString();
            this.hl_PU02_01_01.Text = GetGlobalResourceObject("DI", "PU02_Text_01").ToString();
            this.hl1.Text = GetGlobalResourceObject("DI", "PU02_Text_02").ToString();
            this.hl_SA03_01_01.Text = GetGlobalResourceObject("DI", "SA03_Text_01").ToString();
            this.hl_DI1015_01_01.Text = GetGlobalResourceObject("DI", "DI10_Text_01").ToString();
            this.hl_DI20_01_01.Text = GetGlobalResourceObject("DI", "DI20_Text_01").ToString();
            this.hl_DI3540_01_01.Text = GetGlobalResourceObject("DI", "DI3540_Text_01").ToString();
            this.hl_DI25_02_01.Text = GetGlobalResourceObject("DI", "DI25_Text_01").ToString();
            this.hl_DI25_02_02.Text = GetGlobalResourceObject("DI", "DI25_Text_02").ToString();
            // The second DI1015 and DI20 links reuse the text keys of the first ones, just as both
            // DI25 links share DI25_URL further down.
            this.hl_DI1015_02_01.Text = GetGlobalResourceObject("DI", "DI10_Text_01").ToString();
            this.hl_DI20_02_01.Text = GetGlobalResourceObject("DI", "DI20_Text_01").ToString();
            this.hl_DI3525_02_01.Text = GetGlobalResourceObject("DI", "DI3525_Text_01").ToString();

            // These are the raw resource values. InitLinks later replaces them with a
            // "../../"-prefixed path, but only for links that pass its option and rights checks,
            // so a link skipped there keeps the value set here.
            this.hl_AA1000_01_01.NavigateUrl = GetGlobalResourceObject("DI", "AA1000_URL").ToString();
            this.hl_PU02_01_01.NavigateUrl = GetGlobalResourceObject("DI", "PU02_URL").ToString();
            // hl1 gets no resource URL; it points to "#" and its menu attributes come from the
            // separate branch at the end of InitLinks.
            this.hl1.NavigateUrl = "#";
            this.hl_SA03_01_01.NavigateUrl = GetGlobalResourceObject("DI", "SA03_URL").ToString();
            this.hl_DI1015_01_01.NavigateUrl = GetGlobalResourceObject("DI", "DI1015_URL").ToString();
            this.hl_DI20_01_01.NavigateUrl = GetGlobalResourceObject("DI", "DI20_URL").ToString();
            this.hl_DI3540_01_01.NavigateUrl = GetGlobalResourceObject("DI", "DI3540_URL").ToString();
            this.hl_DI25_02_01.NavigateUrl = GetGlobalResourceObject("DI", "DI25_URL").ToString();
            this.hl_DI25_02_02.NavigateUrl = GetGlobalResourceObject("DI", "DI25_URL").ToString();
            this.hl_DI1015_02_01.NavigateUrl = GetGlobalResourceObject("DI", "DI1015_URL").ToString();
            this.hl_DI20_02_01.NavigateUrl = GetGlobalResourceObject("DI", "DI20_URL").ToString();
            this.hl_DI3525_02_01.NavigateUrl = GetGlobalResourceObject("DI", "DI3525_URL").ToString();



            // Both registrations sit before the IsPostBack check, so the precondition manager and
            // this page stay registered for AjaxPro on postbacks as well.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(PagePreConditionManager));//前置条件
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(DIDistributorGuide));
            // On postbacks neither InitLinks nor the skin lookup runs, so the disabling and
            // attribute tagging below are done only for the first request.
            if (!IsPostBack)
            {
                //初始化快捷菜单
                InitLinks();

                // The session must hold a "Skin" entry, since ToString on a missing one throws.
                // The value is stored in the hidden field and used as a folder prefix, so a skin
                // of "Ufida" loads "Ufida/css/style.css".
                currSkin = Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["Skin"].ToString();
                this.CurrentSkin.Value = currSkin;
                transitionColorCss.Href = currSkin + "/css/style.css";
            }
        }
        /// <summary>
        /// 快捷菜单显示处理
        /// </summary>
        private void InitLinks()
        {
            // Both services come from the same parameterless getService call, one by direct cast
            // and one by "as". They are fetched once and reused for every link in the loop.
            var service = (IMenuService)ServiceFactory.getService();
            var functonAuthService = ServiceFactory.getService() as IHoldFunctionAuthService;
            var userInfo = Ufida.T.BAP.Base.BusinessContext.Current.UserInfo;
            //URL方式
            foreach (Lanmeria.EAP.TSystem.Web.UI.Control control in this.Controls[3].Controls)
            {
                // Only the children of the fourth top-level control are visited, so this loop
                // depends on the page's control order; a link placed anywhere else gets none of
                // the handling below. Controls whose ID starts with "hl_" take the code-driven
                // path.
                if (control is HyperLink && control.ID.StartsWith("hl_"))
                {
                    HyperLink hyperlink = (HyperLink)control;
                    // The second underscore-separated piece is the menu code: "hl_DI1015_01_01"
                    // gives "DI1015" and "hl_DI25_02_02" gives "DI25", so links that share a code
                    // are treated identically.
                    String code = hyperlink.ID.Split('_')[1];

                    //业务选项检查
                    if (!IsHaveAccountOption("APP", "App_lanmeria_SmartReplenish"))
                    {
                        // With the SmartReplenish option off, DI1015 and DI20 links only get a
                        // menuCode attribute and skip the rights check. They stay enabled, keep
                        // the resource URL from Page_Load and carry no menuName or relativeURL.
                        // The option is fetched from the service again for every link, not once
                        // per request.
                        if (code == "DI1015" || code == "DI20")
                        {
                            hyperlink.Attributes.Add("menuCode", code);
                            continue;
                        }
                    }
                    // The same rule applies to the AA1000 link when IsMultiMarketing is off.
                    // Because the option call comes before the code comparison, the service is
                    // queried for this option on every link.
                    if (!IsHaveAccountOption("APP", "IsMultiMarketing") && code == "AA1000")
                    {
                        hyperlink.Attributes.Add("menuCode", code);
                        continue;
                    }
                    // DI1015 is checked against the "Operation" right, every other code against
                    // "Read".
                    var action = "Read";
                    if (code == "DI1015")
                    {
                        action = "Operation";
                    }
                    // A user without the right gets a disabled link with no menu attributes. The
                    // option checks run first, so a link skipped by them is never disabled here,
                    // even if the user lacks the right.
                    if (!functonAuthService.IsHasAuth(userInfo.UserID, code, action))
                    {
                        hyperlink.Enabled = false;
                        continue;
                    }
                    // The URL key is the code plus "_URL", for example "DI1015_URL", the same keys
                    // Page_Load reads. The "../../" prefix makes the browser resolve the path two
                    // folders above this page's folder.
                    var dto = service.GetMenuNameByCode(code);
                    string url = this.GetGlobalResourceObject("DI", code + "_URL").ToString();
                    hyperlink.NavigateUrl = "../../" + url;
                    // A passing link carries its code, a display name and the unprefixed URL as
                    // attributes. DI1015 takes its name from the DI01_DI10_title resource instead
                    // of the menu service's name.
                    hyperlink.Attributes.Add("menuCode", code);
                    if (code == "DI1015")
                    {
                        hyperlink.Attributes.Add("menuName", this.GetGlobalResourceObject("DI", "DI01_DI10_title").ToString());
                    }
                    else
                        hyperlink.Attributes.Add("menuName", dto.Name);
                    hyperlink.Attributes.Add("relativeURL", url);
                }
                else if (control is HyperLink && control.ID == "hl1")
                {
                    // hl1 is matched by exact ID because it lacks the "hl_" prefix. It is tagged
                    // as menu DI01 with the service's name and "#" as its URL, with no option or
                    // rights check.
                    var dto = service.GetMenuNameByCode("DI01");
                    HyperLink hyperlink = (HyperLink)control;
                    hyperlink.Attributes.Add("relativeURL", "#");
                    hyperlink.Attributes.Add("menuCode", "DI01");
                    hyperlink.Attributes.Add("menuName", dto.Name);
                }
            }
        }
        #region 业务选项
        /// <summary>
        /// 设置的某业务选项为是否
        /// </summary>
        /// <param name="sysID">业务选项系统标识</param>
        /// <param name="name">业务选项名称</param>
        public bool IsHaveAccountOption(string sysID, string name)
        {
            //创建账套选项服务类
            var service = ServiceFactory.getService() as Ufida.T.SM.AccountOption.Interface.IAccountOptionService;
            // The option counts as set unless it is missing or its Value is exactly "0": a null
            // result or "0" returns false, while "1" or any other value returns true.
            var operObj = service.GetAccountInfo(sysID, name);
            if ((operObj == null) || (operObj.Value == "0"))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion

        #region User Designer Events

        /// <summary>
        /// Each control that Page_Load, InitLinks or Page_LoadComplete touches is handed to the
        /// base page here, before Page_Load runs. A new link needs its own field, a line here and
        /// the resource keys read in Page_Load.
        /// </summary>
        protected override void Page_PreLoad()
        {

            // The stylesheet link and the hidden field come first; Page_Load fills them only on
            // the first request.
            AddControls(this.transitionColorCss);

            AddControls(this.CurrentSkin);

            AddControls(this.hl_AA1000_01_01);

            AddControls(this.hl_PU02_01_01);

            AddControls(this.hl1);

            AddControls(this.hl_SA03_01_01);

            AddControls(this.hl_DI1015_01_01);

            AddControls(this.hl_DI20_01_01);

            AddControls(this.hl_DI3540_01_01);

            AddControls(this.hl_DI25_02_01);

            AddControls(this.hl_DI25_02_02);

            AddControls(this.hl_DI1015_02_01);

            AddControls(this.hl_DI20_02_01);

            AddControls(this.hl_DI3525_02_01);

        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {

            // Each entry pairs an Id, the producing expression written out as a string with its
            // quotes and spacing, with that expression's value on this request. Adding an entry
            // means keeping the Id text exactly as the expression is spelled.
            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"PR\", \"PR01_01\")",
                                     Text = GetGlobalResourceObject("PR", "PR01_01")
                                 }
                );

            // Unlike the resource entries, the two option Ids have no space after the comma. Their
            // Text is the bool from IsHaveAccountOption, fetched from the service again here,
            // separately from the calls in InitLinks.
            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "IsHaveAccountOption(\"APP\",\"App_lanmeria_SmartReplenish\")",
                                     Text = IsHaveAccountOption("APP", "App_lanmeria_SmartReplenish")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI01_DI10_Alert\")",
                                     Text = GetGlobalResourceObject("DI", "DI01_DI10_Alert")
                                 }
                );

            // This flag and the DI01_AA1000_Alert text next to it belong to the same option that
            // InitLinks uses to leave the AA1000 link untagged.
            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "IsHaveAccountOption(\"APP\",\"IsMultiMarketing\")",
                                     Text = IsHaveAccountOption("APP", "IsMultiMarketing")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI01_AA1000_Alert\")",
                                     Text = GetGlobalResourceObject("DI", "DI01_AA1000_Alert")
                                 }
                );

            // The NoOperationAuth text comes from the "BAP" resource set, not "DI", so that key
            // must exist there.
            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"BAP\", \"NoOperationAuth\")",
                                     Text = GetGlobalResourceObject("BAP", "NoOperationAuth")
                                 }
                );

            // On a postback this is the field's initial "Ufida", because the session lookup runs
            // only on the first request.
            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "currSkin",
                                     Text = currSkin
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"PR\", \"PR01_02\")",
                                     Text = GetGlobalResourceObject("PR", "PR01_02")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_introduce_content\")",
                                     Text = GetGlobalResourceObject("DI", "DI_introduce_content")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_01_01\")",
                                     Text = GetGlobalResourceObject("DI", "DI_01_01")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_01_02\")",
                                     Text = GetGlobalResourceObject("DI", "DI_01_02")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_01_03\")",
                                     Text = GetGlobalResourceObject("DI", "DI_01_03")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_01_04\")",
                                     Text = GetGlobalResourceObject("DI", "DI_01_04")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_01_01_Content_01\")",
                                     Text = GetGlobalResourceObject("DI", "DI_01_01_Content_01")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_01_01_Content_02\")",
                                     Text = GetGlobalResourceObject("DI", "DI_01_01_Content_02")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_01_02_Content_01\")",
                                     Text = GetGlobalResourceObject("DI", "DI_01_02_Content_01")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_01_02_Content_02\")",
                                     Text = GetGlobalResourceObject("DI", "DI_01_02_Content_02")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_01_02_Content_03\")",
                                     Text = GetGlobalResourceObject("DI", "DI_01_02_Content_03")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_01_03_Content_01\")",
                                     Text = GetGlobalResourceObject("DI", "DI_01_03_Content_01")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_01_03_Content_02\")",
                                     Text = GetGlobalResourceObject("DI", "DI_01_03_Content_02")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_01_03_Content_03\")",
                                     Text = GetGlobalResourceObject("DI", "DI_01_03_Content_03")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_01_03_Content_04\")",
                                     Text = GetGlobalResourceObject("DI", "DI_01_03_Content_04")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_01_04_Content_01\")",
                                     Text = GetGlobalResourceObject("DI", "DI_01_04_Content_01")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_01_04_Content_02\")",
                                     Text = GetGlobalResourceObject("DI", "DI_01_04_Content_02")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_introduce_content2\")",
                                     Text = GetGlobalResourceObject("DI", "DI_introduce_content2")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_02_01\")",
                                     Text = GetGlobalResourceObject("DI", "DI_02_01")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_02_02\")",
                                     Text = GetGlobalResourceObject("DI", "DI_02_02")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_02_03\")",
                                     Text = GetGlobalResourceObject("DI", "DI_02_03")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_02_04\")",
                                     Text = GetGlobalResourceObject("DI", "DI_02_04")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_02_01_Content_01\")",
                                     Text = GetGlobalResourceObject("DI", "DI_02_01_Content_01")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_02_01_Content_02\")",
                                     Text = GetGlobalResourceObject("DI", "DI_02_01_Content_02")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_02_02_Content_01\")",
                                     Text = GetGlobalResourceObject("DI", "DI_02_02_Content_01")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_02_02_Content_02\")",
                                     Text = GetGlobalResourceObject("DI", "DI_02_02_Content_02")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_02_03_Content_01\")",
                                     Text = GetGlobalResourceObject("DI", "DI_02_03_Content_01")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_02_03_Content_02\")",
                                     Text = GetGlobalResourceObject("DI", "DI_02_03_Content_02")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_02_03_Content_03\")",
                                     Text = GetGlobalResourceObject("DI", "DI_02_03_Content_03")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_02_04_Content_01\")",
                                     Text = GetGlobalResourceObject("DI", "DI_02_04_Content_01")
                                 }
                );

            context.AddResults(
                                 new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                                 {
                                     Id = "GetGlobalResourceObject(\"DI\", \"DI_02_04_Content_02\")",
                                     Text = GetGlobalResourceObject("DI", "DI_02_04_Content_02")
                                 }
                );

            // The base call comes last, after every replacement has been added to the context.
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Its Href is set to the skin's style.css only on the first request.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlLink transitionColorCss = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlLink
        {
            ID = "transitionColorCss"
        };

        //全局当前切换皮肤
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField CurrentSkin = new Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField
        {
            ID = "CurrentSkin"
        };

        /// <summary>
        /// The part of each "hl_" ID between the first two underscores is the code InitLinks uses
        /// for options, rights, the URL key and the menu lookup, so renaming an ID changes which
        /// menu the link maps to.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink hl_AA1000_01_01 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink
        {
            ID = "hl_AA1000_01_01"
        };

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink hl_PU02_01_01 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink
        {
            ID = "hl_PU02_01_01"
        };

        /// <summary>
        /// hl1 has no "hl_" prefix, so InitLinks handles it in its own branch as menu DI01.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink hl1 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink
        {
            ID = "hl1"
        };

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink hl_SA03_01_01 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink
        {
            ID = "hl_SA03_01_01"
        };

        /// <summary>
        /// This link and hl_DI1015_02_01 both parse to code DI1015. They are checked against the
        /// "Operation" right and labelled from DI01_DI10_title.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink hl_DI1015_01_01 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink
        {
            ID = "hl_DI1015_01_01"
        };

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink hl_DI20_01_01 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink
        {
            ID = "hl_DI20_01_01"
        };

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink hl_DI3540_01_01 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink
        {
            ID = "hl_DI3540_01_01"
        };

        /// <summary>
        /// This link and hl_DI25_02_02 both parse to code DI25 and share the DI25_URL target.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink hl_DI25_02_01 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink
        {
            ID = "hl_DI25_02_01"
        };

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink hl_DI25_02_02 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink
        {
            ID = "hl_DI25_02_02"
        };

        /// <summary>
        /// It shares code and keys with hl_DI1015_01_01, so both are enabled, disabled or tagged
        /// together.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink hl_DI1015_02_01 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink
        {
            ID = "hl_DI1015_02_01"
        };

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink hl_DI20_02_01 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink
        {
            ID = "hl_DI20_02_01"
        };

        /// <summary>
        /// Its code DI3525 is looked up as DI3525_URL in InitLinks, matching the URL key Page_Load
        /// reads for it.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink hl_DI3525_02_01 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.HyperLink
        {
            ID = "hl_DI3525_02_01"
        };
        #endregion
    }
}
