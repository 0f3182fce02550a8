/*
 * Serves a dialog page for manually sending a voucher's notification. It collects message types,
 * linked and grid receivers, channels (SMS, mail, internal message, work circle) and a print
 * template. It saves these as a hidden message rule and, on the normal page, calls SendMessage for
 * the voucher named in the query string. The constructor builds the controls and resolves two
 * services, Page_PreLoad adds the controls and fills their captions, and Page_Load shapes the form
 * by the isWF query value and, on first load, copies a saved rule into it. The AJAX btnOK_Click
 * runs GetDTOData, ValidateData, SaveData and then RegisterMessageRule in that order, all working
 * on the one voucherMessageRuleDTO field. Values that must outlast a request, such as the rule ID,
 * the next-level auditor and stored template contents, travel through session keys that both the
 * load path and the save path use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using Ufida.T.SM.UIP;
using Ufida.T.EAP.Domains;
using Ufida.T.SM.MessageCenter.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.SM.MessageCenter.Interface;
using Ufida.T.EAP.MessageCenter.Interface;
using Ufida.T.EAP.Interface;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.BAP.Web.ExceptionHandler;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.MessageCenter.DTO;
using Ufida.T.SM.UIP.Base;
using Ufida.T.EAP.Print.DTO;
using IPrintService = Ufida.T.EAP.Print.Interface.IPrintService;
using AjaxPro;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using ListItem = Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem;
using Resources;
using Ufida.T.UIP.SM.MessageCenter;
using Ufida.T.UIP.Util;
using Ufida.T.EAP.VoucherExt.Interface;
using Ufida.T.EAP.DataStruct.SystemVo;
using RedisMsg = Ufida.T.EAP.VoucherExt.PubDTO.RedisMessage;
using Ufida.T.AA.Interface;
using Ufida.T.AA.DTO;
using Ufida.T.SM.VoucherSetting.Interface;
namespace Lanmeria.EAP.RWS.UIP.SM.MessageCenter
{
    /// <summary>
    /// The AjaxMethod members of this page are exposed to client script under the
    /// "VoucherManualSendRule" namespace given here.
    /// </summary>
    [AjaxNamespace("VoucherManualSendRule")]
    public class VoucherManualSendRule : VoucherManualSendController, IMessageCenterControl
    {
        /// <summary>
        /// Template whose four slots are voucher ID, send-time ID, action state and voucher code.
        /// GetSendTime formats it into formatStr, a different field whose name differs from this
        /// one only in the case of its first letter.
        /// </summary>
        private string FormatStr = "VoucherID:{0};SendTimeID:{1};ActionState:{2};VoucherCode:{3}";

        /// <summary>
        /// Holds the text of the last alert script built by MessageAlert or
        /// MessageAlertWithNoClose; that same text is what gets registered as a startup script.
        /// </summary>
        protected global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblShow;

        /// <summary>
        /// Set to an empty string on every Page_Load and to the saved rule's ID by btnOK_Click,
        /// which returns it to the client as RuleID.
        /// </summary>
        protected global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputText hidWFRuleID;

        /// <summary>
        /// Drop-down panel named by both rcbPriority and rcbSentTemplate through DropDownPanelID.
        /// </summary>
        protected global::Ufida.T.EAP.WebControls.DropDownComboList DropDownComboList1;

        protected global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl Fieldset1;

        /// <summary>
        /// Holds the message-type choices that InitSendTime loads from enum "235"; LoadBaseData
        /// reads its SelectedValue into the rule's MessageType.
        /// </summary>
        protected global::Lanmeria.EAP.TSystem.Web.UI.WebControls.RadioButtonList rdoSendTime;

        protected global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal Literal1;

        protected global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl fieldset_AccRecievers;

        protected global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal Literal5;

        /// <summary>
        /// Linked-receiver check list. GetAccReceivers joins its selected values, and Page_Load
        /// adds, removes, ticks or disables items in it depending on the page mode.
        /// </summary>
        protected global::Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBoxList chkAssociateReceiver;

        /// <summary>
        /// Exposed to other code as GridContainer.
        /// </summary>
        protected global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl divOtherReceiver;

        protected global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal Literal7;

        /// <summary>
        /// Starts hidden through the style set in Page_PreLoad; Page_Load shows it only when isWF
        /// is "1".
        /// </summary>
        protected global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl divGzq;

        protected global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal Literal8;

        /// <summary>
        /// Its Checked state becomes the rule's SMS flag in LoadSendTypeData; LoadDTOData ticks it
        /// for a saved rule only when SMS settings exist.
        /// </summary>
        protected global::Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox chkSMS;

        protected global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton btnSetSMSTemplate;

        protected global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal Literal9;

        protected global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal Literal10;

        protected global::Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox chkMail;

        protected global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal Literal11;

        protected global::Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox chkInterMessage;

        /// <summary>
        /// Its value becomes the rule's Priority only when chkInterMessage is checked at save time.
        /// </summary>
        protected global::Ufida.T.EAP.WebControls.RefComboBox rcbPriority;

        protected global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton btnMessageContent;

        protected global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal Literal12;

        protected global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal Literal13;

        /// <summary>
        /// Its Checked state becomes the rule's GZQ flag, which decides whether GetGzqSendContent
        /// does any work.
        /// </summary>
        protected global::Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox chkGzq;

        protected global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton btnGzqSendContent;

        /// <summary>
        /// Filled by LoadPrintTemplate; LoadBaseData copies its Value into the rule's Template only
        /// when that value is non-empty.
        /// </summary>
        protected global::Ufida.T.EAP.WebControls.RefComboBox rcbSentTemplate;

        protected global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal Literal15;

        protected global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal Literal16;

        protected global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal Literal3;

        /// <summary>
        /// Its client click returns the result of OnSaving(), so the client handler decides whether
        /// the click goes on.
        /// </summary>
        protected global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnOK;

        protected global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton btnCancel;

        /// <summary>
        /// Used by SaveData for Create, UpdateForManualSendRule and CreateBeforeDelete.
        /// </summary>
        private IVoucherMessageRule voucherRuleService;
        /// <summary>
        /// Read through GetEnumItem, which caches results, and also called directly by
        /// InitSendTime, Page_Load and GetGzqSendContent, which do not use that cache.
        /// </summary>
        private IEnumService enumService;
        /// <summary>
        /// The rule being built for saving. It stays null until LoadBaseData runs; every later step
        /// of GetDTOData, as well as ValidateData, SaveData and RegisterMessageRule, works on it.
        /// </summary>
        private VoucherMessageRuleDTO voucherMessageRuleDTO;
        private SendState sendState; //审核动作状态：保存（0）,审核(1),弃审(2),关闭(3),重启(4)
        /// <summary>
        /// Set by GetSendTime with the voucher ID slot still holding "{0}", then completed by
        /// RegisterMessageRule; it is null until GetSendTime has run.
        /// </summary>
        private string formatStr;
        /// <summary>
        /// 缓存系统中的枚举
        /// </summary>
        Dictionary<string, EnumItem> enumItemCache = new Dictionary<string, EnumItem>();

        /// <summary>
        /// Each control gets a fixed ID and its starting state here, and Page_PreLoad later adds
        /// them to the page. The SMS template, message content and work-circle content buttons
        /// start disabled until LoadDTOData enables them for a saved rule that uses that channel.
        /// </summary>
        public VoucherManualSendRule()
        {
            lblShow = new Label() { ID = "lblShow" };
            hidWFRuleID = new HtmlInputText() { ID = "hidWFRuleID", Value = "" };
            // RefControlID ties this panel to rcbPriority, and the two combo boxes below name it
            // back through DropDownPanelID.
            DropDownComboList1 = new global::Ufida.T.EAP.WebControls.DropDownComboList()
            {
                ID = "DropDownComboList1",
                RefControlID = "rcbPriority",
                ShowAddButton = false
            };
            Fieldset1 = new HtmlGenericControl("fieldset") { ID = "Fieldset1" };
            // RepeatColumns 3 lays the message-type radio items out in three columns.
            rdoSendTime = new RadioButtonList() { ID = "rdoSendTime", RepeatColumns = 3, TabIndex = 1 };
            Literal1 = new Literal() { ID = "Literal1" };
            fieldset_AccRecievers = new HtmlGenericControl("div") { ID = "fieldset_AccRecievers" };
            Literal5 = new Literal() { ID = "Literal5" };
            chkAssociateReceiver = new CheckBoxList() { ID = "chkAssociateReceiver", TabIndex = 1 };
            divOtherReceiver = new HtmlGenericControl("div") { ID = "divOtherReceiver" };
            Literal7 = new Literal() { ID = "Literal7" };
            divGzq = new HtmlGenericControl("div") { ID = "divGzq" };
            Literal8 = new Literal() { ID = "Literal8" };
            chkSMS = new CheckBox() { ID = "chkSMS" };
            btnSetSMSTemplate = new HtmlInputButton() { ID = "btnSetSMSTemplate", Disabled = true };
            Literal9 = new Literal() { ID = "Literal9" };
            Literal10 = new Literal() { ID = "Literal10" };
            chkMail = new CheckBox() { ID = "chkMail" };
            Literal11 = new Literal() { ID = "Literal11" };
            chkInterMessage = new CheckBox() { ID = "chkInterMessage" };
            // A change of priority runs the client function OnChange(true). AllowAdd false here
            // and AllowEdit false below keep the value to one picked from the list.
            rcbPriority = new global::Ufida.T.EAP.WebControls.RefComboBox()
            {
                ID = "rcbPriority",
                AllowAdd = false,
                OnRefChanged = "OnChange(true);",
                Skin = "Login",
                SkinsPath = "../../RadControls/Combobox/Skins",
                DropDownPanelID = "DropDownComboList1",
                Width = new Unit("150px")
            };
            rcbPriority.AllowEdit = false;
            btnMessageContent = new HtmlInputButton() { ID = "btnMessageContent", Disabled = true };
            Literal12 = new Literal() { ID = "Literal12" };
            Literal13 = new Literal() { ID = "Literal13" };
            chkGzq = new CheckBox() { ID = "chkGzq", TabIndex = 26 };
            btnGzqSendContent = new HtmlInputButton() { ID = "btnGzqSendContent", Value = "发送内容", Disabled = true };
            // Picking a template runs the client function OnPrintTemplateSelected(true); the items
            // themselves come from LoadPrintTemplate.
            rcbSentTemplate = new global::Ufida.T.EAP.WebControls.RefComboBox()
            {
                ID = "rcbSentTemplate",
                AllowAdd = false,
                OnSelectItem = "OnPrintTemplateSelected(true);",
                Width = new Unit("150px"),
                DropDownPanelID = "DropDownComboList1"
            };
            rcbSentTemplate.AllowEdit = false;
            Literal15 = new Literal() { ID = "Literal15" };
            Literal16 = new Literal() { ID = "Literal16" };
            Literal3 = new Literal() { ID = "Literal3" };
            btnOK = new Button() { ID = "btnOK", OnClientClick = " return OnSaving();" };
            btnCancel = new HtmlInputButton() { ID = "btnCancel" };

            // Both services are resolved once, when the page is built, and shared by all methods.
            voucherRuleService = ServiceFactory.getService() as IVoucherMessageRule;
            enumService = ServiceFactory.getService() as IEnumService;
        }

        #region 界面属性

        /// <summary>
        /// Adds each control to the page in a fixed order and sets styles and captions. Every
        /// caption is read from the "SM" global resources with an as-string cast, so a key that is
        /// absent or not a string leaves that caption null.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(this.lblShow);
            this.AddControls(this.hidWFRuleID);
            this.AddControls(this.DropDownComboList1);
            this.Fieldset1.AddStyle("float: left; width: 97%;");
            this.AddControls(this.Fieldset1);
            this.AddControls(this.rdoSendTime);
            // rdoSendTime is added twice here.
            this.AddControls(this.rdoSendTime);
            this.Literal1.Text = this.GetGlobalResourceObject("SM", "MC_MessageType") as string;
            this.AddControls(this.Literal1);
            this.fieldset_AccRecievers.AddStyle("height: auto; width: 100px;");
            this.AddControls(this.fieldset_AccRecievers);
            this.Literal5.Text = this.GetGlobalResourceObject("SM", "MC_Receiver") as string;
            this.AddControls(this.Literal5);
            this.AddControls(this.chkAssociateReceiver);

            this.divOtherReceiver.AddStyle("width: 510px; height: 170px; margin-left: 5px;");
            this.AddControls(this.divOtherReceiver);

            this.Literal7.Text = this.GetGlobalResourceObject("SM", "MC_OtherReceiver") as string;
            this.AddControls(this.Literal7);
            // Together with Page_Load, which adds display block only for isWF "1", this keeps the
            // work-circle section hidden on the normal page.
            this.divGzq.AddStyle("margin-top: 5px;display:none");
            this.AddControls(this.divGzq);

            this.Literal8.Text = this.GetGlobalResourceObject("SM", "MC_SendType") as string;
            this.AddControls(this.Literal8);
            this.AddControls(this.chkSMS);
            this.btnSetSMSTemplate.Value = this.GetGlobalResourceObject("SM", "MC_SMSTemplateSetting") as string;
            this.btnSetSMSTemplate.Attributes["class"] = "btn_normal";
            this.btnSetSMSTemplate.AddStyle("width:70px;");
            this.AddControls(this.btnSetSMSTemplate);

            this.Literal9.Text = this.GetGlobalResourceObject("SM", "MC_SMS") as string;
            this.AddControls(this.Literal9);
            this.Literal10.Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_SendSMSTips") as string;
            this.AddControls(this.Literal10);
            this.AddControls(this.chkMail);

            this.Literal11.Text = this.GetGlobalResourceObject("SM", "MC_Mail") as string;
            this.AddControls(this.Literal11);

            this.AddControls(this.chkInterMessage);

            this.rcbPriority.Attributes["onkeydown"] = "onKeyDown()";
            this.AddControls(this.rcbPriority);
            this.btnMessageContent.Attributes["class"] = "btn_normal";
            this.btnMessageContent.Value = this.GetGlobalResourceObject("SM", "MC_MessageContent") as string;
            this.AddControls(this.btnMessageContent);
            this.Literal12.Text = this.GetGlobalResourceObject("SM", "MC_InterMessage") as string;
            this.AddControls(this.Literal12);
            this.Literal13.Text = this.GetGlobalResourceObject("SM", "MC_Priority") as string;
            this.AddControls(this.Literal13);
            this.AddControls(this.chkGzq);
            this.btnGzqSendContent.Attributes["class"] = "btn_normal";
            this.AddControls(this.btnGzqSendContent);

            this.rcbSentTemplate.Attributes["onkeydown"] = "onKeyDown()";
            this.AddControls(this.rcbSentTemplate);
            this.Literal15.Text = this.GetGlobalResourceObject("SM", "MC_SendTemplate") as string;
            this.AddControls(this.Literal15);

            this.Literal16.Text = this.GetGlobalResourceObject("SM", "MC_VoucherTip") as string;
            this.AddControls(this.Literal16);
            this.Literal3.Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_SendMailTips") as string;
            this.AddControls(this.Literal3);
            // The caption set here is the send text; on the work-circle page Page_Load replaces it
            // with the OK text and then hides the button.
            this.btnOK.Attributes["class"] = "btn_normal big";
            this.btnOK.Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_Send") as string;
            this.AddControls(this.btnOK);
            this.btnCancel.Attributes["class"] = "btn_normal big";
            this.btnCancel.Value = this.GetGlobalResourceObject("SM", "MC_CommonCancel") as string;
            this.AddControls(this.btnCancel);
        }

        /// <summary>
        /// 页面加载完成
        /// </summary>
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            // Each ReplaceTextResult pairs a client placeholder Id with the text to put there.
            // Resource Ids carry resource text, and the Id* entries carry the page's ID values,
            // which Page_Load turns into empty strings when they are null or empty.
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources:SM,SM_MessageCenter_VoucherMessageRule",
                Text = GetGlobalResourceObject("SM", "SM_MessageCenter_VoucherMessageRule")
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "IdSMSTemplate",
                Text = IdSMSTemplate
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "IdMessageContent",
                Text = IdMessageContent
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "IdGzqSendContent",
                Text = IdGzqSendContent
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "IdMessageRule",
                Text = IdMessageRule
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.SM.MC_Text_Tips",
                Text = this.GetGlobalResourceObject("SM", "MC_Text_Tips")
            });
            // IdMessageObject is passed as it stands; unlike the four Id values above, Page_Load
            // does not turn a null into an empty string for it.
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "IdMessageObject",
                Text = IdMessageObject
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.SM.MC_MessageObjectNotNull",
                Text = GetGlobalResourceObject("SM", "MC_MessageObjectNotNull")
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.SM.MC_Common_Information",
                Text = this.GetGlobalResourceObject("SM", "MC_Common_Information")
            });
            // This one text comes from the "UA" resource class instead of "SM".
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.UA.UASessionException",
                Text = GetGlobalResourceObject("UA", "UASessionException")
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.SM.SM_MessageCenter_RecieverIsNotNull",
                Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_RecieverIsNotNull")
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.SM.SM_MessageCenter_SendTypeIsNull",
                Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_SendTypeIsNull")
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.SM.MC_SendTemplateIsNull",
                Text = GetGlobalResourceObject("SM", "MC_SendTemplateIsNull")
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.SM.SM_MessageCenter_receiverIsNull",
                Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_receiverIsNull")
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.SM.SM_MessageCenter_ISExitMessageSend",
                Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_ISExitMessageSend")
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.SM.SM_MessageCenter_NoConnectionConfig",
                Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_NoConnectionConfig")
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.SM.SM_MessageCenter_EmailAllNull",
                Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_EmailAllNull")
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.SM.SM_MessageCenter_UserInfoAllNull",
                Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_UserInfoAllNull")
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.SM.SM_MessageCenter_SMSPhoneAllNull",
                Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_SMSPhoneAllNull")
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.SM.SM_MC_SMSNoConnectionConfig",
                Text = this.GetGlobalResourceObject("SM", "SM_MC_SMSNoConnectionConfig")
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.SM.SM_MC_EmailNoConnectionConfig",
                Text = this.GetGlobalResourceObject("SM", "SM_MC_EmailNoConnectionConfig")
            });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult()
            {
                Id = "Resources.SM.SM_MessageCenter_MailAddressIsNotValid",
                Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_MailAddressIsNotValid")
            });
            

            // The base handler runs after all replacements have been added.
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Getters that return null here give callers no message-object, message-type,
        /// message-type-enum or search-option control from this page.
        /// </summary>
        public Ufida.T.EAP.WebControls.RefComboBox MessageObjectControl
        {
            get { return null; }
        }

        public Ufida.T.EAP.WebControls.RefComboBox MessageTypeControl
        {
            get { return null; }
        }

        public string MessageTypeEnum
        {
            get { return null; }
        }

        public HtmlInputButton SearchOptionControl
        {
            get { return null; }
        }

        /// <summary>
        /// These getters hand the page's own fields to other code, so changes made through them act
        /// on the same controls this page reads at save time.
        /// </summary>
        public HtmlInputButton SetSMSTemplateControl
        {
            get { return btnSetSMSTemplate; }
        }

        public CheckBoxList AccReceiversControl
        {
            get { return chkAssociateReceiver; }
        }

        public HtmlGenericControl AccReceiversContainer
        {
            get { return fieldset_AccRecievers; }
        }

        public HtmlGenericControl GridContainer
        {
            get { return divOtherReceiver; }
        }

        public Ufida.T.EAP.WebControls.RefComboBox PriorityControl
        {
            get { return rcbPriority; }
        }

        #endregion 界面属性

        #region 界面事件

        /// <summary>
        /// Registers AJAX types, runs the base page, shapes the form for the work-circle mode,
        /// fills the form on first load and finally normalizes the ID values. Any exception along
        /// the way is rendered as a page message instead of escaping.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                Utility_RWS.RegisterTypeForAjax(typeof(CardHelper));
                // Later steps in this method read base members such as CurrentDTO,
                // CurrentVoucherTypeDTO, IdMessageType and userInfo after this call.
                base.Run(this.Page, null);
                // The work-circle section is shown only when isWF is exactly "1".
                if (Request.QueryString["isWF"] == "1")
                {
                    divGzq.Style.Add("display", "block");
                }

                // Each query value the page reads is handed to FilterInfo.FilterParameter; what
                // happens to a value is decided inside that call.
                CheckQueryString();

                // 注入帮助
                HelpControl.PutContainer(Form, HttpContext.Current.Request.Url.ToString());
                (new BasePage()).RegCtlCss(this);
                //注册unreal里面用到的functions.js。
                Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(VoucherManualSendRule));

                // This block runs on every load with isWF "1", postbacks included, so the receiver
                // list is adjusted each time and not only on the first load.
                if (Request.QueryString["isWF"] == "1")
                { 
                    //修改"保存"按钮的样式为"确定"
                    BtnOK.Text = ResourceHelper.GetResourceValue("SM", "MC_CommonOK");
                    //隐藏确定按钮
                    BtnOK.Style.Add("display", "none");
                    //隐藏关闭按钮
                    this.btnCancel.Style.Add("display", "none");
                    // 隐藏 发送频率
                    Fieldset1.Style.Add("display", "none");
                    ////如果存在下一级审批人
                    if (TPContext.Current.Session["nextLevelAuditor"] != null)
                    {
                        // The next-level auditor stored in session on an earlier load is added
                        // back if it is not already listed.
                        VListItem item = TPContext.Current.Session["nextLevelAuditor"] as VListItem;
                        // GetListItem returns null when the session value is not a VListItem,
                        // since the cast above uses as; the null test below then skips adding.
                        ListItem listItem = GetListItem(item);

                        // Adding only when the item is absent keeps repeated loads from listing
                        // the same auditor twice.
                        if (listItem != null && !AccReceiversControl.Items.Contains(listItem))
                        {
                            AccReceiversControl.Items.Add(listItem);
                        }
                    }

                    //去除已有的通知对象
                    List<string> arr = new List<string>() { "934", "928", "939", "937", "1512" };
                    // The listed linked-receiver values are removed on the work-circle page. Only
                    // the first match of each is removed, because of the break. The value is
                    // lower-cased before the compare.
                    foreach (string it in arr)
                    {
                        for (int i = 0; i < AccReceiversControl.Items.Count; i++)
                        {
                            if (it == AccReceiversControl.Items[i].Value.ToLower())
                            {
                                // The loop removes the item it found and breaks at once, so the
                                // index is not used again after the list shifts.
                                AccReceiversControl.Items.Remove(AccReceiversControl.Items[i]);
                                break;
                            }
                        }
                    }

                    
                }
                // Because this reset happens on every load, the RuleID returned by btnOK_Click is
                // empty unless the save in that same request sets it.
                hidWFRuleID.Value = "";
                // Postbacks skip this block, so the enum and print-template lookups below run once
                // per page visit.
                if (!IsPostBack)
                {
                    if (Request.QueryString["isWF"] == "1")
                    {
                        //工作圈
                        if (userInfo == null)
                        {
                            // The cast uses as, so userInfo stays null if the context user is not
                            // a UserInfo.
                            userInfo = TPContext.Current.User as UserInfo;
                        }
                        // The "1515" item is the work-circle linked receiver. It is preselected
                        // when the saved rule's AssociateReceiver contains its ID.
                        EnumItem workCircleItem = enumService.getEnumItem("1515");
                        // If getEnumItem returns null for "1515", reading Name throws, and the
                        // catch at the end of Page_Load renders the error.
                        ListItem lstItem = new ListItem();
                        lstItem.Text = workCircleItem.Name;
                        lstItem.Value = workCircleItem.Id;
                        lstItem.Enabled = true;
                        //如果单据审核人设置的是"工作圈"；那么单据审批人默认选择为"工作圈"
                        if (CurrentDTO != null && CurrentDTO.AssociateReceiver.ToLower().Contains(workCircleItem.Id.ToLower()))
                        {
                            // AssociateReceiver must be non-null whenever CurrentDTO is set,
                            // because ToLower is called on it; both sides are lower-cased before
                            // the substring test.
                            lstItem.Selected = true;
                        }
                        // If an equal item already exists, it is removed and re-added, so the item
                        // carries this request's Selected state and ends up last.
                        if (!AccReceiversControl.Items.Contains(lstItem))
                        {
                            AccReceiversControl.Items.Add(lstItem);
                        }
                        else
                        {
                            AccReceiversControl.Items.Remove(lstItem);
                            AccReceiversControl.Items.Add(lstItem);
                        }
                        ////如果存在下一级审批人
                        TPContext.Current.Session["nextLevelAuditor"] = GetVListItem(lstItem);


                        //业务类型
                        IdMessageType = "1514";

                        //工作圈
                    }
                     
                    //发送方式
                    InitSendTime(rdoSendTime, "235", IdMessageType);

                    //获取打印模板
                    LoadPrintTemplate();

                    // This runs on first load only, and not during the AJAX OK click, so the
                    // posted control state is kept.
                    if (CurrentDTO != null && !Convert.ToBoolean(HttpContext.Current.Items["pageAspxBtnOkClick"]))
                    {
                        // LoadDTOData also writes the saved template contents to session, where
                        // the save steps pick them up later.
                        LoadDTOData();
                    }
                    // The rule ID is kept in session so later postbacks with an empty
                    // IdMessageRule can restore it (see below).
                    TPContext.Current.Session["idMessageRule"] = this.IdMessageRule;
                    //如果该单据类型不需要审核，手动也不能选择审核通知
                    if (null != CurrentVoucherTypeDTO && !CurrentVoucherTypeDTO.IsNeedAudit)
                    {
                        // When no audit is needed, the "937" linked receiver is unticked and
                        // disabled.
                        ListItem item = chkAssociateReceiver.Items.FindByValue("937");
                        // When no "937" item is listed, nothing is changed.
                        if (null != item)
                        {
                            // The chained assignment sets Enabled to false and then sets Selected
                            // to that same value.
                            item.Selected = item.Enabled = false;
                        }
                    }
                }

                // The fallback order is: the current value, then the session value, then an empty
                // string. Lines after this block also turn null into "" so the client replacement
                // text is never null.
                if (string.IsNullOrEmpty(this.IdMessageRule))
                {
                    // The session value is written on first load, so a postback whose
                    // IdMessageRule came back empty takes it from there.
                    if (TPContext.Current.Session["idMessageRule"] != null)
                    {
                        this.IdMessageRule = TPContext.Current.Session["idMessageRule"].ToString();
                    }
                    else
                    {
                        this.IdMessageRule = string.Empty;
                    }
                }

                this.IdMessageRule = string.IsNullOrEmpty(this.IdMessageRule) ? "" : this.IdMessageRule;
                this.IdMessageContent = string.IsNullOrEmpty(this.IdMessageContent) ? "" : this.IdMessageContent;
                this.IdGzqSendContent = string.IsNullOrEmpty(this.IdGzqSendContent) ? "" : this.IdGzqSendContent;
                this.IdSMSTemplate = string.IsNullOrEmpty(this.IdSMSTemplate) ? "" : this.IdSMSTemplate;
            }
            catch (Exception ex)
            {
                // Because of this catch, Page_Load does not throw; an error reaches the user only
                // as a rendered page message.
                ExceptionHandlerEngine.RenderPageMessage(ex, this);
            }
        }

        /// <summary>
        /// Passes each of the eight query values this page reads to FilterInfo.FilterParameter, one
        /// call per value.
        /// </summary>
        private void CheckQueryString()
        {
            FilterInfo.FilterParameter(Request.QueryString["isWF"]);
            FilterInfo.FilterParameter(Request.QueryString["RuleID"]);
            FilterInfo.FilterParameter(Request.QueryString["id"]);
            FilterInfo.FilterParameter(Request.QueryString["state"]);
            FilterInfo.FilterParameter(Request.QueryString["auditor"]);
            FilterInfo.FilterParameter(Request.QueryString["voucherCode"]);
            FilterInfo.FilterParameter(Request.QueryString["menuCode"]);
            FilterInfo.FilterParameter(Request.QueryString["dtoName"]);
        }

        /// <summary>
        /// Adds one radio item per enum item of idEnum, in the order the service returns them. An
        /// item is preselected when its ID equals idMessageType or is "927", compared without case.
        /// Example: on the work-circle page Page_Load sets idMessageType to "1514", so that item is
        /// kept and preselected, together with "927" if the enum lists it.
        /// </summary>
        private void InitSendTime(RadioButtonList chkSendTime, string idEnum, string idMessageType)
        {
            // The list comes straight from enumService, not from the per-page cache that
            // GetEnumItem keeps.
            IList<EnumItem> enumItemList = enumService.GetEnumItems(idEnum);

            foreach (EnumItem item in enumItemList)
            {
                //工作圈
                //2015-12-14 《手机端单据审核后无通知》说打开手机端后看待办事项，手机端审核后审核结果没有收到通知，web端手动通知对话框中，'手机提醒'单选按钮应该隐藏
                if (Request.QueryString["IsWF"] != null || !string.Equals(item.Id, "1514", StringComparison.OrdinalIgnoreCase))
                {
                    ListItem lstItem = new ListItem();
                    lstItem.Text = item.Name;
                    lstItem.Value = item.Id;
                    // The two tests can match different items, so more than one item may come out
                    // with Selected set.
                    if (string.Equals(item.Id, idMessageType, StringComparison.OrdinalIgnoreCase) || string.Equals(item.Id, "927", StringComparison.OrdinalIgnoreCase))
                    {
                        lstItem.Selected = true;
                    }
                    //工作圈
                    //如果该单据类型不需要审核，手动发送通知也不能选择审核通知
                    if (null != CurrentVoucherTypeDTO && !CurrentVoucherTypeDTO.IsNeedAudit && string.Equals(item.Id, "926", StringComparison.OrdinalIgnoreCase))
                    {
                        // A disabled item is still added to the list, only not selectable.
                        lstItem.Enabled = false;
                    }
                    chkSendTime.Items.Add(lstItem);
                }
            }
        }

        /// <summary>
        /// Copies a saved rule into the form; CurrentDTO must be non-null. It restores the channel
        /// check boxes and buttons, the ID values sent to the client, and session entries for
        /// stored template contents and search SQL. Those session entries are what GetSMSTemplate,
        /// GetMessageContent and GetGzqSendContent read back at save time.
        /// </summary>
        private void LoadDTOData()
        {
            //指定单据的消息规则
            IMessageCenterService messageCenterService = ServiceFactory.getService() as IMessageCenterService;
            //发短信
            if (CurrentDTO.SMS)
            {
                // A channel is pre-ticked only when its settings object exists. A rule that has
                // SMS or Mail on, with no settings, loads unticked.
                if (messageCenterService.GetSettings(typeof(SMSettings)) is SMSettings)
                {
                    // The SMS template button is enabled only together with the ticked box.
                    this.chkSMS.Checked = true;
                    this.btnSetSMSTemplate.Disabled = false;
                    if (CurrentDTO.SMSTemplateDTO != null)
                    {
                        if (userInfo == null)
                        {
                            userInfo = TPContext.Current.User as UserInfo;
                        }
                        // IdSMSTemplate reaches the client through the "IdSMSTemplate" replacement
                        // in Page_LoadComplete.
                        this.IdSMSTemplate = CurrentDTO.SMSTemplateDTO.ID.ToString();
                        // Stored content is put in session under the same key the Get* methods
                        // read, so it is reused on save unless it is edited.
                        TPContext.Current.Session[userInfo.DataSource + "_" + userInfo.UserID + "_" + "SMSTemplateDTO"] =
                            CurrentDTO.SMSTemplateDTO;
                    }
                }
            }
            //发邮件
            if (CurrentDTO.Mail)
            {
                // Mail has no template step here; only the check box is restored.
                if (messageCenterService.GetSettings(typeof(EmailSettings)) is EmailSettings)
                {
                    this.chkMail.Checked = true;
                }
            }
            //站内消息
            if (CurrentDTO.InternalMessage)
            {
                // Unlike SMS and mail, internal messages and the work circle are restored without
                // a settings check.
                this.chkInterMessage.Checked = true;
                this.rcbPriority.Enabled = true;
                this.btnMessageContent.Disabled = false;

                if (CurrentDTO.MessageContent != null)
                {
                    // Here userInfo is also fetched again when its UserID is blank, a stricter
                    // test than the SMS branch, which checks only for null.
                    if (userInfo == null || string.IsNullOrWhiteSpace(userInfo.UserID))
                    {
                        userInfo = TPContext.Current.User as UserInfo;
                    }
                    this.IdMessageContent = CurrentDTO.MessageContent.ID.ToString();
                    TPContext.Current.Session[userInfo.DataSource + "_" + userInfo.UserID + "_" + "MessageContent"] =
                        CurrentDTO.MessageContent;
                }
            }
            //发工作圈
            if (CurrentDTO.GZQ)
            {
                this.chkGzq.Checked = true;
                this.btnGzqSendContent.Disabled = false;
                if (CurrentDTO.GzqSendContent != null)
                {
                    if (userInfo == null || string.IsNullOrWhiteSpace(userInfo.UserID))
                    {
                        userInfo = TPContext.Current.User as UserInfo;
                    }
                    this.IdGzqSendContent = CurrentDTO.GzqSendContent.ID.ToString();
                    TPContext.Current.Session[userInfo.DataSource + "_" + userInfo.UserID + "_" + "GzqSendContent"] =
                        CurrentDTO.GzqSendContent;
                }
            }
            //高级查询
            if (CurrentDTO.SearchPlan != null)
            {
                // The search SQL is stored whenever a search plan exists, even if SearchWhere
                // itself is null.
                if (userInfo == null || string.IsNullOrWhiteSpace(userInfo.UserID))
                {
                    userInfo = TPContext.Current.User as UserInfo;
                }
                // The key here is "UserID_MessageSearchSql" with no DataSource part.
                // HandleException uses the same key.
                TPContext.Current.Session[userInfo.UserID + "_MessageSearchSql"] = CurrentDTO.SearchWhere;
            }
        }

        /// <summary>
        /// Client entry for the OK button. It marks the request and hands the inner overload to
        /// ProcessPostData; the lambda drops that overload's return value, so the client gets
        /// whatever ProcessPostData returns.
        /// </summary>
        [AjaxMethod]
        public Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext btnOK_Click()
        {
            // This flag makes a Page_Load in the same request skip LoadDTOData, so the saved rule
            // does not overwrite the values just posted.
            HttpContext.Current.Items["pageAspxBtnOkClick"] = true;
            return ProcessPostData(ctx =>
            {
                this.btnOK_Click(ctx);
            });
        }

        /// <summary>
        /// 提交
        /// </summary>
        protected Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext btnOK_Click(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            // The steps run in order and the first exception stops the rest; for example, a
            // default SMS template without SelectFields throws inside GetDTOData before
            // ValidateData checks receivers.
            try
            {
                GetDTOData();
                ValidateData();
                // SaveData writes before any send, so a failure later in RegisterMessageRule still
                // leaves the rule stored.
                SaveData();
                // The ID is read after SaveData; on the work-circle update path it may be the
                // RuleID that SaveData copied from the query string.
                hidWFRuleID.Value = voucherMessageRuleDTO.ID.ToString();
                // On the work-circle page the rule is only saved and its ID returned in RuleID.
                // Sending and the success alert happen only on the normal page.
                if (Request.QueryString["IsWF"] == null)
                {
                    RegisterMessageRule();
                    MessageAlert(ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_SendSuccess"));
                }
            }
            catch (Exception ex)
            {
                // Errors are turned into alert scripts instead of being rethrown, so the context
                // below is still returned, with RuleID holding whatever hidWFRuleID held before
                // the failure.
                HandleException(ex);
            }

            // Scripts carries the startup scripts registered by MessageAlert or
            // MessageAlertWithNoClose, so the alerts reach the client through this result.
            context.Data = new
            {
                RuleID = hidWFRuleID.Value,
                Scripts = this.Page.ClientScript.Scripts
            };
            return context;
        }

        /// <summary>
        /// Reports an exception to the user as an alert script. A RemotingException is unwrapped
        /// into its inner exception when it has one, and any other non-business exception shows its
        /// own message with quotes and line breaks stripped.
        /// </summary>
        private void HandleException(Exception ex)
        {
            string strError = string.Empty;
            // On a business error, the pending SMS template, search plan and search SQL are put
            // back in session so a retry keeps them. The error code is then looked up as a
            // resource key.
            if (ex is BusinessException)
            {
                // HandleException reads userInfo directly, so userInfo must have been set earlier
                // in the request.
                if (voucherMessageRuleDTO != null)
                {
                    // Each value is put back only when its key is empty, so a value already in
                    // session is not overwritten.
                    if (TPContext.Current.Session[userInfo.DataSource + "_" + userInfo.UserID + "_" + "SMSTemplateDTO"] == null)
                    {
                        TPContext.Current.Session[userInfo.DataSource + "_" + userInfo.UserID + "_" + "SMSTemplateDTO"] =
                            voucherMessageRuleDTO.SMSTemplateDTO;
                    }
                    // The search-plan and search-SQL keys have no DataSource part, while the SMS
                    // template key does.
                    if (TPContext.Current.Session[userInfo.UserID + "_" + "MessageSearchPlan"] == null)
                    {
                        TPContext.Current.Session[userInfo.UserID + "_" + "MessageSearchPlan"] =
                            voucherMessageRuleDTO.SearchPlan;
                    }
                    if (TPContext.Current.Session[userInfo.UserID + "_" + "MessageSearchSql"] == null)
                    {
                        TPContext.Current.Session[userInfo.UserID + "_" + "MessageSearchSql"] =
                            voucherMessageRuleDTO.SearchWhere;
                    }
                }

                strError = ResourceHelper.GetResourceValue("SM", ((BusinessException)ex).ErrorCode);
                MessageAlertWithNoClose(strError);
                // Returning here skips the plain alert at the end of the method.
                return;
            }
            else if (ex is System.Runtime.Remoting.RemotingException)
            {
                if (ex.InnerException != null)
                {
                    // After the recursive call returns, strError is still empty, so the
                    // MessageAlert at the end runs with an empty message; the inner exception's
                    // script was registered first under the same empty key.
                    HandleException(ex.InnerException);
                }
                else
                {
                    // Line breaks and quotes are stripped because the message is placed inside a
                    // single-quoted script string in MessageAlert.
                    strError = ex.Message.Replace("\n", string.Empty).Replace("\r", string.Empty).Replace("'", string.Empty).Replace("\"", string.Empty);
                }
            }
            else
            {
                strError = ex.Message.Replace("\n", string.Empty).Replace("\r", string.Empty).Replace("'", string.Empty).Replace("\"", string.Empty);
            }

            MessageAlert(strError);
        }

        #endregion 界面事件

        #region 数据处理

        /// <summary>
        /// Sends for the voucher in the "id" query value using the rule just saved; btnOK_Click
        /// calls it only on the normal page and only after SaveData.
        /// </summary>
        private void RegisterMessageRule()
        {
            string voucherId = Request.QueryString["id"];

            // When the id is missing or is the literal "undefined", nothing is queued, but the
            // rule is still saved.
            if (!string.IsNullOrEmpty(voucherId) && !voucherId.Equals("undefined", StringComparison.OrdinalIgnoreCase))
            {
                // In the btnOK_Click path LoadBaseData has already set the rule, so the CurrentDTO
                // fallback and the early return apply only when it is still null.
                if (voucherMessageRuleDTO == null)
                {
                    if (CurrentDTO != null)
                    {
                        voucherMessageRuleDTO = CurrentDTO;
                    }
                    else
                    {
                        return;
                    }
                }

                // A service instance is resolved here instead of using the voucherRuleService
                // field.
                IVoucherMessageRule messageRuleService = ServiceFactory.getService() as IVoucherMessageRule;
                // The second String.Format fills the "{0}" left by GetSendTime, so GetSendTime
                // must run first. If formatStr is still null here, String.Format throws. This is
                // why btnOK_Click runs GetDTOData before RegisterMessageRule.
                formatStr = String.Format(formatStr, voucherId);
                // MenuCode is upper-cased before the compare, so "aa1041" also matches; a null
                // MenuCode would throw here and end in HandleException.
                if (this.MenuCode.ToUpper() == "AA1041")
                {
                    // For menu "AA1041", the BOM version is appended. If the BOM is not found, an
                    // empty version is used.
                    IBOMService bomService = ServiceFactory.getService(Type.GetType("Ufida.T.AA.Interface.IBOMService")) as IBOMService;
                    BOMDTO bomDto = bomService.FindById(voucherId);
                    // Example: a BOM with Version "V2" turns "...;ByManual:1" into
                    // "...;ByManual:1;Version:V2"; when no BOM is found the string ends with
                    // ";Version:" and nothing after it.
                    formatStr = formatStr + ";Version:" + ((bomDto != null) ? bomDto.Version : string.Empty);
                }

                // The rule ID is passed as a string next to the completed send string.
                messageRuleService.SendMessage(voucherMessageRuleDTO.ID.ToString(), formatStr);
            }
        }

        /// <summary>
        /// Runs after GetDTOData and ValidateData and stores whatever those left in
        /// voucherMessageRuleDTO.
        /// </summary>
        private void SaveData()
        {
            // On the work-circle page, each save gets a new GUID as its Code and Name, no send
            // time, and is hidden. It is updated in place when RuleID is in the query string, and
            // created otherwise.
            if (Request.QueryString["IsWF"] == "1")
            {
                //工作圈
                voucherMessageRuleDTO.Code = Guid.NewGuid().ToString();
                // The Name set in LoadBaseData is replaced here, so work-circle rules carry the
                // same GUID as both Code and Name.
                voucherMessageRuleDTO.Name = voucherMessageRuleDTO.Code;

                // Only the SendTime property is cleared; the send-time list that GetSendTime
                // filled stays on the rule.
                voucherMessageRuleDTO.SendTime = null;
                voucherMessageRuleDTO.IsVisiable = false;

                if (Request.QueryString["RuleID"] == null)
                {
                    // Without RuleID the rule is new, since LoadBaseData created a fresh object
                    // for this case.
                    voucherRuleService.Create(voucherMessageRuleDTO);
                }
                else
                {
                    // If the rule has no ID, it takes the RuleID from the query string so the
                    // update targets the existing record.
                    if (voucherMessageRuleDTO.ID == null
                        || string.IsNullOrWhiteSpace(voucherMessageRuleDTO.ID.ToString()))
                    {
                        voucherMessageRuleDTO.ID = Request.QueryString["RuleID"];
                    }

                    voucherRuleService.UpdateForManualSendRule(voucherMessageRuleDTO);
                }
                // The return keeps the normal-page save below from running on the work-circle
                // page.
                return;
            }

            // On the normal page, the rule is hidden and saved. When a rule already exists,
            // CreateBeforeDelete is called with it; otherwise a new rule is created.
            if (CurrentDTO != null)
            {
                voucherMessageRuleDTO.IsVisiable = false;
                // Here voucherMessageRuleDTO is CurrentDTO itself, because LoadBaseData reuses
                // CurrentDTO whenever it is set on the normal page.
                voucherRuleService.CreateBeforeDelete(voucherMessageRuleDTO);
            }
            else
            {
                voucherMessageRuleDTO.IsVisiable = false;
                voucherRuleService.Create(voucherMessageRuleDTO);
            }
        }

        private void GetDTOData()
        {
            this.LoadBaseData();
            this.GetAccReceivers();
            this.LoadSendTypeData();
            // The order matters. LoadBaseData creates voucherMessageRuleDTO, which every later
            // step writes to. LoadSendTypeData sets the SMS, InternalMessage and GZQ flags that
            // GetSMSTemplate, GetMessageContent and GetGzqSendContent test.
            this.GetSendTime();
            this.GetSMSTemplate();
            this.GetMessageContent();
            this.GetGzqSendContent();
            // A null result means the receiver grid had no rows. In that case the existing
            // receiver list is cleared rather than replaced, so no old receivers are kept.
            var listReceivers = GetReceivers();
            // GetReceivers returns an empty list, not null, when rows exist but all are dropped,
            // so that case also leaves the rule with no grid receivers.
            if (listReceivers != null)
            {
                voucherMessageRuleDTO.MessageReceiversDTOs = listReceivers;
            }
            else
            {
                // Clear acts on the list the rule already holds, so that list must not be null;
                // for a reused CurrentDTO it holds the saved receivers.
                voucherMessageRuleDTO.MessageReceiversDTOs.Clear();
            }
        }

        /// <summary>
        /// Fills the rule's work-circle content when GZQ is on: first from the session entry under
        /// the GzqSendContent key, such as the one LoadDTOData writes, then from the object's
        /// default work-circle template if the rule still has none. Unlike the SMS step, it does
        /// not return after taking the session value, and content already on a reused rule is kept.
        /// </summary>
        protected void GetGzqSendContent()
        {
            if (!voucherMessageRuleDTO.GZQ)
            {
                return;
            }
            //如果简易模式界面中有自定义发短信内容，赋值
            if (chkGzq.Checked)
            {
                // The key is "DataSource_UserID_GzqSendContent", the one LoadDTOData writes.
                string strSMSTemplate = userInfo.DataSource + "_" + userInfo.UserID + "_" + "GzqSendContent";
                if (TPContext.Current.Session[strSMSTemplate] != null)
                {
                    // The cast expects an SMSTemplateDTO; LoadDTOData stores
                    // CurrentDTO.GzqSendContent under this key.
                    var messageContent = (SMSTemplateDTO)TPContext.Current.Session[strSMSTemplate];
                    // The value is set by field name through SetFieldValue rather than through the
                    // property.
                    voucherMessageRuleDTO.SetFieldValue("GzqSendContent", messageContent);
                    // Clearing the entry makes the stored content count for one save only.
                    TPContext.Current.Session[strSMSTemplate] = null;
                }
            }

            // Example: for a reused rule whose saved GzqSendContent is set and with no session
            // entry, this test fails and the stored content is kept as it is.
            if (voucherMessageRuleDTO.GzqSendContent == null)
            {
                var smsTemplateService = ServiceFactory.getService() as ISMSTemplate;
                // IdmessageObject must be non-null here, because ToString is called on it.
                voucherMessageRuleDTO.GzqSendContent = smsTemplateService.FindDtoByObjectForGzq(voucherMessageRuleDTO.IdmessageObject.ToString());
                // A default template with empty SelectFields counts as no content and leads to the
                // exception below.
                if (voucherMessageRuleDTO.GzqSendContent != null && !string.IsNullOrEmpty(voucherMessageRuleDTO.GzqSendContent.SelectFields))
                {
                    //发工作圈的消息类型固定为"N-通知"
                    voucherMessageRuleDTO.GzqSendContent.MessageType = enumService.getEnumItem("944");
                }
                else
                {
                    throw new Ufida.T.EAP.ErrorInfo.BusinessException("发工作圈内容不允许为空！");
                }
            }
        }

        /// <summary>
        /// Runs after GetDTOData, so it checks the final receiver list and channel flags, and
        /// before SaveData, so a failure here stores nothing.
        /// </summary>
        private void ValidateData()
        {
            // A rule needs at least one grid receiver or one linked receiver. AssociateReceiver is
            // the ";"-joined selected values from GetAccReceivers, so an empty string means none
            // were ticked.
            if (voucherMessageRuleDTO.MessageReceiversDTOs.Count == 0 && string.IsNullOrEmpty(voucherMessageRuleDTO.AssociateReceiver))
            {
                // The code is a resource key, which HandleException turns into the alert text.
                throw new BusinessException("SM_MessageCenter_RecieverIsNotNull");
            }
            // Only the mail channel has an extra check; SMS, internal message and work circle are
            // not checked here.
            if (voucherMessageRuleDTO.Mail)
            {
                //工作圈
                if (Request.QueryString["isWF"] != "1")
                {
                    //工作圈
                    bool mailIsNull = true;
                    // The e-mail check runs only when no linked receivers are selected and this is
                    // not the work-circle page. In that case at least one grid receiver must have
                    // an e-mail address.
                    if(string.IsNullOrEmpty(voucherMessageRuleDTO.AssociateReceiver))
                    {
                        // The loop keeps going after the first address, which does not change the
                        // result, since one non-empty Email is enough.
                        foreach (MessageReceiversDTO dto in voucherMessageRuleDTO.MessageReceiversDTOs)
                        {
                            if (!string.IsNullOrEmpty(dto.Email))
                            {
                                mailIsNull = false;
                            }
                        }
                        if (mailIsNull)
                        {
                            // Thrown only when no linked receiver is ticked and no grid receiver
                            // has an e-mail address.
                            throw new BusinessException("SM_MessageCenter_EmailAllNull");
                        }
                    }                    
                }

            }
        }

        /// <summary>
        /// Builds the rule's single send-time entry and the send string from the state, auditor and
        /// voucherCode query values.
        /// </summary>
        private void GetSendTime()
        {
            string strState = Request.QueryString["state"];
            string auditor = Request.QueryString["auditor"];
            string voucherCode = Request.QueryString["voucherCode"];
            //审核状态：保存（0）,审核(1),弃审(2),关闭(3),重启(4)
            EnumItem enumItem = null;
            string strAction = string.Empty;
            // Example: state "SAVE" gives Save and enum item "953"; a missing state, or any other
            // value such as "audit", gives Audit and "952".
            if (string.Equals(strState, "save", StringComparison.OrdinalIgnoreCase))
            {
                sendState = SendState.Save;
                strAction = "Save";
                // GetEnumItem caches by ID, so repeated lookups of the same ID in one page
                // instance ask the service once.
                enumItem = GetEnumItem("953");//保存
            }
            else
            {
                sendState = SendState.Audit;
                strAction = "Audit";
                enumItem = GetEnumItem("952");//审核
            }

            // The work-circle page swaps the enum item to "1520" but keeps strAction from the
            // state value, and its send string gets no ";ByManual:1".
            if (Request.QueryString["IsWF"] == "1")
            { 
                //工作圈
                enumItem = GetEnumItem("1520");
            }else{
                // FormatStr is an instance field and is appended to on each call. A second call in
                // the same page instance would add ";ByManual:1" twice.
                FormatStr = FormatStr + ";ByManual:1";
            }

            // enumItem must be non-null here; a null lookup result throws on Id.
            string sendTimeId = enumItem.Id.ToString();
            // FormatStr keeps "{0}" as a literal argument so the voucher ID can be filled in later
            // by RegisterMessageRule. Example:
            // "VoucherID:{0};SendTimeID:952;ActionState:Audit;VoucherCode:X;ByManual:1".
            // Reordering the placeholders would break that second Format call.
            formatStr = String.Format(FormatStr, "{0}", sendTimeId, strAction, voucherCode);
            if (!string.IsNullOrEmpty(auditor))
            {
                // Example: auditor "u1" turns "...;ByManual:1" into "...;ByManual:1;Auditor:u1",
                // placed after the voucher code and any ByManual part.
                formatStr = formatStr + ";Auditor:" + auditor;
            }
            //发送时间
            VoucherMessageSendTimeDTO voucherMessageSendTimeDTO = new VoucherMessageSendTimeDTO();
            // The new entry is marked New and points at the rule through IdSM_VoucherMessageRule.
            voucherMessageSendTimeDTO.Status = DTOStatus.New;
            voucherMessageSendTimeDTO.SendTime = enumItem;
            // Any existing send times are cleared, so the rule always has exactly one send time.
            voucherMessageSendTimeDTO.IdSM_VoucherMessageRule = voucherMessageRuleDTO.ID;

            // A rule without a list gets a new one; a rule with one has it emptied before the
            // single entry is added.
            if (voucherMessageRuleDTO.VoucherMessageSendTimeDTOs == null)
            {
                voucherMessageRuleDTO.VoucherMessageSendTimeDTOs = new List<VoucherMessageSendTimeDTO>();
            }
            else
            {
                voucherMessageRuleDTO.VoucherMessageSendTimeDTOs.Clear();
            }

            voucherMessageRuleDTO.VoucherMessageSendTimeDTOs.Add(voucherMessageSendTimeDTO);
        }

        /// <summary>
        /// Chooses the rule object and fills its base fields from the form: message type, name,
        /// message object, template, category and owner.
        /// </summary>
        private void LoadBaseData()
        {
            // A work-circle request without RuleID always starts a fresh rule, so the shared
            // CurrentDTO is never edited in that case. Otherwise the existing rule is reused and
            // its fields are overwritten below.
            if (CurrentDTO == null || (Request.QueryString["IsWF"] == "1" && Request.QueryString["RuleID"] == null))
            {
                voucherMessageRuleDTO = new VoucherMessageRuleDTO();
            }
            else
            {
                voucherMessageRuleDTO = CurrentDTO;
            }

            string idMessageType = this.rdoSendTime.SelectedValue;
            voucherMessageRuleDTO.MessageType = GetEnumItem(idMessageType);

            // On the work-circle page SaveData later overwrites this Name with a GUID.
            voucherMessageRuleDTO.Name = ResourceHelper.GetResourceValue("SM", "SM_MC_VoucherManualSend");
            voucherMessageRuleDTO.IdmessageObject = IdMessageObject;
            // With no template picked, a reused rule keeps its saved Template.
            if (!string.IsNullOrEmpty(rcbSentTemplate.Value))
            {
                voucherMessageRuleDTO.Template = rcbSentTemplate.Value;
            }

            //工作圈
            if (Request.QueryString["IsWF"] == "1")
            {
                // The category is "944" on the work-circle page and "948" for manual sends.
                voucherMessageRuleDTO.Category = GetEnumItem("944");//消息类别：工作流
            }else{
                voucherMessageRuleDTO.Category = GetEnumItem("948");//消息类别：单据手动发送
            }
            //工作圈
            voucherMessageRuleDTO.Iduser = userInfo.UserID;//该手动发送规则属于谁
        }

        /// <summary>
        /// Copies the four channel boxes into the rule; GetSMSTemplate, GetMessageContent and
        /// GetGzqSendContent then act on these flags.
        /// </summary>
        private void LoadSendTypeData()
        {
            voucherMessageRuleDTO.SMS = chkSMS.Checked;
            voucherMessageRuleDTO.Mail = chkMail.Checked;
            voucherMessageRuleDTO.InternalMessage = chkInterMessage.Checked;
            // With the box unticked, Priority is left as it was, so a reused rule keeps its old
            // priority.
            if (chkInterMessage.Checked)
            {
                // The combo's Value is used as an enum item ID.
                voucherMessageRuleDTO.Priority = GetEnumItem(rcbPriority.Value);
            }
            voucherMessageRuleDTO.GZQ = chkGzq.Checked;//发工作圈
        }

        /// <summary>
        /// Fills the rule's SMS template when SMS is on, from the take-once session entry or else
        /// from the object's default template.
        /// </summary>
        private void GetSMSTemplate()
        {
            if (voucherMessageRuleDTO.SMS)
            {
                //如果简易模式界面中有自定义发短信内容，赋值
                string strSMSTemplate = userInfo.DataSource + "_" + userInfo.UserID + "_" + "SMSTemplateDTO";
                // A template the user edited in the dialog is held in session under the key
                // "DataSource_UserID_SMSTemplateDTO". It is used once and then cleared, so the
                // next send falls back to the object's default template.
                if (TPContext.Current.Session[strSMSTemplate] != null)
                {
                    var messageContent = (SMSTemplateDTO)TPContext.Current.Session[strSMSTemplate];
                    voucherMessageRuleDTO.SMSTemplateDTO = messageContent;
                    TPContext.Current.Session[strSMSTemplate] = null;
                    // The early return means a session template keeps its own MessageType; only a
                    // default template gets "944" set below.
                    return;
                }

                var smsTemplateService = ServiceFactory.getService() as ISMSTemplate;
                // This replaces any template a reused rule already had, unlike the work-circle
                // step, which keeps existing content.
                voucherMessageRuleDTO.SMSTemplateDTO = smsTemplateService.FindDtoByObject(voucherMessageRuleDTO.IdmessageObject.ToString());
                if (voucherMessageRuleDTO.SMSTemplateDTO != null && !string.IsNullOrEmpty(voucherMessageRuleDTO.SMSTemplateDTO.SelectFields))
                { 
                    voucherMessageRuleDTO.SMSTemplateDTO.MessageType = GetEnumItem("944");
                }
                else
                {
                    // The default template is accepted only if it has SelectFields. Otherwise
                    // saving stops with a BusinessException that HandleException turns into a
                    // message.
                    throw new BusinessException("SM_MC_SMSTemplateIsNotNull");
                }
            }
        }

        /// <summary>
        /// Fills the rule's internal-message content the same way GetSMSTemplate fills the SMS
        /// template, and its default comes from the same FindDtoByObject call.
        /// </summary>
        private void GetMessageContent()
        {
            if (voucherMessageRuleDTO.InternalMessage)
            {
                //如果简易模式界面中有自定义发短信内容，赋值
                string strSMSTemplate = userInfo.DataSource + "_" + userInfo.UserID + "_" + "MessageContent";
                // This uses the same take-once session pattern as the SMS template, under the key
                // "_MessageContent".
                if (TPContext.Current.Session[strSMSTemplate] != null)
                {
                    var messageContent = (SMSTemplateDTO)TPContext.Current.Session[strSMSTemplate];
                    voucherMessageRuleDTO.MessageContent = messageContent;
                    TPContext.Current.Session[strSMSTemplate] = null;
                    return;
                }
                var smsTemplateService = ServiceFactory.getService() as ISMSTemplate;
                voucherMessageRuleDTO.MessageContent = smsTemplateService.FindDtoByObject(voucherMessageRuleDTO.IdmessageObject.ToString());
                if (voucherMessageRuleDTO.MessageContent != null && !string.IsNullOrEmpty(voucherMessageRuleDTO.MessageContent.SelectFields))
                { 
                    voucherMessageRuleDTO.MessageContent.MessageType = GetEnumItem("944");
                }
                else
                {
                    // The same error code as in the SMS step is thrown, so both failures show the
                    // same alert.
                    throw new BusinessException("SM_MC_SMSTemplateIsNotNull");
                }
            }
        }

        /// <summary>
        /// Builds fresh MessageReceiversDTO objects from the DTOs that gh.GetDtoList returns,
        /// copying only the fields the rule needs; it returns null when gh.GetUFTable has no rows.
        /// </summary>
        private IList<MessageReceiversDTO> GetReceivers()
        {
            // Rows are rebuilt as new DTOs, not reused. Rows marked Delete, and rows with no
            // person, user, member, email or phone, are dropped. An all-blank grid therefore
            // yields an empty list, not null.
            if (gh.GetUFTable().Count > 0)
            {
                List<MessageReceiversDTO> receiverDTOs = gh.GetDtoList<MessageReceiversDTO>();
                IList<MessageReceiversDTO> newReceiverDTOs = new List<MessageReceiversDTO>();
                foreach (MessageReceiversDTO dto in receiverDTOs)
                {
                    // Example: a row with Status Delete is dropped even if it has an e-mail
                    // address; a row with only a Phone value is kept.
                    if (dto.Status != DTOStatus.Delete && (dto.PersonDTO != null || dto.UserDTO != null || dto.MemberDTO != null || !string.IsNullOrEmpty(dto.Email) || !string.IsNullOrEmpty(dto.Phone)))
                    {
                        MessageReceiversDTO newDTO = new MessageReceiversDTO();
                        // Department is copied only when a person is set.
                        if (dto.PersonDTO != null)
                        {
                            newDTO.IdpersonDTO = dto.PersonDTO.ID;
                            newDTO.PersonCode = dto.PersonDTO.Code;
                            newDTO.PersonName = dto.PersonDTO.Name;
                            newDTO.Department = dto.Department;
                        }
                        newDTO.Email = dto.Email;
                        // E-mail and phone are copied as they are, null included.
                        newDTO.Phone = dto.Phone;
                        if (dto.UserDTO != null)
                        {
                            // UserAccount takes the user's Name, and UserName takes the user's
                            // PersonName.
                            newDTO.IduserDTO = dto.UserDTO.ID;
                            newDTO.UserAccount = dto.UserDTO.Name;
                            newDTO.UserName = dto.UserDTO.PersonName;
                        }
                        // The receiver takes the rule's ID and Category. Category was set in
                        // LoadBaseData, so that step must run before this one.
                        newDTO.IdmessageRule = voucherMessageRuleDTO.ID;
                        newDTO.MessageType = voucherMessageRuleDTO.Category;

                        if (dto.MemberDTO != null)
                        {
                            //如果选择的是子对象，保存该对象
                            newDTO.IdMember = dto.MemberDTO.ID;
                        }

                        newReceiverDTOs.Add(newDTO);
                    }
                }
                // The list is returned even when every row was dropped and it is empty.
                return newReceiverDTOs;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Loads the current user's voucher print templates, leaves out those with TemplateType 3
        /// and those listed by GetSumPrintTptIdList, and offers the rest in rcbSentTemplate by
        /// title. When the saved rule's Template equals a kept template's ID, that template is
        /// preselected; a saved ID that was left out shows nothing.
        /// </summary>
        private void LoadPrintTemplate()
        {
            IPrintService printService = ServiceFactory.getService() as IPrintService;
            //获得当前单据模板列表
            IList<PrintTemplateDTO> tptList = printService.GetSelectTemplateList(this.printTemplateName, string.Empty,
                                                                                    TPContext.Current.User.UserID,
                                                                                    "voucher");
            List<EnumItem> ebList = new List<EnumItem>();
            // The list of IDs to leave out is fetched once for all templates, before the loop.
            IList<string> sumPrintTptIdList = GetSumPrintTptIdList(tptList);
            foreach (PrintTemplateDTO dto in tptList)
            {
                //全自动 2017-01-08 打印及报表模板列表中只显示发送类型为含附件的单据模板 
                if (dto.TemplateType != 3 && !sumPrintTptIdList.Contains(dto.ID.ToString()))
                {
                    // Each kept template becomes an EnumItem with the title as its name and the
                    // template ID as its ID.
                    EnumItem item = new EnumItem();
                    item.Name = dto.Title;
                    item.Id = dto.ID.ToString();
                    ebList.Add(item);
                    if (CurrentDTO != null && CurrentDTO.Template == dto.ID.ToString())
                    {
                        rcbSentTemplate.Text = dto.Title;
                        rcbSentTemplate.Value = dto.ID.ToString();
                    }
                }
            }
            // The items are assigned after the loop; when every template is left out, the combo
            // gets an empty list.
            rcbSentTemplate.EnumItems = ebList;
            rcbSentTemplate.EnumName = "PrintTemplate";
        }




        /// <summary>
        /// 获取选中的关联接收人
        /// </summary>
        private void GetAccReceivers()
        {
            StringBuilder builder = new StringBuilder();
            // Items are read in list order, so the joined string follows the order of the check
            // list.
            foreach (ListItem item in chkAssociateReceiver.Items)
            {
                if (item.Selected)
                {
                    // Each selected value is followed by ";". Example: values 934 and 937 give
                    // "934;937;". The work-circle preselection in Page_Load tests this string with
                    // Contains.
                    builder.Append(item.Value + ";");
                }
            }
            voucherMessageRuleDTO.AssociateReceiver = builder.ToString();
        }

        #endregion 数据处理

        #region ajax方法

        /// <summary>
        /// 判断指定菜单单据是否需要审核
        /// </summary>
        /// <param name="menuCode"></param>
        /// <returns></returns>
        [AjaxMethod()]
        [AjaxPreventInjection(true)]
        public bool IsNeedAudit(string menuCode)
        {
            // Any exception from the lookup is swallowed, and an unknown menu code also ends in
            // false, so a failed lookup and a voucher type that needs no audit give the same
            // answer.
            try
            {
                var svc = ServiceFactory.getService() as IVoucherTypeService;
                var dto = svc.FindByCode(menuCode);
                if (dto != null)
                {
                    return dto.IsNeedAudit;
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// 获取短信服务商类型
        /// </summary>
        /// <returns></returns>
        [AjaxMethod()]
        public int GetSmsServiceType()
        {
            var service = ServiceFactory.getService() as IMessageCenterService;
            // The as cast yields null when the settings object is of another type, which leads to
            // the zero below.
            var setting = service.GetSettings(typeof(SMSettings)) as SMSettings;
            if (setting != null)
            {
                // ServiceType is passed on exactly as the settings hold it.
                return setting.ServiceType;
            }

            // Zero is returned when no SMS settings exist.
            return 0;
        }

        /// <summary>
        /// 检查相关设置
        /// </summary>
        /// <param name="strMessageType"></param>
        /// <returns></returns>
        [AjaxMethod()]
        public bool CheckSettings(string strMessageType)
        {
            // Unknown control names fall back to the Mail check, because messageType starts as
            // Mail.
            if (string.IsNullOrEmpty(strMessageType) || strMessageType == "undefine")
            {
                // Example: "undefine" or an empty value returns false without asking the service,
                // while "ChkSMS" is lower-cased below and checks the SMS settings.
                return false;
            }

            IMessageCenterService messageCenterService =
                ServiceFactory.getService() as IMessageCenterService;
            MessageType messageType = MessageType.Mail;
            switch (strMessageType.ToLower())
            {
                case "chkintermessage":
                    messageType = MessageType.InternalMessage;
                    break;
                case "chksms":
                    messageType = MessageType.SMS;
                    break;
                case "chkmail":
                    messageType = MessageType.Mail;
                    break;
            }
            // The chosen channel goes to the service's CheckSettings, and its answer is returned
            // unchanged.
            return messageCenterService.CheckSettings(messageType);
        }

        /// <summary>
        /// 获取对方账套列表
        /// </summary>
        /// <param name="menuCode"></param>
        /// <returns></returns>
        [AjaxMethod()]
        public Dictionary<string, string> GetAccReceiversByMenuCode(string menuCode)
        {
            // Errors and unknown menu codes both yield an empty dictionary rather than an
            // exception.
            try
            { 
                var svc = ServiceFactory.getService() as IVoucherTypeService;
                var dto = svc.FindByCode(menuCode);
                if (dto != null && dto.ID != null)
                {
                    // The voucher type's ID, as a string, is used as the message-object ID for the
                    // lookup.
                    return (ServiceFactory.getService() as IVoucherMessageRule).GetAccReceiversByMsgObjId(dto.ID.ToString());
                }
            }
            catch { }
            return new Dictionary<string, string>();
        }


        /// <summary>
        /// Returns the service's number unchanged; this page does not interpret it.
        /// </summary>
        [AjaxMethod()]
        public int IsOpenGzqOrStart()
        {
            var service = ServiceFactory.getService() as ISearchMessageRule;
            return service.IsOpenGzqOrStart();
        }

        #endregion ajax方法

        #region 消息处理

        /// <summary>
        /// Registers a PageAlertNoClose call as a startup script; HandleException uses it for
        /// business errors.
        /// </summary>
        private void MessageAlertWithNoClose(string message)
        {
            // The message is put into script without escaping, so callers must remove quotes and
            // line breaks first, as HandleException does.
            lblShow.Text = "PageAlertNoClose('" + message + "');";
            // The key is always the empty string, so with the same type only the first script
            // registered in a request is kept.
            this.ClientScript.RegisterStartupScript(this.GetType(), string.Empty, lblShow.Text);
        }

        private void MessageAlert(string message)
        {
            // PageAlert is used both for the success message after sending and for non-business
            // errors.
            lblShow.Text = "PageAlert('" + message + "');";
            this.ClientScript.RegisterStartupScript(this.GetType(), string.Empty, lblShow.Text);
        }

        #endregion 消息处理

        #region 工具方法

        /// <summary>
        /// Results are cached per page instance. A null result from the service is cached too, so
        /// it is not looked up again.
        /// </summary>
        private EnumItem GetEnumItem(string idEnumItem)
        {
            // Example: the first call with "953" asks enumService and stores the result; a second
            // call with "953" returns the stored item.
            EnumItem enumItem;
            if (enumItemCache.TryGetValue(idEnumItem,out enumItem))
            {
                return enumItem;
            }
            else
            {
                // The assignment expression both stores the looked-up item in the cache and
                // returns it.
                return (enumItemCache[idEnumItem] = enumService.getEnumItem(idEnumItem));
            }
        }

        /// <summary>
        /// Delegates to IVoucherMessageRule.GetSumPrintTptIdList; LoadPrintTemplate leaves out any
        /// template whose ID string is in the result.
        /// </summary>
        private IList<string> GetSumPrintTptIdList(IList<PrintTemplateDTO> tptList)
        {
            var messageRuleService = ServiceFactory.getService() as IVoucherMessageRule;
            return messageRuleService.GetSumPrintTptIdList(tptList);
        }

        /// <summary>
        /// Converts a VListItem from session back into a ListItem for the check list, copying text,
        /// value and both flags; a null item gives null.
        /// </summary>
        public ListItem GetListItem(VListItem item)
        {
            if (item == null)
            {
                return null ;
            }

            return new ListItem()
            {
                Text = item.Text,
                Value = item.Value,
                Enabled = item.Enabled,
                Selected = item.Selected
            };
        }

        /// <summary>
        /// Converts a ListItem into the VListItem that Page_Load stores under "nextLevelAuditor";
        /// GetListItem reverses it on later loads.
        /// </summary>
        public VListItem GetVListItem(ListItem item)
        {
            if (item == null)
            {
                return null;
            }

            return new VListItem()
            {
                Text = item.Text,
                Value = item.Value,
                Enabled = item.Enabled,
                Selected = item.Selected
            };
        }

        #endregion 工具方法

        /// <summary>
        /// Returns the same btnOK field that Page_Load changes through this property.
        /// </summary>
        public Button BtnOK
        {
            get
            {
                return btnOK;
            }
        }

        /// <summary>
        /// Null getters for ChkControlSendNum, TxtMessageCode, TxtMessageName and TxtSendNum; none
        /// of these controls exist among the page's fields.
        /// </summary>
        public HtmlInputCheckBox ChkControlSendNum
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the check box whose state LoadSendTypeData reads into the rule's InternalMessage
        /// flag.
        /// </summary>
        public CheckBox ChkInterMessage
        {
            get
            {
                return chkInterMessage;
            }
        }

        public CheckBox ChkMail
        {
            get
            {
                return chkMail;
            }
        }

        public CheckBox ChkSMS
        {
            get
            {
                return chkSMS;
            }
        }

        public Ufida.T.EAP.WebControls.RefComboBox RcbPriority
        {
            get
            {
                return rcbPriority;
            }
        }

        public TextBox TxtMessageCode
        {
            get
            {
                return null;
            }
        }

        public TextBox TxtMessageName
        {
            get
            {
                return null;
            }
        }

        public TextBox TxtSendNum
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Explicit implementation, so SendTimeControl is reachable only through the
        /// IMessageCenterControl type; it returns the base class's control, not rdoSendTime.
        /// </summary>
        HtmlInputButton IMessageCenterControl.SendTimeControl
        {
            get
            {
                return base.SendTimeControl;
            }
        }
    }
}
