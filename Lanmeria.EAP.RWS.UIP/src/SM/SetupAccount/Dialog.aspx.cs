/*
 * Serves an admin-only dialog page and an AJAX Close method that removes the account data held for
 * the current session. Page_Load registers the class for AJAX calls and stops the response for
 * non-admin or logged-out users. Page_LoadComplete sends localized text and the theme name to the
 * client. Close finds the session id, from the web session or else from the "c_u_i_d" call-context
 * slot, and builds cache keys from it. In cloud deployments it reads business info from a memory
 * cache; otherwise, when IsDechRds is true, it reads a reserved-accounts dictionary, then deletes
 * the account found by data source name.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Runtime.Remoting.Messaging;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Resources;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Ufida.T.Bridge.EAP.Aop;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Server;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.EAP.Lock.Interface;
using Ufida.T.EAP.VCache;
using Ufida.T.SM.Interface.Account;
using Ufida.T.SM.DTO.Account;
using Ufida.T.SM.Interface;
using Ufida.T.SM.DTO;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SM.PubBill;
using Ufida.T.EAP.Cache.Interface;
using Ufida.T.EAP.WF;
using Ufida.T.UIP.Base.ExceptionHandler;

namespace Lanmeria.EAP.RWS.UIP.SM.SetupAccount
{
    [AjaxNamespace("CommonPage_SetupAccount_Dialog")]
    public class Dialog : App_Code.BasePage
    {

        protected override void Page_PreLoad()
        {
        }

        /// <summary>
        /// Each ReplaceTextResult pairs a client element id with server text, here one localized
        /// string and the current theme name; both are added before the base call.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)//当页面加载完毕之后干一些事情
        {

            //客户端显示资源替换
            context.AddResults(new ReplaceTextResult[]
                {

                        new ReplaceTextResult{ Id = "Resources.Account.Account1461", Text = GetGlobalResourceObject("Account","Account1461")},
                });

            //客户端获取皮肤
            context.AddResults(new ReplaceTextResult[]
                {
                        new ReplaceTextResult{ Id = "ThemeName", Text = ThemeName}
                });

            base.Page_LoadComplete(context);//继续页面的page_loadcomplete
            
        }
        protected void Page_Load(object sender, System.EventArgs e)
        {

            // Registers this type so client script can call its AJAX methods, such as Close.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(Dialog));
            UserInfo userInfo = TPContext.Current.User as UserInfo;
            // Response.End stops the request here for non-admins, so the login check below only
            // runs for admins.
            if (!userInfo.IsAdmin)
            {
                Response.End();
            }
            if (!userInfo.IsLogin)
            {
                // A logged-out admin gets this page's session-exception handling, and then the
                // connection is closed.
                ExceptionHandlerFactory.GetExceptionHandler(new SessionException()).Handle(this.Page);
                Response.Close();

            }
        }

        /// <summary>
        /// 是否批量登录
        /// </summary>
        /// <returns></returns>
        private bool IsDechRds()
        {
            // The service is resolved on each call; its answer decides whether Close takes the
            // reserved-accounts path.
            IAccountService ser = ServiceFactory.getService() as IAccountService;
            return ser.IsDechRds();
        }

        [AjaxPro.AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public void Close()
        {
            IAccount iAccount = (IAccount)ServiceFactory.getService();
            IAccountService iAccountService = (IAccountService)ServiceFactory.getService();
            string c_u_i_d = string.Empty;
            // Without a web session, as on a worker thread, the id comes from the call-context
            // slot "c_u_i_d", the slot DownloadAccount's background task fills.
            if (TPContext.Current.Session == null)
            {

                c_u_i_d = CallContext.GetData("c_u_i_d").ToString();
            }
            else
            {
                c_u_i_d = TPContext.Current.User.SessionID;
            }
            // Cloud deployments take only this branch; IsDechRds is not consulted for them.
            if (ServerConstants.GetDeploymentType() == Ufida.T.EAP.DataStruct.Context.TPDeployment.DeploymentType.Cloud)
            {
                // Example: session id abc reads the memory cache "abc_BusiInfo_Key"; a missing
                // cache or entry means nothing is deleted.
                ICache cache = CacheManager.getMemoryCache(c_u_i_d + "_BusiInfo_Key");
                if (cache != null)
                {
                    var businessInfo = cache[AccountEnum.BUSINESS_INFO.ToString()] as BusinessInfo;
                    if (businessInfo != null)
                    {
                        AccountStruct accInfo = iAccount.GetAccountByDSName(businessInfo.DsName);     //获得账套信息
                        // Deletion uses the account found by the cached DsName together with the
                        // business info itself.
                        iAccountService.DeleteAccountInfo(accInfo, businessInfo, true, true);
                    }
                }
            }
            else if (IsDechRds())
            {
                // Same session-scoped key scheme: session id abc reads "abc_ReserveDechAccounts"
                // from the cache service.
                string ReserveDechAccountsKey = c_u_i_d + "_ReserveDechAccounts";
                Dictionary<string, string> info = (ServiceFactory.getService() as ICacheService).Get(ReserveDechAccountsKey, Ufida.T.EAP.Cache.Interface.DataType.DataTable) as Dictionary<string, string>;

                // The presence of "accountId" gates deletion, but the lookup reads "dsName", so
                // both keys are expected together; no business info is passed on this path.
                if (info.ContainsKey("accountId"))
                {
                    var accInfo = iAccount.GetAccountByDSName(info["dsName"]); //获得账套信息
                    iAccountService.DeleteAccountInfo(accInfo, null, true, true);
                }
            }
        }


    }
}
