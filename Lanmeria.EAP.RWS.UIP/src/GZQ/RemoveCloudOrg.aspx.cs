/*
 * Removes a cloud organization binding for the org id passed in the "code" query string and shows
 * either a success or a failure panel. Page_Load decodes the id, gets a user token for it and
 * removes the cloud app, recording a statistic code for each outcome. After a successful removal,
 * AfterRemoveCloudOrg runs the follow-up cleanup calls in a fixed order and writes a running trace
 * to the log. The four div fields are shared state: Page_PreLoad adds them to the page, and the
 * later handlers only toggle visibility and set text.
 */
using System;
using System.Linq;
using System.Web;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Helpers;
using Lanmeria.EAP.RWS.Base.Html;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Html.Extenders;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.EAP.UIP;
using Ufida.T.EAP.DataStruct.Context;
using Lanmeria.T.ES.Interface;
using Lanmeria.T.ES.DTO;
using Lanmeria.TP.EAP.Cloud.Interface;
using Lanmeria.TP.EAP.Cloud.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.GZQ.UIP;
using Ufida.T.AA.DR.Interface;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.EAP.POSBinding.Tool;
using Ufida.T.B2BMall.Interface;

namespace Lanmeria.EAP.RWS.UIP.GZQ
{
    public class RemoveCloudOrg : PageAspx
    {

        /// <summary>
        /// Hidden until removal succeeds; Page_Load also reads its Visible flag to decide whether
        /// cleanup runs.
        /// </summary>
        readonly HtmlGenericControl divSuccess = new HtmlGenericControl("div") { ID = "divSuccess", Visible = false };


        readonly HtmlGenericControl divFail = new HtmlGenericControl("div") { ID = "divFail", Visible = false };

        /// <summary>
        /// divFailMessage carries the user-facing reason, while innerError collects technical
        /// detail such as error codes, stack traces and the cleanup trace.
        /// </summary>
        readonly HtmlGenericControl divFailMessage = new HtmlGenericControl("div") { ID = "divFailMessage" };

        readonly HtmlGenericControl innerError = new HtmlGenericControl("div") { ID = "innerError" };


        /// <summary>
        /// Page_Load and AfterRemoveCloudOrg only set visibility and text on these divs, so they
        /// rely on them being added here.
        /// </summary>
        protected override void Page_PreLoad()
        {
            divSuccess.Attributes["class"] = "content";
            AddControls(divSuccess);
            divFail.Attributes["class"] = "content";
            AddControls(divFail);
            divFailMessage.Attributes["class"] = "content-info";
            AddControls(divFailMessage);

            // Hidden with an inline style rather than Visible, unlike divSuccess and divFail.
            innerError.AddStyle("display: none");
            AddControls(innerError);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string orgID = string.Empty;


            // Without a code, the failure panel is shown and no service is called.
            if (Request.QueryString["code"] == null)
            {
                divFail.Visible = true;
                divFailMessage.InnerText = "刷新失败，请重试";
                return;
            }
            else
            {
                // The URL-decoded value is used as the org id for the token lookup.
                orgID = HttpUtility.UrlDecode(Request.QueryString["code"]);

                ICloudService cloudSrv = Ufida.T.EAP.Aop.ServiceFactory.getService() as ICloudService;
                ICloudAppService cloudAppService = Ufida.T.EAP.Aop.ServiceFactory.getService() as ICloudAppService;
                CloudAppDTO appdto = cloudAppService.GetCloudAppDTO();
                CloudUserTokenDTO tokenDto = null;
                try
                {
                    // If either call throws, divSuccess stays hidden, so the cleanup below is
                    // skipped.
                    tokenDto = cloudSrv.GetCloudUserToken(orgID);
                    cloudAppService.RemoveCloudApp(tokenDto);
                    divSuccess.Visible = true;
                    StatisticHelper.RecordPageOpen("00580028631001");
                }
                catch (PlatformException ex)
                {
                    // Platform errors get a fixed network message, and the error code plus message
                    // go to the hidden div.
                    divFail.Visible = true;
                    divFailMessage.InnerText = "T+服务器网络不可用，请确认网络连接正确后再重试。";
                    innerError.InnerText = ex.ErrorCode + ex.Message;
                    StatisticHelper.RecordPageOpen("00580028631003");
                }
                catch (Exception ex)
                {
                    divFail.Visible = true;
                    divFailMessage.InnerText = ex.Message;
                    innerError.InnerText = ex.Message + ex.StackTrace;
                    // A substring match on the exception message selects which statistic code is
                    // recorded. Other messages share the code used for platform errors.
                    if (ex.Message.Contains("使用当前T+用户的"))
                    {
                        StatisticHelper.RecordPageOpen("00580028631002");
                    }
                    else
                    {
                        StatisticHelper.RecordPageOpen("00580028631003");
                    }
                }

                // Cleanup uses the app DTO fetched before the removal and the token obtained
                // above.
                if (divSuccess.Visible)
                {
                    AfterRemoveCloudOrg(appdto, tokenDto);
                }
            }

        }

        /// <summary>
        /// 云+移除后的清理工作：
        /// 解除B2B绑定，清除ES中的授权信息，清除token，解除POS绑定，清除访问开放平台的 webserver/orgId。
        /// </summary>
        private void AfterRemoveCloudOrg(CloudAppDTO appDto, CloudUserTokenDTO tokenDto)
        {
            // Works as a step trace: each step appends begin/end markers, so the log shows the
            // last step reached.
            string b2bExMsg = string.Empty;
            // A single try covers every step, so the first failure stops the remaining steps
            // without undoing earlier ones or changing the success panel.
            try
            {
                //解除B2B绑定
                IB2BComm serviceB2B = ServiceFactory.getService() as IB2BComm;
                // The B2B call writes its own message into b2bExMsg, and later markers are
                // appended after it.
                serviceB2B.DisableCorpInB2B(appDto.OrgId, out b2bExMsg);
                b2bExMsg += ",ClearAliAuthStore begin";
                IESAuthService serviceAli = ServiceFactory.getService() as IESAuthService;
                //移除ES中的授权信息
                serviceAli.ClearAliAuthStore(appDto.OrgId, TPContext.Current.User.DataSource);
                b2bExMsg += ",ClearAliAuthStore end";
                ServiceFactory.getService<IMember>().ClearTokenWhenRestoreAccount(TPContext.Current.User.DataSource);

                IAccountOptionService service = Ufida.T.EAP.Aop.ServiceFactory.getService() as IAccountOptionService;
                var appKey = service.GetAccountInfo("PosAppKey");
                var appSecret = service.GetAccountInfo("PosAppSecret");
                b2bExMsg += "BindingUtility().Unregister begin\r\n";
                // Unregistering uses the PosAppKey and PosAppSecret account options and the
                // current user's AccountTrueID. The returned string is only logged.
                string sucess = new BindingUtility().Unregister(appDto.OrgId, (TPContext.Current.User as UserInfo).AccountTrueID, null, appKey.Value, appSecret.Value);
                b2bExMsg = b2bExMsg + "BindingUtility().Unregister end success=" + sucess + "\r\n";

                b2bExMsg += string.Format("cloudSrv.RemoveBindingOrgIdAndWebServer begin orgid:{0}\r\n", appDto.OrgId);
                ServiceFactory.getService<ICloudService>().RemoveBindingOrgIdAndWebServer(appDto.OrgId, tokenDto.AccessToken, string.Empty);
                b2bExMsg += "cloudSrv.RemoveBindingOrgIdAndWebServer end\r\n";

                UIPLogManager.Log("AfterRemoveCloudOrg end,b2bExMsg=" + b2bExMsg);
            }
            catch (Exception ex)
            {
                UIPLogManager.Log("AfterRemoveCloudOrg error:" + ex.Message + ",b2bExMsg=" + b2bExMsg);
                // On failure, the trace and exception message are appended to any text already in
                // the hidden div.
                innerError.InnerText += b2bExMsg;
                innerError.InnerText += ex.Message;
            }
        }
    }
}
