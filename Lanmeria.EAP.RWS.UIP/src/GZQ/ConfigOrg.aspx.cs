/*
 * Shows the cloud connection settings page and answers its connection checks. On first load
 * InitPage gives client script a url array entry, filled from GetRedirectUrl only for account
 * managers. It also reveals the divShow warning when the cloud app is Disabled and prints the last
 * connection time when one exists. The AJAX callbacks re-read the app state from the cloud service
 * on each call, so they reflect changes made after the page loaded.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.TP.EAP.Cloud.DTO;
using Lanmeria.TP.EAP.Cloud.Interface;
using System;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.GZQ.UIP;

namespace Lanmeria.EAP.RWS.UIP.GZQ
{
    [AjaxNamespace("ConfigOrg")]
    public class ConfigOrg : ConfigOrgPageBase
    {

        #region 控件声明
        //divShow需要设置为display:none
        private readonly HtmlGenericControl divShow = new HtmlGenericControl("div")
        {
            ID = "divShow"
        };

        private readonly HtmlGenericControl divLastConnectTime = new HtmlGenericControl("div")
        {
            ID = "divLastConnectTime"
        };
        #endregion

        #region 私有方法

        protected override void Page_PreLoad()
        {
            // The display:none set here keeps the warning hidden until InitPage clears it.
            divShow.AddStyle("color: #FF0000;float:left;padding-left:15px;padding-top:5px;display:none");
            AddControls(new Control[] { divShow });
            divLastConnectTime.AddStyle("float:left;padding-left:15px;padding-top:5px");
            AddControls(new Control[] { divLastConnectTime });
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                Utility_RWS.RegisterTypeForAjax(typeof(ConfigOrg));
                InitPage();
            }
        }

        private void InitPage()
        {
            // Declares a client array named url with one quoted element; non-managers get '' so
            // the script sees an empty string, not a missing variable.
            ClientScript.RegisterArrayDeclaration("url", "'" + (IsAccountManager ? GetRedirectUrl() : "") + "'");
            if (GetAppState() == CloudAppStateEnum.Disabled)
            {
                // Clearing display overrides the display:none added in Page_PreLoad, which makes
                // the warning visible.
                divShow.Style.Add(HtmlTextWriterStyle.Display, "");
            }

            var lastConnectTime = GetCSPLastConnectTime();
            if (lastConnectTime.HasValue)
            {
                divLastConnectTime.InnerText = GetDivShowText(lastConnectTime);
            }
        }
        /// <summary>
        /// Produces the labelled time text, or an empty string when there is no time, so no bare
        /// label is shown.
        /// </summary>
        private string GetDivShowText(DateTime? time)
        {
            var timeString = GetTimeString(time);
            if (string.IsNullOrEmpty(timeString))
            {
                return "";
            }

            return "上次连接时间：" + timeString;
        }
        private string GetTimeString(DateTime? time)
        {
            if (!time.HasValue)
            {
                return "";
            }

            // Minute precision: seconds are dropped, and HH gives a 24-hour clock.
            return time.Value.ToString("yyyy-MM-dd HH:mm");
        }
        #endregion

        #region 客户端回调方法

        /// <summary>
        /// Returns [status, text]. A Disabled app gives 2 with empty text and skips the connection
        /// test. Otherwise a successful test gives 1 with the labelled current time, and a failed
        /// one gives 0 with empty text.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string[] GetCheckConnectionRet()
        {
            string[] arr = new string[2];
            if (GetAppState() == CloudAppStateEnum.Disabled)
            {
                arr[0] = "2";
                arr[1] = string.Empty;
                return arr;
            }

            var ret = CheckCSPAppConnection();
            arr[0] = ret ? "1" : "0";
            if (ret)
            {
                arr[1] = GetDivShowText(DateTime.Now);
            }
            else
            {
                arr[1] = string.Empty;
            }

            return arr;
        }

        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string GetOrgBindState()
        {
            // Sends the enum member name in lower case, so client script must compare against
            // lower-case names.
            return GetAppState().ToString().ToLower();
        }

        #endregion

        #region 公共方法
        
        private CloudAppStateEnum GetAppState()
        {
            var svc = (ICloudAppService)ServiceFactory.getService();
            return svc.GetCloudAppState();
        }
        #endregion


    }
}
