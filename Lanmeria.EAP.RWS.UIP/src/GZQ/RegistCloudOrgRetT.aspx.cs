/*
 * Result page shown after the user opens or joins a cloud organisation. On first load it writes a
 * success line naming the organisation, truncated to fit, and sets the JoinCloudOrgFlag session
 * entry. It also shows the user's mobile or else e-mail and passes the from and action query
 * values to client script. Its AJAX callbacks open the B2B mall for the organisation, validate and
 * update a password through ILogin, and exchange an authorisation code for a cloud user id.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.TP.EAP.Cloud.Interface;
using System;
using Ufida.T.B2BMall.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Utils.Security;
using Ufida.T.SM.Login.Interface;

namespace Lanmeria.EAP.RWS.UIP.GZQ
{
    [AjaxNamespace("RegistCloudOrgRetT")]
    public class RegistCloudOrgRetT : PageAspx
    {

        #region 控件声明

        private readonly HtmlInputHidden error = new HtmlInputHidden()
        {
            ID = "error"
        };
        private readonly HtmlGenericControl txtCloudAccountName = new HtmlGenericControl("label")
        {
            ID = "txtCloudAccountName"
        };
        private readonly HtmlGenericControl txtCloudOrgName = new HtmlGenericControl("span")
        {
            ID = "txtCloudOrgName"
        };
        #endregion

        #region 私有方法

        protected override void Page_PreLoad()
        {
            AddControls(new Control[] { error });
            txtCloudAccountName.Attributes["class"] = "marginleft20";
            AddControls(new Control[] { txtCloudAccountName, txtCloudOrgName });
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                Utility_RWS.RegisterTypeForAjax(typeof(RegistCloudOrgRetT));
                var cloudService = ServiceFactory.getService() as ICloudAppService;
                var cloudOrgName = cloudService.GetCloudOrgName();
                string action = Request.QueryString["action"];
                // Any action other than open, including a missing one, is treated as a join.
                if (action == "open")
                {
                    // Names over 16 characters keep their first 14 plus ..., so a 20-character
                    // name becomes 17 characters.
                    if (cloudOrgName.Length > 16)
                    {
                        cloudOrgName = string.Format("{0}...", cloudOrgName.Substring(0, 14));
                    }
                    txtCloudOrgName.InnerText = "成功开通"+ cloudOrgName+"企业云应用！";
                }
                else
                {
                    // Joining has a wider limit: names over 19 characters keep 17 plus ..., so 25
                    // characters become 20.
                    if (cloudOrgName.Length > 19)
                    {
                        cloudOrgName = string.Format("{0}...", cloudOrgName.Substring(0, 17));
                    }
                    
                    txtCloudOrgName.InnerText = "成功加入" + cloudOrgName + "企业！";
                }
                

                //告诉菜单管理模块云账号自动加入的组织信息刷新
                TPContext.Current.Session["JoinCloudOrgFlag"] = "1";

                var userService = ServiceFactory.getService() as IUserService;
                var userInfo = userService.FindById(TPContext.Current.User.UserID);
                // Falls back to Email only when Mobile is null or empty; Email itself may still be
                // empty.
                txtCloudAccountName.InnerText = string.Format("{0}", (string.IsNullOrEmpty(userInfo.Mobile)) ? userInfo.Email : userInfo.Mobile);

                // from is HTML-encoded and action is JavaScript-string-encoded before each goes
                // into a single-quoted script literal.
                var script = string.Format("var from='{0}';  var action='{1}';", HttpInterceptor.HtmlEncode(Request.QueryString["from"]), System.Web.HttpUtility.JavaScriptStringEncode(action));
                // With the fixed key RegistCloudOrgRetT, a second registration with the same type
                // and key in one request is ignored.
                this.ClientScript.RegisterStartupScript(this.GetType(), "RegistCloudOrgRetT", "<script type='text/javascript'>" + script + "</script>");
            }
        }
        #endregion

        #region 客户端回调方法

        /// <summary>
        /// Opens the B2B mall for the current cloud organization. On failure the message goes into
        /// the hidden error field and, as this runs in an AJAX callback that does not re-render it, to the caller as the error.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        [AjaxPreventInjection(true)]
        public void AfterOpenCloudOrg(string code)
        {
            var cloudService = ServiceFactory.getService() as ICloudAppService;
            var cloudOrgId = cloudService.GetCloudOrgId();

            //开通B2B补充信息
            IB2BComm b2bMall = ServiceFactory.getService() as IB2BComm;
            string msg;
            // Success needs no further step; only the failure path acts.
            if (b2bMall.OpenB2BMall(cloudOrgId, out msg))
            {
            }
            else
            {
                error.Value = msg;
                throw new System.Exception(msg);
            }
        }

        [AjaxMethod(HttpSessionStateRequirement.Read)]
        [AjaxPreventInjection(true)]
        public bool PwdValidAndUpdate(string pwd)
        {
            var login = ServiceFactory.getService() as ILogin;
            // Returns whatever ILogin reports for the password; this page adds no checks of its
            // own.
            var ret = login.PwdValidAndUpdate(pwd);
            return ret;
        }

        [AjaxMethod(HttpSessionStateRequirement.Read)]
        [AjaxPreventInjection(true)]
        public string GetCloudUserId(string authCode)
        {
            var cloudService = ServiceFactory.getService() as ICloudService;
            // Exchanges the authorisation code for a token and returns only its CloudUserId.
            var userToken = cloudService.GetCloudUserToken(authCode);

            string cloudUserId = userToken.CloudUserId;
            return cloudUserId;
        }
        #endregion
    }
}
