/*
 * Serves a page for setting the recovery mail address, limited to requests from the server machine
 * itself. On first load, Page_Load shows the setup div for local requests and the error div for
 * others. Each AJAX method repeats the local check and returns false or an empty string to remote
 * callers before touching the account service. ValidPwd encodes a typed password with MD5 and then
 * Base64 and asks the account service to verify it. The other two methods read or change the
 * recovery address, and GetEmail here returns it unmasked.
 */
using System;

using System.Web;
using System.Web.SessionState;

using Ufida.T.UIP.Base;
using Ufida.T.DI.UIP;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.EAP.UIP.FrameWork;
using Ufida.T.SM.Login.Interface;
using Ufida.T.SM.UIP;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.Aop;
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;

namespace Lanmeria.EAP.RWS.UIP
{
    [AjaxNamespace("_RecoverPasswordSet")]
    public class RecoverPasswordSet : BasePage
    {
        private readonly HtmlGenericControl divRecoverSet = new HtmlGenericControl("div") { ID = "divRecoverSet" };
        private readonly HtmlGenericControl divErrMsg = new HtmlGenericControl("div") { ID = "divErrMsg" };

        IAccount accountSvc = ServiceFactory.getService<IAccount>();

        protected override void Page_PreLoad()
        {
            divRecoverSet.AddStyle("width:100%; float:left;");
            AddControls(divRecoverSet);

            // The error div is hidden by default, and Page_Load picks which div is visible on
            // first load. On postbacks, the styles set here stay unchanged.
            divErrMsg.AddStyle("width:100%; float:left; display:none;");
            AddControls(divErrMsg);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                Utility_RWS.RegisterTypeForAjax(typeof(RecoverPasswordSet));

                if (!this.IsPostBack)
                {
                    // A remote request sees only the error div; a local one sees only the setup
                    // div.
                    if(!IsLocalRequest())
                    {
                        divRecoverSet.Style.Add(HtmlTextWriterStyle.Display, "none");
                        divErrMsg.Style.Remove("display");
                    }
                    else
                    {
                        divErrMsg.Style.Add(HtmlTextWriterStyle.Display, "none");
                        divRecoverSet.Style.Remove("display");
                    }
                }
            }
            catch (Exception eHandler)
            {
                ExceptionHandlerFactory.GetExceptionHandler(eHandler).Handle(this.Page);
            }
        }

        [AjaxMethod]
        public bool ValidPwd(string pwd)
        {
            if (!IsLocalRequest())
            {
                return false;
            }
            ILogin LoginService = ServiceFactory.getService<ILogin>();
            string pwdDes = LoginService.EncodeMD5(pwd);
            pwdDes = LoginService.EncodeBase64(pwdDes);
            return accountSvc.VerifySystemPassword(pwdDes);
        }

        [AjaxMethod]
        public bool ChangeSystemPwdRecoverSet(string email)
        {
            bool result = false;
            // Remote callers get false, and the account service is never called.
            if (!IsLocalRequest())
            {
                return result;
            }
            try
            {
                result = accountSvc.ChangeSystemPwdRecoverSet(email);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        [AjaxMethod]
        public string GetEmail()
        {
            if (!IsLocalRequest())
            {
                return string.Empty;
            }
            try
            {
                return accountSvc.GetAdminEmailAddress();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// HttpRequest.IsLocal is true when the request comes from the local machine. Without a
        /// current HttpContext, the check returns false.
        /// </summary>
        private static bool IsLocalRequest()
        {
            HttpContext current = HttpContext.Current;
            return current != null && current.Request.IsLocal;
        }
    }
}
