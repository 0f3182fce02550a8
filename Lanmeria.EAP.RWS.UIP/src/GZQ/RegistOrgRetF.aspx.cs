/*
 * Failure page for opening a cloud organisation. On first load the message comes from the
 * errorCode query parameter, translated by GetErrorMsg, or else from the RegistOrgRetF_msg session
 * entry. That session entry is removed once shown, so it appears only once. A page-open statistic
 * is recorded on every request, postbacks included. The AJAX callbacks test the connection before
 * building a retry redirect URL and throw a user-facing error when it is down.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using System;
using System.Web;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.GZQ.UIP;

namespace Lanmeria.EAP.RWS.UIP.GZQ
{
    [AjaxNamespace("RegistOrgRetF")]
    public class RegistOrgRetF : RegistOrgRetPageBase
    {
        #region 控件声明
        private readonly HtmlGenericControl divErrorDes = new HtmlGenericControl("div")
        {
            ID = "divErrorDes"
        };
        #endregion

        #region 私有方法

        protected override void Page_PreLoad()
        {
            divErrorDes.Attributes["class"] = "t-fail-title";
            AddControls(new Control[] { divErrorDes });
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                Utility_RWS.RegisterTypeForAjax(typeof(RegistOrgRetF));
                string errorCode = Request.QueryString["errorCode"];
                if (!string.IsNullOrEmpty(errorCode))
                {
                    divErrorDes.InnerText = "开通失败，" + GetErrorMsg(errorCode);
                }
                else
                {
                    // Convert.ToString turns a missing session entry into an empty string, which
                    // then falls back to the unknown-error text.
                    string errorMsg = Convert.ToString(TPContext.Current.Session["RegistOrgRetF_msg"]);
                    if (string.IsNullOrEmpty(errorMsg))
                    {
                        errorMsg = "未知错误";
                    }
                    // Removes every orgError_ occurrence, so orgError_X becomes X.
                    errorMsg = errorMsg.Replace("orgError_", "");
                    divErrorDes.InnerText = "开通失败，" + errorMsg;
                    TPContext.Current.Session.Remove("RegistOrgRetF_msg");
                }
            }

            StatisticHelper.RecordPageOpen("00580028571006");
        }
        #endregion

        #region 客户端回调方法
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        [AjaxPreventInjection(true)]
        public string AjaxGetRedirectUrl(string rootUrl)
        {
            // Throwing fails the AJAX call with this message, so no URL is built.
            if (!this.CheckConnection())
            {
                throw new Exception("当前网络连接不可用，请检查网络连接设置!");
            }

            string r = new CSPUrlManager(rootUrl).GetRegOrgPageRedirectUrl();
            return r;
        }

        [AjaxMethod(HttpSessionStateRequirement.Read)]
        [AjaxPreventInjection(true)]
        public string[] AjaxGetRedirectUrlArgs(string rootUrl)
        {
            if (!this.CheckConnection())
            {
                throw new Exception("当前网络连接不可用，请检查网络连接设置!");
            }
            string[] arr = new string[2];
            var cspMgr = new CSPUrlManager(rootUrl);
            var r = cspMgr.GetRegOrgPageRedirectUrl();
            var appState = cspMgr.getAppState();
            arr[0] = r;
            arr[1] = appState;
            return arr;
        }
        #endregion
    }
}
