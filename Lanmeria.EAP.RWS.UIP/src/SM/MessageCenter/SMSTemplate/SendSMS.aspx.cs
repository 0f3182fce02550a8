/*
 * Serves a page for sending an SMS to phone numbers typed in or passed in the query string.
 * Page_PreLoad creates and adds the input boxes, tip text and buttons. Page_Load registers the
 * class with AjaxPro, labels the send button and may lock the recipient. Page_LoadComplete hands
 * the page placeholder replacements holding client IDs and localized labels. SendMsg is exposed to
 * client script through AjaxPro; it builds one SMS message, loads the SMS settings from the
 * message center service, sends it, and answers with "0:" for success or "1:" for failure followed
 * by localized text.
 */
using System;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.MessageCenter.DTO;
using Ufida.T.EAP.MessageCenter.Interface;

namespace Lanmeria.EAP.RWS.UIP.SM.MessageCenter.SMSTemplate
{
    /// <summary>
    /// 群发短信
    /// </summary>
    [AjaxNamespace("SendSMS")]
    public class SendSMS : PageAspx
    {
        private readonly TextBox txtReceivedPhoneNo = new TextBox { ID = "txtReceivedPhoneNo", Width = new Unit("550px") };
        private readonly TextBox txtSendContent = new TextBox()
        {
            ID = "txtSendContent",
            Width = new Unit("550px"),
            TextMode = TextBoxMode.MultiLine,
            Rows = 10
        };

        private readonly Literal SMSOnlineTip = new Literal() { ID="SMSOnlineTip" };

        /// <summary>
        /// The client handler's return value decides the postback: when BtnSend() returns false the
        /// browser does not submit the form.
        /// </summary>
        private readonly Button btnSend = new Button()
        {
            ID = "btnSend",
            CssClass = "btn_normal big mr10",
            OnClientClick = "return BtnSend();"
        };
        private readonly Button btnExit = new Button()
        {
            CssClass = "btn_normal big",
            ID = "btnExit",
            OnClientClick = "return Exit()"
        };
        #region override

        protected override void Page_PreLoad()
        {
            AddControls(this.txtReceivedPhoneNo);
            AddControls(this.txtSendContent);

            SMSOnlineTip.Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_SendSMSTips");
            AddControls(SMSOnlineTip);

            AddControls(this.btnSend);

            btnExit.Text = this.GetGlobalResourceObject("MessageCenter", "msgcenter0095");
            AddControls(btnExit);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.MessageCenter.msgcenter0166",
                Text = this.GetGlobalResourceObject("MessageCenter", "msgcenter0166")
            });

            // Client script needs the rendered ClientID values, which can differ from the IDs set
            // above, to find these controls.
            context.AddResults(new ReplaceTextResult
            {
                Id = "txtReceivedPhoneNo.ClientID",
                Text = this.txtReceivedPhoneNo.ClientID
            });

            context.AddResults(new ReplaceTextResult
            {
                Id = "txtSendContent.ClientID",
                Text = this.txtSendContent.ClientID
            });

            context.AddResults(new ReplaceTextResult
            {
                Id = "btnSend.ClientID",
                Text = this.btnSend.ClientID
            });

            context.AddResults(new ReplaceTextResult
            {
                Id = "GetGlobalResourceObject(\"SM\",\"SM_MessageCenter_ReceivedPhoneNo\")",
                Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_ReceivedPhoneNo")
            });

            context.AddResults(new ReplaceTextResult
            {
                Id = "GetGlobalResourceObject(\"SM\", \"SM_MC_SendContent\")",
                Text = this.GetGlobalResourceObject("SM", "SM_MC_SendContent")
            });

            base.Page_LoadComplete(context);
        }

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // Without this registration the AjaxMethod SendMsg below cannot be called from client
            // script.
            Utility_RWS.RegisterTypeForAjax(GetType());

            btnSend.Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_Send").ToString();

            var phoneno = Request.QueryString["PhoneNo"];
            // A PhoneNo query value fixes the recipient: the box is filled and disabled so it
            // cannot be edited, while an empty or missing value leaves the box editable.
            if (!string.IsNullOrEmpty(phoneno))
            {
                txtReceivedPhoneNo.Text = phoneno;
                txtReceivedPhoneNo.Enabled = false;
            }
        }

        [AjaxMethod]
        public string SendMsg(string phoneNo, string content)
        {

            var msg = new UFMessage
            {
                Type = MessageType.SMS,
                IsNeedReply = false,
                Body = content,
                SendedDateTime = DateTime.Now,
                From = new MessageAddress(this.GetGlobalResourceObject("MessageCenter", "msgcenter0146"))
            };
            // The whole phoneNo string becomes a single recipient address; no splitting into
            // several numbers happens here.
            msg.To.Add(new MessageAddress(phoneNo));
            var user = TPContext.Current.User as UserInfo;
            // The message is tagged with the current user's data source name.
            msg.DsName = user.DataSource;

            try
            {
                var mc =
                    ServiceFactory.getService() as IMessageCenterService;

                var sysSettings = mc.GetSettings(typeof(SMSettings)) as SMSettings;
                // Missing SMS settings fail early with code 1, before any send is tried.
                if (null == sysSettings)
                {
                    return "1:" + this.GetGlobalResourceObject("MessageCenter", "msgcenter0167");
                }

                var response = mc.TestSendSms(sysSettings,
                    msg);

                // Only a non-null response starting with "0" counts as success, e.g. "0" passes
                // while "1" or null falls through to the failure text.
                if (null != response && response.StartsWith("0"))
                {
                    return "0:" + this.GetGlobalResourceObject("MessageCenter", "msgcenter0164");
                }
                return "1:" + this.GetGlobalResourceObject("MessageCenter", "msgcenter0165");
            }
            catch (Exception ex)
            {
                // Any exception becomes a failure string with the exception message appended after
                // a semicolon, e.g. "1:<failure text>;<message>".
                return "1:" + this.GetGlobalResourceObject("MessageCenter", "msgcenter0165") + ";" + ex.Message;
            }
        }
    }
}
