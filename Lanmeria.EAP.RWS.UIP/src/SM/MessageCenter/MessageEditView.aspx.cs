/*
 * Builds a message edit page whose controls are declared as readonly fields instead of markup, and
 * hands the actual message handling to a view object chosen at request time. Page_PreLoad sets
 * localized captions, attributes and inline styles from the "SM" resource set and passes each
 * field control to AddControls. Page_LoadComplete queues text replacements for resource
 * placeholders. Page_Load reads the MenuCode query value, asks MessageViewFactory for a
 * MessageViewBase, runs it and keeps it in messageViewBase. The Ajax-exposed btnOK_Click later
 * forwards the save to that stored view and packs its scripts, or an error, into a
 * PageLoadContext.
 */
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using Ufida.T.BAP.Web.MVC;
using Ufida.T.UIP.Base.ExceptionHandler;

namespace Lanmeria.EAP.RWS.UIP.SM.MessageCenter
{
    /// <summary>
    /// Exposes this page's AjaxPro methods to client script under the name MessageEditView, which
    /// is how the public btnOK_Click below can be called from the browser.
    /// </summary>
    [AjaxPro.AjaxNamespace("MessageEditView")]
    public class MessageEditView : PageAspx
    {
        /// <summary>
        /// Each caption, alt text, attribute or style is assigned to a control before that control
        /// is passed to AddControls, and every entry keeps that order. Captions come from
        /// GetGlobalResourceObject with the "SM" class key, so changing wording means editing the
        /// resource entry, not this method. Controls that only get an AddControls line here keep
        /// just the settings from their field initializer.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(this.txtMessageCode);
            AddControls(this.txtMessageName);
            AddControls(this.txtSendTitle);
            AddControls(this.txtSendText);
            this.divBaseInfo.AddStyle("float: left; width: 100%");
            AddControls(this.divBaseInfo);
            AddControls(this.fieldset_AccRecievers);
            AddControls(this.chkAssociateReceiver);
            AddControls(this.rdoSendTime);
            AddControls(this.receiversAttachmentsId);
            AddControls(this.lbReceiversAttachmentCounter);
            this.divReceivers.AddStyle("width: 465px;");
            AddControls(this.divReceivers);
            AddControls(this.scriptContainer);
            this.divContent.AddStyle("float: left;");
            AddControls(this.divContent);
            this.divReceiversAttachments.AddStyle("margin-left: 3px");
            AddControls(this.divReceiversAttachments);
            AddControls(this.divSearchReceivers);
            AddControls(this.divSendTemplate);
            this.divSendTime.AddStyle("text-align: left;");
            AddControls(this.divSendTime);
            this.fieldset_Receivers.AddStyle("width: 474px;");
            AddControls(this.fieldset_Receivers);
            AddControls(this.chkSMS);
            AddControls(this.chkMail);
            AddControls(this.chkInterMessage);
            AddControls(this.chkGzq);
            AddControls(this.chkWeixin);
            AddControls(this.btnGzqSendContent);
            AddControls(this.DropDownComboList1);
            AddControls(this.RequiredFieldValidator2);
            AddControls(this.cvMessageCode);
            // Literal2, Img1 and Img2 make up the message code row; the image alt texts reuse the
            // MC_MessageCodeNotNull and MC_MessageCodeExist keys, which Page_LoadComplete also
            // publishes as replacement text.
            Literal2.Text = GetGlobalResourceObject("SM", "MC_MessageCode");
            AddControls(Literal2);
            Img1.Alt = GetGlobalResourceObject("SM", "MC_MessageCodeNotNull");
            AddControls(Img1);
            Img2.Alt = GetGlobalResourceObject("SM", "MC_MessageCodeExist");
            AddControls(Img2);
            AddControls(this.RequiredFieldValidator1);
            Literal3.Text = GetGlobalResourceObject("SM", "MC_MessageName");
            AddControls(Literal3);
            Img3.Alt = GetGlobalResourceObject("SM", "MC_MessageNameNotNull");
            AddControls(Img3);
            // rcbMessageType, rcbMessageObject and rcbPriority all get the same onkeydown handler
            // onKeyDown(), a client-side function this class does not define.
            this.rcbMessageType.Attributes["onkeydown"] = "onKeyDown()";
            AddControls(this.rcbMessageType);
            Literal4.Text = GetGlobalResourceObject("SM", "MC_MessageType");
            AddControls(Literal4);
            this.rcbMessageObject.Attributes["onkeydown"] = "onKeyDown()";
            AddControls(this.rcbMessageObject);
            Literal5.Text = GetGlobalResourceObject("SM", "MC_MessageObject");
            AddControls(Literal5);
            Literal6.Text = GetGlobalResourceObject("SM", "MC_Receiver");
            AddControls(Literal6);
            // Only the label is set here; btnReceiversAttachments two lines below starts disabled
            // from its initializer and nothing in this class enables it.
            this.chkReceiversAttachments.Text = GetGlobalResourceObject("SM", "MC_ReceiversAttachments");
            AddControls(this.chkReceiversAttachments);
            this.btnReceiversAttachments.Attributes["class"] = "btn_normal";
            this.btnReceiversAttachments.Value = GetGlobalResourceObject("SM", "MC_ReceiversAttachmentImport");
            AddControls(this.btnReceiversAttachments);
            Literal19.Text = GetGlobalResourceObject("SM", "MC_AttachmentReceiverCount");
            AddControls(Literal19);
            Literal21.Text = GetGlobalResourceObject("SM", "MC_ReceiversAttachmentTip");
            AddControls(Literal21);
            Literal7.Text = GetGlobalResourceObject("SM", "MC_OtherReceiver");
            AddControls(Literal7);
            Literal8.Text = GetGlobalResourceObject("SM", "MC_SendType");
            AddControls(Literal8);
            this.btnSetSMSTemplate.Attributes["class"] = "btn_normal";
            this.btnSetSMSTemplate.Value = GetGlobalResourceObject("SM", "MC_SMSTemplateSetting");
            AddControls(this.btnSetSMSTemplate);
            Literal9.Text = GetGlobalResourceObject("SM", "MC_SMS");
            AddControls(Literal9);
            Literal10.Text = GetGlobalResourceObject("SM", "SM_MessageCenter_SendSMSTips");
            AddControls(Literal10);
            AddControls(this.CustomValidator1);
            Literal23.Text = GetGlobalResourceObject("SM", "MC_ControlSendNum");
            AddControls(Literal23);
            Literal24.Text = GetGlobalResourceObject("SM", "SM_MessageCenter_SendNum");
            AddControls(Literal24);
            // Img5's alt text uses MC_SendNumRange, the same key Page_LoadComplete sends as
            // replacement text.
            Img5.Alt = GetGlobalResourceObject("SM", "MC_SendNumRange");
            AddControls(Img5);
            this.btnMail.Attributes["class"] = "btn_normal";
            btnMail.Value = GetGlobalResourceObject("SM", "MC_Attachment");
            AddControls(this.btnMail);
            Literal11.Text = GetGlobalResourceObject("SM", "MC_Mail");
            AddControls(Literal11);
            this.rcbPriority.Attributes["onkeydown"] = "onKeyDown()";
            AddControls(this.rcbPriority);
            this.btnMessageContent.Attributes["class"] = "btn_normal";
            btnMessageContent.Value = GetGlobalResourceObject("SM", "MC_MessageContent");
            AddControls(this.btnMessageContent);
            Literal12.Text = GetGlobalResourceObject("SM", "MC_InterMessage");
            AddControls(Literal12);
            Literal13.Text = GetGlobalResourceObject("SM", "MC_Priority");
            AddControls(Literal13);
            // Unlike the other combos, rcbSentTemplate hooks onfocus, and the action name is
            // passed as a string literal, so renaming it here without changing whatever handles
            // ExcuteAction breaks the hook without any compile error.
            this.rcbSentTemplate.Attributes["onfocus"] = "ExcuteAction('PrintTemplateFous');";
            AddControls(this.rcbSentTemplate);
            Literal15.Text = GetGlobalResourceObject("SM", "MC_SendTemplate");
            AddControls(Literal15);
            Literal16.Text = GetGlobalResourceObject("SM", "MC_VoucherTip");
            AddControls(Literal16);
            Literal141.Text = GetGlobalResourceObject("SM", "SM_MessageCenter_SendMailTips");
            AddControls(Literal141);
            Literal17.Text = GetGlobalResourceObject("SM", "MC_SendTime");
            AddControls(Literal17);
            Literal1.Text = GetGlobalResourceObject("SM", "SM_MC_SendContent");
            AddControls(Literal1);
            AddControls(this.rfv_SendTitle);
            Literal14.Text = GetGlobalResourceObject("SM", "SM_MC_SendTitle");
            AddControls(Literal14);
            // Img4 and Img6 are registered without an Alt value, unlike Img1, Img2, Img3 and Img5.
            AddControls(Img4);
            Literal151.Text = GetGlobalResourceObject("SM", "SM_MC_SendText");
            AddControls(Literal151);
            AddControls(Img6);
            this.btnRefTemplate.Attributes["class"] = "btn_normal";
            btnRefTemplate.Value = GetGlobalResourceObject("SM", "SM_MC_RefTemplate");
            AddControls(this.btnRefTemplate);
            this.btnSearchOption.Attributes["class"] = "btn_normal";
            btnSearchOption.Value = GetGlobalResourceObject("SM", "MC_SearchOption");
            AddControls(this.btnSearchOption);
            this.btnSendTime.Attributes["class"] = "btn_normal";
            btnSendTime.Value = GetGlobalResourceObject("SM", "MC_SendTime");
            AddControls(this.btnSendTime);
            // btnOK is a server Button, so its caption goes into Text; the other buttons are
            // HtmlInputButton and take their caption through Value.
            this.btnOK.Text = GetGlobalResourceObject("SM", "MC_CommonOK");
            AddControls(this.btnOK);
            this.btnCancel.Attributes["class"] = "btn_normal big";
            btnCancel.Value = GetGlobalResourceObject("SM", "MC_CommonCancel");
            AddControls(this.btnCancel);
        }

        /// <summary>
        /// Each ReplaceTextResult pairs an Id of the form "Resources:SM,&lt;key&gt;" with the text
        /// looked up under that same key, e.g. Id "Resources:SM,MC_SendNumRange" carries the
        /// MC_SendNumRange string. The base Page_LoadComplete is called only after all six results
        /// are in the context, so a new placeholder must be added in the same shape before that
        /// call.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult() { Id = "Resources:SM,MC_MessageCodeNotNull", Text = GetGlobalResourceObject("SM", "MC_MessageCodeNotNull") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources:SM,MC_MessageCodeExist", Text = GetGlobalResourceObject("SM", "MC_MessageCodeExist") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources:SM,MC_MessageNameNotNull", Text = GetGlobalResourceObject("SM", "MC_MessageNameNotNull") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources:SM,MC_SendNumRange", Text = GetGlobalResourceObject("SM", "MC_SendNumRange") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources:SM,SM_MessageCenter_SubjectNotNull", Text = GetGlobalResourceObject("SM", "SM_MessageCenter_SubjectNotNull") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources:SM,SM_MessageCenter_SendTextRang", Text = GetGlobalResourceObject("SM", "SM_MessageCenter_SendTextRang") });
            base.Page_LoadComplete(context);
        }
        /// <summary>
        /// Set in Page_Load and read again by btnOK_Click, so both must run on the same page
        /// instance for the save to reach the view that was run.
        /// </summary>
        private Ufida.T.SM.UIP.MessageViewBase messageViewBase;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers CardHelper with AjaxPro so its Ajax methods can be called from this page's
            // script alongside the page's own.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(Ufida.T.UIP.SM.MessageCenter.CardHelper));
            RequestContext requestContext = new RequestContext(this, System.Web.HttpContext.Current);
            //获取功能菜单Code
            string menuCode = requestContext.Page.Request.QueryString["MenuCode"];
            // When MenuCode is absent, QueryString returns null and that null goes straight to the
            // factory; which view comes back for any code is decided inside MessageViewFactory.
            messageViewBase = Ufida.T.SM.UIP.MessageViewFactory.CreateInstance(menuCode);
            // Run gets the RequestContext that wraps this page and HttpContext.Current.
            messageViewBase.Run(requestContext);
        }

        /// <summary>
        /// Ajax entry point for the OK button: it marks the current request in HttpContext.Items
        /// under "pageAspxBtnClick", then lets ProcessPostData call the private overload with a
        /// PageLoadContext. HttpContext.Items lives only for one request, so the flag does not
        /// carry over to later calls.
        /// </summary>
        [AjaxPro.AjaxMethod()]
        public PageLoadContext btnOK_Click()
        {
            System.Web.HttpContext.Current.Items["pageAspxBtnClick"] = true;
            return this.ProcessPostData(ctx => this.btnOK_Click(ctx));
        }
        /// <summary>
        /// Forwards the click to messageViewBase.btnOK_Click with btnOK as sender and null event
        /// args, then returns the page's registered client scripts in context.Data. Any exception,
        /// including a NullReferenceException when messageViewBase was not assigned for this
        /// instance, goes to the handler ExceptionHandlerFactory picks for it and is reported as
        /// Code "999" with the exception's message. The context is returned on both paths, so
        /// callers must check Code and cannot rely on an exception.
        /// </summary>
        private PageLoadContext btnOK_Click(PageLoadContext context)
        {
            try
            {
                messageViewBase.btnOK_Click(this.btnOK, null);
                context.Data = this.Page.ClientScript.Scripts;
            }
            catch (Exception ex)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                context.Code = "999";
                context.Message = ex.Message;
            }
            return context;
        }
        /// <summary>
        /// Every control is built once per page instance in its field initializer with a fixed ID;
        /// Page_PreLoad only adds captions and styles on top. The message code allows up to 30
        /// characters and the name up to 50.
        /// </summary>
        readonly TextBox txtMessageCode =
            new TextBox { ID = "txtMessageCode", CssClass = "textbox_normal", MaxLength = 30, TabIndex = 1, Width = 150 };

        readonly TextBox txtMessageName =
            new TextBox { ID = "txtMessageName", CssClass = "textbox_normal", MaxLength = 50, TabIndex = 1, Width = 150 };
        /// <summary>
        /// The send title allows up to 254 characters, and txtSendText below is multi-line with
        /// MaxLength 600.
        /// </summary>
        readonly TextBox txtSendTitle =
            new TextBox { ID = "txtSendTitle", CssClass = "textbox_normal", MaxLength = 254, Width = 600, TabIndex = 1 };
        readonly TextBox txtSendText =
            new TextBox { ID = "txtSendText", CssClass = "textbox_normal", MaxLength = 600, TextMode = TextBoxMode.MultiLine };
        readonly HtmlGenericControl divBaseInfo =
            new HtmlGenericControl("div") { ID = "divBaseInfo" };

        readonly HtmlGenericControl fieldset_AccRecievers =
            new HtmlGenericControl("div") { ID = "fieldset_AccRecievers" };

        readonly CheckBoxList chkAssociateReceiver =
            new CheckBoxList { ID = "chkAssociateReceiver", TabIndex = 1 };
        /// <summary>
        /// TabIndex 28 puts this list after the channel check boxes (23 to 26) and rcbSentTemplate
        /// (27) in tab order.
        /// </summary>
        readonly CheckBoxList rdoSendTime =
            new CheckBoxList { ID = "rdoSendTime", TabIndex = 28, RepeatColumns = 7, Visible = true };
        /// <summary>
        /// receiversAttachmentsId and lbReceiversAttachmentCounter start empty, and nothing in this
        /// class writes to them.
        /// </summary>
        readonly HiddenField receiversAttachmentsId =
            new HiddenField { ID = "receiversAttachmentsId" };
        readonly Label lbReceiversAttachmentCounter =
            new Label { ID = "lbReceiversAttachmentCounter" };
        readonly HtmlGenericControl divReceivers =
            new HtmlGenericControl("div") { ID = "divReceivers" };
        readonly HtmlGenericControl scriptContainer =
            new HtmlGenericControl("div") { ID = "scriptContainer" };
        readonly HtmlGenericControl divContent =
            new HtmlGenericControl("div") { ID = "divContent" };
        readonly HtmlGenericControl divReceiversAttachments =
            new HtmlGenericControl("div") { ID = "divReceiversAttachments" };
        readonly HtmlGenericControl divSearchReceivers =
            new HtmlGenericControl("div") { ID = "divSearchReceivers" };
        readonly HtmlGenericControl divSendTemplate =
            new HtmlGenericControl("div") { ID = "divSendTemplate" };
        readonly HtmlGenericControl divSendTime =
            new HtmlGenericControl("div") { ID = "divSendTime" };
        readonly HtmlGenericControl fieldset_Receivers =
            new HtmlGenericControl("fieldset") { ID = "fieldset_Receivers" };
        /// <summary>
        /// Channel tab order is chkMail 23, chkInterMessage 25, then chkGzq and chkWeixin both 26;
        /// chkSMS has no TabIndex. Controls with the same tabindex are visited in document order.
        /// </summary>
        readonly CheckBox chkSMS =
            new CheckBox { ID = "chkSMS" };
        readonly CheckBox chkMail =
            new CheckBox { ID = "chkMail", TabIndex = 23 };
        readonly CheckBox chkInterMessage =
            new CheckBox { ID = "chkInterMessage", TabIndex = 25 };
        readonly CheckBox chkGzq =
            new CheckBox { ID = "chkGzq", TabIndex = 26 };
        readonly CheckBox chkWeixin =
            new CheckBox { ID = "chkWeixin", TabIndex = 26 };
        /// <summary>
        /// Its caption is a fixed literal instead of a resource lookup, and it starts disabled.
        /// </summary>
        readonly HtmlInputButton btnGzqSendContent =
            new HtmlInputButton { ID = "btnGzqSendContent", Value = "发送内容", Disabled = true };
        /// <summary>
        /// This is the drop-down panel shared by rcbMessageType, rcbMessageObject, rcbPriority and
        /// rcbSentTemplate, which all name it as DropDownPanelID, while its own RefControlID points
        /// at rcbPriority; its ID must stay in step with those four references.
        /// </summary>
        readonly Ufida.T.EAP.WebControls.DropDownComboList DropDownComboList1 =
            new Ufida.T.EAP.WebControls.DropDownComboList { ID = "DropDownComboList1", RefControlID = "rcbPriority", ShowAddButton = false };

        readonly RequiredFieldValidator RequiredFieldValidator2 =
            new RequiredFieldValidator { ID = "RequiredFieldValidator2" };
        readonly CustomValidator cvMessageCode =
            new CustomValidator { ID = "cvMessageCode" };

        readonly Literal Literal2 =
            new Literal { ID = "Literal2" };
        /// <summary>
        /// Img1, Img2, Img3 and Img5 load from ../SetupAccount/images, while Img4 and Img6 load
        /// from ../img; both paths are relative to the page URL.
        /// </summary>
        readonly HtmlImage Img1 =
            new HtmlImage { ID = "Img1", Src = "../SetupAccount/images/alarm.gif" };
        readonly HtmlImage Img2 =
            new HtmlImage { ID = "Img2", Src = "../SetupAccount/images/alarm.gif" };
        readonly RequiredFieldValidator RequiredFieldValidator1 =
            new RequiredFieldValidator { ID = "RequiredFieldValidator1" };
        readonly Literal Literal3 =
            new Literal { ID = "Literal3" };
        readonly HtmlImage Img3 =
            new HtmlImage { ID = "Img3", Src = "../SetupAccount/images/alarm.gif" };
        /// <summary>
        /// OnRefChanged holds client script text that calls ExcuteAction with an action name.
        /// rcbMessageObject below differs in having ShowEmptyRow = true and its own action name.
        /// </summary>
        readonly Ufida.T.EAP.WebControls.RefComboBox rcbMessageType =
            new Ufida.T.EAP.WebControls.RefComboBox { ID = "rcbMessageType", AllowAdd = false, AllowEdit = false, Skin = "Login", SkinsPath = "../../RadControls/Combobox/Skins", DropDownPanelID = "DropDownComboList1", OnRefChanged = "ExcuteAction('OnMessageTypeChanged')", Width = new Unit("158px") };
        readonly Literal Literal4 =
            new Literal { ID = "Literal4" };
        readonly Ufida.T.EAP.WebControls.RefComboBox rcbMessageObject =
            new Ufida.T.EAP.WebControls.RefComboBox { ID = "rcbMessageObject", AllowAdd = false, AllowEdit = false, ShowEmptyRow = true, Skin = "Login", SkinsPath = "../../RadControls/Combobox/Skins", DropDownPanelID = "DropDownComboList1", OnRefChanged = "ExcuteAction('OnMessageObjectChanged')", Width = new Unit("158px") };
        readonly Literal Literal5 =
            new Literal { ID = "Literal5" };
        readonly Literal Literal6 =
            new Literal { ID = "Literal6" };

        readonly CheckBox chkReceiversAttachments =
            new CheckBox { ID = "chkReceiversAttachments" };
        readonly HtmlInputButton btnReceiversAttachments =
            new HtmlInputButton { ID = "btnReceiversAttachments", Disabled = true };
        readonly Literal Literal19 =
            new Literal { ID = "Literal19" };
        readonly Literal Literal21 =
            new Literal { ID = "Literal21" };
        readonly Literal Literal7 =
            new Literal { ID = "Literal7" };
        readonly Literal Literal8 =
            new Literal { ID = "Literal8" };
        readonly HtmlInputButton btnSetSMSTemplate =
            new HtmlInputButton { ID = "btnSetSMSTemplate", Disabled = true };
        readonly Literal Literal9 =
            new Literal { ID = "Literal9" };
        readonly Literal Literal10 =
            new Literal { ID = "Literal10" };
        readonly CustomValidator CustomValidator1 =
            new CustomValidator { ID = "CustomValidator1" };
        readonly Literal Literal23 =
            new Literal { ID = "Literal23" };
        readonly Literal Literal24 =
            new Literal { ID = "Literal24" };
        readonly HtmlImage Img5 =
            new HtmlImage { ID = "Img5", Src = "../SetupAccount/images/alarm.gif" };
        readonly HtmlInputButton btnMail =
            new HtmlInputButton { ID = "btnMail", Disabled = true };
        readonly Literal Literal11 =
            new Literal { ID = "Literal11" };
        /// <summary>
        /// rcbPriority's handler passes a second argument, true, to ExcuteAction('OnChange'),
        /// unlike the other combos' handlers.
        /// </summary>
        readonly Ufida.T.EAP.WebControls.RefComboBox rcbPriority =
            new Ufida.T.EAP.WebControls.RefComboBox { ID = "rcbPriority", AllowAdd = false, AllowEdit = false, OnRefChanged = "ExcuteAction('OnChange',true);", Skin = "Login", SkinsPath = "../../RadControls/Combobox/Skins", Width = new Unit("150px"), DropDownPanelID = "DropDownComboList1" };
        /// <summary>
        /// btnMessageContent is explicitly enabled, while btnMail, btnSetSMSTemplate and
        /// btnReceiversAttachments start disabled.
        /// </summary>
        readonly HtmlInputButton btnMessageContent =
            new HtmlInputButton { ID = "btnMessageContent", Disabled = false };
        readonly Literal Literal12 =
            new Literal { ID = "Literal12" };
        readonly Literal Literal13 =
            new Literal { ID = "Literal13" };
        readonly Ufida.T.EAP.WebControls.RefComboBox rcbSentTemplate =
            new Ufida.T.EAP.WebControls.RefComboBox { ID = "rcbSentTemplate", Skin = "Login", AllowAdd = false, AllowEdit = false, SkinsPath = "../../RadControls/Combobox/Skins", TabIndex = 27, DropDownPanelID = "DropDownComboList1", OnRefChanged = "ExcuteAction('OnPrintTemplateSelected')", Width = new Unit("150px") };
        readonly Literal Literal15 =
            new Literal { ID = "Literal15" };
        readonly Literal Literal16 =
            new Literal { ID = "Literal16" };
        readonly Literal Literal141 =
            new Literal { ID = "Literal141" };
        readonly Literal Literal17 =
            new Literal { ID = "Literal17" };
        readonly Literal Literal1 =
            new Literal { ID = "Literal1" };
        readonly RequiredFieldValidator rfv_SendTitle =
            new RequiredFieldValidator() { ID = "rfv_SendTitle" };
        readonly Literal Literal14 =
            new Literal { ID = "Literal14" };
        readonly HtmlImage Img4 =
            new HtmlImage() { ID = "Img4", Src = "../img/alarm.gif" };
        readonly Literal Literal151 =
            new Literal { ID = "Literal151" };
        readonly HtmlImage Img6 =
            new HtmlImage() { ID = "Img6", Src = "../img/alarm.gif" };
        readonly HtmlInputButton btnRefTemplate =
            new HtmlInputButton { ID = "btnRefTemplate" };
        readonly HtmlInputButton btnSearchOption =
            new HtmlInputButton { ID = "btnSearchOption" };
        readonly HtmlInputButton btnSendTime =
            new HtmlInputButton { ID = "btnSendTime" };

        /// <summary>
        /// OnClientClick returns false when ExcuteAction('OnSaving') is falsy, which stops the
        /// button's default submit in the browser; only a truthy result lets the click go on.
        /// TabIndex 34 is the highest set in this class, so the button comes last in tab order
        /// among indexed controls.
        /// </summary>
        readonly Button btnOK =
            new Button { CssClass = "btn_normal big", ID = "btnOK", OnClientClick = "if(!ExcuteAction('OnSaving')) return false;", TabIndex = 34 };
        /// <summary>
        /// btnCancel gets the same "btn_normal big" class as btnOK and its caption in Page_PreLoad,
        /// but no TabIndex.
        /// </summary>
        readonly HtmlInputButton btnCancel =
            new HtmlInputButton { ID = "btnCancel" };
   }
}
