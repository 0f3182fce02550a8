/*
 * Serves a page where the signed-in user binds the current account to a cloud enterprise, either
 * one they have already joined or a new one they name. On first load, Page_Load turns the
 * authorization code in the query string into a cloud user token. The token is cached in session
 * under sessionKey together with the code and the user's identity. The user's joined enterprises
 * are then filtered, tagged and emitted as client script variables. The client next calls
 * OpenSelectOrg or ChangeSelectOrg through AjaxPro, which validate the choice, unbind the old
 * enterprise when changing, bind the new one, update dependent services and account options, and
 * return the URL of a result page. The session entry must be filled by the page load before those
 * Ajax calls read it, and a successful binding clears it.
 */
namespace Lanmeria.EAP.RWS.UIP.GZQ
{
    using AjaxPro;
    using Lanmeria.EAP.RWS.Base;
    using Lanmeria.EAP.RWS.Base.Abstractions;
    using Lanmeria.EAP.RWS.Base.Contexts;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
    using Lanmeria.T.ES.Interface;
    using Lanmeria.T.MiniProgram.Interface;
    using Lanmeria.TP.EAP.Cloud.DTO;
    using Lanmeria.TP.EAP.Cloud.Interface;
    using Reports.T.STATICS.Interface;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;
    using Ufida.T.AA.DR.Interface;
    using Ufida.T.B2BMall.Interface;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.Aop.Server;
    using Ufida.T.EAP.CommonDTO;
    using Ufida.T.EAP.CommonInterface.SystemManagement;
    using Ufida.T.EAP.DataStruct.Context;
    using Ufida.T.EAP.ErrorInfo;
    using Ufida.T.EAP.GZQ.UIP;
    using Ufida.T.EAP.ICBC.Interface;
    using Ufida.T.EAP.LinkerExt.Interface;
    using Ufida.T.EAP.Log.Interface;
    using Ufida.T.EAP.NetJoin.Interface;
    using Ufida.T.EAP.OpenApi.Interface;
    using Ufida.T.EAP.POSBinding.Tool;
    using Ufida.T.EAP.Privilege.Interface;
    using Ufida.T.EAP.QXCloud.Interface;
    using Ufida.T.EAP.QXCloudService.Interface;
    using Ufida.T.EAP.RedisMessage.Interface;
    using Ufida.T.EAP.Utils;
    using Ufida.T.EAP.Voucher.Library;
    using Ufida.T.EInvoice.Interface;
    using Ufida.T.MB.Interface;
    using Ufida.T.SM.AccountInfo.DTO;
    using Ufida.T.SM.AccountOption.Interface;
    using Ufida.T.SM.CommonInterface;
    using Ufida.T.SM.DTO;
    using Ufida.T.SM.Interface;
    using Ufida.T.SM.Login.Interface;
    using Ufida.T.STModuleIF;
    using Ufida.T.TUFO.FormReport.Interface;
    using Ufida.T.UBF.Interface;
    using Ufida.T.XioMi.Interface;

    /// <summary>
    /// Client script reaches the Ajax methods below under this namespace once Page_Load has
    /// registered the type.
    /// </summary>
    [AjaxPro.AjaxNamespace("SelectOrg")]
    public class SelectOrg : PageAspx
    {
        /// <summary>
        /// Hidden field that carries exception details from Page_Load into the rendered page, so a
        /// failure can be inspected on the client without showing it in the UI.
        /// </summary>
        private readonly HtmlInputHidden error = new HtmlInputHidden
        {
            ID = "error"
        };
        /// <summary>
        /// Only the key name is static; the value lives in each user's session as a tuple of
        /// (authCode, token, identify), written by GetUserTokenDTO and read by DoOpenSelectOrg.
        /// </summary>
        private static string sessionKey = "csp_selectorgpagedata";

        /// <summary>
        /// The hidden error field has to be in the control tree before Page_Load writes to it.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(new Control[] { this.error });
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        #region event

        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Everything below runs only on the first GET, because later interaction goes through
            // Ajax calls rather than postbacks.
            if (!IsPostBack)
            {
                string authCode = String.Empty;
                string identify = String.Empty;
                string pageFrom = Request.QueryString["pageFrom"];

                // Registers the client-side proxies for the AjaxMethod members, so page script can
                // call OpenSelectOrg and the other Ajax methods.
                AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(SelectOrg));

                if (Request.QueryString["code"] == null)
                {
                    // Server.Execute with false renders the failure page into the current response
                    // and then returns, so the steps below still run.
                    this.Server.Execute("RegistOrgRetF.aspx?msg=" + HttpUtility.UrlEncode("参数authCode为空，请关闭页面后重试"), false);
                }
                authCode = HttpUtility.UrlDecode(Request.QueryString["code"]);

                if (Request.QueryString["account"] != null)
                {
                    identify = HttpUtility.UrlDecode(Request.QueryString["account"]);
                }

                // Stored so DoOpenSelectOrg can later choose the statistics code and the return
                // URL; a missing query value leaves the entry null.
                TPContext.Current.Session["SelectOrg_From"] = HttpUtility.UrlDecode(Request.QueryString["from"]);
                //授权绑定过程
                string clientJSstr = string.Empty;
                Dictionary<string, string> dicOrgs = null;
                try
                {
                    CloudUserTokenDTO tokenDto = GetUserTokenDTO(authCode, identify);

                    // When the pre-bind check fails, BeforeLoadData has already rendered the
                    // failure page; the return still passes through finally, so pageFrom and
                    // entName are registered with no hasSelOrg variable.
                    if (!BeforeLoadData(identify, tokenDto))
                        return;

                    dicOrgs = GetJoinedOrgs(tokenDto);
                    SignYKJTag(ref dicOrgs);
                    // hasSelOrg tells the client script what joinedOrgs holds: 0 means no joined
                    // enterprises, 1 means a JSON array of {id,val} objects, and 2, set in the
                    // catch blocks, means joinedOrgs is an error message string.
                    if (dicOrgs.Count == 0)
                    {
                        clientJSstr = "var hasSelOrg=0;";
                    }
                    else
                    {
                        clientJSstr = "var hasSelOrg=1;var joinedOrgs=" + this.OrgDicToJSONStr(dicOrgs) + ";";
                    }
                    if (!string.IsNullOrEmpty(tokenDto.CloudUserId))
                    {
                        // A purely numeric id is emitted as a bare number literal, and anything
                        // else as a quoted JS string; for example 12345 gives cloudUserId=12345;
                        // while u-1 gives cloudUserId="u-1";.
                        string cloudUserIdLiteral = Regex.IsMatch(tokenDto.CloudUserId, @"^\d+$")
                            ? tokenDto.CloudUserId
                            : HttpUtility.JavaScriptStringEncode(tokenDto.CloudUserId, true);
                        clientJSstr += "var cloudUserId=" + cloudUserIdLiteral + ";";
                    }
                }
                catch (PlatformException ex)
                {
                    // Only the diagnostic field gets the exception details; the client sees a
                    // fixed network-unavailable text.
                    error.Value = "PlatformException: ErrorCode:" + ex.ErrorCode + "Message:" + ex.Message + "StackTrace:" + ex.StackTrace;
                    clientJSstr = "var hasSelOrg=2;var joinedOrgs='当前网络不可用，请检查网络设置。';";
                }
                catch (Exception ex)
                {
                    error.Value = "Exception: Message:" + ex.Message + "StackTrace:" + ex.StackTrace + "code:" + authCode + " account: " + identify;
                    clientJSstr = "var hasSelOrg=2;var joinedOrgs='内部异常，请联系支持人员。';";

                    UserInfo user = TPContext.Current.User as UserInfo;
                    // When the account in the query string differs from the logged-in user's name,
                    // the generic message is replaced with one naming the logged-in user, whose
                    // name is JS-escaped because it sits inside a quoted literal.
                    if (!identify.Equals(user.UserName))
                    {
                        clientJSstr = "var hasSelOrg=2;var joinedOrgs='当前登录用户为" + HttpUtility.JavaScriptStringEncode(user.UserName) + ",请使用该用户操作。';";
                    }
                }
                finally
                {
                    // This runs on success, on both catches and on the early return above, so
                    // these two variables are always defined for the page script.
                    clientJSstr += "var pageFrom='" + HttpUtility.JavaScriptStringEncode(Ufida.T.EAP.Utils.Security.HttpInterceptor.HtmlEncode(pageFrom)) + "';";
                    clientJSstr += "var entName='" + HttpUtility.JavaScriptStringEncode(GetCompanyName()) + "';";
                    ClientScript.RegisterStartupScript(base.GetType(), "orgs", "<script type='text/javascript'>" + clientJSstr + "</script>");
                }
            }
        }

        /// <summary>
        /// 给已开通友空间的云企业添加标记
        /// </summary>
        private void SignYKJTag(ref Dictionary<string, string> dic)
        {
            // Nothing to tag; the caller's dictionary is left as it is.
            if (dic == null || dic.Count == 0)
            {
                return;
            }
            // Tags are written into a new dictionary because the loop enumerates dic.Keys and the
            // source dictionary must not change during enumeration.
            Dictionary<string, string> result = new Dictionary<string, string>();
            ICloudService service = ServiceFactory.getService() as ICloudService;
            foreach (string key in dic.Keys)
            {
                try
                {
                    // The plain name is copied before the remote lookup, so an enterprise whose
                    // lookup throws still appears, untagged, after the error is logged.
                    result[key] = dic[key];
                    var ykjTenantId = service.GetYKJTenantId(key);
                    if (!string.IsNullOrWhiteSpace(ykjTenantId))
                    {
                        // A non-blank tenant id means the enterprise gets a parenthesized suffix
                        // appended to its display name.
                        result[key] = string.Format("{0}(已开通友空间)", result[key]);
                    }
                }
                catch (Exception ex)
                {
                    UIPLogManager.Log("SignYKJTag给云企业打友空间标记时出错，error:" + ex.Message + ",orgid:" + key);
                }
            }
            // Replaces the caller's reference with the tagged copy; the key set is unchanged.
            dic = result;
        }

        /// <summary>
        /// Returns the CompanyName of the first row of the account data; a missing row, a null
        /// service or any other failure gives an empty string, so the finally block in Page_Load
        /// never throws here.
        /// </summary>
        private string GetCompanyName()
        {
            try
            {
                IAccount service = ServiceFactory.getService() as IAccount;
                var ds = service.GetModifyAccount();
                return ds.DataTable.Rows[0]["CompanyName"].ToString();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 获取云空间加入的组织
        /// 从Session"csp_selectorgpagedata"中获取，若没有或者authCode与Session中不匹配，则认为是不同人操作
        /// 重新获取
        /// </summary>
        public Dictionary<string, string> GetJoinedOrgs(string authCode, string identify)
        {
            // Reuses the session-cached token when authCode matches the cached one, so calling
            // this after page load makes no new token request.
            CloudUserTokenDTO tokenDto = this.GetUserTokenDTO(authCode, identify);
            return this.GetJoinedOrgs(tokenDto);
        }

        private string OrgDicToJSONStr(Dictionary<string, string> dic)
        {
            // Each entry becomes {"id":...,"val":...}, followed by a comma.
            StringBuilder builder = new StringBuilder(0x100);
            builder.Append("[");
            foreach (string key in dic.Keys)
            {
                builder.Append("{");
                // Names are HTML-encoded and then JS-escaped. A name like a<b is sent as a&lt;b.
                builder.AppendFormat("\"id\":\"{0}\",\"val\":\"{1}\"", HttpUtility.JavaScriptStringEncode(key), HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlEncode(dic[key])));
                builder.Append("},");
            }
            // Strips the trailing comma: two entries give [{..},{..}, and then [{..},{..}]. An
            // empty dictionary leaves only "[" with length 1, so nothing is removed and the result
            // is [].
            if (builder.Length > 1)
            {
                builder.Remove(builder.Length - 1, 1);
            }
            builder.Append("]");
            return builder.ToString();
        }

        private CloudUserTokenDTO GetUserTokenDTO(string authCode, string identify)
        {
            CloudUserTokenDTO tokenDto = null;
            if (TPContext.Current.Session[sessionKey] != null)
            {
                // A different authorization code means a new authorization, so the cached tuple is
                // dropped and rebuilt below; the culture-sensitive comparison is still an exact
                // match for the ASCII codes it normally holds.
                if (!(TPContext.Current.Session[sessionKey] as Tuple<string, CloudUserTokenDTO, string>).Item1.Equals(authCode, StringComparison.CurrentCulture))
                {
                    TPContext.Current.Session[sessionKey] = null;
                }
            }
            if (TPContext.Current.Session[sessionKey] == null)
            {
                ICloudService service = ServiceFactory.getService() as ICloudService;
                tokenDto = service.GetCloudUserToken(authCode);
                // An identity missing from the query string is filled from the cloud profile,
                // preferring a non-empty mobile number over the email address.
                if ((identify == null) || (identify == ""))
                {
                    if (tokenDto != null)
                    {
                        CloudUserDTO userInfoByToken = service.GetCloudUserInfoByToken(tokenDto.AccessToken);
                        if (userInfoByToken != null)
                        {
                            identify = ((userInfoByToken.Mobile != null) && (userInfoByToken.Mobile != "")) ? userInfoByToken.Mobile : userInfoByToken.Email;
                        }
                    }
                }
                // The tuple is cached even when tokenDto is null; later calls with the same code
                // then return null without asking the cloud service again.
                TPContext.Current.Session[sessionKey] = Tuple.Create<string, CloudUserTokenDTO, string>(authCode, tokenDto, identify);
            }
            // Item2 is the token; Item3, the resolved identity, is read only by DoOpenSelectOrg.
            return (TPContext.Current.Session[sessionKey] as Tuple<string, CloudUserTokenDTO, string>).Item2;
        }


        private Dictionary<string, string> GetJoinedOrgs(CloudUserTokenDTO tokenDto)
        {
            // A null token throws here, and inside Page_Load that lands in the general catch as an
            // internal error.
            CloudUserDTO userInfoByToken = (ServiceFactory.getService() as ICloudService).GetCloudUserInfoByToken(tokenDto.AccessToken);
            if (userInfoByToken == null)
            {
                // An unknown cloud user counts as having joined no enterprises, which makes
                // Page_Load emit hasSelOrg=0.
                return new Dictionary<string, string>();
            }
            return this.filterOrgs(userInfoByToken.JoinedOrgIdDic);
        }

        /// <summary>
        /// Mutates and returns the same dictionary. It removes every enterprise the cloud service
        /// lists for the given ids, plus every enterprise with an empty name. For example, {A:"X",
        /// B:"", C:"Y"} with a service answer of [C] leaves {A:"X"}.
        /// </summary>
        private Dictionary<string, string> filterOrgs(Dictionary<string, string> dic)
        {
            if (dic.Count == 0)
            {
                return dic;
            }
            List<string> cloudOrgList = (ServiceFactory.getService() as ICloudService).GetTPlusCloudOrgList(dic.Keys.ToList<string>());
            foreach (string current in dic.Keys)
            {
                // Empty-named ids are collected into the list first, because removing them from
                // dic inside this loop would break the enumeration.
                if (string.IsNullOrEmpty(dic[current]) && !cloudOrgList.Contains(current))
                {
                    cloudOrgList.Add(current);
                }
            }
            foreach (string current2 in cloudOrgList)
            {
                dic.Remove(current2);
            }
            return dic;
        }

        #endregion

        #region ajax method

        /// <summary>
        /// ReadWrite session access is required because the shared method both reads the token
        /// tuple and clears session entries.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite), AjaxPro.AjaxPreventInjection(true)]
        public string OpenSelectOrg(string radioValue, string entName, string ykjFlag, string mobile)
        {
            // "open" only succeeds while the account has no cloud enterprise in use; see the state
            // check in DoOpenSelectOrg.
            return this.DoOpenSelectOrg(radioValue, entName, "open", ykjFlag, mobile);
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite), AjaxPro.AjaxPreventInjection(true)]
        public string ChangeSelectOrg(string radioValue, string entName, string ykjFlag, string mobile)
        {
            // "change" unbinds the current enterprise before binding the selected one.
            return this.DoOpenSelectOrg(radioValue, entName, "change", ykjFlag, mobile);
        }

        [AjaxMethod(HttpSessionStateRequirement.ReadWrite), AjaxPro.AjaxPreventInjection(true)]
        public string DoOpenSelectOrg(string radioValue, string entName, string fromPage, string ykjFlag, string mobile)
        {
            if (string.IsNullOrEmpty(radioValue))
            {
                throw new System.Exception("orgError_请选择企业");
            }
            else if (radioValue == "entName" && string.IsNullOrEmpty(entName))
            {
                throw new System.Exception("orgError_请填写企业名称");
            }

            try
            {
                ICloudAppService cloudAppSrv = ServiceFactory.getService() as ICloudAppService;
                ICloudService cloudSrv = ServiceFactory.getService() as ICloudService;
                // Captured before any unbinding, because the later MBMessageChannel update depends
                // on the state before this call changed it.
                var isCloudNormal = cloudAppSrv.GetCloudAppState() == CloudAppStateEnum.Normal;
                // Outside "start" and "change", any state other than NotUsed means the account is
                // already bound, so an "open" request is rejected.
                if (cloudAppSrv.GetCloudAppState() != CloudAppStateEnum.NotUsed && fromPage != "start" && fromPage != "change")
                {
                    throw new System.Exception("帐套已绑定云企业，请重新登陆T+。");
                }
                if (radioValue == "entName")
                {
                    // The limit counts UTF-16 characters, so 50 Chinese characters pass and 51
                    // fail.
                    if (entName.Length > 50)
                    {
                        throw new Exception("orgError_企业名称不能超过50个汉字。");
                    }

                    //增加企业名称输入的验证逻辑
                    //check
                    if (!Regex.IsMatch(entName, @"^[^.。．\r\n]*$"))
                    {
                        // The pattern rejects any ASCII period, ideographic full stop, fullwidth
                        // full stop, CR or LF anywhere in the name; an empty name would match, but
                        // it was rejected before the try.
                        throw new System.Exception("企业名称不能包含.。．回车等特殊字符");
                    }

                    //当企业已经存在时，报错
                    if (!string.IsNullOrEmpty(cloudSrv.GetCloudOrgIdyFullName(entName)))
                    {
                        throw new Exception("orgError_该企业已存在，请修改企业名称。");
                    }
                }
                UserInfo entUser = TPContext.Current.User as UserInfo;
                // The tenant id from before binding, needed later to move printers and sync the
                // account away from the old enterprise.
                String oriTenantId = entUser.OrgId;
                ICloudAppService cloudsrv = ServiceFactory.getService() as ICloudAppService;
                // Filled by Page_Load; Item2 is the cloud token and Item3 the user's identity. If
                // the session has expired this is null, and the first use below throws into the
                // general catch.
                Tuple<string, CloudUserTokenDTO, string> userTokenInfo = TPContext.Current.Session[sessionKey] as Tuple<string, CloudUserTokenDTO, string>;

                bool hasOpenTongPrintApp = false; // 是否曾经开通过轻享同云打印的New
                try
                {
                    cloudSrv.GetTenantOpenedProducts(entUser.OrgId);
                    hasOpenTongPrintApp = true;
                }
                catch (System.Exception) { } // ignore

                //云企业绑定前
                Tuple<int, string, object> retBeforeBind = (ServiceFactory.getService() as ICollaborationAppService).BeforeBindToCloudUser(TPContext.Current.User.UserID, userTokenInfo.Item3, userTokenInfo.Item2.CloudUserId);
                // 1 means the user may bind; any other code aborts with Item2 as the message.
                if (retBeforeBind.Item1 != 1)
                {
                    throw new System.Exception(retBeforeBind.Item2);
                }

                if (ServerConstants.GetEditionType() == SpecialEditionType.ShangSe && "change".Equals(fromPage, StringComparison.InvariantCultureIgnoreCase) && radioValue != "entName")
                {
                    //上色定制版，避免创建注册云企业（creteNewCloudOrgByLinker=false）
                    //检查自己选择的云企业是否是主连接器开通的云企业

                    bool creteNewCloudOrgByLinker = true;
                    // For a change to an existing enterprise in this edition, the chosen
                    // enterprise is refused when it was opened by a linker and the user has not
                    // joined that linker.
                    bool isJoinedLinker = cloudSrv.IsJoinedLinker(entUser.CloudUserId, radioValue, out creteNewCloudOrgByLinker);
                    if (creteNewCloudOrgByLinker && !isJoinedLinker)
                    {
                        UIPLogManager.Log("当前选中云企业已开通美团连接器，当前用户不在该连接器中，请选择其它云企业");
                        throw new System.Exception("当前选中云企业已开通美团连接器，当前用户不在该连接器中，请选择其它云企业");
                    }
                }

                string newOrgId = string.Empty;

                if ("start".Equals(fromPage, StringComparison.InvariantCultureIgnoreCase) || "change".Equals(fromPage, StringComparison.InvariantCultureIgnoreCase))
                {
                    var userSrv = ServiceFactory.getService() as IUserService;
                    // Runs before unbinding and binding, so the new binding starts from cleared
                    // per-user cloud information.
                    userSrv.ClearCloudAppInfos(entUser.UserID);//启动 & 换绑 清除后，管理员账户会丢失云企业信息
                }

                if ("change".Equals(fromPage, StringComparison.InvariantCultureIgnoreCase))
                {
                    //自助换绑前，清除数据，必须先获取信息
                    var appDto = cloudAppSrv.GetCloudAppDTO();
                    // Removes the current binding using the token from the session tuple;
                    // AfterRemoveCloudOrg then clears the old enterprise's data, using the appDto
                    // read before removal.
                    cloudAppSrv.RemoveCloudApp(userTokenInfo.Item2);//停用状态下切换云企业 应该直接换绑
                    //AB企业之间换绑，清B的数据
                    AfterRemoveCloudOrg(appDto, userTokenInfo.Item2);
                }

                if (radioValue == "entName")
                {
                    // Only creation returns an id; joining an existing enterprise leaves newOrgId
                    // empty.
                    newOrgId = cloudAppSrv.CreateAndJoinNewCloudOrg(entUser.UserID, userTokenInfo.Item2, userTokenInfo.Item3, entName);
                }
                else
                {
                    cloudAppSrv.CreateAndJoinExistCloudOrg(entUser.UserID, userTokenInfo.Item2, userTokenInfo.Item3, radioValue); //创建绑定
                }
                //校验员工授权(核心版开通的云企业)
                string recordOrgId = string.IsNullOrWhiteSpace(newOrgId) ? radioValue : newOrgId;
                var accountSrv = ServiceFactory.getService() as Ufida.T.SM.Interface.IAccountService;
                // Both "open" and "start" are reported as Start.
                string source = "change".Equals(fromPage, StringComparison.InvariantCultureIgnoreCase) ? "ChangeSelectOrg" : "Start";
                accountSrv.CheckAndSyncCloudEnterprise(entUser.DataSource, null, source, oriTenantId);

                // Logs the typed name for a new enterprise, or the selected id otherwise.
                AddOperateLog(fromPage, radioValue == "entName" ? entName : radioValue);

                // ykjFlag "1" means the client asked to sync the enterprise to the YKJ service
                // with the given mobile number; otherwise only the app version check runs.
                if ("1".Equals(ykjFlag))
                {
                    cloudSrv.SyncOrgToYKJ(recordOrgId, userTokenInfo.Item2.CloudUserId, mobile);
                }
                else
                {
                    var mbManager = ServiceFactory.getService<IMBManagerService>();
                    mbManager.CheckYKJAndUpdateAppVersion(entUser.DataSource, recordOrgId, string.Empty, string.Empty);
                }
                var fpSrv = ServiceFactory.getService() as Ufida.T.SM.AccountOption.Interface.IAccountOptionService;
                var dtoInfo = fpSrv.GetAccountInfo("MBMessageChannel");
                //执行出纳消息通知开关 
                if ("1".Equals(ykjFlag))
                {
                    dtoInfo.Value = "1";
                    fpSrv.Update(dtoInfo);
                }
                else if (hasOpenTongPrintApp || !isCloudNormal)
                {
                    // “曾经开通过同云打印App”或“绑定前云企业状态非正常”才更新为0
                    dtoInfo.Value = "0";
                    fpSrv.Update(dtoInfo);
                }

                // IP reporting is best effort; any failure is ignored and does not affect the
                // binding result.
                try
                {
                    //换绑云企业后发送IP信息
                    var netJoinSrv = ServiceFactory.getService() as INetJoinIPReporter;
                    netJoinSrv.SendEnterpriseInfo(recordOrgId);
                    netJoinSrv.IPReporting();
                }
                catch (Exception) { }

                // TransferToNotInvitedState and the user update share one try, so if the first
                // throws, the current user keeps its previous OrgId for the rest of this request.
                try
                {
                    (ServiceFactory.getService() as IMiniProgramInviteService).TransferToNotInvitedState();
                    //手动更新orgId,解决不需要跳转，导致拿到的entUser.OrgId还是上个租户
                    entUser.OrgId = recordOrgId;
                    TPContext.Current.SetUser(entUser);
                }
                catch (Exception) { }

                //零售换绑后处理
                var retailSrv = ServiceFactory.getService() as ISMRetailService;
                // Only a failure while the retail app is open aborts the whole call, and the
                // rethrown message reaches the client through the general catch below.
                if (retailSrv.IsOpenCCApp(string.Empty))
                {
                    try
                    {
                        //更新零售企业信息
                        ((ISMRetailAccountService)ServiceFactory.getService()).UpdateCCAccount(recordOrgId);
                    }
                    catch (Exception)
                    {
                        throw new Exception("同步换绑至新零售账套失败!");
                    }
                }
                // Printers move from the pre-binding tenant to the new one whether or not the
                // retail app is open.
                retailSrv.ChangePrinterOrgid(oriTenantId, recordOrgId, string.Empty);

                //检查连接器是否开通
                try
                {
                    var linkerUserManageSrv = ServiceFactory.getService() as ILinkerUserManageService;
                    linkerUserManageSrv.ClearData();
                    var _cloudSrv = ServiceFactory.getService() as ICloudService;
                    bool isInit = _cloudSrv.CheckLinkInitStatus();
                    if (isInit)
                    {
                        var _srv = ServiceFactory.getService() as IAccountOptionService;
                        //要马上生效,更新DataBase
                        var info = _srv.GetAccountInfoByName(string.Empty, "OpenMTDataConfigStatus");
                        info.Value = "1";
                        _srv.Update(info);
                        var info2 = _srv.GetAccountInfoByName(string.Empty, "OpenMTDataConfigUser");
                        // Records the current user's cloud user id as the linker's configuring
                        // user, alongside setting the status to 1.
                        info2.Value = (TPContext.Current.User as UserInfo).CloudUserId;//主连接器的CloudUserId
                        _srv.Update(info2);

                        _cloudSrv.AddCurrentLinkUser();
                    }
                    else
                    {
                        var _srv = ServiceFactory.getService() as IAccountOptionService;
                        var info = _srv.GetAccountInfoByName(string.Empty, "OpenMTDataConfigStatus");
                        info.Value = "0";
                        _srv.Update(info);

                        var info2 = _srv.GetAccountInfoByName(string.Empty, "OpenMTDataConfigUser");
                        info2.Value = "";
                        _srv.Update(info2);
                    }

                    var _menuSrv = ServiceFactory.getService() as IMenuService;
                    // The menu entry is shown exactly when the linker is initialized.
                    _menuSrv.SetMenuVisibility("MTDataConfigAccountManage", isInit);
                }
                catch (Exception ex)
                {
                    UIPLogManager.Log("换绑云企业检查连接器是否开通异常，msg:" + ex.Message);
                }

                // The token tuple is single-use; a further binding needs a fresh page load to
                // rebuild it.
                TPContext.Current.Session[sessionKey] = null; // 完成调用后要environemnt中删除

                if (TPContext.Current.Session["SelectOrg_From"] != null)
                {
                    string from = TPContext.Current.Session["SelectOrg_From"].ToString();

                    // An empty value from the query string is treated as "1".
                    if (string.IsNullOrEmpty(from))
                    {
                        from = "1";
                    }
                    // Removed so each page load's origin is counted once.
                    TPContext.Current.Session.Remove("SelectOrg_From");
                    // Each origin value maps to its own statistics code; "2" and unrecognized
                    // values share one.
                    if (from == "1")
                    {
                        StatisticHelper.RecordPageOpen("00580028571003");
                    }
                    else if (from == "2")
                    {
                        StatisticHelper.RecordPageOpen("00580028571005");
                    }
                    else if (from == "3")
                    {
                        StatisticHelper.RecordPageOpen("00580028571004");
                    }
                    else
                    {
                        StatisticHelper.RecordPageOpen("00580028571005");
                    }

                    // For example, from=3 with a newly created enterprise 9001 gives
                    // RegistCloudOrgRetT.aspx?action=open&from=3&cloudUserOrgId=9001.
                    StringBuilder returnUrl = new StringBuilder("RegistCloudOrgRetT.aspx?action=open&from=" + from);
                    if (!string.IsNullOrEmpty(newOrgId))
                    {
                        returnUrl.Append("&cloudUserOrgId=" + newOrgId);
                    }
                    return returnUrl.ToString();
                }

                return "RegistCloudOrgRetT.aspx?action=open";
            }
            catch (Ufida.T.EAP.ErrorInfo.PlatformException err)
            {
                // For this error code the full message goes through session; every other platform
                // error passes only its code in the query string.
                if (err.ErrorCode == "Cloud_UserOrgsLimitError")
                {
                    TPContext.Current.Session["RegistOrgRetF_msg"] = err.Message;
                    return "RegistOrgRetF.aspx";
                }
                else
                    return "RegistOrgRetF.aspx?msg=" + err.ErrorCode;
            }
            catch (Ufida.T.EAP.ErrorInfo.BusinessException err)
            {
                return "RegistOrgRetF.aspx?msg=" + err.ErrorCode;
            }
            catch (Exception ex)
            {
                // Covers the validation messages thrown inside the try, the pre-bind and linker
                // refusals, and the rethrown retail error; the failure page reads the text from
                // session.
                TPContext.Current.Session["RegistOrgRetF_msg"] = ex.Message;
                return "RegistOrgRetF.aspx";
            }
        }

        /// <summary>
        /// Maps fromPage to a log name and page name, falls back to "Unknown" for any other value,
        /// and appends the enterprise info after a comma. Logging errors are written to the UI log
        /// and never reach the binding flow.
        /// </summary>
        private void AddOperateLog(string fromPage, string newOrgInfo)
        {
            try
            {
                string operateLogName = string.Empty;
                string pageName = string.Empty;
                string comments = string.Empty;
                if ("open".Equals(fromPage, StringComparison.InvariantCultureIgnoreCase))
                {
                    operateLogName = "OpenOrg";
                    pageName = "开通云企业";
                    comments = "新开通云应用";
                }
                else if ("start".Equals(fromPage, StringComparison.InvariantCultureIgnoreCase))
                {
                    operateLogName = "StartOrg";
                    pageName = "启用云企业";
                    comments = "停用状态下启用全新云企业";
                }
                else if ("change".Equals(fromPage, StringComparison.InvariantCultureIgnoreCase))
                {
                    operateLogName = "ChangeOrg";
                    pageName = "换绑云企业";
                    comments = "换绑云企业";
                }
                else
                {
                    operateLogName = "Unknown";
                    pageName = "Unknown";
                    comments = "Unknown";
                }

                comments += ("," + newOrgInfo);
                IOperationLogService logSrv = (IOperationLogService)ServiceFactory.getService();
                logSrv.AddLog(BringType.UserOperateLog, "SYS", operateLogName, pageName, Status.Success, "", comments);
            }
            catch (Exception ex)
            {
                UIPLogManager.Log(string.Format("AddOperateLog出错:{0},fromPage:{1}", ex.Message, fromPage));
            }
        }

        [AjaxMethod]
        public object CheckMobileBeforeSyncYKJ(string cloudUserId)
        {
            // A blank argument falls back to the logged-in user's cloud user id; if that is also
            // blank, the call reports an error.
            if (string.IsNullOrWhiteSpace(cloudUserId))
            {
                cloudUserId = (TPContext.Current.User as UserInfo).CloudUserId;
            }
            if (string.IsNullOrWhiteSpace(cloudUserId))
            {
                // Results have two shapes: ErrorMsgResult with errorCode 0 and a message on
                // failure, and ErrorDescResult with errorCode 1 on success, whose errorDesc is 0
                // or 1.
                return new ErrorMsgResult<int, string>(0, "当前账号非畅捷通账号");
            }
            try
            {
                var users = ServiceFactory.getService<ICollaborationAppService>().GetIdentifysByCloudUserIds(new List<string> { cloudUserId });
                // An empty lookup result means the id is unknown; a non-empty result that lacks
                // this key throws in the indexer and is reported by the catch.
                if (users.Count == 0)
                {
                    return new ErrorMsgResult<int, string>(0, "不存在的畅捷通账号" + cloudUserId);
                }
                // errorDesc is 0 when the first item of the identity pair is blank and 1 when it
                // is present.
                if (string.IsNullOrWhiteSpace(users[cloudUserId].Item1))
                {
                    return new ErrorDescResult<int, int>(1, 0);
                }
                else
                {
                    return new ErrorDescResult<int, int>(1, 1);
                }
            }
            catch (System.Exception ex)
            {
                return new ErrorMsgResult<int, string>(0, ex.Message);
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Removes the old enterprise's external bindings in a fixed order: B2B disable, Ali auth
        /// store, cached tokens, POS unregister, then the org and web server binding. Any failure
        /// stops the sequence and propagates to DoOpenSelectOrg's general catch. b2bExMsg first
        /// receives the B2B error text and then doubles as a trace that is logged at the end.
        /// </summary>
        private void AfterRemoveCloudOrg(CloudAppDTO appDto, CloudUserTokenDTO tokenDto)
        {
            string b2bExMsg = string.Empty;
            try
            {
                var b2bSrv = ServiceFactory.getService() as IB2BComm;
                b2bSrv.DisableCorpInB2B(appDto.OrgId, out b2bExMsg);

                // A non-empty out message from the B2B service is treated as failure, so none of
                // the later cleanup runs.
                if (!string.IsNullOrWhiteSpace(b2bExMsg))
                {
                    throw new Exception(b2bExMsg);
                }
                else
                {
                    b2bExMsg += (",ClearAliAuthStore begin");
                    var esAuthSrv = ServiceFactory.getService() as IESAuthService;
                    esAuthSrv.ClearAliAuthStore(appDto.OrgId, TPContext.Current.User.DataSource);
                    b2bExMsg += (",ClearAliAuthStore end");
                }

                // 清空Web服务器的AccessToken和ExpirationTime等缓存. for
                // issue:请同一个账套在两个浏览器上登录,分别来回切换并绑定到A企业和B企业,切换回B企业后出错。
                ServiceFactory.getService<IMember>().ClearTokenWhenRestoreAccount(TPContext.Current.User.DataSource);

                var accSrv = ServiceFactory.getService() as IAccountOptionService;
                // The POS app key and secret stored in the account options are required to
                // unregister the POS binding below.
                var posKey = accSrv.GetAccountInfo("PosAppKey");
                var posSecret = accSrv.GetAccountInfo("PosAppSecret");

                b2bExMsg += "BindingUtility().Unregister begin\r\n";
                string unregisterResult = new BindingUtility().Unregister(appDto.OrgId, (TPContext.Current.User as UserInfo).AccountTrueID, null, posKey.Value, posSecret.Value);
                b2bExMsg += "BindingUtility().Unregister end success=" + unregisterResult + "\r\n";

                b2bExMsg += string.Format("cloudSrv.RemoveBindingOrgIdAndWebServer begin orgid:{0}\r\n", appDto.OrgId);
                ServiceFactory.getService<ICloudService>().RemoveBindingOrgIdAndWebServer(appDto.OrgId, tokenDto.AccessToken, string.Empty);
                b2bExMsg += "cloudSrv.RemoveBindingOrgIdAndWebServer end\r\n";
                UIPLogManager.Log("AfterRemoveCloudOrg end,b2bExMsg=" + b2bExMsg);
            }
            catch (System.Exception)
            {
                // Rethrows with the original stack, so the caller sees the exception unchanged.
                throw;
            }
        }

        /// <summary>
        /// Returns true at the first character from the set \ @ # $ % ^ &amp; * ! ? and double
        /// quote; for example "a@b" gives true, while "ab" and an empty string give false.
        /// </summary>
        private bool CheckHasNotAllowedChar(string str)
        {
            //直接把别名里禁止的一些特殊符号过滤掉
            //禁止添加\ @ # $ % ^ & * ! ? " 网名只能由中文，数字和字母组成！
            //特殊特殊字符等问题
            foreach (char ch in str)
            {
                if (ch == '\\' || ch == '@' || ch == '#' || ch == '$' || ch == '%' || ch == '^' || ch == '&' || ch == '*' || ch == '!' || ch == '?' || ch == '"')
                {
                    return true;
                }
            }
            return false;
        }

        private bool BeforeLoadData(string identify, CloudUserTokenDTO tokenDto)
        {
            //云企业绑定前
            var ret = (ServiceFactory.getService() as ICollaborationAppService).BeforeBindToCloudUser(TPContext.Current.User.UserID, identify, tokenDto.CloudUserId);
            // 1 means the user may bind; any other code shows the failure page with Item2 as its
            // message.
            if (ret.Item1 != 1)
            {
                TPContext.Current.Session["RegistOrgRetF_msg"] = ret.Item2;
                // Renders the failure page into this response; the false return tells Page_Load to
                // stop before listing enterprises.
                base.Server.Execute("RegistOrgRetF.aspx", false);
                return false;
            }
            return true;
        }
        #endregion
    }

    /// <summary>
    /// Generic pair returned to Ajax callers; the lowercase property names are the field names the
    /// client script reads.
    /// </summary>
    public class ErrorDescResult<K, V>
    {
        public K errorCode { get; set; }
        public V errorDesc { get; set; }

        public ErrorDescResult(K errorCode, V errorDesc)
        {
            this.errorCode = errorCode; this.errorDesc = errorDesc;
        }
    }
    /// <summary>
    /// Same shape as ErrorDescResult, but the second field is named msg and carries the error text.
    /// </summary>
    public class ErrorMsgResult<K, V>
    {
        public K errorCode { get; set; }
        public V msg { get; set; }

        public ErrorMsgResult(K errorCode, V msg)
        {
            this.errorCode = errorCode; this.msg = msg;
        }
    }
}
