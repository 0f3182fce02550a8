/*
 * Opens the "tdst2.0" service for an organisation through Ajax calls and hides the activation link
 * once it is open. Both open methods go through OpenDSTByOption, which checks in order that the
 * message service is running, that orgId is not empty, that the remote main-user opening
 * succeeded, and only then records the open state through IDSTOpen. Every outcome, including a
 * thrown exception, is returned as an anonymous {result, msg, downUrl} instead of being thrown to
 * the client. IsOpenedDST reads an account option, not the service state.
 */
using System;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Channels;
using Lanmeria.T.DST.Interface;
using Ufida.T.Udt.Common;
using Ufida.T.Udt.Common.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.VCache;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Aop.Session;
using Ufida.T.EAP.Publics;
using Ufida.T.EAP.Domains;
using Ufida.T.Udt.WCF.Interface;
using Ufida.T.SM.MessageTransfer.Interface;
using AjaxPro;
using Lanmeria.T.DST.Base.OpenAPI;
using Ufida.T.SCM.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

namespace Lanmeria.EAP.RWS.UIP.DST
{
    [AjaxNamespace("DSTTWOAjax")]
    public class OpenDSTTWO : PageAspx
    {
        /// <summary>
        /// HRef "#" lets the link act as a button without navigating away.
        /// </summary>
        private readonly HtmlAnchor aDst2 = new HtmlAnchor() { ID = "aDst2", HRef = "#" };

        protected override void Page_PreLoad()
        {
            aDst2.Attributes["class"] = "btn_available";
            this.AddControls(aDst2);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                Utility_RWS.RegisterTypeForAjax(this.GetType());
            }
            // Hides the activation link when "tdst2.0" is already open.
            if ((ServiceFactory.getService() as IDSTOpen).IsOpen("tdst2.0"))
            {
                aDst2.Visible = false;
            }
            ClearCache();
        }

        #region 公共方法

        #region 开通Tdst2
        /// <summary>
        /// Same as OpenDSTNew with isClean fixed at false.
        /// </summary>
        [AjaxMethod]
        public object OpenDST(string orgId)
        {
            return OpenDSTByOption(orgId, false);
        }
        #endregion
        #region 开通Tdst2
        [AjaxMethod]
        public object OpenDSTNew(string orgId, bool isClean)
        {
            return OpenDSTByOption(orgId, isClean);
        }
        /// <summary>
        /// Returns true only when the DST/DSTTWOOpenDate account option has a non-empty value.
        /// </summary>
        [AjaxMethod]
        public bool IsOpenedDST()
        {
            if (string.IsNullOrEmpty(SCMOption.GetAccValue("DST", "DSTTWOOpenDate")))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// result stays false on every path except the final successful local open, so the client
        /// sees false for an exception too.
        /// </summary>
        private object OpenDSTByOption(string orgId, bool isClean)
        {
            bool result = false;
            string msg = string.Empty;
            string downUrl = string.Empty;
            try
            {
                // When the message service is not running, msg carries an HTML link to the
                // installer, with its URL put into {0}; downUrl is also returned so the client can
                // use the link directly.
                if (!MessageManager.IsRabbitRunning())
                {
                    result = false;
                    string msgTemp = "电商通订单同步插件未安装，请点击<a id='iddownrobbit' href='{0}'>【下载】</a>安装，安装成功后，重新启用Ｔ+服务！";
                    downUrl = MessageManager.GetUrlToDownloadRabbitmq();
                    msg = string.Format(msgTemp, downUrl);
                }
                else if (string.IsNullOrEmpty(orgId))
                {
                    result = false;
                    msg = "orgId为空，不能开通!";
                }
                else
                {
                    DSTInteract interact = new DSTInteract();

                    // The remote opening comes first, and the local open state is written only if
                    // it succeeds, so a remote failure leaves nothing changed here.
                    DSTResponseContent response = interact.OpenDSTMainUser(orgId, isClean);

                    if (response.IsSuccess)
                    {
                        result = (ServiceFactory.getService() as IDSTOpen).OpenOrCloseDST2ByOrgID(orgId, "open", ref msg);
                    }
                    else
                    {
                        msg = response.ErrorMsg;
                    }
                }
            }
            catch (Exception ex) {
                // Only the exception message reaches the client, and result stays false.
                msg = ex.Message;
            }
           
            // downUrl is non-empty only when the message-service check failed.
            return new
            {
                result = result,
                msg = msg,
                downUrl = downUrl
            };
        }
        #endregion


        #region 清除Cache
        private void ClearCache()
        {
            Response.Buffer = true;
            Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1);
            Response.Cache.SetExpires(System.DateTime.Now.AddDays(-1));
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.Cache.SetNoStore();
        }
        #endregion


        #endregion
    }
}
