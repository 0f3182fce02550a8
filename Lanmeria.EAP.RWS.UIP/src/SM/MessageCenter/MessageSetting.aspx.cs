/*
 * Server side of a settings page that edits three stored records for message delivery: the SMS
 * channel account, the outgoing email server and the host address. Page_PreLoad builds a fixed set
 * of form controls, and Page_LoadComplete fills text tokens in the page template from the
 * MessageCenter resources. Page_Load registers the class for AjaxPro calls, loads the stored
 * settings into the controls on the first request, and then locks editing for users without the
 * edit permission. Saving, deleting and testing go through [AjaxMethod] calls from client script;
 * the save and delete calls build a fresh settings object from their arguments, hand it to the
 * message center service, log the change and return a message string, empty when there is nothing
 * to report. SMS service results arrive as raw code strings, which per-channel helpers turn into
 * resource messages because "lanmeria" and "huaxin" results use different formats.
 */
using System;
using AjaxPro;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.MessageCenter.DTO;
using Ufida.T.EAP.MessageCenter.Interface;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.SM.CommonInterface;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.Data;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using System.Data;
using Ufida.T.EAP.CommonDTO;
using System.Text;
using System.Text.RegularExpressions;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;

namespace Lanmeria.EAP.RWS.UIP.SM.MessageCenter
{
    /// <summary>
    /// AjaxPro publishes the public [AjaxMethod] members of this page to client script under this
    /// namespace, so browser code calls them as MessageSetting.SaveSms(...) and so on; renaming the
    /// namespace or a method breaks those client calls.
    /// </summary>
    [AjaxNamespace("MessageSetting")]
    public class MessageSetting : BasePage
    {
        #region 声明变量

        HiddenField hfSelectDiv = new HiddenField { ID = "hfSelectDiv", Value = "" };
        HiddenField hfSmshuaxin = new HiddenField { ID = "hfSmshuaxin", Value = "" };
        HiddenField hfSmslanmeria = new HiddenField { ID = "hfSmslanmeria", Value = "" };
        HtmlGenericControl divHostSetting = new HtmlGenericControl("div") { ID = "divHostSetting" };
        HtmlGenericControl divEmail = new HtmlGenericControl("div") { ID = "divEmail" };

        /// <summary>
        /// Starts checked. SetControlState reads this box to decide which channel's SMS fields to
        /// lock, and InitData sets it when the stored channel is "huaxin".
        /// </summary>
        HtmlInputCheckBox radio_huaxin = new HtmlInputCheckBox { ID = "radio_huaxin", Name = "SmsServiceSelect", Value = "radio_huaxin", Checked = true };
        /// <summary>
        /// With Visible false the control is not rendered, but InitData still sets its Checked
        /// state on the server when the stored channel is not "huaxin".
        /// </summary>
        HtmlInputCheckBox radio_lanmeria = new HtmlInputCheckBox { ID = "radio_lanmeria", Name = "SmsServiceSelect", Value = "radio_lanmeria", Visible = false };
        /// <summary>
        /// All SMS text boxes for both channels cap input at 32 characters in the browser; the
        /// server-side SMS calls do not check length again.
        /// </summary>
        TextBox huaxin_txtEnterpriseId = new TextBox { ID = "huaxin_txtEnterpriseId", CssClass = "txtsms_text", Width = new Unit("194px"), MaxLength = 32 };
        TextBox huaxin_txtSmsLoginName = new TextBox { ID = "huaxin_txtSmsLoginName", CssClass = "txtsms_text", Width = new Unit("194px"), MaxLength = 32 };
        TextBox huaxin_txtSmsLoginPwd = new TextBox { ID = "huaxin_txtSmsLoginPwd", Width = new Unit("194px"), Height = new Unit("18px"), TextMode = TextBoxMode.Password, MaxLength = 32 };
        TextBox huaxin_txtSmsPhoneNumber = new TextBox { ID = "huaxin_txtSmsPhoneNumber", CssClass = "txtsms_text", Width = new Unit("194px"), MaxLength = 32 };
        TextBox huaxin_txtCompanyName = new TextBox { ID = "huaxin_txtCompanyName", CssClass = "txtsms_text", Width = new Unit("194px"), MaxLength = 32 };

        /// <summary>
        /// The lanmeria boxes mirror the huaxin ones except for the enterprise id, which only the
        /// huaxin channel uses when InitData loads stored settings.
        /// </summary>
        private TextBox lanmeria_txtSmsLoginName = new TextBox { ID = "lanmeria_txtSmsLoginName", CssClass = "txtsms_text", Width = new Unit("194px"), MaxLength = 32 };
        private TextBox lanmeria_txtSmsLoginPwd = new TextBox { ID = "lanmeria_txtSmsLoginPwd", Width = new Unit("194px"), Height = new Unit("18px"), TextMode = TextBoxMode.Password, MaxLength = 32 };
        private TextBox lanmeria_txtSmsPhoneNumber = new TextBox { ID = "lanmeria_txtSmsPhoneNumber", CssClass = "txtsms_text", Width = new Unit("194px"), MaxLength = 32 };
        private TextBox lanmeria_txtCompanyName = new TextBox { ID = "lanmeria_txtCompanyName", CssClass = "txtsms_text", Width = new Unit("194px"), MaxLength = 32 };

        /// <summary>
        /// The values "0" and "1" match the AccType codes that InitData maps back: AccType 0 checks
        /// radioMarketing and AccType 1 checks radioIndustry.
        /// </summary>
        HtmlInputCheckBox radioMarketing = new HtmlInputCheckBox { ID = "radioMarketing", Name = "AccountTypeSelect", Value = "0", Checked = true };
        HtmlInputCheckBox radioIndustry = new HtmlInputCheckBox { ID = "radioIndustry", Name = "AccountTypeSelect", Value = "1" };

        /// <summary>
        /// Each script ends in "return false", so clicking runs only the named client function and
        /// never posts the form back; the server work happens through the Ajax methods further
        /// down.
        /// </summary>
        Button btnSmsAccCheck = new Button { ID = "btnSmsAccCheck", CssClass = "btn_normal", OnClientClick = "SmsCheckSmsAcc();return false;" };
        Button btnSmsConneCheck = new Button { ID = "btnSmsConneCheck", CssClass = "btn_normal", OnClientClick = "SmsConneCheck();return false;" };
        Button btnSmsConsHistoryCheck = new Button { ID = "btnSmsConsHistoryCheck", CssClass = "btn_normal", OnClientClick = "OpenSmsHistory();return false;" };
        Button btnSmsGetAccBalance = new Button { ID = "btnSmsGetAccBalance", CssClass = "btn_normal", OnClientClick = "SmsGetAccBalance();return false;" };

        CheckBox chkSendEmailTosForOneorMore = new CheckBox { ID = "chkSendEmailTosForOneorMore" };
        HtmlInputText txtSendServer = new HtmlInputText { ID = "txtSendServer", MaxLength = 100 };
        /// <summary>
        /// Starts as "25", the same port EmailSendCheck falls back to when the port text is empty,
        /// zero or not a number.
        /// </summary>
        HtmlInputText txtSmtpPort = new HtmlInputText { ID = "txtSmtpPort", MaxLength = 100, Value = "25" };
        HtmlInputText txtReceiveServer = new HtmlInputText { ID = "txtReceiveServer", MaxLength = 100 };
        HtmlInputText txtSenderAddress = new HtmlInputText { ID = "txtSenderAddress", MaxLength = 100 };
        /// <summary>
        /// Has no MaxLength, unlike the other email inputs. Its value is only filled by InitData
        /// and read by GetEmailSettings.
        /// </summary>
        HtmlInputText txtReceiveEmail = new HtmlInputText { ID = "txtReceiveEmail" };
        /// <summary>
        /// MaxLength 50 matches the 50-unit limit in Pre_Save_Validate. Because GetLength counts
        /// non-ASCII characters twice, a shorter password can still fail that check.
        /// </summary>
        TextBox txtSenderPassword = new TextBox { ID = "txtSenderPassword", CssClass = "textbox_normal", Width = new Unit("200px"), TextMode = TextBoxMode.Password, MaxLength = 50 };
        TextBox txtEmailPassword = new TextBox { ID = "txtEmailPassword", CssClass = "textbox_normal", Width = new Unit("168px"), TextMode = TextBoxMode.Password };
        CheckBox cbIsSenderSSL = new CheckBox { ID = "cbIsSenderSSL" };
        Button btnEmailConnection = new Button { ID = "btnEmailConnection", CssClass = "btn_normal", Width = new Unit("90px"), OnClientClick = "EmailConnectCheck();return false;" };

        /// <summary>
        /// Fixed IP starts checked and dynamic domain unchecked; ClearData("DeleteHostAddr")
        /// restores exactly this state.
        /// </summary>
        CheckBox chkFixIP = new CheckBox { ID = "chkFixIP", Checked = true };
        CheckBox chkDynDomainName = new CheckBox { ID = "chkDynDomainName" };
        TextBox txtDomainName = new TextBox { ID = "txtDomainName", MaxLength = 250, Width = new Unit("196px") };

        /// <summary>
        /// Save, delete and exit also run only client functions. Exit's return value decides
        /// whether the click goes further.
        /// </summary>
        Button btnSave = new Button { ID = "btnSave", CssClass = "btn_normal big", OnClientClick = "PreSaveDataCheck();return false;" };
        Button btnClear = new Button { ID = "btnClear", CssClass = "btn_normal big", OnClientClick = "PreDeleteDataCheck();return false;" };
        Button btnExit = new Button { ID = "btnExit", CssClass = "btn_normal big", OnClientClick = "return Exit()" };
        /// <summary>
        /// Backing store for Themes. Empty until set; OnPreRender replaces an empty value with a
        /// default theme name.
        /// </summary>
        private string _themes = string.Empty;
        /// <summary>
        /// Initialised to empty and not assigned anywhere in this class.
        /// </summary>
        protected string senderPassword = string.Empty;
        /// <summary>
        /// Default tab index "1". Page_Load overwrites it from the "_currentShowIndex" request
        /// value, and Page_LoadComplete writes it into the template under the "currentShowIndex"
        /// token.
        /// </summary>
        protected string currentShowIndex = "1";
        /// <summary>
        /// Resolved once per page instance. The "as" cast gives null if the factory returns a
        /// service of another type, and every later call through this field then throws.
        /// </summary>
        private IMessageCenterService messageCenterService = ServiceFactory.getService() as IMessageCenterService;

        /// <summary>
        /// Its value is emitted into the template by Page_LoadComplete under the token "Themes".
        /// </summary>
        public string Themes
        {
            get { return _themes; }
            set { _themes = value; }
        }

        #endregion

        /// <summary>
        /// Attaches every field-declared control to the page through AddControls and sets their
        /// localized text, placeholders and inline styles. The controls are created in field
        /// initializers, so they already exist here, and attaching them before the load stage lets
        /// InitData and SetControlState change their state before rendering.
        /// </summary>
        protected override void Page_PreLoad()
        {
            // The three hidden fields are attached with empty values; nothing in this class reads
            // or writes them later.
            AddControls(hfSelectDiv);
            AddControls(hfSmshuaxin);
            AddControls(hfSmslanmeria);
            // Both sections start hidden with display:none, so a page rendered without client
            // script shows neither the host address nor the email settings.
            divHostSetting.AddStyle("width: 100%; height: 100%; display: none;");
            AddControls(divHostSetting);
            divEmail.AddStyle("width: 100%; display: none;");
            AddControls(divEmail);
            AddControls(radio_huaxin);
            AddControls(radio_lanmeria);
            // Placeholder text is set through the raw attribute collection, so it is rendered as
            // an HTML placeholder attribute and not through a server-control property.
            huaxin_txtEnterpriseId.Attributes["placeholder"] = GetGlobalResourceObject("MessageCenter", "msgcenter0254");
            AddControls(huaxin_txtEnterpriseId);
            huaxin_txtSmsLoginName.Attributes["placeholder"] = GetGlobalResourceObject("MessageCenter", "msgcenter0171");
            AddControls(huaxin_txtSmsLoginName);
            huaxin_txtSmsLoginPwd.Attributes["placeholder"] = GetGlobalResourceObject("MessageCenter", "msgcenter0172");
            // The class is assigned through Attributes because the password boxes get no CssClass
            // in their initializers; this gives them the same look as the other SMS inputs.
            huaxin_txtSmsLoginPwd.Attributes["class"] = "txtsms_text";
            AddControls(huaxin_txtSmsLoginPwd);
            huaxin_txtSmsPhoneNumber.Attributes["placeholder"] = GetGlobalResourceObject("MessageCenter", "msgcenter0174");
            AddControls(huaxin_txtSmsPhoneNumber);
            huaxin_txtCompanyName.Attributes["placeholder"] = GetGlobalResourceObject("MessageCenter", "msgcenter0271");
            AddControls(huaxin_txtCompanyName);
            lanmeria_txtSmsLoginName.Attributes["placeholder"] = GetGlobalResourceObject("MessageCenter", "msgcenter0171");
            AddControls(lanmeria_txtSmsLoginName);
            lanmeria_txtSmsLoginPwd.Attributes["placeholder"] = GetGlobalResourceObject("MessageCenter", "msgcenter0172");
            lanmeria_txtSmsLoginPwd.Attributes["class"] = "txtsms_text";
            AddControls(lanmeria_txtSmsLoginPwd);
            lanmeria_txtSmsPhoneNumber.Attributes["placeholder"] = GetGlobalResourceObject("MessageCenter", "msgcenter0174");
            AddControls(lanmeria_txtSmsPhoneNumber);
            // The lanmeria company box is the one SMS text field that receives no placeholder.
            AddControls(lanmeria_txtCompanyName);
            AddControls(radioMarketing);
            // Left margin separates the two account type boxes, which render side by side.
            radioIndustry.AddStyle("margin-left: 20px;");
            AddControls(radioIndustry);    

            // All four SMS action buttons share a fixed 90px width and take their captions from
            // MessageCenter resources.
            btnSmsAccCheck.AddStyle("width: 90px;");
            btnSmsAccCheck.Text = GetGlobalResourceObject("MessageCenter", "msgcenter0128");
            AddControls(btnSmsAccCheck);
            btnSmsConneCheck.AddStyle("width: 90px;");
            btnSmsConneCheck.Text = GetGlobalResourceObject("MessageCenter", "msgcenter0057");
            AddControls(btnSmsConneCheck);
            btnSmsConsHistoryCheck.AddStyle("width: 90px;");
            btnSmsConsHistoryCheck.Text = GetGlobalResourceObject("MessageCenter", "msgcenter0129");
            AddControls(btnSmsConsHistoryCheck);
            btnSmsGetAccBalance.AddStyle("width: 90px;");
            btnSmsGetAccBalance.Text = GetGlobalResourceObject("MessageCenter", "msgcenter0130");
            AddControls(btnSmsGetAccBalance);            

            // Inline-block with a fixed width keeps the check box and its label on one line beside
            // the email inputs.
            chkSendEmailTosForOneorMore.AddStyle("display:inline-block;width:200px; margin:0px;margin-top:5px");
            AddControls(chkSendEmailTosForOneorMore);
            txtSendServer.Attributes["class"] = "textbox_normal";
            txtSendServer.AddStyle("width: 200px;");
            AddControls(txtSendServer);
            txtSmtpPort.Attributes["class"] = "textbox_normal";
            txtSmtpPort.AddStyle("width: 60px;");
            AddControls(txtSmtpPort);
            txtReceiveServer.Attributes["class"] = "textbox_normal";
            txtReceiveServer.AddStyle("width: 200px;");
            AddControls(txtReceiveServer);
            txtSenderAddress.Attributes["class"] = "textbox_normal";
            txtSenderAddress.AddStyle("width: 200px;");
            AddControls(txtSenderAddress);
            txtReceiveEmail.AddStyle("width: 168px;");
            AddControls(txtReceiveEmail);
            AddControls(txtSenderPassword);
            AddControls(txtEmailPassword);
            AddControls(cbIsSenderSSL);
            // The email connection button reuses the same caption resource as the SMS connection
            // check button.
            btnEmailConnection.Text = GetGlobalResourceObject("MessageCenter", "msgcenter0057");
            AddControls(btnEmailConnection);

            // Block display puts each host option on its own line.
            chkFixIP.Text = GetGlobalResourceObject("MessageCenter", "msgcenter0259");
            chkFixIP.AddStyle("display: block; margin-top: 5px");
            AddControls(chkFixIP);
            chkDynDomainName.Text = GetGlobalResourceObject("MessageCenter", "msgcenter0260");
            chkDynDomainName.AddStyle("display: block; margin-top: 5px");
            AddControls(chkDynDomainName);
            // The domain box only gets a tooltip, not a placeholder.
            txtDomainName.ToolTip = GetGlobalResourceObject("MessageCenter", "msgcenter0262");
            AddControls(txtDomainName);

            // The delete button uses a named resource key, not a numbered one, for its caption.
            btnSave.Text = GetGlobalResourceObject("MessageCenter", "msgcenter0181");
            AddControls(btnSave);
            btnClear.Text = GetGlobalResourceObject("MessageCenter", "msgcenterDeleteBtn");
            AddControls(btnClear);
            btnExit.Text = GetGlobalResourceObject("MessageCenter", "msgcenter0182");
            AddControls(btnExit);
        }

        /// <summary>
        /// Registers text replacements for the page template. Each result pairs an Id, the literal
        /// text in the markup to replace, with the localized string to put in its place. Three Id
        /// styles appear: "Resources.MessageCenter.key", a literal C# expression such as
        /// GetGlobalResourceObject("MessageCenter","key").ToString(), and
        /// "Resources:MessageCenter,key". Each Id must match the markup text character for
        /// character.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Dotted "Resources.MessageCenter.key" form, passing the resource value with no
            // ToString call.
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.MessageCenter.msgcenter0030",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0030")
            });
            // The Id is the literal expression text, quotes included, so the markup must contain
            // exactly GetGlobalResourceObject("MessageCenter","msgcenter0188").ToString() with no
            // space after the comma.
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"msgcenter0188\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0188").ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"msgcenter0171\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0171").ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"msgcenter0131\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0131").ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"msgcenter0172\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0172").ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"msgcenter0132\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0132").ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"msgcenter0035\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0035").ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"msgcenter0036\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0036").ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"msgcenter0037\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0037").ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"msgcenter0251\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0251").ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"msgcenter0252\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0252").ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"msgcenter0174\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0174").ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"msgcenter0147\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0147").ToString()
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"msgcenter0153\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0153").ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"msgcenter0038\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0038").ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"msgcenter0039\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0039").ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"msgcenter0040\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0040").ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"msgcenter0042\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0042").ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"msgcenter0065\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0065").ToString()
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"msgcenter0066\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0066").ToString()
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"msgcenter0255\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0255").ToString()
            });
            // The three delete-tip tokens use named keys. They supply the confirmation texts for
            // SMS, email and host address deletion; the host key is spelled
            // "DeleteHostAddrSetttingTip" in both the Id and the lookup, so markup and resource
            // must use that same spelling.
            context.AddResults(new ReplaceTextResult
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"DeleteSMSSettingTip\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "DeleteSMSSettingTip").ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"DeleteEmailSettingTip\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "DeleteEmailSettingTip").ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"DeleteHostAddrSetttingTip\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "DeleteHostAddrSetttingTip").ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\",\"msgcenter0256\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0256").ToString()
            });
            // This Id and the next three contain a space after the comma, so they only match
            // markup written with that space, unlike the earlier expression-style Ids.
            context.AddResults(new ReplaceTextResult
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\", \"msgcenter0270\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0270").ToString()
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\", \"msgcenter0274\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0274").ToString()
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\", \"msgcenter0044\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0044").ToString()
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\", \"msgcenter0257\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0257").ToString()
            });
            // Emits whatever Themes holds when this method runs.
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Themes",
                Text = Themes
            });
            //控件资源
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.MessageCenter.msgcenter0045",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0045")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.MessageCenter.msgcenter0046",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0046")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.MessageCenter.msgcenter0258",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0258")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.MessageCenter.msgcenter0175",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0175")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.MessageCenter.msgcenter0268",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0268")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.MessageCenter.msgcenter0269",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0269")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.MessageCenter.msgcenter0272",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0272")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.MessageCenter.msgcenter0273",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0273")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.MessageCenter.msgcenter0253",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0253")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.MessageCenter.msgcenter0148",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0148")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.MessageCenter.msgcenter0149",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0149")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.MessageCenter.msgcenter0151",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0151")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.MessageCenter.msgcenter0187",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0187")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.MessageCenter.msgcenter0275",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0275")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.MessageCenter.msgcenter0276",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0276")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.MessageCenter.msgcenter0277",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0277")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.MessageCenter.msgcenter0058",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0058")
            });

            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.MessageCenter.msgcenter0059",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0059")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.MessageCenter.msgcenter0060",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0060")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "Resources.MessageCenter.msgcenter0061",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0061")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.MessageCenter.msgcenter0062",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0062")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.MessageCenter.msgcenter0063",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0063")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.MessageCenter.msgcenter0056",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0056")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.MessageCenter.msgcenter0261",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0261")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources.MessageCenter.msgcenter0263",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0263")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\", \"msgcenter0126\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0126").ToString()
            });
            // currentShowIndex holds the request value Page_Load read, so the client script
            // receives the tab to show.
            context.AddResults(new ReplaceTextResult()
            {
                Id = "currentShowIndex",
                Text = currentShowIndex
            });
            // Colon-and-comma Id style. These five tokens repeat keys already registered in other
            // styles (0254, 0171, 0172, 0174, 0271), so each form found in the markup is replaced.
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources:MessageCenter,msgcenter0254",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0254")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources:MessageCenter,msgcenter0171",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0171")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources:MessageCenter,msgcenter0172",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0172")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources:MessageCenter,msgcenter0174",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0174")
            });
            context.AddResults(new ReplaceTextResult()
            {
                Id = "Resources:MessageCenter,msgcenter0271",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0271")
            });

            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Falls back to a default theme name when none was assigned. The base call runs first;
        /// when the page is not Visible the method returns and Themes stays as it is.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (!Visible)
            {
                return;
            }
            // Only the exact empty string triggers the default; Themes set to null would be left
            // as null.
            if (Themes == "")
            {
                Themes = "Ufida";
            }
        }

        /// <summary>
        /// Enforces the "SYS2530"/"Edit" operation permission on the server controls. A missing
        /// login throws SessionException. A user without the permission gets the SMS fields of the
        /// channel chosen by radio_huaxin, the email inputs and the save, delete and connection
        /// buttons disabled.
        /// </summary>
        private void SetControlState()
        {
            // The "as" cast gives null if the current user object is not a UserInfo; the IsLogin
            // check below assumes it is one.
            UserInfo u = TPContext.Current.User as UserInfo;
            if (!u.IsLogin)
            {
                throw new SessionException();
            }
            // The permission service is fetched through the same factory and cast with "as"; the
            // call is made once per page load.
            if (!(ServiceFactory.getService() as IOperationAuthService).IsHasAuth(u.UserID, "SYS2530", "Edit"))
            {
                //该用户无此权限，进行相关控制处理
                if (radio_huaxin.Checked)
                {
                    // Only the login name, password and phone number are locked. The enterprise id
                    // and company name boxes stay editable.
                    huaxin_txtSmsLoginName.Enabled = false;
                    huaxin_txtSmsLoginPwd.Enabled = false;
                    huaxin_txtSmsPhoneNumber.Enabled = false;
                }
                else
                {
                    lanmeria_txtSmsLoginName.Enabled = false;
                    lanmeria_txtSmsLoginPwd.Enabled = false;
                    lanmeria_txtSmsPhoneNumber.Enabled = false;
                }

                // HtmlInputText uses Disabled while the web controls use Enabled = false; both
                // render as disabled inputs.
                txtSendServer.Disabled = true;
                txtSmtpPort.Disabled = true;
                chkSendEmailTosForOneorMore.Enabled = false;
                txtSenderAddress.Disabled = true;
                txtSenderPassword.Enabled = false;
                btnEmailConnection.Enabled = false;
                btnSave.Enabled = false;
                btnClear.Enabled = false;
                btnSmsConneCheck.Enabled = false;
            }
        }

        #region 事件处理程序

        /// <summary>
        /// Fixed order: register the AjaxPro type, run the setup hooks, read the tab index, and
        /// load stored settings only on the first request so values posted back are not
        /// overwritten. Exceptions in that part go to HandleException, which picks a handler by
        /// exception type. SetControlState runs after the try block, so permission locking still
        /// applies after a load failure, and a SessionException it throws leaves Page_Load without
        /// going through HandleException.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Emits the AjaxPro proxy script for this page type; without it the client
                // functions behind the buttons have no MessageSetting.* methods to call.
                Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(MessageSetting));
                RegisterEvent();
                InitControls();
                // Replaces the default "1" on every request, postbacks included.
                currentShowIndex = HttpGetter.GetString("_currentShowIndex");
                // On a postback the controls keep their posted and view-state values, so the
                // stored settings are not reloaded over the user's edits.
                if (!IsPostBack)
                {
                    InitData();
                }
                if (!string.IsNullOrEmpty(Request.Form["__EVENTTARGET"]))
                {
                    string fromEventTargetControl = Request.Form["__EVENTTARGET"].Split('#')[0];
                }
            }
            catch (BusinessException exception)
            {
                HandleException(exception);
            }
            catch (Exception exception)
            {
                HandleException(exception);
            }
            SetControlState();
        }

        private void RegisterEvent()
        {
        }

        private void InitControls()
        {
        }

        /// <summary>
        /// Looks up the current account through IAccount and returns the CompanyAbbre column of the
        /// first row. It returns an empty string when no user is available or the lookup yields no
        /// rows; a DBNull column value also converts to an empty string through Convert.ToString.
        /// </summary>
        private string GetCurrentCompanyAbbr()
        {
            string compAbbr = string.Empty;

            UserInfo u = TPContext.Current.User as UserInfo;
            if (u != null)
            {
                // The account number and the version type as text together select the account
                // record.
                UFTable tab = (ServiceFactory.getService() as IAccount).GetCurrentAccount(u.AccountNum, u.VersionType.ToString());
                if (tab.DataTable != null && tab.DataTable.Rows.Count > 0)
                    compAbbr = Convert.ToString(tab.DataTable.Rows[0]["CompanyAbbre"]);
            }
            return compAbbr;
        }

        
        /// <summary>
        /// Fills the controls from the three stored setting records, each read by type from the
        /// message center service. A missing record (null) leaves that section's controls at their
        /// field defaults, except the SMS company boxes, which get the current company
        /// abbreviation.
        /// </summary>
        private void InitData()
        {
            // Each GetSettings result is cast with "as", so a record of another type is treated
            // like a missing one.
            EmailSettings _emailSetting = messageCenterService.GetSettings(typeof(EmailSettings)) as EmailSettings;
            SMSettings _smsSetting = messageCenterService.GetSettings(typeof(SMSettings)) as SMSettings;
            HostAddressSetting _hostSetting = messageCenterService.GetSettings(typeof(HostAddressSetting)) as HostAddressSetting;

            //邮件配置
            if (_emailSetting != null)
            {
                    txtSendServer.Value = _emailSetting.StmpAddress;
                    txtSenderAddress.Value = _emailSetting.SenderEmailAddress;
                    txtSenderPassword.Text = _emailSetting.SenderPassword;
                    // The configured default port is always read, even when the stored record has
                    // its own port.
                    int _smtpPort = messageCenterService.GetSmtpPortFromCfg();
                    // A stored port of 0 means none was saved; SaveEmail stores 0 when the port
                    // text does not parse. Example: an empty port saved earlier shows the
                    // configured default here, while a stored 465 is shown as 465.
                    if (_emailSetting.SmtpPort != 0)
                        txtSmtpPort.Value = _emailSetting.SmtpPort.ToString();
                    else
                        txtSmtpPort.Value = _smtpPort.ToString();
                    // The SSL box shows the stored EnableSsl flag, though SaveEmail always stores
                    // false.
                    chkSendEmailTosForOneorMore.Checked = _emailSetting.SendEmailTosForOneorMore;
                    cbIsSenderSSL.Checked = _emailSetting.EnableSsl;
                    txtReceiveEmail.Value = _emailSetting.ReceiverEmailAddress;
                    txtEmailPassword.Text = _emailSetting.ReceiverPassword;
           
                txtEmailPassword.Text = _emailSetting.ReceiverPassword;
            }
            

            //短信设置界面显示，取企业简称/缩写作为短信账户名称的默认值
            string _defaultCompanyAbbr = GetCurrentCompanyAbbr();

            // Fills only the stored channel's boxes with the saved account. The other channel's
            // company box gets the company abbreviation, so switching channels starts from a
            // sensible default.
            if (_smsSetting != null)
            {   
                // Only the exact string "huaxin" selects this branch; any other channel name,
                // including null or empty, is loaded into the lanmeria boxes.
                if (_smsSetting.ChannelName == "huaxin")
                {  
                    radio_huaxin.Checked = true;
                    huaxin_txtSmsLoginName.Text = _smsSetting.ProxyUserName;
                    huaxin_txtSmsLoginPwd.Text = _smsSetting.ProxyPassword;
                    huaxin_txtSmsPhoneNumber.Text = _smsSetting.PhoneNumber;
                    huaxin_txtCompanyName.Text = _smsSetting.CompanyId;               
                    huaxin_txtEnterpriseId.Text = _smsSetting.EnterpriseId;
                    lanmeria_txtCompanyName.Text = _defaultCompanyAbbr;

                    // AccType values other than 0 or 1 check neither box here, so radioMarketing
                    // keeps the checked state from its field initializer.
                    switch (_smsSetting.AccType)
                    {
                        case 0: radioMarketing.Checked = true;
                            break;
                        case 1: radioIndustry.Checked = true;
                            break;
                    }
                }
                else
                {  
                    // The enterprise id is not loaded for this channel, and AccType is ignored.
                    radio_lanmeria.Checked = true;
                    lanmeria_txtSmsLoginName.Text = _smsSetting.ProxyUserName;
                    lanmeria_txtSmsLoginPwd.Text = _smsSetting.ProxyPassword;
                    lanmeria_txtSmsPhoneNumber.Text = _smsSetting.PhoneNumber;
                    lanmeria_txtCompanyName.Text = _smsSetting.CompanyId;
                    huaxin_txtCompanyName.Text = _defaultCompanyAbbr;               
                }
            }
            else
            {
                // With no stored SMS record both company boxes get the abbreviation, as
                // GetDefaultCompName does for client-side calls.
                huaxin_txtCompanyName.Text = _defaultCompanyAbbr;
                lanmeria_txtCompanyName.Text = _defaultCompanyAbbr;
            }

            //传入IP等信息配置

            if (_hostSetting != null)
            {
                // Host settings overwrite the default fixed-IP and dynamic-domain states one for
                // one.
                chkFixIP.Checked = _hostSetting.IsFixIP;
                chkDynDomainName.Checked = _hostSetting.IsDynDomainName;
                txtDomainName.Text = _hostSetting.DomainName;
            }
        }

        /// <summary>
        /// 清除设置
        /// </summary>
        /// <param name="actionName">操作</param>
        private void ClearData(string actionName)
        {
            // Resets controls for the named section. "DeleteEmail" blanks the email fields,
            // including the port, which then holds no value rather than "25". "DeleteHostAddr"
            // restores the field defaults. Any other action name, SMS deletion included, changes
            // nothing.
            switch (actionName)
            {
                case "DeleteEmail":
                    //邮件配置清空
                    txtSendServer.Value = string.Empty;
                    txtSenderAddress.Value = string.Empty;
                    txtSenderPassword.Text = string.Empty;
                    txtSmtpPort.Value = string.Empty;
                    txtReceiveEmail.Value = string.Empty;
                    txtEmailPassword.Text = string.Empty;
                    txtEmailPassword.Text = string.Empty; ;
                    break;
                case "DeleteHostAddr":
                    //传入IP等信息配置
                    chkFixIP.Checked = true;
                    // Restores the same state as the field initializers: fixed IP on, dynamic
                    // domain off, empty domain.
                    chkDynDomainName.Checked = false;
                    txtDomainName.Text = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// 检查返回结果中是否含有签收回复结果异常数据,
        /// 如果有，则转换为相应的错误信息输出
        /// </summary>
        /// <param name="result">返回结果</param>
        private bool ExchangeErr(string result, int servicetype)
        {
            // Maps two special service results to an alert: "-4444" only with servicetype 1 and
            // "-5555" only with servicetype 2. A matching pair registers a MsgAlert script with a
            // resource message and returns true; any other pair, such as "-4444" with servicetype
            // 2, registers nothing and returns false.
            bool alerted = false;
            //签收回复服务
            if (result == "-4444" && servicetype == 1)
            {
                // The resource text is placed inside a single-quoted JavaScript string, so it must
                // not contain an unescaped single quote.
                ClientScript.RegisterClientScriptBlock(GetType(), null,
                  "MsgAlert('" + GetGlobalResourceObject("MessageCenter", "msgcenter0186") + ("<br/>") + "');", true);
                alerted = true;
            }
            else if (result == "-5555" && servicetype == 2)
            {
                ClientScript.RegisterClientScriptBlock(GetType(), null,
                "MsgAlert('" + GetGlobalResourceObject("MessageCenter", "msgcenter0185") + ("<br/>") + "');", true);
                alerted = true;
            }
            return alerted;
        }

        /// <summary>
        /// Gives the client a default company name only while no SMS record is stored; once one
        /// exists it returns an empty string so the saved company name is left alone.
        /// </summary>
        [AjaxMethod]
        public string GetDefaultCompName()
        {
            if ((messageCenterService.GetSettings(typeof(SMSettings)) as SMSettings) == null)
            {
                return GetCurrentCompanyAbbr();
            }
            return string.Empty;
        }

        /// <summary>
        /// 保存短信配置
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="phoneNumber"></param>
        [AjaxMethod]
        public string SaveSms(string enterpriseId, string userName, string password, string phoneNumber, string companyId, string channelName, int accType = 0)
        {
            // Tests the account with the channel service before saving and saves only when the
            // test passes, clearing ExtCode first and writing an SMS operation log entry. It
            // returns an empty string on success, otherwise a channel-specific message or the
            // message of any exception thrown.
            string strReturn = string.Empty;
            try
            {
                // Uses the overload that also sets AccType, so the account type sent by the client
                // is both tested and stored.
                SMSettings set = GetSmsSetting(enterpriseId, userName, password, phoneNumber, companyId, channelName,accType);
                // The same call returns either a result code or exception text as a string; the
                // branches below read it by channel.
                string resultoRException = messageCenterService.TestSmsAcc(set);

                // Only the exact channel name "lanmeria" uses code parsing; every other name is
                // handled as huaxin-style, where any text means failure.
                if (set.ChannelName == "lanmeria")
                {
                    // Passes when the result is non-empty and does not start with "-". ServiceType
                    // is always 2 here because GetSmsSetting sets it from the same channel name.
                    // Example: "12345" saves; "-2" goes to the tip mapper. The IsNullOrEmpty test
                    // must come first, since Substring(0, 1) throws on an empty string.
                    if (!string.IsNullOrEmpty(resultoRException) && set.ServiceType == 2 && resultoRException.Substring(0, 1) != "-")
                    {
                        // ExtCode is cleared before every save, so any value the test call may
                        // have placed on the object is not stored.
                        set.ExtCode = null;
                        messageCenterService.SaveSettings(set);
                        AddLog(true);
                        strReturn = string.Empty;
                    }
                    else
                        strReturn = TestSmsAcc_lanmeria_tip(resultoRException);
                }
                else
                {
                    // For the huaxin-style channel an empty or whitespace result means the account
                    // test passed; any text gives one generic failure message, and the detail is
                    // dropped.
                    if (!string.IsNullOrWhiteSpace(resultoRException))
                        strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0250");
                    else
                    {
                        set.ExtCode = null;
                        messageCenterService.SaveSettings(set);
                        AddLog(true);
                    }

                }
            }
            catch (Exception e)
            {
                // Exception text, such as from the service call, goes back to the client as the
                // return value, so the client cannot tell it apart from a failure message by type.
                strReturn = e.Message;
            }
            return strReturn;
        }

        /// <summary>
        /// Builds an SMS settings object from the client arguments without setting AccType, so
        /// AccType keeps whatever default SMSettings has. Only DeleteSMSSetting uses this overload.
        /// </summary>
        private SMSettings GetSmsSetting(string enterpriseId, string userName, string password, string phoneNumber, string companyId, string channelName)
        {
            SMSettings set = new SMSettings();
            set.Name = "SMSSettings";
            set.ChannelName = channelName;
            set.EnterpriseId = enterpriseId;
            set.ProxyUserName = userName;
            set.ProxyPassword = password;
            set.PhoneNumber = phoneNumber;
            set.CompanyId = companyId;
            set.ErrorCode = "0";            
            // ServiceType 2 marks the "lanmeria" channel and 0 every other channel; SaveSms checks
            // this value.
            set.ServiceType = channelName == "lanmeria" ? 2 : 0;
            return set;
        }

        /// <summary>
        /// Same as the overload above, plus AccType. All save, test, balance and connection checks
        /// use this overload.
        /// </summary>
        private SMSettings GetSmsSetting(string enterpriseId, string userName, string password, string phoneNumber, string companyId, string channelName, int accType)
        {
            SMSettings set = new SMSettings();
            set.Name = "SMSSettings";
            set.ChannelName = channelName;
            set.EnterpriseId = enterpriseId;
            set.ProxyUserName = userName;
            set.ProxyPassword = password;
            set.PhoneNumber = phoneNumber;
            set.CompanyId = companyId;
            set.ErrorCode = "0";
            set.ServiceType = channelName == "lanmeria" ? 2 : 0;
            set.AccType = accType;
            return set;
        }

        /// <summary>
        /// Turns a negative lanmeria account-test code into a resource message. "-2" and
        /// "-3"/"-10000" have their own messages, and "-100" shares one with a null result; any
        /// other value, such as "-7" or an empty string, returns an empty string.
        /// </summary>
        private string TestSmsAcc_lanmeria_tip(string result)
        {
            string strReturn = string.Empty;
            // A switch on a string may use case null, so a null result is matched here without a
            // separate check.
            switch (result)
            {
                case "-2": strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0135"); break;
                case "-3":
                case "-10000": strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0136"); break;
                case "-100":
                case null: strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0264"); break;
            }
            return strReturn;
        }

        /// <summary>
        /// Returns the result unchanged; none of the methods here call it.
        /// </summary>
        private string TestSmsAcc_huaxin_tip(string result)
        {
            string strReturn = result;
            return strReturn;
        }

        /// <summary>
        /// 删除短信设置
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="phoneNumber"></param>
        /// <returns></returns>
        [AjaxMethod]
        public string DeleteSMSSetting(string enterpriseId, string userName, string password, string phoneNumber, string companyId, string channelName)
        {
            // Deletes the stored SMS record only when it belongs to the channel the client names,
            // logs the change, and returns an empty string, or the exception message when
            // something throws. When no record exists or the channels differ, it does nothing and
            // still returns an empty string.
            string strReturn = string.Empty;
            try
            {
                SMSettings settings = messageCenterService.GetSettings(typeof(SMSettings)) as SMSettings;
                // A stored record with a blank channel name counts as "lanmeria". Example: stored
                // "huaxin" with request "lanmeria" deletes nothing, while a stored blank channel
                // with request "lanmeria" deletes.
                if (settings != null && (settings.ChannelName == channelName || (string.IsNullOrWhiteSpace(settings.ChannelName) && channelName == "lanmeria")))
                {                    
                    // The record passed for deletion is rebuilt from the client arguments, not
                    // taken from the stored one, and carries no AccType.
                    SMSettings set = GetSmsSetting(enterpriseId, userName, password, phoneNumber, companyId, channelName);
                    set.ExtCode = null;
                    messageCenterService.DeleteSettings(set);
                    AddLog(true);
                }
            }
            catch (Exception e)
            {
                strReturn = e.Message;
            }
            return strReturn;
        }

        /// <summary>
        /// 保存邮件配置
        /// </summary>
        [AjaxMethod]
        public string SaveEmail(string sendServer, string receiveServer, string senderAddress, string senderPassword,
            string smtpPort, bool sendEmailTosForOneorMore)
        {
            // Saves the outgoing email settings taken from the client arguments and logs an email
            // operation entry. It returns an empty string on success or the exception text. Each
            // string argument is trimmed, so a null argument throws inside the try and comes back
            // as an error message.
            string strReturn = string.Empty;

            try
            {
                EmailSettings set = new EmailSettings();
                set.Name = "Email";
                set.StmpAddress = sendServer.Trim();
                set.SenderEmailAddress = senderAddress.Trim();
                set.SenderPassword = senderPassword.Trim();
                // SSL is always stored as false and the receiver address and password as empty,
                // whatever the page controls show.
                set.EnableSsl = false;
                set.Pop3Address = receiveServer.Trim();
                int port = 0;
                // TryParse sets port to 0 when the text does not parse, so "abc" or "" stores 0,
                // which InitData later shows as the configured default port.
                int.TryParse(smtpPort, out port);
                set.SmtpPort = port;
                set.SendEmailTosForOneorMore = sendEmailTosForOneorMore;
                set.ReceiverEmailAddress = "";
                set.ReceiverPassword = "";
                messageCenterService.SaveSettings(set);
                AddLog(false);
            }
            catch (Exception e)
            {
                // Before the message is returned, each occurrence of the Chinese word for "server"
                // in it is replaced with a longer, more specific server label; a blank message
                // gives an empty string.
                strReturn = string.IsNullOrWhiteSpace(e.Message) ? string.Empty : e.Message.Replace("服务器", "Tplus任务调度服务器");

            }
            return strReturn;
        }

        /// <summary>
        /// 删除邮件配置
        /// </summary>
        [AjaxMethod]
        public string DeleteEmailSetting(string sendServer, string receiveServer, string senderAddress,
            string senderPassword, string smtpPort, bool sendEmailTosForOneorMore)
        {
            // Builds the same email settings object SaveEmail would, from the client arguments,
            // and asks the service to delete it. It logs an email entry and returns an empty
            // string or the exception text.
            string strReturn = string.Empty;
            try
            {
                EmailSettings set = new EmailSettings();
                set.Name = "Email";
                set.StmpAddress = sendServer.Trim();
                int port = 0;
                int.TryParse(smtpPort, out port);
                set.SmtpPort = port;
                set.SendEmailTosForOneorMore = sendEmailTosForOneorMore;
                set.SenderEmailAddress = senderAddress.Trim();
                set.SenderPassword = senderPassword.Trim();
                set.EnableSsl = false;
                set.Pop3Address = receiveServer.Trim();
                set.ReceiverEmailAddress = "";
                set.ReceiverPassword = "";

                // The values passed in are identical to a save, so the service has the full record
                // to identify what it deletes.
                messageCenterService.DeleteSettings(set);
                AddLog(false);
            }
            catch (Exception e)
            {
                strReturn = e.Message;
            }
            return strReturn;
        }

        /// <summary>
        /// Reads the host settings from the page controls rather than from arguments. The Ajax
        /// methods use the overload below instead.
        /// </summary>
        private HostAddressSetting GetHostAddrInfo()
        {
            HostAddressSetting set = new HostAddressSetting();
            set.Name = "HostAddressSetting";
            set.IsFixIP = chkFixIP.Checked;
            set.IsDynDomainName = chkDynDomainName.Checked;
            set.DomainName = txtDomainName.Text;
            return set;
        }

        /// <summary>
        /// Builds the host address record purely from the arguments; both SaveHostAddr and
        /// DeleteHostAddr use it.
        /// </summary>
        private HostAddressSetting GetHostAddrInfo(bool isFixIP, bool isDynDomainName, string domainName)
        {
            HostAddressSetting set = new HostAddressSetting();
            set.Name = "HostAddressSetting";
            set.IsFixIP = isFixIP; //固定IP
            set.IsDynDomainName = isDynDomainName;
            set.DomainName = domainName;
            return set;
        }

        /// <summary>
        /// 保存传入IP等信息配置
        /// </summary>
        /// <param name="isFixIP"></param>
        /// <param name="isDynDomainName"></param>
        /// <param name="domainName"></param>
        /// <returns></returns>
        [AjaxMethod]
        public string SaveHostAddr(bool isFixIP, bool isDynDomainName, string domainName)
        {
            // Saves the host address settings from the client and returns an empty string or the
            // exception text.
            string strReturn = string.Empty;
            try
            {
                HostAddressSetting set = GetHostAddrInfo(isFixIP, isDynDomainName, domainName);
                messageCenterService.SaveSettings(set);
                // Logged with isShortMsg true, so the entry uses the same content text as SMS
                // changes, not the email text.
                AddLog(true);
            }
            catch (Exception e)
            {
                strReturn = e.Message;
            }
            return strReturn;
        }

        /// <summary>
        /// 删除传入IP等信息配置
        /// </summary>
        /// <param name="isFixIP"></param>
        /// <param name="isDynDomainName"></param>
        /// <param name="domainName"></param>
        /// <returns></returns>
        [AjaxMethod]
        public string DeleteHostAddr(bool isFixIP, bool isDynDomainName, string domainName)
        {
            // Deletes the host address record built from the client arguments. It logs like a save
            // and returns an empty string or the exception text.
            string strReturn = string.Empty;
            try
            {
                HostAddressSetting set = GetHostAddrInfo(isFixIP, isDynDomainName, domainName);
                messageCenterService.DeleteSettings(set);
                AddLog(true);
            }
            catch (Exception e)
            {
                strReturn = e.Message;
            }
            return strReturn;
        }

        /// <summary>
        /// 记录操作日志
        /// </summary>
        /// <param name="isShortMsg">是否短信设置</param>
        private void AddLog(bool isShortMsg)
        {

            // Writes one success entry to the operation log, with fixed "SMS"/"SMS001" codes for
            // every section. The content text is the SMS resource when isShortMsg is true and the
            // email resource otherwise. The user's machine name is added only when a UserInfo is
            // available.
            UserInfo user = TPContext.Current.User as UserInfo;
            // A direct cast rather than "as", so a service of another type throws
            // InvalidCastException here instead of yielding null.
            IOperationLogService service = (IOperationLogService)ServiceFactory.getService();
            string strContent = string.Empty;
            if (isShortMsg)
                strContent = GetGlobalResourceObject("MessageCenter", "msgcenter0067");
            else
                strContent = GetGlobalResourceObject("MessageCenter", "msgcenter0068");
            // Without a user the shorter AddLog overload is used, so no machine name is recorded.
            if (user != null)
            {
                service.AddLog(BringType.UFOP_ADDLOG_EVENT, "SMS", "SMS001",
                    strContent, Status.UOFP_ADDLOG_SUCCESS, "", "", user.MachineName);
            }
            else
            {
                service.AddLog(BringType.UFOP_ADDLOG_EVENT, "SMS", "SMS001",
                    strContent, Status.UOFP_ADDLOG_SUCCESS, "", "");
            }
        }


        /// <summary>
        /// 获取字符串长度
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private int GetLength(string str)
        {
            // ASCII encoding turns every non-ASCII character into byte 63, so each such character
            // counts as 2. Example: "ab" plus one Chinese character gives bytes 97, 98, 63 and a
            // length of 4, and a literal "?" also counts as 2.
            byte[] charArray = new ASCIIEncoding().GetBytes(str);
            int length = 0;
            for (int i = 0; i <= charArray.Length - 1; i++)
            {
                if (charArray[i] == 63) //63是?的字符值，遇到不可见字符均返回63
                    length++;
                length++;
            }
            return length;
        }

        /// <summary>
        /// 保存前数据验证
        /// </summary>
        /// <param name="isShortMsg">是否短信验证</param>
        private void Pre_Save_Validate(bool isShortMsg)
        {
            // Validates only the email controls and throws an Exception carrying a resource
            // message at the first failed check. With isShortMsg true it checks nothing. Checks
            // run in this order: server non-empty, server length at most 100, address non-empty,
            // address format, address length at most 100, password non-empty, password length at
            // most 50.
            if (!isShortMsg)
            {
                if (txtSendServer.Value.Trim().Length == 0)
                {
                    throw new Exception(GetGlobalResourceObject("MessageCenter", "msgcenter0038").ToString());
                }
                // Lengths use GetLength, not string.Length, so 60 Chinese characters measure 120
                // and fail the 100 limit even though MaxLength allowed them in the browser.
                if (GetLength(txtSendServer.Value.Trim()) > 100)
                {
                    throw new Exception(GetGlobalResourceObject("MessageCenter", "msgcenter0075").ToString());
                }
                if (txtSenderAddress.Value.Trim().Length == 0)
                {
                    throw new Exception(GetGlobalResourceObject("MessageCenter", "msgcenter0040").ToString());
                }

                Regex rex = new Regex(@"^([\.]?[a-zA-Z0-9_-]+)*[a-zA-Z0-9]+@[a-zA-Z0-9_-]+(\.[a-zA-Z0-9_-]+)+$", RegexOptions.IgnoreCase);
                // Single quotes are stripped only for this match; the later checks and callers
                // read the raw trimmed value.
                if (!rex.IsMatch(txtSenderAddress.Value.ToString().Replace("'", "").Trim()))
                {
                    throw new Exception(GetGlobalResourceObject("MessageCenter", "msgcenter0081").ToString());
                }
                if (GetLength(txtSenderAddress.Value.Trim()) > 100)
                {
                    throw new Exception(GetGlobalResourceObject("MessageCenter", "msgcenter0079").ToString());
                }
                if (txtSenderPassword.Text.Trim().Length == 0)
                {
                    throw new Exception(GetGlobalResourceObject("MessageCenter", "msgcenter0042").ToString());
                }
                if (GetLength(txtSenderPassword.Text.Trim()) > 50)
                {
                    throw new Exception(GetGlobalResourceObject("MessageCenter", "msgcenter0083").ToString());
                }
            }
        }

        /// <summary>
        /// The factory picks a handler by the exception's type, and that handler acts on this page,
        /// so the outcome differs between the BusinessException and general catch blocks of
        /// Page_Load only if the factory treats those types differently.
        /// </summary>
        protected void HandleException(Exception e)
        {
            ExceptionHandlerFactory.GetExceptionHandler(e).Handle(this);
        }

        /// <summary>
        /// Postback version of the email connection test: it validates the controls, calls the
        /// service with their values, and reports the result through a MsgAlert script. Validation
        /// runs outside the try, so its exceptions leave this method uncaught. Inside the try, only
        /// an exception counts as failure; the service's return value is not checked here, unlike
        /// in the Ajax overload.
        /// </summary>
        private void EmailSendCheck()
        {
            Pre_Save_Validate(false);
            string sendServer = txtSendServer.Value.Trim();
            string senderAddress = txtSenderAddress.Value.Trim();
            string senderPassword = txtSenderPassword.Text.Trim();
            // The 25 here is overwritten by TryParse, which writes 0 on failure; the zero check
            // below restores 25. Example: "" or "abc" becomes 25, "587" stays 587, and "-1" stays
            // -1.
            int port = 25;
            int.TryParse(txtSmtpPort.Value.Trim(), out port);
            if (port == 0)
            {
                port = 25;
            }

            try
            {
                // The success alert inserts the sender address into the resource text through
                // string.Format, so that text must contain a {0} placeholder and no stray braces.
                messageCenterService.EmailSendCheck(sendServer, senderAddress, senderPassword, port);
                ClientScript.RegisterClientScriptBlock(GetType(), null,
                                "MsgAlert('" + string.Format(GetGlobalResourceObject("MessageCenter", "msgcenter0086"), senderAddress) + "');", true);
            }
            catch (Exception e)
            {
                ClientScript.RegisterClientScriptBlock(GetType(), null,
                      "MsgAlert('" + GetGlobalResourceObject("MessageCenter", "msgcenter0087") + ("<br/>") + e.Message + "');", true);
            }
        }

        /// <summary>
        /// Ajax email connection test using the values the client sends, without Pre_Save_Validate.
        /// It returns a success text with the address filled in, a failure text with a fixed hint
        /// in Chinese to check the address and authorization code or try another port, or a failure
        /// text followed by the exception message.
        /// </summary>
        [AjaxMethod]
        public string EmailSendCheck(string server, string add, string pwd, string smtpPort)
        {
            string sendServer = server;
            string senderAddress = add;
            string senderPassword = pwd;
            int port = 25;
            // Same port rule as the postback version: an unparsable or zero port becomes 25.
            int.TryParse(smtpPort, out port);
            if (port == 0)
            {
                port = 25;
            }

            try
            {
                // A false return and an exception both give the failure prefix from msgcenter0087;
                // they differ only in the detail after the line break.
                if (!messageCenterService.EmailSendCheck(sendServer, senderAddress, senderPassword, port))
                {
                    return GetGlobalResourceObject("MessageCenter", "msgcenter0087") + "<br/>可能是发送邮件地址和授权码不正确，如确认无误，请尝试更换端口！";
                }
                else
                {
                    return string.Format(GetGlobalResourceObject("MessageCenter", "msgcenter0086"), senderAddress);
                }
            }
            catch (Exception e)
            {
                return GetGlobalResourceObject("MessageCenter", "msgcenter0087") + "<br/>" + e.Message;
            }
        }

        /// <summary>
        /// 验证短信通道
        /// </summary>
        [AjaxMethod]
        public string SmsCheckSmsAcc(string enterpriseId, string userName, string password, string phoneNumber, string companyId, string channelName, int accType = 0)
        {
            // Tests an SMS account without saving it. It returns the success message msgcenter0183
            // when the test passes and a failure text otherwise. Any exception, including one from
            // the service call, becomes the fixed message msgcenter0142, and the exception detail
            // is dropped.
            string strReturn = string.Empty;
            try
            {
                // Builds the same settings object SaveSms would, so testing and saving judge an
                // account in the same way.
                SMSettings set = GetSmsSetting(enterpriseId, userName, password, phoneNumber, companyId, channelName, accType);
                string resultoRException = messageCenterService.TestSmsAcc(set);

                if (set.ChannelName == "lanmeria")
                {
                    // Same pass rule as SaveSms for "lanmeria": a non-blank result that does not
                    // start with "-". Here a whitespace-only result also counts as failure, and it
                    // goes to the tip mapper, which returns an empty string.
                    if (!string.IsNullOrWhiteSpace(resultoRException) && resultoRException.Substring(0, 1) != "-")
                        strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0183");
                    else
                        strReturn = TestSmsAcc_lanmeria_tip(resultoRException);
                }
                else
                {
                    // For the huaxin-style channel a blank result is success; otherwise the result
                    // is read as "code:message".
                    if (string.IsNullOrWhiteSpace(resultoRException))
                        strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0183");
                    else
                    {
                        // Only the text between the first and second colon is returned. Example:
                        // "err:bad password" gives "bad password", while a result with no colon
                        // leaves the return value empty.
                        string[] vals = resultoRException.Split(':');
                        if (vals.Length > 1)
                        {
                            strReturn = vals[1];
                        }
                    }
                }
            }
            catch
            {
                // A bare catch also turns exceptions from the tip mapping into this one message.
                strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0142");
            }
            return strReturn;
        }

        /// <summary>
        /// 验证余额
        /// </summary>
        [AjaxMethod]
        public string SmsGetAccBalance(string enterpriseId, string userName, string password, string phoneNumber, string companyId, string channelName, int accType = 0)
        {
            // Asks the service for the account's remaining message count and formats it per
            // channel. Exceptions, including those thrown inside the formatting helpers, become
            // msgcenter0137.
            string strReturn = string.Empty;
            try
            {
                SMSettings set = GetSmsSetting(enterpriseId, userName, password, phoneNumber, companyId, channelName, accType);
                // The result is a raw string: a number or negative code for "lanmeria",
                // colon-separated text for the other channel.
                string resultoRException = messageCenterService.GetEffectiveBusinessSMSCount(set);

                if (set.ChannelName == "lanmeria")
                    strReturn = GetSmsGetAccBalance_lanmeria_tip(resultoRException);
                else
                    strReturn = GetSmsGetAccBalance_huaxin_tip(resultoRException);
            }
            catch
            {
                // Also reached when a helper's Substring or index access throws, such as for an
                // empty lanmeria result or a huaxin success text with no colon.
                strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0137");
            }
            return strReturn;
        }

        /// <summary>
        /// Turns a lanmeria balance result into a message. Non-negative values fill the "XX" token
        /// of the balance text, "-2" and "-3"/"-10000" have their own messages, and null or other
        /// negative codes give msgcenter0137. An empty string makes Substring throw, and the
        /// caller's catch then returns msgcenter0137.
        /// </summary>
        private string GetSmsGetAccBalance_lanmeria_tip(string result)
        {
            if (result == null)
                return GetGlobalResourceObject("MessageCenter", "msgcenter0137");
            else
            {
                string strReturn = string.Empty;
                if (result != null && result.Substring(0, 1) != "-")
                {
                    // Drops a trailing ".0" from whole-number balances. Example: "1200.0" becomes
                    // "1200", while "0" is left as it is.
                    if (result != "0" && result.Contains(".0"))
                        result = result.Substring(0, result.Length - 2);
                    // The balance resource text must contain the literal token "XX" for the number
                    // to appear.
                    strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0134").Replace("XX", result);
                }
                else if (result != null && result == "-2")
                    strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0135");
                else if (result != null && (result == "-3" || result == "-10000"))
                    strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0136");
                else
                    strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0137");

                return strReturn;
            }
        }

        /// <summary>
        /// Turns a huaxin balance result in "prefix:value" form into a message. "error:text"
        /// returns the text, or an empty string with no colon. A prefix containing the
        /// msgcenter0265 resource text returns the balance message with "XX" replaced by the value.
        /// Anything else gives msgcenter0267.
        /// </summary>
        private string GetSmsGetAccBalance_huaxin_tip(string result)
        {
            if (result == null)
                return GetGlobalResourceObject("MessageCenter", "msgcenter0137");
            else
            {
                string strReturn = string.Empty;
                // The split is on every colon, so only the part between the first and second colon
                // is used as the message or balance.
                string[] fs = result.Split(':');
                // The comparison is exact and case-sensitive; "Error:..." falls to the generic
                // branch.
                if (fs[0] == "error")
                {
                    if (fs.Length > 1)
                    {
                        strReturn = fs[1];
                    }
                }
                else if (fs[0].Contains(GetGlobalResourceObject("MessageCenter", "msgcenter0265")))
                    strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0134").Replace("XX", fs[1]);
                else
                    strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0267");

                return strReturn;
            }
        }

        /// <summary>
        /// 验证网络
        /// </summary>
        [AjaxMethod]
        public string SmsConneCheck(string enterpriseId, string userName, string password, string phoneNumber, string companyId, string channelName, int accType = 0)
        {
            // Sends a real test SMS to the given phone number through the chosen channel and maps
            // the result to a message. Any exception, from building the message, sending it or
            // mapping the result, returns msgcenter0144.
            string strReturn = string.Empty;
            try
            {
                SMSettings set = GetSmsSetting(enterpriseId, userName, password, phoneNumber, companyId, channelName, accType);

                // The test message body and sender label come from resources. It is marked as not
                // needing a reply and is timestamped with the server's local time.
                UFMessage message = new UFMessage();
                message.Type = MessageType.UFOfficialMessage;
                message.To.Add(new MessageAddress(phoneNumber));
                message.Body = GetGlobalResourceObject("MessageCenter", "msgcenter0145");
                message.IsNeedReply = false;
                message.SendedDateTime = DateTime.Now;
                message.From = new MessageAddress(GetGlobalResourceObject("MessageCenter", "msgcenter0146"));

                // Returns a code string or null; the channel helpers below interpret it.
                string resultoRException = messageCenterService.TestSendSms(set, message);

                // Channel selection matches SaveSms: only the exact name "lanmeria" uses the
                // numeric code table.
                if (set.ChannelName == "lanmeria")
                    strReturn = GetTestSendSms_lanmeria_tip(resultoRException, set);
                else
                    strReturn = GetTestSendSms_huaxin_tip(resultoRException, set);

            }
            catch (Exception)
            {
                strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0144");
            }
            return strReturn;

        }

        /// <summary>
        /// Maps a lanmeria send result to a message. Null gives the generic failure, any result
        /// starting with "0" is success, and other codes go through the table below. Codes missing
        /// from the table get msgcenter0144.
        /// </summary>
        private string GetTestSendSms_lanmeria_tip(string result, SMSettings set)
        {
            string strReturn = string.Empty;

            // The leading "0" test runs before the switch, so "0", "01" or "0-anything" all count
            // as success; "10" and "100" start with "1" and reach the table.
            if (result == null)
                strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0144");
            else if (result != null && result.Substring(0, 1).Equals("0"))
                strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0143").Replace("PhoneNumber", set.PhoneNumber);
            else if (result != null)
            {
                // Codes 5, 6, 7, 13 and 100 share one message.
                switch (result)
                {
                    case "3": strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0154"); break;
                    case "4": strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0155"); break;
                    case "5":
                    case "6":
                    case "7":
                    case "13":
                    case "100": strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0156"); break;
                    case "10": strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0157"); break;
                    case "11": strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0158"); break;
                    case "12": strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0141"); break;
                    case "17": strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0160"); break;
                    case "18": strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0161"); break;
                    case "19": //如果19同时返回带有尾号（短信接入码）的密码，说明密码不正确，导致尾号不一致，通道无法判断是否为正确连接；
                        // Runs a second account test with the same settings. A null testResult
                        // would throw here, and the caller's catch then returns msgcenter0144.
                        string testResult = messageCenterService.TestSmsAcc(set);
                        // Compares the account test result from its third character onward with
                        // the ExtCode on the settings object. Only a mismatch gives msgcenter0162;
                        // a match, or a result of two characters or fewer, leaves the return value
                        // empty.
                        if (testResult.Length > 2 && testResult.Substring(2) != set.ExtCode)
                            strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0162");
                        break;
                    default: strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0144"); break;
                }
            }
            return strReturn;
        }

        /// <summary>
        /// Maps a huaxin send result: exactly "0" means success; otherwise the text between the
        /// first and second colon is returned, or an empty string when there is no colon.
        /// </summary>
        private string GetTestSendSms_huaxin_tip(string result, SMSettings set)
        {
            string strReturn = string.Empty;
            if (result == "0")
                strReturn = GetGlobalResourceObject("MessageCenter", "msgcenter0143").Replace("PhoneNumber", set.PhoneNumber);
            else
            {
                // A null result makes Split throw; SmsConneCheck's catch then returns
                // msgcenter0144.
                string[] vals = result.Split(':');
                if (vals.Length > 1)
                {
                    strReturn = vals[1];
                }
            }
            return strReturn;
        }

        /// <summary>
        /// 打开短信对话历史记录
        /// </summary>
        [AjaxMethod]
        public string GetSmsHistoryUrl(string channelName, int accType = 0)
        {
            // Passes the channel name and account type straight to the service and returns its URL
            // unchanged; the client opens the history view from this value.
            return messageCenterService.GetSmsHistoryUrl(channelName, accType);
        }
        /// <summary>
        /// Builds email settings from the page controls. Unlike SaveEmail, it keeps the SSL flag
        /// and the receiver address and password shown on the page. An unparsable port becomes 0,
        /// the same "no port" value SaveEmail stores.
        /// </summary>
        private EmailSettings GetEmailSettings()
        {
            EmailSettings set = new EmailSettings();
            set.Name = "Email";
            set.StmpAddress = txtSendServer.Value.Trim();
            set.SenderEmailAddress = txtSenderAddress.Value.Trim();
            set.SenderPassword = txtSenderPassword.Text.Trim();
            set.EnableSsl = cbIsSenderSSL.Checked;
            set.ReceiverEmailAddress = txtReceiveEmail.Value.Trim();
            set.ReceiverPassword = txtEmailPassword.Text.Trim();
            int port = 0;
            // TryParse leaves 0 on failure, so an empty port box yields SmtpPort 0 rather than the
            // "25" shown when the page first loads.
            int.TryParse(txtSmtpPort.Value.Trim(), out port);
            set.SmtpPort = port;
            set.SendEmailTosForOneorMore = chkSendEmailTosForOneorMore.Checked;
            return set;
        }

        protected void btnRegister_Click(object sender, EventArgs e)
        {
        }

        #endregion



    }

}
