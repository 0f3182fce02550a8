/*
 * Page for opening the ordering mall. Two open buttons are shown unless the query string has
 * visible=0, and every response is marked not cacheable. The AjaxPro methods check the user and
 * the cloud application state, build the registration page address from a given href, and call
 * OpenB2BMall with an organization id. Each method returns an anonymous object whose fields the
 * client reads.
 */
using System;
using System.Web;
using System.Web.UI;
using AjaxPro;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.TP.EAP.Cloud.DTO;
using Lanmeria.TP.EAP.Cloud.Interface;
using Lanmeria.TP.B2BMall;
using Ufida.T.B2BMall.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.B2BMall.UIP;
using Ufida.T.EAP.DataStruct.Context;
using Smart.Data.Utility;
using Ufida.T.EAP.MessageCenter;
using Ufida.T.SM.Interface;
using Lanmeria.TP.EAP.Cloud.DTO.Util;
using Ufida.T.EAP.GZQ.UIP;


namespace Lanmeria.EAP.RWS.UIP.B2BMall
{
    /// <summary>
    /// 开通页面
    /// </summary>
    [AjaxPro.AjaxNamespace("B2BMallAjax")]
    public class OpenAccount : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        protected override void Page_PreLoad()
        {
            // The CSS classes are set before the controls are added to the page.
            this.openBtn.Attributes["class"] = "open-account-btn";
            this.AddControls(openBtn);
            this.openBtnBottom.Attributes["class"] = "open-account-link";
            this.AddControls(openBtnBottom);
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers the AjaxPro proxy only on the first, non-postback request.
            if (false == IsPostBack)
            {
                AjaxPro.Utility_RWS.RegisterTypeForAjax(this.GetType());
            }

            // Only the exact value "0" hides the buttons. Any other value, or none, leaves them
            // visible.
            if (false == string.IsNullOrEmpty(Request.QueryString["visible"]) && Request.QueryString["visible"] == "0")
            {
                this.openBtn.Visible = false;
                this.openBtnBottom.Visible = false;
            }

            //添加不缓存Ajax调用页面/浏览器在面的代码，(防止客户端浏览器缓存了此页面带来过期数据)
            ClearCache(); //清缓存代码,在Page.Load中调用

        }

        private readonly HtmlGenericControl openBtn = new HtmlGenericControl("div") { ID = "openBtn" };
        private readonly HtmlGenericControl openBtnBottom = new HtmlGenericControl("div") { ID = "openBtnBottom" };

        /// <summary>
        /// 不缓存
        /// </summary>
        private void ClearCache()
        {
            // Sets the legacy Response expiry properties and the Cache policy together, adding
            // no-store, so neither browsers nor proxies keep the page.
            Response.Buffer = true; 
            Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1); 
            Response.Cache.SetExpires(System.DateTime.Now.AddDays(-1)); 
            Response.Expires = 0; 
            Response.CacheControl = "no-cache"; 
            Response.Cache.SetNoStore();
        }

        /// <summary>
        /// 判断是否开通企业云，未开通则进入去开通流程
        /// </summary>
        /// <returns></returns>
        [AjaxMethod()]
        public object OpenCloudStateInfo()
        {
            UserInfo currentUser = TPContext.Current.User as UserInfo;
            // A non-admin user gets OpenStatus true, a message and openCloudAppState 0. The last
            // branch uses the Pascal-cased OpenCloudAppState instead, so the client has to read
            // both spellings.
            if (currentUser.IsAccountAdmin == false)
            {
                return new
                {
                    OpenStatus = true,
                    Msg = "帐套主管才能开通订货商城，请联系帐套主管开通。",
                    openCloudAppState = 0
                };
            }
            else
            {
                #region 当前企业未开通迁移状态
                // The cloud application state is checked only for account admins.
                CloudAppStateEnum cloud_appState = ServiceFactory.getService<ICloudAppService>().GetCloudAppState();
                int openCloudAppState;
                if (cloud_appState == CloudAppStateEnum.CloseApp)
                {
                    string cloudOpenState = currentUser.IsAccountAdmin
                        ? "当前账套企业云应用已停用，是否启用企业云应用？\n注意：本账套可能是恢复后或备份前的账套，若启用当前账套的企业云应用，系统将自动停用备份前或恢复后账套的企业云应用。"
                        : "当前账套的企业云应用已停用，如需启用，请联系系统管理员处理！";
                    // A closed cloud app returns OpenStatus true with openCloudAppState 1.
                    return new
                    {
                        OpenStatus = true,
                        Msg = cloudOpenState,
                        openCloudAppState = 1
                    };
                }
                #endregion

                // Otherwise it returns OpenStatus false along with the user's open state, the
                // cloud user id and the cloud organization id.
                openCloudAppState = currentUser.OpenCloudAppState;
                string cloudUserId = currentUser.CloudUserId;
                var cloudOrgId = (ServiceFactory.getService() as IB2BComm).GetCloudOrganizationID();
                return new { OpenCloudAppState = openCloudAppState, CloudUserId = cloudUserId, CloudOrgId = cloudOrgId, OpenStatus = false };
            }
        }
 

        /// <summary>
        /// 获取注册页地址
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public string GetRegOrgPageRedirectUrl(string href)
        {
            Uri uri = new Uri(href);
            CSPUrlManager urlParma = new CSPUrlManager(uri.Scheme + "://" + uri.Authority + "/" + uri.Segments[1]);
            return urlParma.GetUrlToMBForOperateCloudOrg();//返回目标页面的url,不需要签名
        }

        /// <summary>
        /// 开通订货商城和分销协同
        /// </summary>
        [AjaxPro.AjaxMethod()]
        public object Open(string orgId)
        {
            // OpenB2BMall reports success through its return value and any message through info.
            // Both go back to the client as flg and errorMsg.
            IB2BComm service = ServiceFactory.getService() as IB2BComm;
            string info;
            bool value = service.OpenB2BMall(orgId, out info);
            return new { flg = value, errorMsg = info };
        }
    }
}
