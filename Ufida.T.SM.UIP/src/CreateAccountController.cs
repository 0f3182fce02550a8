/*
 * Handles two browser-callable actions for cloud card purchases: binding a purchase card to a
 * cloud account and unbinding it again. Both get an access token for the user and pass a
 * dictionary of user name, token, card number and card key to the SaaS authentication service.
 * They then clear caches and sync data; which steps run depends on the deployment type, product
 * line and edition. Both return an anonymous object with a boolean result and, on failure, a
 * message. Failures are logged and never rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using AjaxPro;
using Newtonsoft.Json;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Server;
using Ufida.T.EAP.CloudAuthentication.Interface;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Support.Ajax;
using Ufida.T.EAP.Support.Ajax.AspxCodeBehind;
using Ufida.T.EAP.Utils;
using Ufida.T.EAP.Utils.Security;
using Ufida.T.SM.DTO;
using Ufida.T.SM.Interface;
using Ufida.T.SM.Interface.CloudHost;
using Ufida.T.SM.Login.DTO;
using Ufida.T.SM.Login.Interface;
using Lanmeria.TP.EAP.Cloud.DTO;
using Lanmeria.TP.EAP.Cloud.Interface;
using Ufida.T.Tool.InjectAttribute;
using Ufida.T.EAP.Logging;
using TPDeployment = Ufida.T.EAP.DataStruct.Context.TPDeployment;


namespace Ufida.T.SM.UIP
{
	public partial class CreateAccountController
	{

        /// <summary>
        /// One shared logger for every instance, writing under the "CreateAccount.log" name; both
        /// actions log caught exceptions here.
        /// </summary>
        static ILog log = LogManager.GetLogger("CreateAccount.log", typeof(CreateAccountController).Name);

        #region 连续购买
        /// <summary>
        /// 连续购买
        /// </summary>
        /// <param name="cardNo"></param>
        /// <param name="cardCdKey"></param>
        /// <param name="userName"></param>
        /// <param name="orgId"></param>
        /// <param name="password"></param>
        /// <returns>result属性为true时表示操作成功，false表示属性失败。<br/>
        /// message属性表示操作失败的原因。</returns>
        [AjaxPro.AjaxMethod]
        [AliTrace("cardCdKey")]
        public object ReActive(string cardNo, string cardCdKey, string userName, string orgId, string password)
        {
            // Set only once the session has been switched to the system user, so the catch block
            // knows whether it must reset the session.
            bool sessionSwitched = false;
            try
            {
                var accountService1 = ServiceFactory.getService<IAccount>();
                var saasAuthentication = ServiceFactory.getService<ISaasAuthentication>();
                var cloudService = ServiceFactory.getService<Lanmeria.TP.EAP.Cloud.Interface.ICloudService>();
                var smService = ServiceFactory.getService() as ISMRetailService;

                var login = ServiceFactory.getService<ILogin>();
                CloudUserDTO cloudUser = null;
                CloudUserTokenDTO token = null;
                // For an SSO user the token comes from the cloud user's "accesstoken" dynamic
                // field, which holds JSON for a CloudUserTokenDTO. Otherwise the token is
                // requested with the user name and password.
                if (login.IsSSO(userName, out cloudUser))
                {
                    token = JsonConvert.DeserializeObject<CloudUserTokenDTO>(cloudUser.GetDynamicFieldValue("accesstoken").ToString());
                }
                else
                {
                    token = cloudService.GetTokenByPassword(userName, password, true);
                }
                // Same four keys that UnBindBuyInfo sends. Only the access token string is passed,
                // not the whole token object.
                Dictionary<string, object> dict = new Dictionary<string, object>()
                {
                    {"userName",userName},
                    {"token",token.AccessToken},
                    {"cardNo",cardNo},
                    {"cardCdKey",cardCdKey}  
                };


                // On SaaS, unless IsHuaweiCloud() returns "1", the session is switched to a
                // non-master user on the "UFTSystem" data source before the binding and cache
                // work.
                if (ServerConstants.GetDeploymentType() == TPDeployment.DeploymentType.Saas && IsHuaweiCloud() != "1")
                {
                    var setUser = new UserInfo();
                    setUser.DataSource = "UFTSystem";
                    setUser.SetFieldValue("ismaster", 0);
                    accountService1.SetSession(setUser);
                    sessionSwitched = true;
                }

                var accountService = ServiceFactory.getService() as IAccount;
                var accList = new List<AccountStruct>();
                // The account list is loaded only outside SaaS. On SaaS it stays empty, so every
                // loop over it below runs zero times.
                if (ServerConstants.GetDeploymentType() != TPDeployment.DeploymentType.Saas)
                {
                    accList = accountService.GetAccountList(string.Empty);
                }
                // Each account's partner is checked against orgId with "active" before the card is
                // bound. A check that throws therefore stops the binding from happening.
                if (ServerConstants.GetProductlineType() == TPDeployment.ProductLine.Himalayan || ServerConstants.GetProductlineType() == TPDeployment.ProductLine.TLanmeriaCare)
                {
                    foreach (var accountStruct in accList)
                    {
                        ((IAccount)ServiceFactory.getService()).CheckPartnerByOrgId(accountStruct.DsName, "active", orgId);
                    }
                }

                saasAuthentication.BindBuyInfoByCardNo(dict);
                #region 自动消除各账套的缓存信息

                // Runs only after a successful bind. It saves the order organization, clears the
                // purchase caches, registers the tool and syncs printers for orgId. Then it syncs
                // the cloud enterprise for accounts whose OpenCloudAppState is "1" and clears each
                // account's menu URL cache.
                if (ServerConstants.GetProductlineType() == TPDeployment.ProductLine.Himalayan || ServerConstants.GetProductlineType() == TPDeployment.ProductLine.TLanmeriaCare)
                {
                    var cloudHostService = ServiceFactory.getService<IDeCloudHost>();
                    cloudHostService.SaveOrderOrgInfo(orgId, cardNo, cardCdKey, userName);
                    this.ClearBuyInfosCache();
                    cloudHostService.RegisterTcToolIfRds();

                    smService.BatchSyncPrinter(orgId);

                    foreach (var accountStruct in accList)
                    {
                        if (accountStruct.OpenCloudAppState.ToString() == "1")
                        {
                            ServiceFactory.getService<IAccountService>().CheckAndSyncCloudEnterprise(accountStruct.DsName, null, "changeCard");
                        }
                        smService.ClearCCMenuUrlCache(accountStruct.DsName);
                    }
                    smService.ClearDomainNameCache();
                }
                if (ServerConstants.GetDeploymentType() == TPDeployment.DeploymentType.Saas)
                {
                    // SaaS has no local account list, so the affected accounts come from the
                    // authentication rows for this card key.
                    var dt = saasAuthentication.GetSaasAuthenticationInfoByCDKey(cardCdKey);
                    if (dt != null && dt.Rows.Count >= 1)
                    {
                        var accountIds = new List<string>();
                        foreach (DataRow dr in dt.Rows)
                        {
                            // A DBNull or empty accountId is skipped. For example, rows holding
                            // "101", DBNull and "" give accountIds = ["101"], and only "101" has
                            // its caches cleared.
                            var accountId = (dr["accountId"] == DBNull.Value) ? "" : dr["accountId"].ToString();
                            if (!string.IsNullOrEmpty(accountId))
                            {
                                accountIds.Add(accountId);
                                smService.ClearAccountDomainNameCache(accountId);
                                smService.ClearCCMenuUrlCacheByAccountId(accountId);
                            }
                        }
                        this.ClearBuyInfosCache(accountIds);//清除云端信息缓存
                        smService.BatchSyncPrinterById(accountIds, orgId);
                    }
                    // Resets the session at the end of the SaaS path; on failure the catch block
                    // does this instead.
                    accountService1.SetSession(null);
                }

                // Growup product line with the USE660 edition: clears the menu URL and domain name
                // caches once per local account.
                if (ServerConstants.GetProductlineType() == TPDeployment.ProductLine.Growup && ServerConstants.GetEditionType() == SpecialEditionType.USE660) // 会计云零售进销存
                {
                    foreach (var accountStruct in accList)
                    {
                        smService.ClearCCMenuUrlCache(accountStruct.DsName);
                        smService.ClearDomainNameCache();
                    }
                }
                #endregion
                return new { result = true };
            }
            catch (Exception ex)
            {
                // Every failure is reported to the caller as result false with the exception
                // message instead of being thrown.
                log.Error(ex.Message, ex);
                if (sessionSwitched)
                {
                    // Asks for a fresh IAccount service here because the earlier local variables
                    // are out of scope in the catch block.
                    ServiceFactory.getService<IAccount>().SetSession(null);
                }
                return new { result = false, message = ex.Message };
            }
        }
        #endregion
        #region 
        /// <summary>
        /// 云购买使用，用于解绑连续购买信息，包括协作财务产品
        /// </summary>
        /// <param name="cardNo"></param>
        /// <param name="cardCdKey"></param>
        /// <param name="userName"></param>
        /// <param name="orgId"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public object UnBindBuyInfo(string cardNo, string cardCdKey, string userName, string orgId, string password)
        {
            try
            {
                // Input checks run before any service call. The user name must pass the common
                // data check or be an email address, orgId must be numeric, and both card fields
                // must pass the common data check. Every failure throws the same LoginedException.
                if (!RequestInterceptor.CheckCommonData(userName) && !TDataType.IsEmail(userName))
                {
                    throw new LoginedException("解绑失败！(UnBindBuyInfo)");
                }
                if (!TDataType.IsNumericData(orgId))
                {
                    throw new LoginedException("解绑失败！(UnBindBuyInfo)");
                }
                if (!RequestInterceptor.CheckCommonData(cardNo) || !RequestInterceptor.CheckCommonData(cardCdKey))
                {
                    throw new LoginedException("解绑失败！(UnBindBuyInfo)");
                }
                // Outside the Himalayan and TLanmeriaCare product lines nothing is unbound, yet
                // result true is still returned.
                if (ServerConstants.GetProductlineType() == TPDeployment.ProductLine.Himalayan || ServerConstants.GetProductlineType() == TPDeployment.ProductLine.TLanmeriaCare)
                {
                    var saasAuthentication = ServiceFactory.getService<ISaasAuthentication>();
                    var cloudService = ServiceFactory.getService<Lanmeria.TP.EAP.Cloud.Interface.ICloudService>();
                    // Unlike ReActive, there is no SSO branch here, so the token always comes from
                    // the password.
                    var token = cloudService.GetTokenByPassword(userName, password, true);
                    Dictionary<string, object> dict = new Dictionary<string, object>()
                    {
                        {"userName",userName},
                        {"token",token.AccessToken},
                        {"cardNo",cardNo},
                        {"cardCdKey",cardCdKey}  
                    };
                    saasAuthentication.UnBindBuyInfoByCardNo(dict);
                    var cloudHostService = ServiceFactory.getService<IDeCloudHost>();
                    // The stored order organization info is cleared only when its first item is
                    // not blank.
                    if (!string.IsNullOrWhiteSpace(cloudHostService.GetOrderOrgInfo().Item1))
                    {
                        cloudHostService.ClearOrderOrgInfo(cardNo);
                    }
                    this.ClearBuyInfosCache();
                }
                return new { result = true };
            }
            catch (Ufida.T.EAP.ErrorInfo.BusinessException ex)
            {
                // Business errors get a localized message from the "SysManage" resources. If the
                // lookup gives an empty string, the raw ErrorCode is used instead.
                string msg = GetExceptionMsg(ex, "SysManage");
                if (string.IsNullOrEmpty(msg))
                {
                    msg = ex.ErrorCode;
                }
                log.Error(msg);
                return new { result = false, message = msg };
            }
            catch (Exception ex)
            {
                // Any other exception returns its own message; it is logged together with the
                // exception.
                log.Error(ex.Message, ex);
                return new { result = false, message = ex.Message };
            }
        }
        #endregion



        /// <summary>
        /// Looks up the resource text for the exception's ErrorCode under the given file prefix. If
        /// Variables has items, they fill the placeholders: for example, text "{0} exists" with
        /// Variables ["A"] gives "A exists". Any other exception type gives an empty string.
        /// </summary>
        private static string GetExceptionMsg(Exception ex, string filePreName)
        {
            string msg = string.Empty;
            if (ex is BusinessException)
            {
                var tEx = ex as BusinessException;
                msg = ResourceHelper.GetResourceValue(filePreName, tEx.ErrorCode);
                if (tEx.Variables != null && tEx.Variables.Count > 0)
                {
                    msg = string.Format(msg, tEx.Variables.ToArray());
                }
            }
            return msg;
        }
        /// <summary>
        /// 连续购买激活是否为云平台客户端
        /// </summary>
        /// <returns>true是，false不是</returns>
        [AjaxPro.AjaxMethod]
        public bool IsHuaWeiCloud()
        {
            // True only for the aliyunLanmeria product line; every other product line gives false.
            if (ServerConstants.GetProductlineType() == TPDeployment.ProductLine.aliyunLanmeria)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

}
