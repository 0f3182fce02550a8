/*
 * Lets a logged-in user email a report by hand. The page builds its form controls in code, sends
 * localized texts to the client, and exposes Ajax methods for sending, checking settings, managing
 * attachments and reading the user id. A send goes through btnOK_Click: when the posted dtoState
 * is "true", GetDTOData fills reportManualSendRuleDTO and oldDtoId from the form, query string and
 * receiver grid; ValidateData then checks the email settings and SaveData stores the rule.
 * SendEmailMessage then mails every receiver that has an address, with the attachments stored
 * under an association id. Failures become client alert scripts, and the session key
 * "idMessageRule" carries the rule id across postbacks.
 */
using System;
using System.Collections.Generic;
using Lanmeria.EAP.RWS.Base;
using Ufida.T.BAP.Base.MessageCenter;
using Ufida.T.BAP.Utilits;
using Ufida.T.BAP.Web.ExceptionHandler;
using Ufida.T.DI.UIP;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.MessageCenter.DTO;
using Ufida.T.EAP.MessageCenter.Interface;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.UIP.Base.Utility;
using Ufida.T.EAP.VoucherExt.DTO;
using Ufida.T.EAP.VoucherExt.Interface;
using Ufida.T.IA.BackWebCommon;
using Ufida.T.SM.IA.DTO;
using Ufida.T.SM.MessageCenter.DTO;
using Ufida.T.SM.MessageCenter.Interface;
using Ufida.T.SM.UIP;
using Ufida.T.SM.UIP.Base;
using Ufida.T.SM.UIP.Base.Utility;
using Ufida.T.SM.UIP.Util;
using Ufida.T.UIP.SM.MessageCenter;

namespace Lanmeria.EAP.RWS.UIP.SM.MessageCenter
{
    /// <summary>
    /// AjaxPro publishes the [AjaxMethod] members of this class to client script under the
    /// namespace "ReportManualSendRule".
    /// </summary>
    [AjaxPro.AjaxNamespace("ReportManualSendRule")]
    public class ReportManualSendRule : ReportManualSendController, IMessageCenterControl
    {

        #region Properties
        /// <summary>
        /// Most IMessageCenterControl members in this block return null because the page has no
        /// such control, so code using them through the interface must handle null; only
        /// GridContainer, SendTimeControl and BtnOK return real controls.
        /// </summary>
        public Ufida.T.EAP.WebControls.RefComboBox MessageObjectControl { get { return null; } }
        public Ufida.T.EAP.WebControls.RefComboBox MessageTypeControl { get { return null; } }
        public string MessageTypeEnum { get { return null; } }
        public Ufida.T.EAP.WebControls.RefComboBox PriorityControl { get { return null; } }
        public Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton SearchOptionControl { get { return null; } }
        public Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton SetSMSTemplateControl { get { return null; } }

        public Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBoxList AccReceiversControl { get { return null; } }
        public Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl AccReceiversContainer { get { return null; } }
        /// <summary>
        /// The receiver grid is hosted in divOtherReceiver, which Page_PreLoad sizes to 660px.
        /// </summary>
        public Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl GridContainer { get { return this.divOtherReceiver; } }

        /// <summary>
        /// The explicit interface member passes the base class's send-time control through
        /// unchanged.
        /// </summary>
        Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton IMessageCenterControl.SendTimeControl { get { return base.SendTimeControl; } }

        public Lanmeria.EAP.TSystem.Web.UI.WebControls.Button BtnOK { get { return this.btnOK; } }
        public Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputCheckBox ChkControlSendNum { get { return null; } }
        public Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox ChkInterMessage { get { return null; } }
        public Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox ChkMail { get { return null; } }
        public Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox ChkSMS { get { return null; } }
        public Ufida.T.EAP.WebControls.RefComboBox RcbPriority { get { return null; } }
        public Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox TxtMessageCode { get { return null; } }
        public Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox TxtMessageName { get { return null; } }
        public Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox TxtSendNum { get { return null; } }

        /// <summary>
        /// 合作伙伴ID
        /// </summary>
        public string PartnerId { get; set; }

        /// <summary>
        /// 单据日期
        /// </summary>
        private string detailVoucherDate;

        /// <summary>
        /// 单据日期
        /// </summary>
        public string DetailVoucherDate
        {
            get
            {
                return this.detailVoucherDate;
            }
            set
            {
                this.detailVoucherDate = value;
            }
        }

        /// <summary>
        /// 当前DTO
        /// </summary>
        private ReportManualSendRuleDTO reportManualSendRuleDTO;

        /// <summary>
        /// 当前登录用户信息
        /// </summary>
        private Ufida.T.EAP.DataStruct.Context.UserInfo userInfo;

        /// <summary>
        /// Holds the rule ID as text, captured in LoadBaseData. It stays empty in any request where
        /// LoadBaseData did not run. SendEmailMessage treats blank as a new send and then keys
        /// attachments by user id instead of rule id.
        /// </summary>
        private string oldDtoId = string.Empty;

        #endregion

        #region 构造函数
        /// <summary>
        /// Controls are created in code with fixed IDs, so posted values such as
        /// Request.Form["dtoState"] and client scripts can find them by those names.
        /// </summary>
        public ReportManualSendRule()
        {
            lblShow = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "lblShow" };
            // Starts as "false". btnOK_Click rebuilds, validates and saves the DTO only when the
            // posted value of this field is exactly "true".
            dtoState = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputText { ID = "dtoState", Value = "false" };
            divOtherReceiver = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("div") { ID = "divOtherReceiver" };
            Literal5 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal { ID = "Literal5" };
            Literal10 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal { ID = "Literal10" };
            txtSendTitle = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "txtSendTitle", MaxLength = 254, TabIndex = 2, Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("600px") };
            Img1 = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlImage { ID = "Img1", Src = "../img/alarm.gif" };
            Literal14 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal { ID = "Literal14" };
            txtSendText = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox { ID = "txtSendText", TextMode = Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBoxMode.MultiLine, Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("600px"), TabIndex = 3 };
            Literal15 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal { ID = "Literal15" };
            btnRefTemplate = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton { ID = "btnRefTemplate" };
            Literal2 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal { ID = "Literal2" };
            btnMail = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton { ID = "btnMail" };
            // The button calls the client function OnSaving first; if that returns false, the
            // click goes no further.
            btnOK = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button { ID = "btnOK", OnClientClick = " return OnSaving();" };
            Button1 = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton { ID = "Button1" };
        }
        #endregion

        #region Page_PreLoad
        /// <summary>
        /// Adds each control to the page in a fixed order and fills the labels and button captions
        /// from the "SM" resource file; Img1 is added but hidden with display:none.
        /// </summary>
        protected override void Page_PreLoad()
        {
            #region webform


            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { lblShow });
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { dtoState });
            this.divOtherReceiver.AddStyle("width: 660px; margin-left: 8px;");
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { divOtherReceiver });
            Literal5.Text = GetGlobalResourceObject("SM", "MC_Receiver");
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { Literal5 });
            Literal10.Text = GetGlobalResourceObject("SM", "SM_MC_SendContent");
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { Literal10 });
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { txtSendTitle });
            this.Img1.AddStyle(" display:none;");
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { Img1 });
            Literal14.Text = GetGlobalResourceObject("SM", "SM_MC_SendTitle");
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { Literal14 });
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { txtSendText });
            Literal15.Text = GetGlobalResourceObject("SM", "SM_MC_SendText");
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { Literal15 });
            this.btnRefTemplate.Attributes["class"] = "btn_normal";
            this.btnRefTemplate.Value = GetGlobalResourceObject("SM", "SM_MC_RefTemplate");
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { btnRefTemplate });
            Literal2.Text = GetGlobalResourceObject("SM", "SM_MessageCenter_ReportTips");
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { Literal2 });
            this.btnMail.Attributes["class"] = "btn_normal";
            this.btnMail.Value = GetGlobalResourceObject("SM", "SM_MessageCenter_AttachmentUpload");
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { btnMail });
            this.btnOK.Attributes["class"] = "btn_normal big";
            this.btnOK.Text = GetGlobalResourceObject("SM", "SM_MessageCenter_Send");
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { btnOK });
            this.Button1.Attributes["class"] = "btn_normal  big";
            this.Button1.Value = GetGlobalResourceObject("SM", "MC_CommonCancel");
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { Button1 });

            #endregion
        }
        #endregion

        #region Page_LoadComplete
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            // Client markup holds placeholder ids, and each ReplaceTextResult swaps one
            // placeholder for text; here the rule id is sent the same way.
            context.AddResults(
                new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult
                {
                    Id = "IdMessageRule",
                    Text = this.IdMessageRule
                });

            #region 错误信息
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources.SM.MC_Text_Tips", Text = GetGlobalResourceObject("SM", "MC_Text_Tips") }); context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources.SM.MC_MessageObjectNotNull", Text = GetGlobalResourceObject("SM", "MC_MessageObjectNotNull") }); context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources.SM.MC_Common_Information", Text = GetGlobalResourceObject("SM", "MC_Common_Information") }); context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources.UA.UASessionException", Text = GetGlobalResourceObject("UA", "UASessionException") }); context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_SendSuccess", Text = GetGlobalResourceObject("SM", "SM_MessageCenter_SendSuccess") }); context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_MessageTemplate", Text = GetGlobalResourceObject("SM", "SM_MessageCenter_MessageTemplate") }); context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_RecieverIsNotNull", Text = GetGlobalResourceObject("SM", "SM_MessageCenter_RecieverIsNotNull") }); context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_SubjectNotNull", Text = GetGlobalResourceObject("SM", "SM_MessageCenter_SubjectNotNull") }); context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources.SM.SM_AllEmailNotNull", Text = GetGlobalResourceObject("SM", "SM_AllEmailNotNull") }); context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_IsExitEmailSend", Text = GetGlobalResourceObject("SM", "SM_MessageCenter_IsExitEmailSend") }); context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_NoConnectionConfig", Text = GetGlobalResourceObject("SM", "SM_MessageCenter_NoConnectionConfig") }); context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_InValidPDFFile", Text = GetGlobalResourceObject("SM", "SM_MessageCenter_InValidPDFFile") }); context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_InValidExcelFile", Text = GetGlobalResourceObject("SM", "SM_MessageCenter_InValidExcelFile") }); context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_SendTypeIsNull", Text = GetGlobalResourceObject("SM", "SM_MessageCenter_SendTypeIsNull") }); context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources.SM.SM_MC_EmailNoConnectionConfig", Text = GetGlobalResourceObject("SM", "SM_MC_EmailNoConnectionConfig") });context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_SendTextRang", Text = GetGlobalResourceObject("SM", "SM_MessageCenter_SendTextRang") }); context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_BodyAndAttachmentIsNull", Text = GetGlobalResourceObject("SM", "SM_MessageCenter_BodyAndAttachmentIsNull") }); context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_MailAddressIsNotValid", Text = GetGlobalResourceObject("SM", "SM_MessageCenter_MailAddressIsNotValid") }); 
            #endregion
            // The base handler runs after every result has been added.
            base.Page_LoadComplete(context);
        }
        #endregion

        #region Page_Load
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // CardHelper is registered for Ajax before Run processes the page.
                AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(CardHelper));
                Run(this.Page, null);


                #region
                //加载帮助使用的JS
                Ufida.T.UIP.Util.HelpControl.PutContainer(this.Form, System.Web.HttpContext.Current.Request.Url.ToString());
                #endregion

                new Ufida.T.SM.UIP.Base.BasePage().RegCtlCss(this);
                AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(ReportManualSendRule));

                // On the first request only, DTO data is loaded and the current rule id is kept in
                // the session for later postbacks.
                if (!IsPostBack)
                {
                    if (this.CurrentDTO != null)
                    {
                        this.LoadDTOData();

                    }
                    TPContext.Current.Session["idMessageRule"] = this.IdMessageRule;
                }
                // On a postback with no rule id, the id saved on first load is used. For example,
                // a first load with id "A" followed by a postback that lost it restores "A"; with
                // nothing in the session the id becomes an empty string rather than null.
                if (string.IsNullOrEmpty(IdMessageRule))
                {
                    if (TPContext.Current.Session["idMessageRule"] != null)
                    {
                        IdMessageRule = TPContext.Current.Session["idMessageRule"].ToString();
                    }
                    else
                    {
                        IdMessageRule = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error while loading is shown on the page instead of being rethrown.
                ExceptionHandlerEngine.RenderPageMessage(ex, this.Page);
            }
        }
        #endregion

        #region LoadDTOData
        private void LoadDTOData()
        {
        }
        #endregion

        #region btnOK_Click
        /// <summary>
        /// Ajax entry point. ProcessPostData runs the overload below with the posted data, and the
        /// returned context carries the queued client scripts and, on failure, the exception
        /// message.
        /// </summary>
        [AjaxPro.AjaxMethod()]
        public Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext btnOK_Click()
        {

            Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context = this.ProcessPostData(ctx =>
            {
                btnOK_Click(ctx);
            });

            return context;

        }
        /// <summary>
        /// The order of steps matters. GetDTOData must run first because ValidateData, SaveData and
        /// SendMessage all read reportManualSendRuleDTO. A throw at any step skips the steps after
        /// it, so a missing email configuration prevents both saving and sending. When dtoState is
        /// not "true", the code goes straight to SendMessage, which falls back to CurrentDTO.
        /// </summary>
        protected Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext btnOK_Click(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            try
            {
                if (Request.Form["dtoState"] == "true")
                {
                    this.GetDTOData();
                    this.ValidateData();
                    SaveData();
                }
                SendMessage();

                // The success alert is queued only if SendMessage returned without throwing.
                MessageAlert(ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_SendSuccess"));

            }
            catch (Exception ex)
            {
                // HandleException queues a localized alert, while context.Message receives the raw
                // exception text.
                this.HandleException(ex);
                context.Message = ex.Message;
            }
            // The registered scripts are returned on both success and failure, so the client can
            // run whichever alert was queued.
            context.Data = this.Page.ClientScript.Scripts;
            return context;
        }
        #endregion

        #region HandleException
        /// <summary>
        /// Turns an exception into a client alert. For a BusinessException, its ErrorCode is looked
        /// up as an "SM" resource key and shown in an alert that stays open. A RemotingException
        /// that has an inner exception is handled as that inner exception, recursively. Any other
        /// message is cleaned and shown with MessageAlert.
        /// </summary>
        private void HandleException(Exception ex)
        {
            string msg = string.Empty;

            if (ex is BusinessException)
            {
                msg = ResourceHelper.GetResourceValue("SM", ((BusinessException)ex).ErrorCode);
                this.MessageAlertWithNoClose(msg);
            }
            else
            {
                if (ex is System.Runtime.Remoting.RemotingException)
                {
                    if (ex.InnerException != null)
                    {
                        this.HandleException(ex.InnerException);
                        return;
                    }
                    // Newlines and both quote marks are stripped because the text is placed inside
                    // a single-quoted script string by MessageAlert; for example "Can't send\r\n"
                    // becomes "Cant send".
                    msg = ex.Message.Replace("\n", string.Empty).Replace("\r", string.Empty).Replace("'", string.Empty).Replace("\"", string.Empty);
                }
                else
                {
                    msg = ex.Message.Replace("\n", string.Empty).Replace("\r", string.Empty).Replace("'", string.Empty).Replace("\"", string.Empty);
                }
                this.MessageAlert(msg);
            }
        }
        #endregion

        #region SaveData
        /// <summary>
        /// An existing rule (CurrentDTO present) goes to CreateBeforeDelete, a new one to Create;
        /// both receive the DTO that GetDTOData filled.
        /// </summary>
        private void SaveData()
        {
            if (this.CurrentDTO != null)
            {
                reportManualSendService.CreateBeforeDelete(reportManualSendRuleDTO);
            }
            else
            {
                reportManualSendService.Create(reportManualSendRuleDTO);
            }
        }
        #endregion

        #region ValidateData
        /// <summary>
        /// Only the email connection settings are checked. A failure throws a code that
        /// HandleException resolves as an "SM" resource key.
        /// </summary>
        private void ValidateData()
        {
            IMessageCenterService service = ServiceFactory.getService() as IMessageCenterService;
            if (!service.CheckSettings(MessageType.EMAIL))
            {
                throw new BusinessException("SM_MC_EmailNoConnectionConfig");
            }
        }

        #endregion

        #region GetDTOData
        /// <summary>
        /// LoadBaseData must come first, because GetReceivers stamps each receiver with the DTO's
        /// ID and writes into its receiver list.
        /// </summary>
        private void GetDTOData()
        {
            this.LoadBaseData();
            this.GetReceivers();
        }


        /// <summary>
        /// 取节点属性
        /// </summary>
        private void LoadBaseData()
        {
            // Without a CurrentDTO, a new DTO is created with the page's rule id. Otherwise the
            // CurrentDTO instance itself is reused, so every assignment below changes that object.
            if (this.CurrentDTO == null)
            {
                reportManualSendRuleDTO = new ReportManualSendRuleDTO();
                reportManualSendRuleDTO.ID = IdMessageRule;
            }
            else
            {
                reportManualSendRuleDTO = this.CurrentDTO;
            }

            // The ID is kept as text so SendEmailMessage can build the attachment association id
            // from it.
            this.oldDtoId = reportManualSendRuleDTO.ID.ToString();

            // Code and Name come from the query-string values menuCode and rptName, not from
            // posted form fields.
            reportManualSendRuleDTO.Code = Request.QueryString["menuCode"];
            reportManualSendRuleDTO.Name = Request.QueryString["rptName"];
            reportManualSendRuleDTO.Subject = txtSendTitle.Text.Trim();
            // The stored Body goes through SMHelper.SerializeString, whereas the email sent in
            // SendEmailMessage uses the plain trimmed text.
            reportManualSendRuleDTO.Body = SMHelper.SerializeString(txtSendText.Text.Trim());
            userInfo = TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;
            // A user who is not logged in gets a SessionException, so nothing is saved or sent.
            if (userInfo.IsLogin)
            {
                reportManualSendRuleDTO.IduserDTO = userInfo.UserID;
            }
            else
            {
                throw new Ufida.T.EAP.ErrorInfo.SessionException();
            }

        }

        /// <summary>
        /// 获取表格数据消息
        /// </summary>
        private void GetReceivers()
        {

            // When the grid has rows, the receiver list is rebuilt from them; with an empty grid,
            // the DTO's existing receiver list is cleared instead.
            if (this.gh.GetUFTable().Count > 0)
            {
                List<MessageReceiversDTO> list = gh.GetDtoList<MessageReceiversDTO>();
                IList<MessageReceiversDTO> receiversList = new List<MessageReceiversDTO>();
                foreach (MessageReceiversDTO mDto in list)
                {
                    // Rows marked Deleted are skipped, and so are rows with no person, no user, no
                    // email and no phone. For example, three rows with one deleted and one blank
                    // give one receiver.
                    if (mDto.Status == Ufida.T.EAP.Domains.DTOStatus.Deleted)
                        continue;
                    if (mDto.PersonDTO == null && mDto.UserDTO == null && string.IsNullOrEmpty(mDto.Email) && string.IsNullOrEmpty(mDto.Phone))
                        continue;
                    // Each grid row is copied into a new DTO rather than added directly.
                    // Department is copied only when a person is set, and the user account and
                    // name only when a user is set.
                    MessageReceiversDTO messageReceiversDTO = new MessageReceiversDTO();
                    if (mDto.PersonDTO != null)
                    {
                        messageReceiversDTO.IdpersonDTO = mDto.PersonDTO.ID;
                        messageReceiversDTO.PersonCode = mDto.PersonDTO.Code;
                        messageReceiversDTO.PersonName = mDto.PersonDTO.Name;
                        messageReceiversDTO.Department = mDto.Department;

                    }
                    messageReceiversDTO.Email = mDto.Email;
                    messageReceiversDTO.Phone = mDto.Phone;
                    if (mDto.UserDTO != null)
                    {
                        messageReceiversDTO.IduserDTO = mDto.UserDTO.ID;
                        messageReceiversDTO.UserAccount = mDto.UserDTO.Name;
                        messageReceiversDTO.UserName = mDto.UserDTO.PersonName;
                    }

                    messageReceiversDTO.IdmessageRule = reportManualSendRuleDTO.ID;
                    messageReceiversDTO.MessageType = enumService.getEnumItem("949"); //默认在页面显示的
                    receiversList.Add(messageReceiversDTO);
                }
                // The DTO's receiver list is replaced as a whole by the filtered list.
                reportManualSendRuleDTO.MessageReceiversDTOs = receiversList;
            }
            else
            {
                this.reportManualSendRuleDTO.MessageReceiversDTOs.Clear();
            }


        }

        #endregion

        #region SendMessage
        private void SendMessage()
        {
            // The DTO built in this request is used when present, otherwise CurrentDTO. With
            // neither, the method returns without sending, and btnOK_Click still queues the
            // success alert.
            if (reportManualSendRuleDTO == null)
            {
                if (this.CurrentDTO != null)
                {
                    reportManualSendRuleDTO = this.CurrentDTO;
                }
                else
                {
                    return;
                }
            }

            this.SendEmailMessage();

        }

        /// <summary>
        /// 发送email
        /// </summary>
        private void SendEmailMessage()
        {
            // The same fallback is repeated so this method also works when called on its own.
            if (this.reportManualSendRuleDTO == null)
            {
                if (this.CurrentDTO != null)
                {
                    this.reportManualSendRuleDTO = this.CurrentDTO;
                }
                else
                {
                    return;
                }
            }

            // Subject and body are read from the posted text boxes, so even when the DTO comes
            // from CurrentDTO, the email text is what the user typed.
            UFMessage messageDTO = new UFMessage();
            messageDTO.Type = MessageType.EMAIL;
            messageDTO.Subject = txtSendTitle.Text.Trim();
            messageDTO.Body = txtSendText.Text.Trim();
            bool isAllNoEmail = true;
            // Only receivers with a non-empty Email become recipients, with PersonName as the
            // display name (null when the row had no person). If no receiver has an address,
            // SM_AllEmailNotNull is thrown before attachments are read or anything is sent.
            foreach (MessageReceiversDTO receiversDTO in this.reportManualSendRuleDTO.MessageReceiversDTOs)
            {
                if (!string.IsNullOrEmpty(receiversDTO.Email))
                {
                    MessageAddress to = new MessageAddress();
                    to.Address = receiversDTO.Email;
                    to.DisplayName = receiversDTO.PersonName;
                    messageDTO.To.Add(to);
                    isAllNoEmail = false;
                }

            }
            if (isAllNoEmail)
            {
                throw new BusinessException("SM_AllEmailNotNull");
            }

            IAttachmentService ias = ServiceFactory.getService() as IAttachmentService;
            // Attachments are looked up under "ReportManualSendMsg_" plus either the user id and
            // "_-1" (blank oldDtoId) or oldDtoId. For example, user "u1" with no rule gives
            // "ReportManualSendMsg_u1_-1", and rule "42" gives "ReportManualSendMsg_42". GetUserId
            // throws if the session has no logged-in user.
            string assID = "ReportManualSendMsg_";
            if (string.IsNullOrWhiteSpace(this.oldDtoId))//新增的单据，根据用户ID+报表标识  进行锁定
                assID = assID + GetUserId() + "_-1";

            else
            {
                assID += this.oldDtoId;
            }
            IList<AttachmentInfo> attachmentInfoList = ias.GetAttachmentListByAssociateID(assID);
            // Null entries are skipped. Name and UploadPath are set on each attachment from the
            // stored record before it is added to the message.
            foreach (AttachmentInfo item in attachmentInfoList)
            {
                if (item == null)
                    continue;
                Attachment attach = GetAttachment(item);
                attach.Name = item.FileName;
                attach.UploadPath = item.UploadPath;
                messageDTO.Attachments.Add(attach);
            }
            // The message goes through the asynchronous message-center service.
            var srv = ServiceFactory.getAyncService(null) as IMessageCenterService;
            srv.SendMessage(messageDTO);
            //发送成功后，起更新到新ASSOCIATEID的作用
            string newAssID = "ReportManualSendMsg_" + this.reportManualSendRuleDTO.ID.ToString();
            // Runs only after SendMessage returned. It moves the attachments from the lookup key
            // to "ReportManualSendMsg_" plus the rule ID, so files uploaded under the temporary
            // user key stay with the rule afterwards.
            ias.UpdateAssociateID(assID, newAssID);


        }

        /// <summary>
        /// Returns null for null input. When the upload path is empty or the file is not on this
        /// server's disk, the content is fetched from the attachment service and the content type
        /// is inferred from the file name; otherwise the attachment is built from the file path.
        /// </summary>
        private Attachment GetAttachment(AttachmentInfo dto)
        {

            if (dto == null)
                return null;
            Attachment attachment = null;
            if (string.IsNullOrEmpty(dto.UploadPath) || !System.IO.File.Exists(dto.UploadPath))
            {
                attachment = new Attachment();
                IAttachmentService ias = ServiceFactory.getService() as IAttachmentService;
                attachment.Content = ias.GetAttachmentFileContent(dto.ID.ToString());

                attachment.ContentType = ContentTypeNames.GetContentType(dto.FileName);
            }
            else
            {
                attachment = new Attachment(dto.UploadPath);
            }
            attachment.Name = dto.FileName;
            return attachment;

        }

        #endregion

        #region CheckSettings
        /// <summary>
        /// Runs the same email-settings check as ValidateData, but returns the result as a bool to
        /// Ajax callers instead of throwing.
        /// </summary>
        [AjaxPro.AjaxMethod()]
        public bool CheckSettings()
        {
            IMessageCenterService service = ServiceFactory.getService() as IMessageCenterService;
            return service.CheckSettings(MessageType.EMAIL);
        }
        #endregion

        #region 附件导入方法
        /// <summary>
        /// Keeps at most one ".xls" attachment under AssociateID and deletes every other
        /// attachment. The first file whose FileType equals ".xls", ignoring case, is kept; every
        /// other file, including later ".xls" files and ".xlsx" files, is deleted. It returns the
        /// deleted names joined by commas, or null when there are no attachments or nothing was
        /// deleted. For example, a.xls, b.pdf and c.xls keep a.xls and return "b.pdf,c.xls".
        /// </summary>
        [AjaxPro.AjaxMethod(), AjaxPro.AjaxPreventInjection(true)]
        public string ValidateAttachments(string AssociateID)
        {
            IAttachmentService ias = ServiceFactory.getService() as IAttachmentService;
            IList<AttachmentInfo> attachmentInfoList = ias.GetAttachmentListByAssociateID(AssociateID);
            System.Text.StringBuilder mStr = new System.Text.StringBuilder();
            if (attachmentInfoList == null || attachmentInfoList.Count < 1)
            {
                return null;
            }
            bool isExist = false;
            foreach (AttachmentInfo fileInfo in attachmentInfoList)
            {


                // string.Compare with ignoreCase true returns 0 only for an exact case-insensitive
                // match, so any other file type, or any file after the first kept ".xls", is
                // deleted here.
                if (string.Compare(".xls", fileInfo.FileType, true) != 0 || isExist)//发布消息的附件只能为一个excel文件
                {
                    if (mStr.Length == 0)
                    {
                        mStr.Append(fileInfo.FileName);
                    }
                    else
                    {
                        mStr.Append("," + fileInfo.FileName);
                    }
                    ias.DeleteAttachment(fileInfo.ID.ToString());//只留一个excel表格 后续删除
                }
                else if (string.Compare(".xls", fileInfo.FileType, true) == 0 && !isExist)
                {
                    isExist = true;
                }
            }
            if (mStr.Length > 0)
            {
                return mStr.ToString();
            }
            return null;
        }

        [AjaxPro.AjaxMethod(), AjaxPro.AjaxPreventInjection(true)]
        public int GetAttachmentsNum(string AssociateID)
        {
            // Returns how many attachments are currently stored under the given association id.
            IAttachmentService ias = ServiceFactory.getService() as IAttachmentService;
            return ias.GetAttachmentListByAssociateID(AssociateID).Count;

        }
        #endregion

        #region GetUserId
        /// <summary>
        /// Throws SessionException when no user is logged in. SendEmailMessage also calls this to
        /// build the temporary attachment key for a new send.
        /// </summary>
        [AjaxPro.AjaxMethod()]
        public string GetUserId()
        {
            Ufida.T.EAP.DataStruct.Context.UserInfo userInfo = (TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo);
            if (!userInfo.IsLogin)
            {
                throw new Ufida.T.EAP.ErrorInfo.SessionException("UserInfo 不存在！");
            }
            return userInfo.UserID;
        }
        #endregion

        #region MessageAlert

        /// <summary>
        /// Control fields created in the constructor and added to the page in Page_PreLoad.
        /// </summary>
        protected Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblShow;
        protected Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputText dtoState;
        protected Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl divOtherReceiver;
        protected Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal Literal5;
        protected Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal Literal10;
        protected Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox txtSendTitle;
        protected Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlImage Img1;
        protected Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal Literal14;
        protected Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox txtSendText;
        protected Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal Literal15;
        protected Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton btnRefTemplate;
        protected Lanmeria.EAP.TSystem.Web.UI.WebControls.Literal Literal2;
        protected Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton btnMail;
        protected Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnOK;
        protected Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton Button1;

        /// <summary>
        /// Wraps the message in a PageAlert('...') call and registers it as a startup script under
        /// the page type with an empty key; lblShow.Text keeps a copy of the same script.
        /// </summary>
        private void MessageAlert(string message)
        {
            lblShow.Text = "PageAlert('" + message + "');";
            this.ClientScript.RegisterStartupScript(this.GetType(), string.Empty, lblShow.Text);
        }
        /// <summary>
        /// Same as MessageAlert but calls PageAlertNoClose; HandleException uses it for
        /// BusinessException messages.
        /// </summary>
        private void MessageAlertWithNoClose(string message)
        {
            lblShow.Text = "PageAlertNoClose('" + message + "');";
            this.ClientScript.RegisterStartupScript(this.GetType(), string.Empty, lblShow.Text);
        }
        #endregion

        /// <summary>
        /// 枚举服务
        /// </summary>
        private Ufida.T.EAP.Interface.IEnumService enumService = ServiceFactory.getService() as Ufida.T.EAP.Interface.IEnumService;

        /// <summary>
        /// 服务
        /// </summary>
        private IReportManualSend reportManualSendService = ServiceFactory.getService() as IReportManualSend;

    }
}
