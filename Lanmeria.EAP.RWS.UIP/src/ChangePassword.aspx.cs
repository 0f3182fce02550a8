/*
 * Handles a password-change dialog whose server methods are called from client script through
 * AjaxPro. The page lifecycle hooks fill in localized texts and the page title and register the
 * class for Ajax calls. ChangePasswordRWS sends built-in administrator names to the account
 * service and all other users to the user service. For users linked to a cloud account, it changes
 * the cloud password before the local one. Every Ajax method reports its outcome as a string,
 * where an empty string means success or permission, so client script must check for empty text
 * rather than a flag.
 */
using System;
using System.Linq;
using AjaxPro;
using Ufida.T.SM.Login.Interface;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.WF.Interface;
using System.Web;

using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.ErrorInfo;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Ufida.T.EAP.Login;
using Ufida.T.EAP.DataStruct.Context;
namespace Lanmeria.EAP.RWS.UIP
{
    /// <summary>
    /// Client script reaches the AjaxMethod members under this namespace name, so renaming it
    /// breaks the page's existing calls.
    /// </summary>
    [AjaxNamespace("CommonPage_Login_Images_ChangePassword")]
    public class ChangePassword : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        #region var
        /// <summary>
        /// The service objects are resolved once per page instance by casting the factory result to
        /// each interface; every Ajax call on this instance shares them.
        /// </summary>
        private IUserService UserService = (IUserService)Ufida.T.EAP.Aop.ServiceFactory.getService();
        private IAccount account = (IAccount)Ufida.T.EAP.Aop.ServiceFactory.getService();
        private ILogin loginService = (ILogin)Ufida.T.EAP.Aop.ServiceFactory.getService();
        #endregion
        protected override void Page_PreLoad()
        {

        }

        /// <summary>
        /// Each ReplaceTextResult pairs a placeholder id used in the markup with its text from the
        /// Login or Common resource file, so the dialog's prompts and buttons appear in the current
        /// language.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "Resources.Login.Login1043", Text = this.GetGlobalResourceObject("Login", "Login1043") } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "Resources.Login.OldPwdErrorReInput", Text = this.GetGlobalResourceObject("Login", "OldPwdErrorReInput") } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "Resources.Login.Login1044", Text = this.GetGlobalResourceObject("Login", "Login1044") } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "Resources.Login.Login1046", Text = this.GetGlobalResourceObject("Login", "Login1046") } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "Resources.Login.Login1049", Text = this.GetGlobalResourceObject("Login", "Login1049") } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "Resources.Login.Login1050", Text = this.GetGlobalResourceObject("Login", "Login1050") } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "Resources.Login.Login1051", Text = this.GetGlobalResourceObject("Login", "Login1051") } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "Resources.Common.CommonOK", Text = this.GetGlobalResourceObject("Common", "CommonOK") } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult { Id = "Resources.Common.CommonCancel", Text = this.GetGlobalResourceObject("Common", "CommonCancel") } });
            // The base call runs after all results are added, so it sees the full set of
            // replacement texts.
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Any failure while setting the title or registering for Ajax goes to the platform
        /// exception handler, which reports it on the page instead of letting the request fail.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                this.Page.Title = ResourceHelper.GetResourceValue("Login", "Login1029");
                // Registering the page type is what makes the AjaxMethod members callable from the
                // browser on this request.
                AjaxPro.Utility_RWS.RegisterTypeForAjax(this.GetType());
            }
            catch (Exception ex)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
            }
        }


        /// <summary>
        /// Returns an empty string on success, or the text to show the user otherwise. For a
        /// non-cloud user the message stays empty until the local change runs, so the local service
        /// alone decides the result.
        /// </summary>
        [AjaxMethod]
        public string ChangePasswordRWS(string UserName, string OldPassword, string NewPassword, string AccountNum, string PwdRecoverSet, string from, bool isOrgAdmin)
        {
            string message = string.Empty;
            try
            {
                UserManager u = new UserManager();
                // Plain copies are kept because EncryptPass rewrites its ref argument in place;
                // the cloud calls and the automatic login below need the unencrypted values.
                string pwd = OldPassword;
                string newPWd = NewPassword;
                u.EncryptPass(ref OldPassword);
                u.EncryptPass(ref NewPassword);
                // The test is case-insensitive through ToLower, so "Admin", "domain\admin" and
                // "SYSTEM" all take the system-account path.
                if (UserName.ToLower() == "admin" || UserName.ToLower().IndexOf("\\admin") != -1
                || UserName.ToLower() == "system")
                {
                    bool isLocalOp = true;
                    string workspace = HttpContext.Current.Request.Url.Host.ToLower();
                    // The recovery setting is passed only when the request is local and the host
                    // is literally localhost or 127.0.0.1. For example, a local request made to
                    // the machine's LAN name still sends an empty string.
                    if (!HttpContext.Current.Request.IsLocal || (!workspace.Equals("localhost") && !workspace.Equals("127.0.0.1")))
                    {
                        isLocalOp = account.ChangeSystemPassWord(UserName, OldPassword, pwd, NewPassword, "");
                    }
                    else
                    {
                        isLocalOp = account.ChangeSystemPassWord(UserName, OldPassword, pwd, NewPassword, PwdRecoverSet);
                    }
                    // ChangeSystemPassWord returning false is reported as a wrong old password
                    // rather than as an exception.
                    if (isLocalOp)
                    {
                        account.UpdateAdminLastLogin(UserName);
                        if (!string.IsNullOrEmpty(from))
                        {
                            Ufida.T.SM.Login.UIP.LoginManager loginManager = new Ufida.T.SM.Login.UIP.LoginManager();
                            // When the dialog was opened from another page, the user is logged in
                            // at once with the new plain password under account number "000".
                            loginManager.Login("000", UserName, newPWd, DateTime.Now);
                        }
                        message = string.Empty;
                    }
                    else
                    {
                        message = "原密码错误";
                    }
                }
                else
                {
                    // A user counts as cloud-linked when OpenCloudAppState is 1 and CloudUserId is
                    // non-empty. The cloud change uses the plain passwords, while the local change
                    // uses the encrypted ones.
                    UserInfo tenantUserInfo = TPContext.Current.User as UserInfo;
                    if (tenantUserInfo.OpenCloudAppState == 1 && tenantUserInfo.CloudUserId != null && tenantUserInfo.CloudUserId.Length>0)
                    {
                        if (isOrgAdmin)
                        {
                            message = UserService.ChangeOrgAdminCloudPwd(pwd, newPWd);
                        }
                        else
                        {
                            message = UserService.ChangeCurUserCloudPwd(pwd, newPWd);
                        }
                    }

                    // A non-empty message from the cloud call stops here, so the local password
                    // changes only after the cloud password has changed.
                    if (string.IsNullOrEmpty(message))
                    {
                        if (isOrgAdmin)
                        {
                            message = UserService.ChangeOrgAdminPassword(OldPassword, NewPassword);
                        }
                        else
                        {
                            message = UserService.ChangeCurrentUserPassword(OldPassword, NewPassword);
                        }
                    }
                }
                
            }
            catch (PlatformException ex)
            {
                // After the handler runs, the exception's own message goes back to the client,
                // except a cloud password mismatch, which becomes the same old-password-error text
                // as the system-account path.
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
                message = ex.Message;
                if( ex.ErrorCode == "Cloud_PasswordError")
                {
                    message = "原密码错误";
                }
            }
            catch (Exception ex)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
                // Any other failure gives the client one generic retry message, while the details
                // go only to the exception handler.
                message = "修改密码失败，请重试";
            }
            return message;
        }
        /// <summary>
        /// Left-pads to three digits: 7 gives "007", 42 gives "042", and 123 or -5 are returned
        /// unchanged.
        /// </summary>
        private string AddZero(int Num)
        {
            string RetNum = Num.ToString();
            if (Num >= 0 && Num <= 9)
            {
                RetNum = "00" + Num.ToString();
            }
            else if (Num >= 10 && Num <= 99)
            {
                RetNum = "0" + Num.ToString();
            }
            return RetNum;
        }

        /// <summary>
        /// Returns without any call or feedback when the domain is null, longer than 50 characters,
        /// or contains a space, quote, closing parenthesis, backslash, slash, question mark or
        /// pipe.
        /// </summary>
        [AjaxMethod]
        public void RegTenant(string domain)
        {
            if (domain == null) { return; }
            if (domain.Length > 50) { return; }
            if (domain.IndexOf(" ") > -1) { return; }
            if (domain.IndexOf("'") > -1) { return; }
            if (domain.IndexOf(")") > -1) { return; }
            if (domain.IndexOf("\\") > -1) { return; }
            if (domain.IndexOf("/") > -1) { return; }
            if (domain.IndexOf("?") > -1) { return; }
            if (domain.IndexOf("|") > -1) { return; }
            // The one accepted value is passed as both arguments to the account service.
            account.RegTenant(domain, domain);
        }

        /// <summary>
        /// Returns an empty string for any input; the argument is not read.
        /// </summary>
        [AjaxMethod]
        public string GetUserInfoByIdentify(string identify)
        {
            return string.Empty;
        }
        /// <summary>
        /// 当前用户在此处修改密码 若当前人是在Cloud注册的，查看服务器是否能联通外网
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public string IsAllowChangePwd()
        {
            // An empty result means the change may proceed; a non-empty one is the text explaining
            // why it may not.
            string ret = string.Empty;
            UserInfo userInfo = TPContext.Current.User as UserInfo;

            Ufida.T.EAP.NetJoin.Interface.INetJoinIPReporter netjointService = (Ufida.T.EAP.NetJoin.Interface.INetJoinIPReporter)Ufida.T.EAP.Aop.ServiceFactory.getService();

            // Only cloud-linked users other than "admin" depend on the network check. Everyone
            // else, including users with no cloud id, gets an empty string without any check.
            if (userInfo.UserName != "admin" && userInfo.OpenCloudAppState == 1
                && userInfo.CloudUserId != null && userInfo.CloudUserId.Length>0)
            {
                if (netjointService.CheckNetWork(3000))
                    ret = string.Empty;
                else
                    ret = "服务器不能联通外网，不能使用修改密码";
            }
            return ret;
        }
    }
}
