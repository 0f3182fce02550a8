/*
 * Entry page for opening or joining a cloud organisation. On first load it writes two flags,
 * canOpenOrg and isJoined, as 1 or 0 into a startup script. Client script then calls
 * AjaxGetRedirectUrl for the join flag, the URL for operating on the organisation and the app
 * state, and calls Statistic for relogin choices. IsJoined and CanOpenCloudOrg query the cloud
 * services afresh on every call.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.TP.EAP.Cloud.DTO;
using Lanmeria.TP.EAP.Cloud.Interface;
using System;
using System.Web;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.GZQ.UIP;

namespace Lanmeria.EAP.RWS.UIP.GZQ
{
    [AjaxNamespace("RegistOrg")]
    public class RegistOrg : PageAspx
    {

        #region 私有方法

        protected override void Page_PreLoad()
        {
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                Utility_RWS.RegisterTypeForAjax(typeof(RegistOrg));
                // Each flag is computed once per render as a numeric literal, so the script can
                // test it directly.
                this.ClientScript.RegisterStartupScript(this.GetType(), "RegistOrg", "<script type='text/javascript'>var canOpenOrg=" + (CanOpenCloudOrg() ? "1" : "0") + "; var isJoined=" + (IsJoined() ? "1" : "0") + ";</script>");
            }
        }
        #endregion

        #region 客户端回调方法

        [AjaxMethod(HttpSessionStateRequirement.Read)]
        [AjaxPreventInjection(true)]
        public string[] AjaxGetRedirectUrl(string absoluteUrl)
        {
            // Returns [joined 1/0, operate URL, app state]; IsJoined is evaluated again here
            // rather than reusing the page-load flag.
            string[] arr = new string[3];
            var url = new CSPUrlManager(absoluteUrl);
            arr[0] = IsJoined() ? "1" : "0";
            arr[1] = url.GetUrlForOperateCloudOrg(1);

            ServiceFactory.getService();
            arr[2] = url.getAppState();

            //记录统计信息
            if (arr[0] == "1")
            {
                StatisticHelper.RecordAction("00580028570002");
            }
            else
            {
                StatisticHelper.RecordAction("00580028570001");
            }
            return arr;
        }

        /// <summary>
        /// True only when the cloud app state is not None and the current cloud user app exists and
        /// is Authed; a null DTO counts as not joined.
        /// </summary>
        private bool IsJoined()
        {
            var cloudSvr = ServiceFactory.getService() as ICloudAppService;
            if (cloudSvr.GetCloudAppState() == CloudAppStateEnum.None)
            {
                return false;
            }
            
            var cloudCollaborationSvr = ServiceFactory.getService() as ICollaborationAppService;
            CloudUserAppDTO userApp = cloudCollaborationSvr.GetCurCloudUserAppDTO();
            if (userApp != null && userApp.AuthStateEnum == CloudAppAuthStateEnum.Authed)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any state other than Not_Enabled, including None, falls through to the account-manager
        /// check.
        /// </summary>
        private bool CanOpenCloudOrg()
        {
            //未开通
            var cloudSvr = ServiceFactory.getService() as ICloudAppService;
            if (cloudSvr.GetCloudAppState() == CloudAppStateEnum.Not_Enabled)
            {
                return true;
            }

            //已开通时由账号管理员开通
            var cloudCollaborationSvr = ServiceFactory.getService() as ICollaborationAppService;
            return cloudCollaborationSvr.IsCurUserAccManagerAuth();
        }

        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public void Statistic(string code)
        {
            switch (code)
            {
                case "ReLoginYForRegistOrg":
                    StatisticHelper.RecordAction("00580028570003");
                    return;
                case "ReLoginNForRegistOrg":
                    StatisticHelper.RecordAction("00580028570004");
                    return;
                
                default:
                    return;
            }
        }
        #endregion
    }
}
