/*
 * Lets someone reset the system password with a code mailed to the administrator address, through
 * AjaxPro methods. GetEmail shows a masked form of that address. SendVerCode mails a six-digit
 * code and stores it in session with its send time and a failure counter. ChkVerCode checks a
 * typed code against that session state, and SetNewPwd re-runs the check before hashing the new
 * password and passing it to the account service. The session keys are the only state shared
 * between calls, so SendVerCode must succeed before the others can pass.
 */
using System;
using System.Net.Security;

using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;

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
using Ufida.T.EAP.Utils.Security;
using AjaxPro;
using EAP = Ufida.T.EAP;
using System.Xml.Serialization;
namespace Lanmeria.EAP.RWS.UIP
{
    [AjaxNamespace("_RecoverPassword")]
    public class RecoverPassword : BasePage
    {
        /// <summary>
        /// Both services are resolved when the page object is constructed, once per page instance.
        /// </summary>
        IAccount accountService = ServiceFactory.getService<IAccount>();
        ILogin LoginService = ServiceFactory.getService<ILogin>();

        protected override void Page_PreLoad()
        {
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                Utility_RWS.RegisterTypeForAjax(typeof(RecoverPassword));
            }
            catch (Exception eHandler)
            {
                ExceptionHandlerFactory.GetExceptionHandler(eHandler).Handle(this.Page);
            }
        }

        [AjaxMethod]
        public string GetEmail()
        {
            try
            {
                string sEmail = string.Empty;
                sEmail = accountService.GetAdminEmailAddress();
                if(sEmail.Length > 0)
                {
                    // Keeps the first character, then five asterisks, then everything after the
                    // first '@', dropping the '@' itself. An empty address is returned unchanged.
                    sEmail = sEmail.Substring(0, 1) + "*****" + sEmail.Substring(sEmail.IndexOf('@') + 1);
                }
                return sEmail;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        [AjaxMethod]
        public string SendVerCode()
        {
            string sbTemp = string.Empty;
            // This read happens outside the try, so a failure here reaches the client as an
            // exception, not as the failure text below.
            string emailTo = accountService.GetAdminEmailAddress();

            try
            {
                string verCode = CreateVerCode();
                DateTime sendTime = DateTime.Now;
                if (SendEmail(emailTo, verCode))
                {
                    sbTemp = "邮件已发送，请在30分钟内填入收到的验证码";
                    // Session state is written only after the mail is sent, and the failure
                    // counter restarts at 0 for each new code.
                    TPContext.Current.Session["AutoVerCode"] = verCode;
                    TPContext.Current.Session["SendTime"] = sendTime;
                    TPContext.Current.Session["VerCodeFailCount"] = 0;
                }
                else
                {
                    sbTemp = "邮件发送失败";
                }
            }
            catch (Exception ex)
            {
                // Any exception while creating or mailing the code comes back as text with its
                // message appended.
                sbTemp = "邮件发送失败：" + ex.Message;
            }

            return sbTemp;
        }

        /// <summary>
        /// Returns an empty string on success and a message otherwise, so callers test for
        /// emptiness. The send time is read back through ToString and TryParse; a missing or
        /// unparsable value leaves DateTime.MinValue, which always counts as expired.
        /// </summary>
        [AjaxMethod]
        public string ChkVerCode(string userVerCode)
        {
            string sbTemp = string.Empty;
            string verCode = TPContext.Current.Session["AutoVerCode"] == null ? string.Empty : TPContext.Current.Session["AutoVerCode"].ToString();
            string sendTime = TPContext.Current.Session["SendTime"] == null ? string.Empty : TPContext.Current.Session["SendTime"].ToString();

            DateTime compareTime = DateTime.MinValue;
            DateTime.TryParse(sendTime, out compareTime);

            // Example: a code sent at 10:00 is accepted up to 10:30. At 10:31, Now is later than
            // send time plus 30 minutes, so the code is reported as expired.
            if (verCode.Length == 0 || DateTime.Compare(DateTime.Now, compareTime.AddMinutes(30)) > 0)
            {
                sbTemp = "验证码已失效，请重新获取";
            }
            else if (string.Compare(verCode.ToLower(), userVerCode.ToLower()) != 0)
            {
                sbTemp = "验证码错误，请重新输入";
                // Convert.ToInt32 turns a missing counter into 0. On the fifth mismatch the code
                // and time are cleared, so every later check reports expiry until a new code is
                // sent.
                int failCount = Convert.ToInt32(TPContext.Current.Session["VerCodeFailCount"]) + 1;
                TPContext.Current.Session["VerCodeFailCount"] = failCount;
                if (failCount >= 5)
                {
                    TPContext.Current.Session["AutoVerCode"] = null;
                    TPContext.Current.Session["SendTime"] = null;
                }
            }
            else if (string.Compare(verCode.ToLower(), userVerCode.ToLower()) == 0)
            {
                sbTemp = string.Empty;
            }
            else
            {
                sbTemp = "异常错误，请重试";
            }
            return sbTemp;
        }

        [AjaxMethod]
        public bool SetNewPwd(string userVerCode, string pwdNew)
        {
            try
            {
                // A wrong code here also raises the failure counter, because ChkVerCode does the
                // counting.
                if (string.IsNullOrEmpty(ChkVerCode(userVerCode)))
                {
                    // Applies MD5 and then Base64, the same sequence RecoverPasswordSet.ValidPwd
                    // uses before verifying a password.
                    pwdNew = this.LoginService.EncodeMD5(pwdNew);
                    pwdNew = this.LoginService.EncodeBase64(pwdNew);
                    return accountService.RecoverSystemPassword(pwdNew);
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Clears the code and time whatever the outcome, so each code allows exactly one
                // SetNewPwd attempt.
                TPContext.Current.Session["AutoVerCode"] = null;
                TPContext.Current.Session["SendTime"] = null;
            }
        }

        private bool SendEmail(string emailTo, string verCode)
        {
            try
            {
                Lanmeria.T.SM.SESMail.SESService sesService = new Lanmeria.T.SM.SESMail.SESService();
                string subject = "验证码";
                string body = "<font style='height:24px; line-height:24px; color:black; font-size:14px;'>您好：</font><br />";
                // The 30-minute validity stated in the mail matches the window enforced in
                // ChkVerCode.
                body += "<font style='height:24px; line-height:24px; color:black; font-size:14px;'>  您的验证码为：" + verCode + "，有效时间为30分钟。</font><br />";
                sesService.Send(subject, body, emailTo);
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private string CreateVerCode()
        {
            string chars = "0123456789";//定义数组取值范围
            string tempStr = string.Empty;

            for (int i = 0; i < 6; i++)
            {
                // Picks six characters from the ten digits. Because the result is a string,
                // leading zeros are kept, e.g. "042917".
                tempStr += chars[SecurityExtension.GetRandom(chars.Length)];
            }

            return tempStr;
        }
    }
}
