/*
 * Chooses a transfer action from the "action" request value and runs it against the current page.
 * Each action writes one startup script, which opens a top-level tab, navigates the window, or
 * shows a modal. The base action class supplies menu lookup by MenuId, query-string access,
 * logging, and the appending of values named in the "params" parameter. CurrentPage must be set
 * before DO, because every helper reads the request through it.
 */
using System;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.TP.EAP.Cloud.Interface;
using Ufida.T.BAP.Util;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.Interface;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Logging;
using Ufida.T.UIP.Common;
using Ufida.T.EAP.Privilege;



namespace Lanmeria.EAP.RWS.UIP.B2BMall
{
    /// <summary>
    /// 打开T+的页面
    /// </summary>
    public class OpenTplusTab : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        protected override void Page_PreLoad()
        {
           
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The HttpRequest indexer searches the query string, form, cookies and server
            // variables in turn.
            var action_B2B = Request["action"];
            B2BBaseTransferAction theObj = null;
            // With no action, the old-version behavior runs: only the tab opens and no params
            // values are added.
            if (string.IsNullOrEmpty(action_B2B)) //不传递的时候，默认执行老的逻辑只发起页面跳转，不做参数的处理。
            {
                theObj = new OldVersionTransferAction();
            }
            else if(action_B2B == "b2btob2b")
            {
                theObj = new B2BToB2BTransferAction();
            }
            else if (action_B2B == "b2btotplus")
            {
                theObj = new B2BToTplusTransferAction();//b2b->tplus,则执行B2BToTplus
            }
            else if (action_B2B == "tplustob2b")
            {
                theObj = new TplusToB2BTransferAction();//tplus->b2b，则执行TplusToB2B
            }
            else if (action_B2B == "b2btopoptplus")
            {
                theObj = new B2BToPopTplusTransferAction();
            }
            else
            {
                // Any other action value throws. Matching is exact and case-sensitive.
                throw new Exception("仅支持action=[b2btob2b,b2btotplus,tplustob2b,b2btopoptplus]。");
            }
            // Must be set before DO, because GetUrlParamValue and the script registration both go
            // through CurrentPage.
            theObj.CurrentPage = this;
            theObj.DO();
        }

    }

    /// <summary>
    /// B2B体系动作基类
    /// </summary>
    abstract class B2BBaseTransferAction
    {
        public Lanmeria.EAP.TSystem.Web.UI.Page CurrentPage;

        /// <summary>
        /// Virtual so that OldVersionTransferAction can derive the menu id from docType instead of
        /// the menuid parameter.
        /// </summary>
        protected virtual string MenuId
        {
            get { return GetUrlParamValue("menuid"); }
        }

        /// <summary>
        /// A missing menu is logged and null is returned. Every caller then returns without writing
        /// any script.
        /// </summary>
        protected MenuDTO GetMenuDTO()
        {
            //读GetMenuNameByCode是所有权限都会刷出来的方法。
            MenuDTO theObj = GetService<IMenuService>().GetMenuNameByCode(this.MenuId);
            if (null == theObj)
            {
                Warn(string.Format("根据MenuId：{0} 没有取到对应的菜单。当前请求url:{1}。", this.MenuId, CurrentPage.Request.Url.ToString()));
            }
            return theObj;
        }

        protected T GetService<T>()
        {
            return ServiceFactory.getService<T>();
        }

        protected string GetUrlParamValue(string key)
        {
            return CurrentPage.Request.QueryString[key];
        }

        protected void Warn(string content)
        {
            // The logger category is the action's type name, because ToString is not overridden.
            LogManager.GetLogger("B2BLog.log", ToString()).Warn(content);
        }

        /// <summary>
        /// 根据配置构造查询字符串
        /// </summary>
        /// <returns>如果配置为空则返回空字符串</returns>
        protected string GenerateQueryString()
        {
            // Splits the decoded "params" value on commas, dropping empty entries. Each recognized
            // name, matched case-insensitively, appends "&name=value" with the name in its
            // original casing; unknown names are skipped and repeats are appended again. For
            // example, "OrgId,code" gives "&OrgId=<org id>&code=<auth code>". Values are not
            // URL-encoded.
            string queryString = string.Empty;
            if (!string.IsNullOrEmpty(GetUrlParamValue("params")))
            {
                foreach (string str in System.Web.HttpUtility.UrlDecode(GetUrlParamValue("params")).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    switch (str.ToLower())
                    {
                        case "orgid"://云组织ID
                            queryString += string.Format("&{0}={1}", str, GetService<ICloudAppService>().GetCloudOrgId());
                            continue;
                        case "userid"://云用户ID
                            queryString += string.Format("&{0}={1}", str, SessionStateManager.GetSession<UserInfo>("userinfo").CloudUserId);
                            continue;
                        case "version"://当天组织补丁版本
                            queryString += string.Format("&{0}={1}", str, GetService<IBuildInfo>().GetPatchBuildInfo().PatchVersion);
                            continue;
                        case "code"://当前云用户统一认证码
                            queryString += string.Format("&{0}={1}", str, GetService<ICollaborationAppService>().GetCurCloudUserAuthCode());
                            continue;
                    }
                }
            }
            return queryString;
        }

        /// <summary>
        /// A url with '?' after position 0 simply gets the string appended. Otherwise '?' is added
        /// and the leading '&amp;' is dropped. For example, "/a.aspx?x=1" becomes
        /// "/a.aspx?x=1&amp;orgid=5", and "/a.aspx" becomes "/a.aspx?orgid=5".
        /// </summary>
        protected void FillQueryString(ref string url)
        {
            string urlQueryString = this.GenerateQueryString();
            if (!string.IsNullOrEmpty(urlQueryString))
            {
                if (url.LastIndexOf("?") > 0)//Url里带参数
                {
                    url = url + urlQueryString;
                }
                else
                {
                    url = url + "?" + urlQueryString.TrimStart(new char[] { '&' });//去掉前置的'&'
                }
            }
        }

        /// <summary>
        /// 执行方法
        /// </summary>
        public void DO()
        {
            // Public entry point that runs the subclass's InnerDo.
            InnerDo();
        }

        protected abstract void InnerDo();

    }

    /// <summary>
    /// B2B-->B2B
    /// </summary>
    class B2BToB2BTransferAction : B2BBaseTransferAction
    {
        /// <summary>
        /// Opens the menu's address in a tab, unless a decoded url parameter points at the same
        /// host as that address, in which case the parameter is used.
        /// </summary>
        protected override void InnerDo()
        {
            var menuDto = this.GetMenuDTO();
            if (null == menuDto) return;
            var theUrl = menuDto.RequestUrl;
            if (!string.IsNullOrEmpty(GetUrlParamValue("url")))//传参数了，就用传的参数。
            {
                var paramUrl = System.Web.HttpUtility.UrlDecode(GetUrlParamValue("url"));
                // A url parameter on a different host is logged and ignored, and the menu address
                // is kept.
                if (IsSameHostUrl(paramUrl, menuDto.RequestUrl))
                {
                    theUrl = paramUrl;
                }
                else
                {
                    Warn(string.Format("参数url与菜单地址不在同一站点，已忽略。当前请求url:{0}。", CurrentPage.Request.Url.ToString()));
                }
            }
            // The params values are appended after the address has been chosen.
            FillQueryString(ref theUrl);
            // Each argument is JavaScript-encoded before being placed inside a single-quoted
            // literal, so quotes and line breaks in the values cannot end the string.
            CurrentPage.ClientScript.RegisterStartupScript(this.GetType(), "", "top.CreateTab('" + System.Web.HttpUtility.JavaScriptStringEncode(theUrl) + "','" + System.Web.HttpUtility.JavaScriptStringEncode(menuDto.Name) + "','" + System.Web.HttpUtility.JavaScriptStringEncode(MenuId) + "');", true);
        }

        /// <summary>
        /// Rejects any control character, then resolves both urls against the current request. This
        /// lets relative paths count as same-host: "/x/b.aspx" matches a relative menu address
        /// because both take the request's host. The target must be http or https, and the
        /// authorities are compared ignoring case.
        /// </summary>
        private bool IsSameHostUrl(string url, string trustedUrl)
        {
            foreach (char c in url)
            {
                if (char.IsControl(c)) return false;
            }
            Uri target, trusted;
            return Uri.TryCreate(CurrentPage.Request.Url, url, out target)
                && Uri.TryCreate(CurrentPage.Request.Url, trustedUrl ?? string.Empty, out trusted)
                && (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps)
                && string.Equals(target.Authority, trusted.Authority, StringComparison.OrdinalIgnoreCase);
        }
    }


    /// <summary>
    /// B2B--> T+页面
    /// </summary>
    class B2BToTplusTransferAction : B2BBaseTransferAction
    {
        /// <summary>
        /// Opens the menu's own address in a tab. The url and params parameters are not used.
        /// </summary>
        protected override void InnerDo()
        {
            var menuDto = this.GetMenuDTO();
            if (null == menuDto) return;
            CurrentPage.ClientScript.RegisterStartupScript(this.GetType(), "", "top.CreateTab('" + System.Web.HttpUtility.JavaScriptStringEncode(menuDto.RequestUrl) + "','" + System.Web.HttpUtility.JavaScriptStringEncode(menuDto.Name) + "','" + System.Web.HttpUtility.JavaScriptStringEncode(MenuId) + "');", true);
        }

    }

    /// <summary>
    /// T+页面-->B2B
    /// </summary>
    class TplusToB2BTransferAction : B2BBaseTransferAction
    {
        protected override void InnerDo()
        {
            var theUrl = GetUrlParamValue("url");
            Uri target;
            // The decoded url is resolved against the current request and accepted only with an
            // http or https scheme. AbsoluteUri gives the normalized full form before the params
            // values are appended.
            if (!string.IsNullOrEmpty(theUrl) && Uri.TryCreate(CurrentPage.Request.Url, System.Web.HttpUtility.UrlDecode(theUrl), out target) && (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps))
            {
                theUrl = target.AbsoluteUri;
                FillQueryString(ref theUrl);
                CurrentPage.ClientScript.RegisterStartupScript(this.GetType(), "", "window.location.href ='" + System.Web.HttpUtility.JavaScriptStringEncode(theUrl) + "'", true);
            }
            else
            {
                // A missing url, one that cannot be resolved, or one with another scheme only logs
                // a warning, so no script is written.
                Warn(string.Format("未取到要跳转的url。当前的url：{0}", CurrentPage.Request.Url.ToString()));
            }
        }
    }

    /// <summary>
    /// 老版本方式
    /// </summary>
    class OldVersionTransferAction : B2BToTplusTransferAction
    {
        /// <summary>
        /// A missing docType defaults to "customer". The switch trims the value and is
        /// case-sensitive, and an unrecognized value leaves the result as string.Empty.
        /// </summary>
        protected override string MenuId
        {
            get {
                string theResult = string.Empty;
                string docType = string.IsNullOrEmpty(GetUrlParamValue("docType")) ? "customer" : GetUrlParamValue("docType");
                switch (docType.Trim())
                {
                    case "customer":
                        theResult = "B2B4003";
                        break;
                    case "inventory":
                        theResult = "B2B3005";
                        break;
                    case "bankaccount":
                        theResult = "B2B5025";
                        break;
                    case "appstore":
                        theResult = "APPSTORE";
                        break;
                }
                return theResult;
            }
        }
    }

    class B2BToPopTplusTransferAction : B2BBaseTransferAction
    {
        protected override void InnerDo()
        {
            MenuDTO menuDto = this.GetMenuDTO();
            if (null == menuDto) return;
            var url = menuDto.RequestUrl;
            var width = this.GetUrlParamValue("width");
            var height = this.GetUrlParamValue("height");
            // When no width parameter is given, the size is read from a "#width:height" suffix on
            // the menu address, and the suffix is cut off the url. For example, "/p.aspx#800:600"
            // gives url "/p.aspx", width "800" and height "600". A suffix with fewer than two
            // parts makes the index access throw.
            if (string.IsNullOrEmpty(width) && menuDto.RequestUrl.IndexOf('#') > -1)
            {
                url = url.Substring(0, menuDto.RequestUrl.IndexOf('#'));
                var sizeString = menuDto.RequestUrl.Substring(menuDto.RequestUrl.IndexOf('#') + 1).Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                width = sizeString[0];
                height = sizeString[1];
            }
            // A missing width is only logged. The modal script is still written.
            if (string.IsNullOrEmpty(width))
            {
                Warn("请传参数width和height，或在Request.Url中添加如下格式：#width:height");
            }
            // The braces are passed in as format arguments because literal braces inside a
            // string.Format pattern would be read as placeholders. The result is
            // top.$.showModal('url',{width:..,height:..,title:'..',cb:...}). The callback
            // refreshes the selected tab when the modal closes.
            CurrentPage.ClientScript.RegisterStartupScript(this.GetType(), "", string.Format("top.$.showModal('{0}',{1}width:{2},height:{3},title:'{4}'{5});", System.Web.HttpUtility.JavaScriptStringEncode(url), "{", ToScriptNumber(width), ToScriptNumber(height), System.Web.HttpUtility.JavaScriptStringEncode(menuDto.Name), ",cb:function(){top.refreshSelectTab();}}"), true);
        }

        /// <summary>
        /// Text that parses as a number under the invariant culture is emitted bare after trimming,
        /// so " 800 " becomes 800. Anything else becomes a quoted, encoded string, so "80%" becomes
        /// '80%'.
        /// </summary>
        private static string ToScriptNumber(string value)
        {
            double number;
            if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
            {
                return value.Trim();
            }
            return "'" + System.Web.HttpUtility.JavaScriptStringEncode(value) + "'";
        }
    }
}
