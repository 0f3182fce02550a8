/*
 * Handles a notification link from the message center by logging in as the message's user, passing
 * the request's fields to the push message service and showing the result on a label. Page_Load
 * picks the path from the "sign" query value: an empty value goes to the email path, "gzq" goes to
 * the GZQ path, and any other value goes to the ESN path, which checks that value as a signature.
 * Each path logs in, copies query string and form fields into one property dictionary, and on a
 * first request calls PushMessage with a session id. Each path then unregisters the login. While
 * the login is active, the call-context slot "c_u_i_d" holds a login id, and that slot is freed
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Runtime.Remoting.Messaging;

using Ufida.T.SM.Login.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Session;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.MessageCenter.DTO;
using Ufida.T.EAP.MessageCenter.Interface;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.DBFactory;
using Ufida.T.EAP.DataStruct;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.EAP.Login;
using Ufida.T.EAP.Aop.Util;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.SM.UIP;
using Ufida.T.EAP.DataCommon.Util;
using Ufida.T.EAP.Data;
namespace Lanmeria.EAP.RWS.UIP.SM.MessageCenter {
    public class Handler : Lanmeria.EAP.RWS.UIP.App_Code.BasePage {

        #region 控件定义
        /// <summary>
        /// Both labels are registered with the page here; the field initializers below only build
        /// them, and the handlers later set their text and visibility.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(lblGZQMessage);

            // The result message is shown very large because the label is the only content a user
            // sees after following the link.
            lblMessage.Font.Size = new FontUnit("XX-Large");
            this.AddControls(lblMessage);
        }
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        #endregion
        /// <summary>
        /// Stays hidden unless GZQHandler runs, which swaps its visibility with lblMessage.
        /// </summary>
        private readonly Label lblGZQMessage = new Label() { ID = "lblGZQMessage", Visible = false };
        private readonly Label lblMessage = new Label() { ID = "lblMessage", Text = "Label", ForeColor = System.Drawing.ColorTranslator.FromHtml("Red") };
        /// <summary>
        /// These services are resolved once when the page object is built and are shared by every
        /// handler method below.
        /// </summary>
        IPushMessageService pushMessageService = ServiceFactory.getService() as IPushMessageService;
        IAccount account = ServiceFactory.getService() as IAccount;
        IUserService UserService = ServiceFactory.getService() as IUserService;

        /// <summary>
        /// ESN path: the user is found by email-style UserID through SSOGetUserInfo, then logged in
        /// with the ESN session id, timestamp and sign. On success and on a first request only, the
        /// request fields are pushed. The finally block always unregisters and frees the
        /// call-context slot.
        /// </summary>
        private void ESNHander() {
            try {
                string esnsessionid = Request.QueryString["sessionID"];
                string accNum = Request.QueryString["AccountNum"];
                string esn_ts = Request.QueryString["ts"];
                string esn_sign = Request.QueryString["sign"];
                string esn_uid = Request.QueryString["UserID"];

                // For example, UserID "abc" has no '@', so it is rejected here before any login is
                // tried; an empty sign is rejected next.
                if (string.IsNullOrEmpty(esn_uid) || !esn_uid.Contains("@")) {
                    lblMessage.Text = GetGlobalResourceObject("MessageCenter", "EsnUserEmailError").ToString();
                    return;
                }
                if (string.IsNullOrEmpty(esn_sign)) {
                    lblMessage.Text = GetGlobalResourceObject("MessageCenter", "EsnAuditSignFailure").ToString();
                    return;
                }

                ILogin login = ServiceFactory.getService() as ILogin;
                UserInfo esnui = login.SSOGetUserInfo(accNum, "PAAS", esn_uid);

                string ui_uid = string.Empty;
                // On this path the slot holds an empty id rather than a fresh GUID as on the other
                // paths.
                CallContext.SetData("c_u_i_d", ui_uid);
                string ui_sessionid = TPContext.Current.User.SessionID;

                try {
                    // esnui is passed by ref, so the login call may replace it; DATASOURCE below
                    // is read from the instance the call leaves behind.
                    if (login.SimulationLoginByEns(ref esnui, accNum, esnsessionid, esn_ts, esn_sign, ui_sessionid)) {
                        // Postbacks skip the push but still reach the unregister in the finally
                        // block.
                        if (!IsPostBack) {
                            IDictionary<string, object> kProperties = new Dictionary<string, object>();
                            // Dictionary.Add throws on a repeated key, so a field sent in both the
                            // query string and the form raises ArgumentException, which the catch
                            // at the end of this block shows as the message.
                            foreach (string key in Request.QueryString.AllKeys) {
                                kProperties.Add(key, Request.QueryString[key]);
                            }

                            foreach (string key in Request.Form.AllKeys) {
                                kProperties.Add(key, Request.Form[key]);
                            }
                            // The logged-in user's data source fills DATASOURCE only when neither
                            // the query string nor the form supplied one.
                            if (!kProperties.ContainsKey("DATASOURCE")) {
                                kProperties.Add("DATASOURCE", esnui.DataSource);
                            }

                            // The flag keeps the success text from overwriting an exception
                            // message written by the catch.
                            bool result = true;
                            try {
                                pushMessageService.PushMessage(null, esnsessionid, kProperties);
                            } catch (Exception ex) {
                                lblMessage.Text = ex.Message;
                                result = false;
                            }
                            if (result) {
                                lblMessage.Text = this.GetGlobalResourceObject("MessageCenter", "msgcenter0004").ToString();
                            }
                        }
                    } else {
                        lblMessage.Text = GetGlobalResourceObject("MessageCenter", "msgcenter0005").ToString();
                    }
                } catch (Exception ex) {
                    lblMessage.Text = ex.Message;
                }
                finally {
                    // Unregistering has its own catch so that a failure there still lets the
                    // call-context slot be freed.
                    try {
                        UnRegisterPage();
                    } catch (Exception) {
                        lblMessage.Text = "注销失败!";
                    }
                    CallContext.FreeNamedDataSlot("c_u_i_d");
                }
            } catch (Exception e) {
                // The generic failure text is set, then the exception is rethrown, so the request
                // ends with the error instead of the label.
                lblMessage.Text = GetGlobalResourceObject("MessageCenter", "msgcenter0005").ToString();
                throw e;
            }
        }

        /// <summary>
        /// 邮件处理
        /// </summary>
        private void EmailHander()
        {
            // Email path: the form carries the session id, user id, plain password and data source
            // name. The account is looked up by data source name, and the login uses the account
            // number and a new GUID as the login id.
            try
            {
                string sessionID = Request.Form["sessionID"];
                string userId = Request.Form["userId"];
                string password = Request.Form["password"];
                string dsName = Request.Form["DATASOURCE"];

                var AccountStruct = account.GetAccountByDSName(dsName);
                // A missing account, or one without a DsName, stops the path before any login with
                // message msgcenter0003.
                if (AccountStruct == null || string.IsNullOrEmpty(AccountStruct.DsName))
                {
                    lblMessage.Text = GetGlobalResourceObject("MessageCenter", "msgcenter0003").ToString();
                    return;
                }
                var year = AccountStruct.Year.ToString();
                var duration = AccountStruct.Duration.ToString();
                //加密
                password = SpereTool.EncryptPass(SpereTool.EncodeMD5(password));
                // The login takes the user name that the push service returns for this user id and
                // data source, not the raw user id.
                string userCode = pushMessageService.GetUserName(userId, dsName);
                ILogin service = (ILogin)ServiceFactory.getService();
                //登录
                string uid = System.Guid.NewGuid().ToString();
                CallContext.SetData("c_u_i_d", uid);
                var userinfo = service.SimulationLoginByAccNum(userCode, password, AccountStruct.AccountNum.ToString(), "YOUR-LOGIN-APP-ID", uid);

                if (userinfo != null)
                {
                    if (!IsPostBack)
                    {
                        IDictionary<string, object> kProperties = new Dictionary<string, object>();
                        foreach (string key in Request.QueryString.AllKeys)
                        {
                            kProperties.Add(key, Request.QueryString[key]);
                        }

                        foreach (string key in Request.Form.AllKeys)
                        {
                            // The posted wfAction value is not used; it is replaced by a code
                            // taken from whichever button field was posted. Agree gives "1",
                            // BackToPre gives "2", BackToFir gives "3", and none of them gives an
                            // empty string. For example, a form with wfAction and BackToPre set
                            // sends wfAction "2".
                            if (key == "wfAction")
                            {
                                string wfaction = string.Empty;
                                if (Request.Form["Agree"] != null) wfaction = "1";
                                else if (Request.Form["BackToPre"] != null) wfaction = "2";
                                else if (Request.Form["BackToFir"] != null) wfaction = "3";
                                kProperties.Add(key, wfaction);
                            }
                            else
                                kProperties.Add(key, Request.Form[key]);
                        }

                        bool result = true;
                        try
                        {
                            pushMessageService.PushMessage(null, sessionID, kProperties);
                        }
                        catch (Exception ex)
                        {
                            lblMessage.Text = ex.Message;
                            result = false;
                        }
                        if (result)
                        {
                            lblMessage.Text = this.GetGlobalResourceObject("MessageCenter", "msgcenter0004").ToString();
                        }
                    }

                    #region //清除云账台锁资源问题
                    // After the push, mutex locks are released for both the ASP.NET session id and
                    // the platform user's session id, and then the simulated login is
                    // unregistered. This runs on postbacks too.
                    try
                    {
                        UserInfo ui = TPContext.Current.User as UserInfo;
                        if (ui != null && !string.IsNullOrWhiteSpace(ui.UserID))
                        {
                            Ufida.T.EAP.Mutex.Interface.IMutex mutex = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.Mutex.Interface.IMutex;
                            mutex.ClearApplyAsRefresh(HttpContext.Current.Session.SessionID);
                            mutex.ClearApplyAsRefresh(TPContext.Current.User.SessionID);
                        }
                        // UnRegister runs even when the current user has no UserID; only the mutex
                        // clearing depends on it.
                        service.UnRegister();
                    }
                    catch
                    {
                        lblMessage.Text = "模拟登陆注销失败！";
                    }
                    #endregion
                }
                else
                {
                    lblMessage.Text = GetGlobalResourceObject("MessageCenter", "msgcenter0005").ToString();
                }
            }
            catch (Exception exc)
            {
                // Any failure on this path, including the account lookup, the login or the
                // password encoding, ends with the same generic msgcenter0005 text.
                lblMessage.Text = GetGlobalResourceObject("MessageCenter", "msgcenter0005").ToString();
            }
            finally
            {
                // The slot is freed on every exit, including the early return when the account is
                // missing.
                CallContext.FreeNamedDataSlot("c_u_i_d");
            }
        }

        /// <summary>
        /// 获取版本类型
        /// </summary>
        /// <returns></returns>
        private string GetVersionType()
        {
            // The numeric setup version is returned as its decimal string and is passed on as the
            // version argument of the account queries.
            int setupFlaged = AccountManager.GetSetupVersion();
            string version = Convert.ToString(setupFlaged);
            return version;
        }
        /// <summary>
        /// 取得版本下的账套
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        private UFTable GetVersionAccount(string version)
        {
            UFTable versionAccountTable = null;
            DataTable dt = account.GetKeyValue().DataTable;
            if (dt.Rows.Count > 0)
            {
                // Only the first row's Flag decides: 0 selects every account of the version, any
                // other value calls GetVersionAccount with 0, and an empty table calls it with 1.
                if (Convert.ToInt32(dt.Rows[0]["Flag"]) == 0)
                {
                    //过滤所有账套：状态为正式使用、启动中、预开账、结账中
                    versionAccountTable = account.GetVersionAllAccount(version);
                }
                else
                {
                    //只过滤正式使用账套
                    versionAccountTable = account.GetVersionAccount(0, version);
                }
            }
            else
            {
                //只过滤所有账套
                versionAccountTable = account.GetVersionAccount(1, version);
            }
            return versionAccountTable;
        }
        /// <summary>
        /// 获取账套信息
        /// </summary>
        /// <param name="version"></param>
        /// <param name="dsName"></param>
        /// <param name="year"></param>
        /// <param name="duration"></param>
        /// <param name="accNum"></param>
        private void GetAccountInfo(string version, string dsName, ref string year, ref string duration, ref string accNum)
        {
            // 如果不是发站内信，通过UIP存储的账套缓存获得账套信息
            AccountStruct accountStruct = account.GetAccountByDSName(dsName);
            // A missing account aborts with msgcenter0003 as the exception message, which
            // GZQHandler then shows to the user.
            if (accountStruct == null || string.IsNullOrWhiteSpace(accountStruct.DsName))
            {
                throw new Exception(GetGlobalResourceObject("MessageCenter", "msgcenter0003").ToString());
            }
            DataTable dt = account.GetCurrentAccount(accountStruct.AccountNum.ToString(), version).DataTable;
            // An empty current-account table makes Rows[0] throw. The three outputs below are
            // taken from accountStruct, not from this row.
            DataRow dr = dt.Rows[0];
            year = accountStruct.Year.ToString();
            duration = accountStruct.Duration.ToString();
            accNum = accountStruct.AccountNum.ToString();
        }
        /// <summary>
        /// 模拟
        /// </summary>
        /// <param name="version"></param>
        /// <param name="userId"></param>
        /// <param name="dsName"></param>
        /// <param name="pwd"></param>
        private void SimulationLogin(string version, string userId, string dsName, string pwd)
        {
            // Year and duration start empty and are filled by GetAccountInfo; int.Parse below
            // throws if they are not whole numbers.
            string year = string.Empty;
            string duration = string.Empty;
            string accNum = string.Empty;
            GetAccountInfo(version, dsName, ref year, ref duration, ref accNum);

            // The user info is built from the account's number, year and duration together with
            // the given password and the current time, and UserID is set afterwards.
            UserInfo esnui = new UserInfo(pushMessageService.GetUserName(userId, dsName), pwd, dsName, DateTime.Now, accNum, int.Parse(year), int.Parse(duration));
            esnui.UserID = userId;
            ILogin login = ServiceFactory.getService() as ILogin;
            //登录
            string uid = System.Guid.NewGuid().ToString();
            // The slot is not freed here; GZQHandler frees it in its finally block after the push.
            CallContext.SetData("c_u_i_d", uid);

            // A failed login becomes an exception carrying msgcenter0005, so callers read the
            // failure from the exception message.
            if (!login.SimulationLogin(ref esnui))
            {
                throw new Exception(GetGlobalResourceObject("MessageCenter", "msgcenter0005").ToString());
            }
        }
        /// <summary>
        /// 登录成功后的操作
        /// </summary>
        private void AfterSimulationLogin(string sessionId)
        {
            // Builds the same field dictionary and wfAction mapping as the email path, but
            // PushMessage errors are not caught here and reach the caller.
            if (!IsPostBack)
            {
                IDictionary<string, object> kProperties = new Dictionary<string, object>();
                foreach (string key in Request.QueryString.AllKeys)
                {
                    kProperties.Add(key, Request.QueryString[key]);
                }

                foreach (string key in Request.Form.AllKeys)
                {
                    if (key == "wfAction")
                    {
                        string wfaction = string.Empty;
                        if (Request.Form["Agree"] != null) wfaction = "1";
                        else if (Request.Form["BackToPre"] != null) wfaction = "2";
                        else if (Request.Form["BackToFir"] != null) wfaction = "3";
                        kProperties.Add(key, wfaction);
                    }
                    else
                        kProperties.Add(key, Request.Form[key]);
                }
                
                pushMessageService.PushMessage(null, sessionId, kProperties);
            }
        }
        /// <summary>
        /// 购租期情况下处理通知链接，给出友好界面提示
        /// </summary>
        private void GZQHandler()
        {
            // On this path only lblGZQMessage is visible, so every outcome below is written to
            // that label.
            lblMessage.Visible = false;
            lblGZQMessage.Visible = true;
            try {
                string version = GetVersionType();
                // A failed login records its message and skips the push, but the finally block
                // still frees the slot and unregisters.
                bool loggedIn = true;
                try {
                    SimulationLogin(version, Request.Form["userId"], Request.Form["DATASOURCE"], Request.Form["password"]);
                } catch (Exception exGZQLogin) {
                    lblGZQMessage.Text = exGZQLogin.Message;
                    loggedIn = false;
                }
                try {
                    if (loggedIn) {
                        AfterSimulationLogin(Request.Form["sessionID"]);
                        lblGZQMessage.Text = GetGlobalResourceObject("MessageCenter", "msgcenter0004").ToString();
                    }
                } catch (Exception ex) {
                    lblGZQMessage.Text = ex.Message;
                } finally {
                    // Runs whether or not the login succeeded; an UnRegister failure here is
                    // caught by the outer catch and replaces the message.
                    CallContext.FreeNamedDataSlot("c_u_i_d");
                    ILogin login = ServiceFactory.getService() as ILogin;
                    login.UnRegister();
                }
            } catch (Exception error) {
                lblGZQMessage.Text = error.Message;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The encoding is set before any form field is read, so posted values are decoded as
            // UTF-8.
            Request.ContentEncoding = System.Text.Encoding.UTF8;
            string sign = Request.QueryString["sign"];
            // For example, a link without "sign" uses the email path, "sign=gzq" uses the GZQ
            // path, and any other non-empty sign uses the ESN path.
            if (string.IsNullOrEmpty(sign)) {
                EmailHander();
            } else if (sign == "gzq") {
                GZQHandler();
            } else {
                ESNHander();
            }
        }

        /// <summary>
        /// Ends the current login. Online status and the user's function-auth cache are cleared,
        /// the login is unregistered and forms authentication signs out. All session entries are
        /// removed, and the resource server is re-initialized with the URLs saved before the
        /// removal. Returns false if any step throws, after the exception handler renders the error
        /// on the page.
        /// </summary>
        private bool UnRegisterPage()
        {
            bool success = true;
            try
            {
                /* 清除用户在线状态记录 */
                UserOnlineStatusHelp.DeleteUserOnlineInfBySessionId(TPContext.Current.User.SessionID);
                Ufida.T.EAP.Mutex.Interface.IMutex mutex = (Ufida.T.EAP.Mutex.Interface.IMutex)ServiceFactory.getService();
                SessionManager.getSession();
                UserInfo userInfo = TPContext.Current.User as UserInfo;
                if (userInfo != null)
                {
                    ((IHoldFunctionAuthService)ServiceFactory.getService()).ClearAuthCache(userInfo.UserID);
                }

                TPContext.Current.Session["Skin"] = null;
                ILogin login = ServiceFactory.getService() as ILogin;
                login.UnRegister();
                System.Web.Security.FormsAuthentication.SignOut();

                // These three URLs are read before the session is emptied; appending string.Empty
                // turns a missing entry into "", which is turned into null below.
                string furl = TPContext.Current.Session["RSURL"] + string.Empty;
                string jfurl = TPContext.Current.Session["JSRSURL"] + string.Empty;
                string ajfurl = TPContext.Current.Session["AJAXJSRSURL"] + string.Empty;
                // The keys are copied into a list first because removing entries while enumerating
                // the session's own key collection would throw.
                foreach (object key in TPContext.Current.Session.Keys.Cast<object>().ToList()) {
                    TPContext.Current.Session.Remove(Convert.ToString(key));
                }
                if (furl == string.Empty) {
                    furl = null;
                }
                if (jfurl == string.Empty) {
                    jfurl = null;
                }
                if (ajfurl == string.Empty) {
                    ajfurl = null;
                }
                RSServer.InitResourceServer(furl, jfurl, ajfurl);
            }
            catch (Exception e)
            {
                success = false;
                ExceptionHandlerFactory.GetExceptionHandler(e).Handle(base.Page);
            }
            return success;
        }
    }
}
