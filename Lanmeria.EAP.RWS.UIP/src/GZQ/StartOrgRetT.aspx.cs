/*
 * Fills the label txtCloudAccountName with the current user's mobile number or email and exposes
 * one Ajax method that checks a password. On the first request, Page_Load registers the page for
 * Ajax and looks up the user; PwdValidAndUpdate passes the password to the login service.
 */
using System;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using AjaxPro;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.Login.Interface;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Privilege.Interface;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;

namespace Lanmeria.EAP.RWS.UIP.GZQ
{
    [AjaxNamespace("StartOrgRetT")]
    public class StartOrgRetT : PageAspx
    {
        HtmlGenericControl txtCloudAccountName = new HtmlGenericControl("label")
        {
            ID = "txtCloudAccountName"
        };
        protected override void Page_PreLoad()
        {
            txtCloudAccountName.Attributes["class"] = "marginleft20";

            AddControls(new Control[] { txtCloudAccountName });

        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {

            base.Page_LoadComplete(context);
        }


        #region  组件对应功能代码
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Registration happens only on the first request here, unlike SendInvitation,
                // which registers on every load.
                Utility_RWS.RegisterTypeForAjax(typeof(StartOrgRetT));
                var user = ServiceFactory.getService() as IUserService;
                var userdto = user.FindById(TPContext.Current.User.UserID);
                // Mobile is shown when it is non-empty, otherwise Email is shown; a null Email
                // formats as an empty string through string.Format.
                txtCloudAccountName.InnerText = string.Format("{0}", string.IsNullOrEmpty(userdto.Mobile) ? userdto.Email : userdto.Mobile);
            }
        }
        /// <summary>
        /// Returns the login service's answer unchanged, and the attribute requests read-write
        /// session access for this Ajax call.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        [AjaxPreventInjection(true)]
        public bool PwdValidAndUpdate(string pwd)
        {
            var loginService = ServiceFactory.getService() as ILogin;
            return loginService.PwdValidAndUpdate(pwd);
        }
        #endregion
    }
}
