/*
 * Lets a user edit the text of a message template for a voucher, search or alert message rule,
 * picking bracketed data items from a list built from voucher metadata or report columns. On the
 * first request Page_Load loads the user, sets the title and rights, and finds the template DTO,
 * which comes from session, by id, or by message object and send time. On every request it
 * rebuilds the data-item list and the dictionaries that map each item's display text to a field
 * path or column alias. Saving through the Ajax btnOK_Click turns the bracketed items into
 * aliases, builds the select-field list grouped by header and detail tables, and stores the DTO in
 * session under a key made from data source, user and source. The CheckDetailFormalStr overloads
 * check that braces pair up without nesting, that detail items sit inside one brace pair per
 * table, and that sum items stay outside braces.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ufida.T.UIP.Base;
using Ufida.T.UIP.Util;
using Ufida.T.SM.MessageCenter.Interface;
using Ufida.T.SM.MessageCenter.DTO;
using Ufida.T.SM.Base;
using Ufida.T.SM.UIP;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Command;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.Report.Interface;
using Ufida.T.EAP.Report.DTO;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.SM.VoucherSetting;
using Ufida.T.UIP.ImportExport;
using Ufida.T.BAP.Web.ExceptionHandler;
using Ufida.T.EAP.Graph.Service;
using VoucherItemKeyVlaue = Ufida.T.SM.MessageCenter.DTO.VoucherItemKeyVlaue;
using System.Text.RegularExpressions;
using Ufida.T.EAP.MDD.Common;
using Ufida.T.EAP.SystemObject.Interfaces;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.EAP.NetJoin.Interface;
using Ufida.T.SM.IM.Interface;
using Ufida.T.SM.IM.DTO;
using System.Collections;
using Ufida.T.EAP.Portal.Interface;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.DataBinding;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.RWS.Base.Results;
using Ufida.T.EAP.WF.DTO;
using Ufida.T.EAP.VoucherAttach.Interface;
using Ufida.T.EAP.VoucherAttach.DTO;
using Lanmeria.TP.EAP.Cloud.Interface;
using Ufida.T.EAP.WF.Interface.WebService;
using System.Xml.Linq;
using System.Data;
using SMSTemplateDTO = Ufida.T.AA.DTO.SMSTemplateDTO;
namespace Lanmeria.EAP.RWS.UIP.SM.MessageCenter.SMSTemplate
{
    /// <summary>
    /// 消息模板格式设置页面
    /// </summary>
    [AjaxPro.AjaxNamespace("SMSTemplate")]
    public class SMSTemplate : PageAspx
    {
        /// <summary>
        /// Receives script text that shows a PageAlert when loading data items or the
        /// print-template association fails. The load methods catch their own exceptions and write
        /// the message here instead of letting the exception escape.
        /// </summary>
        private readonly Label lblShow = new Label { ID = "lblShow" };
        private readonly TextBox txtDetail = new TextBox { ID = "txtDetail", TextMode = TextBoxMode.MultiLine, Width = new Unit("225px"), Height = new Unit("127px") };
        /// <summary>
        /// Each ListItem's Text is the bracketed display token the user puts into the template, and
        /// its Value is the field path. Page_Load clears and refills the list on every request.
        /// </summary>
        private readonly ListBox lstDataItem = new ListBox { ID = "lstDataItem", MustRenderHtml = true };
        /// <summary>
        /// Disabled together with the list, the text box and the OK button when IsReadOnly is true.
        /// </summary>
        private readonly HtmlInputButton imgVoucher = new HtmlInputButton { ID = "imgVoucher", Value = ">" };
        /// <summary>
        /// Holds the template text. On save it is trimmed, becomes SubjectTitle and is parsed by
        /// GetFormatStr.
        /// </summary>
        private readonly TextBox txtVoucher = new TextBox { ID = "txtVoucher", TextMode = TextBoxMode.MultiLine, Width = new Unit("225px"), Height = new Unit("270px") };
        private readonly RequiredFieldValidator RequiredFieldValidator2 = new RequiredFieldValidator { ID = "RequiredFieldValidator2" };
        private readonly Literal Literal24 = new Literal { ID = "Literal24", Visible = false };
        private readonly HtmlImage Img3 = new HtmlImage { ID = "Img3", Src = "../../img/alarm.gif" };
        private readonly HtmlImage Img1 = new HtmlImage { ID = "Img1", Src = "../../img/alarm.gif" };
        private readonly HtmlImage Img2 = new HtmlImage { ID = "Img2", Src = "../../img/alarm.gif" };
        private readonly Label lblDetailSend = new Label { ID = "lblDetailSend" };
        /// <summary>
        /// The checkbox and the controls after it make up the detail-send group. They start hidden
        /// and are shown only for voucher templates that contain "{". Checked means every detail
        /// row is sent (SendNum -1).
        /// </summary>
        private readonly HtmlInputCheckBox chkIsAll = new HtmlInputCheckBox { ID = "chkIsAll" };
        private readonly Label lblDetailAll = new Label { ID = "lblDetailAll" };
        private readonly Label lblDetailSendPre = new Label { ID = "lblDetailSendPre" };
        /// <summary>
        /// The number of detail rows to send when chkIsAll is unchecked. MaxLength 3 limits typed
        /// input to three characters, and the text defaults to "1".
        /// </summary>
        private readonly TextBox txtDetailCount = new TextBox { ID = "txtDetailCount", MaxLength = 3, Width = new Unit("25px"), Text = "1" };
        private readonly Label lblDetailSendUnit = new Label { ID = "lblDetailSendUnit" };
        private readonly Button btnOK = new Button { ID = "btnOK", OnClientClick = " return OnSaving();" };
        private readonly HtmlInputButton btnCancel = new HtmlInputButton { ID = "btnCancel" };
        private readonly Label lblDetailNumTip = new Label { ID = "lblDetailNumTip" };
        /// <summary>
        /// The services are resolved through the factory with "as", so each field is null whenever
        /// the factory returns an object that does not implement the interface.
        /// </summary>
        readonly ISMSTemplate smsService = ServiceFactory.getService() as ISMSTemplate;
        readonly IVoucherTypeService voucherTypeService = ServiceFactory.getService() as IVoucherTypeService;
        readonly IEnumService enumService = ServiceFactory.getService() as IEnumService;
        /// <summary>
        /// Maps display text to field path, for example "[Code]" to "SomeDto.Code", or
        /// "SystemInfo.…" for system items. The *DataItem methods fill it by indexer assignment, so
        /// a repeated display text keeps only the last path. GetFormatStr, SetSelectField and the
        /// one-argument CheckDetailFormalStr read it.
        /// </summary>
        private Dictionary<string, string> dicDataItems = new Dictionary<string, string>();
        /// <summary>
        /// Used for search rules only. It maps display text to the alias written into the template,
        /// which is the report column's FieldName, or the system value with "." turned into "_".
        /// </summary>
        private Dictionary<string, string> searchDataItems = new Dictionary<string, string>();
        /// <summary>
        /// The same mapping as searchDataItems, but for alert rules.
        /// </summary>
        private Dictionary<string, string> warningDataItems = new Dictionary<string, string>();
        /// <summary>
        /// Maps a group key, "header" or a detail table's ParentFieldName, to the field paths that
        /// belong to that group. SetSelectField uses it to route each select entry into its header
        /// or detail group.
        /// </summary>
        private Dictionary<string, IList<string>> headerDetailItemDic = new Dictionary<string, IList<string>>();
        /// <summary>
        /// Set by InitDataItem from messageRule. On save it is passed to getEnumItem to fill
        /// MessageType, and it stays empty when the rule is not recognised.
        /// </summary>
        private string idMessageType = string.Empty;
        private string messageObject = string.Empty;
        /// <summary>
        /// Collects "path as alias" entries while GetFormatStr runs. For voucher rules GetFormatStr
        /// then replaces the content with the grouped header/detail form, and btnOK_Click copies
        /// the result into SelectFields.
        /// </summary>
        private StringBuilder selectFields = new StringBuilder();
        /// <summary>
        /// Loaded lazily from TPContext by InitData, GetSMSTemplateDTO and btnOK_Click. Each of
        /// them throws SessionException when the user is not logged in.
        /// </summary>
        private UserInfo userInfo;
        private SMSTemplateDTO dto;
        /// <summary>
        /// Both rights default to true, so when no menuCode is given the page stays editable.
        /// GetPrivilege overwrites them from the auth service.
        /// </summary>
        private bool isHasAdd = true;
        private bool isHasUpdate = true;
        private string menuCode = string.Empty; //权限用
        /// <summary>
        /// The brace strings are the delimiters for detail sections. The validation scan searches
        /// for them, and GetVoucherDataItem offers them as list items.
        /// </summary>
        private readonly string leftkh = "{";
        private readonly string rightkh = "}";
        /// <summary>
        /// Used only by FormatTitle. A non-empty tenant id for the user's org picks one of the two
        /// "gzq" titles.
        /// </summary>
        private ICloudService cs = ServiceFactory.getService() as ICloudService;
        /// <summary>
        /// Builds the page's controls on every request before Page_Load runs, with labels and
        /// tooltips taken from the "SM" resource set. The detail-send controls get display:none
        /// here, and Page_Load shows them again only for voucher templates that contain "{".
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(lblShow);
            AddControls(txtDetail);
            // Wires the list's click and double-click to client functions. The client side uses
            // them to pick a data item or insert it into the template.
            lstDataItem.Attributes["onclick"] = "lstDataItem_OnClick();";
            lstDataItem.Attributes["ondblclick"] = "lstDataItem_OndblClick();";
            AddControls(lstDataItem);
            imgVoucher.Attributes["class"] = "btn_normal";
            AddControls(imgVoucher);
            txtVoucher.ToolTip = this.GetGlobalResourceObject("SM", "SM_MessageCenter_SMSTemplateTxtvoucherMaxLen");
            AddControls(txtVoucher);
            AddControls(RequiredFieldValidator2);
            Literal24.Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_VoucherInfo");
            AddControls(Literal24);
            AddControls(Img3);
            AddControls(Img1);
            Img2.Alt = this.GetGlobalResourceObject("SM", "SM_MessageCenter_SMSTemplateLengthIsError");
            AddControls(Img2);

            lblDetailSend.AddStyle("display:none;margin-left: 4px;");
            lblDetailSend.Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_SMSTemplateDetailSend");
            AddControls(lblDetailSend);
            chkIsAll.AddStyle("display:none;");
            AddControls(chkIsAll);
            lblDetailAll.AddStyle("display:none;");
            lblDetailAll.Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_SMSTemplateDetailSendAll");
            AddControls(lblDetailAll);
            lblDetailSendPre.AddStyle("display:none;");
            lblDetailSendPre.Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_SMSTemplateDetailSendPre");
            AddControls(lblDetailSendPre);
            txtDetailCount.AddStyle("display:none;");
            AddControls(txtDetailCount);
            lblDetailSendUnit.AddStyle("display:none;");
            lblDetailSendUnit.Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_SMSTemplateDetailSendUnit");
            AddControls(lblDetailSendUnit);
            btnOK.Text = this.GetGlobalResourceObject("SM", "MC_CommonOK");
            btnOK.Attributes["class"] = "btn_normal big";
            AddControls(btnOK);
            btnCancel.Value = this.GetGlobalResourceObject("SM", "MC_CommonCancel");
            btnCancel.Attributes["class"] = "btn_normal big";
            AddControls(btnCancel);
            lblDetailNumTip.AddStyle("display:none;");
            lblDetailNumTip.Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_SMSTemplateOnlineTip");
            AddControls(lblDetailNumTip);
        }


        /// <summary>
        /// Queues replacements of placeholder ids with localized text before the base class
        /// finishes the load. Two id forms appear, "Resources:SM,Key" and "Resources.SM.Key", and
        /// each must match the placeholder exactly as written where it is used.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(
                new ReplaceTextResult() { Id = "Resources:SM,SM_MessageCenter_DetailInfo", Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_DetailInfo") });
            context.AddResults(
               new ReplaceTextResult() { Id = "Resources:SM,SM_MessageCenter_SMSTemplateDetailSendCount", Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_SMSTemplateDetailSendCount") });
            context.AddResults(
                new ReplaceTextResult() { Id = "Resources.SM.MC_Common_Information", Text = this.GetGlobalResourceObject("SM", "MC_Common_Information") });
            context.AddResults(
                new ReplaceTextResult() { Id = "Resources.SM.SM_MessageCenter_SMSTemplateIsNull", Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_SMSTemplateIsNull") });
            context.AddResults(
                new ReplaceTextResult() { Id = "Resources.SM.MC_Text_Tips", Text = this.GetGlobalResourceObject("SM", "MC_Text_Tips") });
            context.AddResults(
                new ReplaceTextResult() { Id = "Resources.SM.SM_MessageCenter_SMSTemplateDetailCountRange", Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_SMSTemplateDetailCountRange") });
            context.AddResults(
                new ReplaceTextResult() { Id = "Resources.SM.SM_MessageCenter_SMSTemplateLengthIsError", Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_SMSTemplateLengthIsError") });
            context.AddResults(
               new ReplaceTextResult() { Id = "Resources.SM.MC_SelectDataItem", Text = this.GetGlobalResourceObject("SM", "MC_SelectDataItem") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources:SM,SM_MC_SMSTemplateIsNotNull", Text = this.GetGlobalResourceObject("SM", "SM_MC_SMSTemplateIsNotNull") });
            base.Page_LoadComplete(context);
        }

        private bool IsReadOnly
        {
            get
            {
                // The Action value is compared ordinally and case-sensitively, so only "edit"
                // counts as editing. Example: Action=edit with no Edit right gives true, and no
                // Action with no Add right also gives true.
                bool isEdit = string.Equals(Request.QueryString["Action"], "edit");
                if ((isEdit && !isHasUpdate) || (!isEdit && !isHasAdd))
                {
                    return true;
                }
                return false;
            }

        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Per-request setup: help container, no-cache headers and control CSS run before
                // anything reads the query string.
                Ufida.T.UIP.Util.HelpControl.PutContainer(this.Form, System.Web.HttpContext.Current.Request.Url.ToString());
                MessageCenterHelper.SetNoCachePage();
                new BasePage().RegCtlCss(Page);
                string strType = Request.QueryString["fromSource"];


                // Registers the page type with AjaxPro on every request, so the client can call
                // btnOK_Click and GetCheckDetailFormalStr.
                AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(SMSTemplate));
                RegisterJS();
                if (!IsPostBack)
                {
                    // InitData must run first because it loads userInfo and messageObject.
                    // FormatTitle reads userInfo.OrgId, and GetSMSTemplateDTO and GetPrefix need
                    // the user as well.
                    InitData();
                    this.Title = FormatTitle(strType);
                    SetControlByPrivilege();
                    dto = GetSMSTemplateDTO();

                    if (dto != null)
                    {
                        txtVoucher.Text = dto.SubjectTitle;
                        #region 处理消息规则为单据的明细部分
                        // The detail-send group only applies to voucher rules (compared
                        // case-insensitively), and only when the stored template already has a "{"
                        // detail section.
                        if (string.Compare(Request.QueryString["messageRule"], "VoucherMessageSetting", true) == 0)
                        {
                            if (dto.SubjectTitle.Contains("{"))
                            {
                                lblDetailNumTip.Style.Add(HtmlTextWriterStyle.Display, string.Empty);
                                lblDetailSend.Style.Add(HtmlTextWriterStyle.Display, string.Empty);
                                chkIsAll.Style.Add(HtmlTextWriterStyle.Display, string.Empty);
                                lblDetailAll.Style.Add(HtmlTextWriterStyle.Display, string.Empty);
                                lblDetailSendPre.Style.Add(HtmlTextWriterStyle.Display, string.Empty);
                                txtDetailCount.Style.Add(HtmlTextWriterStyle.Display, string.Empty);
                                lblDetailSendUnit.Style.Add(HtmlTextWriterStyle.Display, string.Empty);

                                // -1 means send all detail rows: the checkbox is checked and the
                                // count box is locked. Otherwise the count shows SendNum, or "1"
                                // when SendNum is 0 or negative. Example: 5 shows "5" and 0 shows
                                // "1".
                                if (dto.SendNum == -1)
                                {
                                    chkIsAll.Checked = true;
                                    txtDetailCount.Enabled = false;
                                }
                                else
                                {
                                    chkIsAll.Checked = false;
                                    txtDetailCount.Enabled = true;
                                    txtDetailCount.Text = dto.SendNum > 0 ? dto.SendNum.ToString() : "1";
                                }
                            }
                            else
                            {
                                // Removes the Display entry from each control's style collection.
                                lblDetailNumTip.Style.Remove(HtmlTextWriterStyle.Display);
                                lblDetailSend.Style.Remove(HtmlTextWriterStyle.Display);
                                chkIsAll.Style.Remove(HtmlTextWriterStyle.Display);
                                lblDetailAll.Style.Remove(HtmlTextWriterStyle.Display);
                                lblDetailSendPre.Style.Remove(HtmlTextWriterStyle.Display);
                                txtDetailCount.Style.Remove(HtmlTextWriterStyle.Display);
                                lblDetailSendUnit.Style.Remove(HtmlTextWriterStyle.Display);
                            }
                        }
                        else
                        {
                            lblDetailNumTip.Style.Remove(HtmlTextWriterStyle.Display);
                            lblDetailSend.Style.Remove(HtmlTextWriterStyle.Display);
                            chkIsAll.Style.Remove(HtmlTextWriterStyle.Display);
                            lblDetailAll.Style.Remove(HtmlTextWriterStyle.Display);
                            lblDetailSendPre.Style.Remove(HtmlTextWriterStyle.Display);
                            txtDetailCount.Style.Remove(HtmlTextWriterStyle.Display);
                            lblDetailSendUnit.Style.Remove(HtmlTextWriterStyle.Display);
                        }
                        #endregion
                    }
                }
                // Runs on postbacks and Ajax calls too, so the dictionaries are filled in this
                // page instance before GetFormatStr or validation reads them. Clearing first keeps
                // the list from growing on each request.
                lstDataItem.Items.Clear();
                InitDataItem();
            }
            catch (Exception ex)
            {
                // Any failure while loading is shown as a page message instead of an error page.
                ExceptionHandlerEngine.RenderPageMessage(ex, this);
            }
        }

        private string FormatTitle(string type)
        {
            // Picks the window title from fromSource. "gzq" yields one of two titles depending on
            // whether the cloud service returns a tenant id for the user's org. "sms" and
            // "msgContent" get fixed titles, and any other value gives an empty title.
            string strTitle = string.Empty;
            switch (type)
            {
                case "gzq":
                    if (!string.IsNullOrEmpty(cs.GetYKJTenantId(userInfo.OrgId)))
                    {
                        strTitle = "友空间消息格式";
                    }
                    else
                    {
                        strTitle = "工作圈消息格式";
                    }
                    
                    break;
                case "sms":
                    strTitle = "短信格式";
                    break;
                case "msgContent":
                    strTitle = "消息内容格式";
                    break;
                default:
                    break;
            }
            return strTitle;
        }

        private void RegisterJS()
        {
            // Exposes messageRule and messageObject to client script. JavaScriptStringEncode
            // escapes quotes, backslashes and control characters, so each value stays inside its
            // single-quoted literal. The block is registered under the key "mc" for the Page type,
            // so it appears once per page.
            string ruleOfString = Request.QueryString["messageRule"];
            string messageObject = Request.QueryString["MessageObject"];
            Page.ClientScript.RegisterClientScriptBlock(typeof(Page), "mc", "<script type='text/javascript' language='javascript'>var messageRule='" + System.Web.HttpUtility.JavaScriptStringEncode(ruleOfString) + "';messageObject='" + System.Web.HttpUtility.JavaScriptStringEncode(messageObject) + "';</script>");
        }

        /// <summary>
        /// 根据权限控制界面
        /// </summary>
        private void SetControlByPrivilege()
        {
            // Rights are read only when a menuCode is present. Without one the true defaults from
            // the field initializers apply and IsReadOnly is false.
            menuCode = Request.QueryString["menuCode"];

            if (!string.IsNullOrEmpty(menuCode))
            {
                GetPrivilege();
            }

            if (this.IsReadOnly)
            {
                lstDataItem.Enabled = false;
                txtVoucher.Enabled = false;
                imgVoucher.Disabled = true;
                btnOK.Enabled = false;
            }
        }

        private void GetPrivilege()
        {
            // Asks the auth service, with an empty first argument, for the "Add" and "Edit" rights
            // on the menu code. The results drive IsReadOnly.
            IHoldFunctionAuthService auth = ServiceFactory.getService() as IHoldFunctionAuthService;
            isHasAdd = auth.IsHasAuth(string.Empty, menuCode, "Add");
            isHasUpdate = auth.IsHasAuth(string.Empty, menuCode, "Edit");
        }

        private void InitData()
        {
            // Loads the current user once. A user who is not logged in ends the request with
            // SessionException, which Page_Load turns into a page message.
            if (userInfo == null)
            {
                userInfo = TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;
                if (!userInfo.IsLogin)
                {
                    throw new SessionException();
                }
            }
            messageObject = Request.QueryString["MessageObject"];
        }


        /// <summary>
        /// 获取短信模板相关信息
        /// </summary>
        /// <returns></returns>
        private SMSTemplateDTO GetSMSTemplateDTO()
        {
            // Looks in three places, in order. First the session entry under GetPrefix, so a DTO
            // stored by an earlier save wins over the stored record. Next FindByID when idSMS is
            // given. Last a lookup by message object, optionally narrowed by send time.
            if (userInfo == null)
            {
                userInfo = TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;
                if (!userInfo.IsLogin)
                {
                    throw new SessionException();
                }
            }
            SMSTemplateDTO dtoSMS;
            string idSMS = Request.QueryString["idSMS"];
            string prefix = GetPrefix();
            if (TPContext.Current.Session[prefix] != null)
            {
                dtoSMS = (SMSTemplateDTO)TPContext.Current.Session[prefix];
            }
            else if (!string.IsNullOrEmpty(idSMS))
            {
                dtoSMS = smsService.FindByID(idSMS);
            }
            else
            {
                string strType = Request.QueryString["fromSource"];
                string messageRule = Request.QueryString["messageRule"];
                string sendTime = Request.QueryString["sendTime"];
                // For alert rules the MessageObject query value is an enum item id, so the lookup
                // uses that item's Code. Other rules use the raw value.
                string msgObject = messageObject;//this.messageObject是消息类型，空表示配置查询消息规则暂不支持单独分类。
                if (messageRule.Equals("AlertMessageSetting", StringComparison.OrdinalIgnoreCase))
                {
                    msgObject = enumService.getEnumItem(this.messageObject).Code;
                }
                // Only "sms" uses the FindDtoByObject lookups. "gzq" and every other source use
                // the ForGzq lookups. When a send time is given the time-specific record is tried
                // first and the general one is the fallback.
                if (strType == "gzq")
                {
                    if (string.IsNullOrWhiteSpace(sendTime))
                    {
                        dtoSMS = smsService.FindDtoByObjectForGzq(msgObject);
                    }
                    else
                    {
                        dtoSMS = smsService.FindDtoByObjectForGzq(msgObject, sendTime);
                        if (dtoSMS == null)
                        {
                            dtoSMS = smsService.FindDtoByObjectForGzq(msgObject);
                        }
                    }
                }
                else if (strType == "sms")
                {
                    if (string.IsNullOrWhiteSpace(sendTime))
                    {
                        dtoSMS = smsService.FindDtoByObject(msgObject);
                    }
                    else
                    {
                        dtoSMS = smsService.FindDtoByObject(msgObject, sendTime);
                        if (dtoSMS == null)
                        {
                            dtoSMS = smsService.FindDtoByObject(msgObject);
                        }
                    }
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(sendTime))
                    {
                        dtoSMS = smsService.FindDtoByObjectForGzq(msgObject);
                    }
                    else
                    {
                        dtoSMS = smsService.FindDtoByObjectForGzq(msgObject, sendTime);
                        if (dtoSMS == null)
                        {
                            dtoSMS = smsService.FindDtoByObjectForGzq(msgObject);
                        }
                    }
                }
            }
            // Caches any hit in session so later loads and btnOK_Click see the same object. A null
            // result leaves the session entry unchanged.
            if (dtoSMS != null)
            {
                TPContext.Current.Session[prefix] = dtoSMS;
            }
            return dtoSMS;
        }

        private string GetPrefix()
        {
            // The key separates data source, user and source kind. Example: DataSource "ds1",
            // UserID "7" and fromSource "sms" give "ds1_7_SMSTemplateDTO". userInfo must already
            // be loaded.
            string strType = Request.QueryString["fromSource"];
            string key = string.Empty;
            if (strType == "sms")
            {
                key = userInfo.DataSource + "_" + userInfo.UserID + "_SMSTemplateDTO";
            }
            else if (strType == "gzq")
            {
                key = userInfo.DataSource + "_" + userInfo.UserID + "_GzqSendContent";
            }
            else if (strType == "msgContent")
            {
                key = userInfo.DataSource + "_" + userInfo.UserID + "_MessageContent";
            }
            return key;
        }

        /// <summary>
        /// 加载数据项
        /// </summary>
        private void InitDataItem()
        {
            // Chooses the message type id and the loader from messageRule, compared
            // case-sensitively. Each loader fills lstDataItem and dicDataItems, and search and
            // alert also fill their alias dictionary. An unrecognised rule leaves the list empty
            // and idMessageType empty.
            string strType = Request.QueryString["messageRule"];
            switch (strType)
            {
                case "VoucherMessageSetting":
                    idMessageType = "944";
                    VoucherDataItem();
                    break;
                case "SearchMessageSetting":
                    idMessageType = "947";
                    SearchDataItem();
                    break;
                case "AlertMessageSetting":
                    idMessageType = "946";
                    WarningDataItem();
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// 表达式核心方法
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private IList<string> MatchDataItems(string str)
        {
            // Finds bracketed tokens. Each is "[", word characters with an optional space,
            // optional -, +, *, ., % or / marks, optional parenthesized or
            // full-width-parenthesized parts, then "]". Word characters include CJK letters, so
            // "[数量(表体)]" matches as one token.
            IList<string> DataItems = new List<string>();

            Regex re = new Regex(@"\[(\w*\s*\w*)(\-?)(\+*)(\**)(\.?)(\%?)(\/?)((\(?)(\w*)(\+*)(\-?)(\**)(\.?)(\%?)(\/?)(\)?))*(\w*)((\（?)(\w*)(\/*)(\w*)(\）?))*((\(?)(\w*)(\)?))*\]");


            // Whole matches are returned in text order and duplicates are kept. Example: "x [编码]
            // {[数量(表体)]} [编码]" yields "[编码]", "[数量(表体)]", "[编码]".
            foreach (Match m in re.Matches(str))
            {
                DataItems.Add(m.Groups[0].Value);
            }
            return DataItems;
        }

        #region 确定保存
        /// <summary>
        /// Ajax entry for saving. ProcessPostData runs the protected overload with the posted
        /// control values and returns the filled PageLoadContext.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public PageLoadContext btnOK_Click()
        {
            return ProcessPostData((ctx) =>
            {
                btnOK_Click(ctx);
            });
        }

        protected PageLoadContext btnOK_Click(PageLoadContext context)
        {
            try
            {
                SMSTemplateDTO dto;
                string idSMS = Request.QueryString["idSMS"];
                string sendTime = Request.QueryString["sendTime"];
                // With idSMS the save starts from the DTO found by GetSMSTemplateDTO, session
                // first, and forces its ID. Otherwise a fresh DTO is built, so a new template
                // carries no ID.
                if (!String.IsNullOrEmpty(idSMS))
                {
                    dto = GetSMSTemplateDTO();
                    dto.ID = idSMS;
                }
                else
                {
                    dto = new SMSTemplateDTO();
                }
                string voucher = txtVoucher.Text.Trim();
                string type = Request.QueryString["messageRule"];
                #region 单据明细赋值
                // The send count is recorded only for voucher rules whose template has a "{"
                // section. Example: checked gives -1; "12" gives 12; "abc" fails TryParse, which
                // leaves sNum at 0, so 1 is stored explicitly.
                if (type.Equals("VoucherMessageSetting", StringComparison.OrdinalIgnoreCase) && voucher.Contains("{"))
                {
                    if (chkIsAll.Checked)
                    {
                        dto.SendNum = -1;
                    }
                    else
                    {
                        int sNum = 1;
                        if (int.TryParse(txtDetailCount.Text, out sNum))
                        {
                            dto.SendNum = sNum;
                        }
                        else
                        {
                            dto.SendNum = 1;
                        }
                    }
                }
                #endregion
                // The derived fields are rebuilt only when the text changed (ignoring case) or a
                // title is missing. Example: stored "[编码]" and typed "[编码]" with BodyTitle set
                // keeps the earlier SubjectValue and SelectFields.
                if (dto == null
                    || dto.SubjectTitle == null
                    || string.Compare(dto.SubjectTitle, voucher, StringComparison.OrdinalIgnoreCase) != 0 || dto.BodyTitle == null)
                {
                    dto.SubjectTitle = voucher;
                    // GetFormatStr also fills the selectFields field as a side effect, so it must
                    // run before SelectFields is read on the next line.
                    string ss = GetFormatStr(voucher);
                    dto.SubjectValue = ss;
                    // TrimEnd removes the trailing commas left by the search and voucher entry
                    // format. Alert entries end with ";" and keep it.
                    dto.SelectFields = selectFields.ToString().TrimEnd(',');
                    // idMessageType was set by InitDataItem during this request's Page_Load. If
                    // messageRule was not recognised it is still empty here.
                    dto.MessageType = enumService.getEnumItem(idMessageType);
                    // Matches the lookup in GetSMSTemplateDTO: alert rules store the enum item's
                    // Code, and other rules store the raw MessageObject query value.
                    if (type.Equals("AlertMessageSetting", StringComparison.OrdinalIgnoreCase))
                    {
                        var enumItem = enumService.getEnumItem(this.messageObject);
                        dto.MessageObject = enumItem.Code;
                    }
                    else
                    {
                        dto.MessageObject = this.messageObject;
                    }
                    // SendTime is changed only when the query value parses as an integer.
                    // Otherwise the DTO keeps whatever it had.
                    if (!string.IsNullOrEmpty(sendTime))
                    {
                        int ishour = 0;
                        if (int.TryParse(sendTime, out ishour))
                        {
                            dto.SendTime = ishour;
                        }
                    }
                }
                // GetPrefix reads userInfo, so the user must be loaded before the session key is
                // built.
                if (userInfo == null)
                {
                    userInfo = TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;
                    if (!userInfo.IsLogin)
                    {
                        throw new SessionException();
                    }
                }
                //添加成功后显示提示信息
                string prefix = GetPrefix();
                // The save writes only to session, under the same key GetSMSTemplateDTO checks
                // first, so reopening the page shows this DTO.
                TPContext.Current.Session[prefix] = dto;
                // The success alert is registered as a startup script, and the page's collected
                // scripts are handed back in context.Data.
                string strJavaScript = "PageAlert('" + ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_SettingSuccess") + "');";
                ClientScript.RegisterStartupScript(GetType(), string.Empty, strJavaScript);

                context.Data = this.Page.ClientScript.Scripts;
            }
            catch (Exception ex)
            {
                //工作圈不属于路由页面，需做相应处理
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                // On failure the exception handler renders its output, and the context carries
                // code "999" and the exception message back to the Ajax caller.
                context.Code = "999";
                context.Message = ex.Message;
            }
            return context;

        }
        #endregion

        /// <summary>
        /// 解析单据模板内容{[AA1001.DetailCount]},[AA1001.Code]}
        /// </summary>
        /// <param name="oldString"></param>
        /// <returns></returns>
        private string GetFormatStr(string oldString)
        {
            // Rewrites each known bracketed item into its alias form and fills selectFields.
            // Example for a voucher rule: dicDataItems["[编码]"]="AA1001.Code" turns "[编码]" into
            // "[AA1001_Code]" and adds "AA1001.Code as AA1001_Code," under the header group.
            // Unknown tokens stay as typed, and null or empty input returns an empty string.
            if (!string.IsNullOrEmpty(oldString))
            {
                string Voucherstr = oldString;

                IList<string> dataItems = MatchDataItems(oldString);
                //存头部查询字段的
                StringBuilder selectFieldHeader = new StringBuilder();
                //存表体查询字段的
                StringBuilder selectFieldDetail = new StringBuilder();
                Dictionary<string, StringBuilder> SelectFieldListDic = new Dictionary<string, StringBuilder>();
                foreach (string key in dataItems)
                {
                    if (dicDataItems.ContainsKey(key) && dicDataItems[key] != null)
                    {
                        //需要过滤SystemInfo.DetailCount字段
                        if (!dicDataItems[key].Contains("SystemInfo."))
                        {
                            if (Request.QueryString["messageRule"].Equals("SearchMessageSetting", StringComparison.OrdinalIgnoreCase))
                            {
                                string strTemp = dicDataItems[key] + " as " + searchDataItems[key] + ",";
                                this.selectFields.Append(strTemp);
                                SetSelectField(SelectFieldListDic, key, strTemp);
                            }
                            else if (Request.QueryString["messageRule"].Equals("AlertMessageSetting", StringComparison.OrdinalIgnoreCase))
                            {
                                // Alert entries end with ";" instead of ",", so the later
                                // TrimEnd(',') in btnOK_Click leaves their separator in place.
                                string strTemp = dicDataItems[key] + " as " + warningDataItems[key] + ";";
                                this.selectFields.Append(strTemp);
                                SetSelectField(SelectFieldListDic, key, strTemp);
                            }
                            else
                            {
                                //因为需要把AA1001.Code as AA1001_Code
                                //                               SaleInvoiceDetails.Inventory.Code as SaleInvoiceDetails_Inventory_Code格式，所以需要将.改成_
                                string strTemp = dicDataItems[key] + " as " + dicDataItems[key].Replace(".", "_") + ",";
                                this.selectFields.Append(strTemp);
                                SetSelectField(SelectFieldListDic, key, strTemp);
                            }
                        }
                        if (Request.QueryString["messageRule"].Equals("SearchMessageSetting", StringComparison.OrdinalIgnoreCase))
                        {
                            // Replace swaps every occurrence of the token at once. A token typed
                            // twice still appends its select entry once per match, because the
                            // match list keeps duplicates.
                            Voucherstr = Voucherstr.Replace(key, "[" + searchDataItems[key] + "]");
                        }
                        else if (Request.QueryString["messageRule"].Equals("AlertMessageSetting", StringComparison.OrdinalIgnoreCase))
                        {
                            Voucherstr = Voucherstr.Replace(key, "[" + warningDataItems[key] + "]");
                        }
                        else
                        {
                            //因为需要把{[AA1001.Code]}替换成{[AA1001_Code]}格式，所以需要将.改成_
                            Voucherstr = Voucherstr.Replace(key, "[" + dicDataItems[key].Replace(".", "_") + "]");
                        }
                    }
                }

                // Builds the grouped select text: the header group first, then each detail group
                // prefixed with "#". Example: "header:A.Code as A_Code,#Details:Details.Qty as
                // Details_Qty,". Detail groups follow the dictionary's enumeration order.
                foreach (string tableName in SelectFieldListDic.Keys)
                {
                    //头部字段
                    if (string.Compare(tableName, "header", true) == 0)
                    {
                        selectFieldHeader.Append(tableName + ":" + SelectFieldListDic[tableName]);
                        continue;
                    }
                    selectFieldDetail.Append("#" + tableName + ":" + SelectFieldListDic[tableName]);
                }
                StringBuilder sb = new StringBuilder();
                sb.Append(selectFieldHeader).Append(selectFieldDetail);
                //只有单据才会生成表体(单据的select用的值是通过保存时"消息模板内容"通过单据查询出来的)
                if (Request.QueryString["messageRule"].Equals("VoucherMessageSetting", StringComparison.OrdinalIgnoreCase))
                {
                    this.selectFields.Clear();
                    this.selectFields.Append(sb);
                }

                return Voucherstr;
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// 用于标识字段属于头字段还是哪个明细列表
        /// </summary>
        /// <param name="item"></param>
        /// <param name="fieldName"></param>
        private void SetSelectField(Dictionary<string, StringBuilder> SelectFieldListDic, string item, string fieldName)
        {
            // Appends the select entry to every group whose path list contains this item's path. A
            // path found in no group is dropped from the grouped form, and a path listed in two
            // groups goes into both.
            string tempItem = dicDataItems[item];
            foreach (string key in headerDetailItemDic.Keys)
            {
                if (headerDetailItemDic[key].Contains(tempItem))
                {
                    if (!SelectFieldListDic.ContainsKey(key))
                    {
                        //如果没有这个key,新建一个
                        SelectFieldListDic.Add(key, new StringBuilder());
                        SelectFieldListDic[key].Append(fieldName);
                    }
                    else
                    {
                        SelectFieldListDic[key].Append(fieldName);
                    }
                }
            }
        }

        private Dictionary<string, string> GetDetailTableTitleName()
        {
            // Maps each detail table's Title to its ParentFieldName. A detail table is one of type
            // "Table" or empty whose name does not end in "_sum". Hidden tables are included here,
            // unlike the two-argument overload. Dictionary.Add throws if two tables share a title.
            Dictionary<string, string> detailTables = new Dictionary<string, string>();
            if (string.Compare(Request.QueryString["messageRule"], "VoucherMessageSetting", true) != 0)
            {
                return detailTables;
            }

            if (string.IsNullOrEmpty(messageObject))
            {
                messageObject = Request.QueryString["MessageObject"];
            }
            VoucherTypeDTO voucherTypeDto = voucherTypeService.FindById(messageObject);
            VoucherInfo voucherInfo = (ServiceFactory.getService() as Ufida.T.EAP.Interface.IVoucherService).getVoucherInfo(voucherTypeDto.VoucherName);
            TableInfo[] TableInfos = voucherInfo.Tables.ToArray();
            foreach (TableInfo tInfo in TableInfos)
            {
                if (tInfo.TableType == "Table" || tInfo.TableType == "")
                {
                    if (!tInfo.Name.EndsWith("_sum", StringComparison.OrdinalIgnoreCase))
                    {
                        detailTables.Add(tInfo.Title, tInfo.ParentFieldName);
                    }
                }
            }
            return detailTables;
        }

        private Dictionary<string, string> GetDetailTableTitleName(string messageRule, string messageObject)
        {
            Dictionary<string, string> detailTables = new Dictionary<string, string>();
            // Takes rule and object from the caller instead of the query string, so it works from
            // the Ajax validation call. Non-voucher rules get an empty map, which skips all table
            // checks.
            if (string.Compare(messageRule, "VoucherMessageSetting", true) != 0)
            {
                return detailTables;
            }

            VoucherTypeDTO voucherTypeDto = voucherTypeService.FindById(messageObject);
            VoucherInfo voucherInfo = (ServiceFactory.getService() as Ufida.T.EAP.Interface.IVoucherService).getVoucherInfo(voucherTypeDto.VoucherName);
            TableInfo[] TableInfos = voucherInfo.Tables.ToArray();
            foreach (TableInfo tInfo in TableInfos)
            {
                if (tInfo.TableType == "Table" || tInfo.TableType == "")
                {
                    // Only visible tables, as the data items are loaded: the count decides whether
                    // items carry a table title.
                    if (!tInfo.Name.EndsWith("_sum", StringComparison.OrdinalIgnoreCase) && tInfo.Visible)
                    {
                        detailTables.Add(tInfo.Title, tInfo.ParentFieldName);
                    }
                }
            }
            return detailTables;
        }

        /// <summary>
        /// 校验一个{{}}中只能出现一个明和{}外面不能出现PubParams.DateFormat
        /// 但明细格式串中可以存在表头的，表头格式串不能存在明细的)
        /// 另外汇总字段只能放在{}外面
        /// 1. {[存货开发字段(表体)]=1}是合法的；
        /// 2. {[备注]}不合法；
        /// 3. [备注]合法
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool CheckDetailFormalStr(string str, out string errorMsg)
        {
            bool valid = true;
            errorMsg = string.Empty;
            // Three passes: brace counts, brace positions, then the placement of detail and sum
            // items. index holds the position of the last accepted "}". indexList keys each pair
            // by the position of its "{" and stores both positions.
            int index = 0;
            string checkstr = str;
            //校验{}是否合法
            string[] reg1 = new[] { "{" };
            string[] reg2 = new[] { "}" };
            // Split yields one more piece than there are separators, so equal piece counts mean
            // equal numbers of "{" and "}". Example: "a{b}c{d}" splits into 3 pieces either way.
            int count1 = checkstr.Split(reg1, StringSplitOptions.None).Length;
            int count2 = checkstr.Split(reg2, StringSplitOptions.None).Length;
            Dictionary<int, LR> indexList = new Dictionary<int, LR>();
            if (count1 != count2)
            {
                errorMsg = "明细格式串‘{’与‘}’个数不匹配！";
                return false;
            }
            else
            {
                // Each pair must be "{" then "}", and each "{" must come after the previous "}",
                // so nesting fails. This loop runs while both positions are greater than zero.
                int l = checkstr.IndexOf(leftkh);
                int r = checkstr.IndexOf(rightkh);
                indexList.Clear();
                while (l > 0 && r > 0)
                {
                    if (r > l && l >= index)
                    {
                        index = r;
                        LR pair = new LR { L = l, R = r };
                        indexList.Add(l, pair);
                    }
                    else
                    {
                        errorMsg = "明细格式串‘{’与‘}’位置不匹配！";
                        indexList.Clear();
                        return false;
                    }
                    l = checkstr.IndexOf(leftkh, index + 1);
                    r = checkstr.IndexOf(rightkh, index + 1);
                }
                // Any brace left after the last accepted "}" means an unmatched one.
                if (checkstr.IndexOf(leftkh, index + 1) > 0 || checkstr.IndexOf(rightkh, index + 1) > 0)
                {
                    errorMsg = "明细格式串‘{’与‘}’位置不匹配！";
                    indexList.Clear();
                    return false;
                }
            }
            //校验每个明细是否都只出现在一个{}中
            checkstr = str;
            var pairTables = new Dictionary<LR, IList<string>>();
            // Maps detail-table titles so the name taken from a qualified item can be tied to a
            // table.
            Dictionary<string, string> detailTableName = GetDetailTableTitleName();
            IList<string> voucherItems = new List<string>();

            voucherItems = MatchDataItems(checkstr);
            foreach (string s in voucherItems)
            {
                // Detail column items are recognised by the "表体)]" ending, and sum items by the
                // "[总" prefix. Only items present in dicDataItems are checked, so typed text with
                // no list entry passes.
                if (dicDataItems.ContainsKey(s) && dicDataItems[s] != null && s.StartsWith("[") && s.EndsWith("表体)]") && !s.StartsWith("[总"))
                {
                    int searchStart = 0;
                    int foundAt = 0;
                    // Walks every occurrence of this detail item in the template. searchStart is where the
                    // next search starts and foundAt is where the last hit was found. Every occurrence
                    // must fall strictly inside some brace pair, or the check fails on that
                    // occurrence.
                    while (searchStart > -1)
                    {
                        if (foundAt > 0)
                        {
                            searchStart = foundAt + s.Length;
                            if (searchStart >= str.Length - 1)
                            {
                                break;
                            }
                        }
                        foundAt = str.IndexOf(s, searchStart);
                        if (foundAt == -1)
                        {
                            break;
                        }
                        bool inBracePair = false;
                        // Each occurrence is tested against the stored pairs. The first table seen
                        // inside a pair is recorded, and a different table later in the same pair
                        // fails. Example: "{[A.数量(表体)][B.单价(表体)]}" fails naming A.
                        foreach (LR r in indexList.Values)
                        {
                            if (foundAt > r.L && foundAt < r.R)
                            {
                                inBracePair = true;
                                // The table name is the text between "[" and the first "." of the
                                // item. Example: "[明细A.数量(表体)]" yields "明细A"; an item with no
                                // "." (one detail table) yields an empty name. If that name is not a
                                // detail-table title, the occurrence is accepted without being tied
                                // to a table.
                                int l1 = s.IndexOf("[");
                                int r1 = s.IndexOf(".");
                                string tableName = r1 > l1 ? s.Substring(l1 + 1, r1 - l1 - 1) : string.Empty;
                                if (!detailTableName.ContainsKey(tableName))
                                {
                                    break;
                                }
                                if (pairTables.ContainsKey(r))
                                {
                                    if (pairTables[r].Contains(tableName))
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        errorMsg = "在一个{}中不允许存在不同明细中的字段！字段名称：" + s + "放在了(" + pairTables[r][0] + ")明细表中。";
                                        valid = false;
                                        return valid;
                                    }
                                }
                                else
                                {
                                    IList<string> tables = new List<string>();
                                    tables.Add(tableName);
                                    pairTables.Add(r, tables);
                                    break;
                                }
                            }
                        }
                        if (!inBracePair)
                        {
                            errorMsg = "明细字段：" + s + "没放在{与}中！";
                            indexList.Clear();
                            valid = false;
                            return valid;
                        }
                    }
                }
            }
            // Any sum item found between the braces of any pair fails. Example: "{[总金额(表体)]}"
            // fails, while "[总金额(表体)]" outside braces passes.
            foreach (string s in voucherItems)
            {
                if (dicDataItems.ContainsKey(s) && dicDataItems[s] != null && s.StartsWith("[总") && s.EndsWith("表体)]"))
                {
                    foreach (LR r in indexList.Values)
                    {
                        if (checkstr.Substring(r.L + 1, r.R - r.L - 1).Contains(s))
                        {
                            errorMsg = "在一个{}中不允许存在汇总字段。这里：" + s + "字段出现在{}中。";
                            valid = false;
                            return valid;
                        }
                    }
                }
            }
            return valid;
        }
        #region 消息规则中心提示界面添加验证
        /// <summary>
        /// 校验模板去掉大括号里面的符号后，格式串是否正确
        /// </summary>
        /// <param name="str"></param>
        /// <param name="messageRule"></param>
        /// <param name="messageObject"></param>
        /// <param name="objList"></param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public string GetCheckDetailFormalStr(string str, string messageRule, string messageObject, List<VoucherItemKeyVlaue> objList)
        {
            // Ajax wrapper that returns only the error text. An empty string means the template
            // passed every check.
            string errorMsg = string.Empty;
            CheckDetailFormalStr(str, messageRule, messageObject, objList, out errorMsg);
            return errorMsg;
        }
        /// <summary>
        /// 校验一个{{}}中只能出现一个明
        /// 和{}外面不能出现PubParams.DateFormat
        /// 但明细格式串中可以存在表头的，表头格式串不能存在明细的)
        /// 另外汇总字段只能放在{}外面
        /// 1. {[存货开发字段(表体)]=1}是合法的；
        /// 2. {[备注]}不合法；
        /// 3. [备注]合法
        /// </summary>
        /// <param name="str"></param>
        /// <param name="messageRule"></param>
        /// <param name="messageObject"></param>
        /// <param name="VoucherItemKeyVlaueList"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool CheckDetailFormalStr(string str, string messageRule, string messageObject, List<VoucherItemKeyVlaue> VoucherItemKeyVlaueList, out string errorMsg)
        {
            // Runs the same checks as the one-argument overload with three differences. Item
            // lookups use the posted objList instead of dicDataItems. Messages come from
            // resources. The detail-count rules run last. The brace scan accepts a brace at
            // position 0 (>= 0).
            bool valid = true;
            errorMsg = string.Empty;
            int index = 0;
            string checkstr = str;
            //校验{}是否合法
            string[] reg1 = new[] { "{" };
            string[] reg2 = new[] { "}" };
            // Equal piece counts mean equal numbers of "{" and "}", as in the older overload.
            // Example: "{[x]}{[y]}" gives 3 and 3.
            int count1 = checkstr.Split(reg1, StringSplitOptions.None).Length;
            int count2 = checkstr.Split(reg2, StringSplitOptions.None).Length;
            Dictionary<int, LR> indexList = new Dictionary<int, LR>();
            if (count1 != count2)
            {
                errorMsg = ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_SMSTemplateBraceCountError");
                return false;
            }
            else
            {
                int l = checkstr.IndexOf(leftkh);
                int r = checkstr.IndexOf(rightkh);
                indexList.Clear();
                // Example: "{a{b}}" accepts the pair (0,4). The next "{" is not found after 4,
                // which ends the loop, and then the leftover "}" at 5 fails the position check, so
                // nested braces are rejected.
                while (l >= 0 && r >= 0)
                {
                    if (r > l && l >= index)
                    {
                        index = r;
                        LR pair = new LR { L = l, R = r };
                        indexList.Add(l, pair);
                    }
                    else
                    {
                        errorMsg = ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_SMSTemplateBracePositionError");
                        indexList.Clear();
                        return false;
                    }
                    l = checkstr.IndexOf(leftkh, index + 1);
                    r = checkstr.IndexOf(rightkh, index + 1);
                }
                if (checkstr.IndexOf(leftkh, index + 1) > 0 || checkstr.IndexOf(rightkh, index + 1) > 0)
                {
                    errorMsg = ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_SMSTemplateBracePositionError");
                    indexList.Clear();
                    return false;
                }
            }
            //校验每个明细是否都只出现在一个{}中
            checkstr = str;
            var pairTables = new Dictionary<LR, IList<string>>();
            Dictionary<string, string> detailTableName = GetDetailTableTitleName(messageRule, messageObject);
            IList<string> voucherItems = new List<string>();

            voucherItems = MatchDataItems(checkstr);
            Dictionary<string, string> voucherItemKeyValueDic = new Dictionary<string, string>();
            // Each ItemKey must be distinct, because Dictionary.Add throws on a repeated key.
            foreach (VoucherItemKeyVlaue voc in VoucherItemKeyVlaueList)
            {
                voucherItemKeyValueDic.Add(voc.ItemKey, voc.ItemValue);
            }
            foreach (string s in voucherItems)
            {
                if (voucherItemKeyValueDic.ContainsKey(s) && voucherItemKeyValueDic[s] != null && s.StartsWith("[") && s.EndsWith("表体)]") && !s.StartsWith("[总"))
                {
                    int searchStart = 0;
                    int foundAt = 0;
                    // Same occurrence walk as the older overload. It stops once searchStart reaches the
                    // last character of the template or IndexOf finds nothing more.
                    while (searchStart > -1)
                    {
                        if (foundAt > 0)
                        {
                            searchStart = foundAt + s.Length;
                            if (searchStart >= str.Length - 1)
                            {
                                break;
                            }
                        }
                        foundAt = str.IndexOf(s, searchStart);
                        if (foundAt == -1)
                        {
                            break;
                        }
                        bool inBracePair = false;
                        // Each occurrence is tested against every stored pair. The first table
                        // seen inside a pair is recorded, and a different table later in the same
                        // pair fails the check.
                        foreach (LR r in indexList.Values)
                        {
                            if (foundAt > r.L && foundAt < r.R)
                            {
                                inBracePair = true;
                                // Same extraction as the older overload: the text between "[" and
                                // the first ".", empty for an item with no ".".
                                int l1 = s.IndexOf("[");
                                int r1 = s.IndexOf(".");
                                string tableName = r1 > l1 ? s.Substring(l1 + 1, r1 - l1 - 1) : string.Empty;
                                if (!detailTableName.ContainsKey(tableName))
                                {
                                    break;
                                }
                                if (pairTables.ContainsKey(r))
                                {
                                    if (pairTables[r].Contains(tableName))
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        errorMsg = ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_SMSTemplateDiffVouItemInBraceError");
                                        // The resource text uses the literal words "item" and
                                        // "detailTableName" as placeholders. They are replaced by
                                        // the offending token and by the first table recorded for
                                        // that pair.
                                        errorMsg = errorMsg.Replace("item", s).Replace("detailTableName", pairTables[r][0]);
                                        valid = false;
                                        return valid;
                                    }
                                }
                                else
                                {
                                    IList<string> tables = new List<string>();
                                    tables.Add(tableName);
                                    pairTables.Add(r, tables);
                                    break;
                                }
                            }
                        }
                        if (!inBracePair)
                        {
                            errorMsg = ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_SMSTemplateVouItemNotInBraceError");
                            errorMsg = errorMsg.Replace("item", s);
                            indexList.Clear();
                            valid = false;
                            return valid;
                        }
                    }
                }
            }
            // Any sum item found between the braces of any pair fails, as in the older overload.
            foreach (string s in voucherItems)
            {
                if (voucherItemKeyValueDic.ContainsKey(s) && voucherItemKeyValueDic[s] != null && s.StartsWith("[总") && s.EndsWith("表体)]"))
                {
                    foreach (LR r in indexList.Values)
                    {
                        // Substring takes only the text strictly between the pair's braces, so a
                        // sum item next to a brace but outside it passes.
                        if (checkstr.Substring(r.L + 1, r.R - r.L - 1).Contains(s))
                        {
                            errorMsg = ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_SMSTemplateSumItemInBraceError");
                            errorMsg = errorMsg.Replace("item", s);
                            valid = false;
                            return valid;
                        }
                    }
                }
            }
            //使用明细数量时，校验是否存在对应明细的表体字段
            if (detailTableName != null && detailTableName.Count == 1)
            {
                errorMsg = HandleSingleDetail(voucherItems);
            }
            else if (detailTableName != null && detailTableName.Count > 1)
            {
                errorMsg = HandleMoreDetail(voucherItems);
            }
            if (!string.IsNullOrWhiteSpace(errorMsg))
            {
                return false;
            }
            return valid;
        }
        //单明细：使用明细数量时必须同时使用表体字段
        private string HandleSingleDetail(IList<string> voucherItems)
        {
            // One detail table: a "[明细数量]" token needs at least one token ending in "(表体)]"
            // somewhere in the template. Sum tokens such as "[总数量(表体)]" also satisfy it. The error
            // text is the resource formatted with "[明细数量]" and "表体".
            bool valid = true;
            bool isExitDetailNap = false;
            bool isHaveDetailCount = false;
            foreach (var item in voucherItems)
            {
                if (item == "[明细数量]")
                {
                    isHaveDetailCount = true;
                }
                if (item.EndsWith("(表体)]"))
                {
                    isExitDetailNap = true;
                }
            }
            if (isHaveDetailCount && !isExitDetailNap)
                valid = false;
            string errorText = string.Empty;
            if (!valid)
                errorText = string.Format(ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_SMSTemplateDetailCountError"), "[明细数量]", "表体");
            return errorText;
        }
        //多明细：使用某明细的明细数量时必须同时使用该明细的表体字段
        private string HandleMoreDetail(IList<string> voucherItems)
        {
            // Several detail tables: every table whose count item is used must also appear in a
            // column token. Example: "[明细A.明细数量]" with only "[明细B.数量(表体)]" reports A. A count item
            // with no table part gives an empty key and is ignored.
            string errorText = string.Empty;
            Dictionary<string, string> countItems = new Dictionary<string, string>();
            IList<string> fieldTables = new List<string>();
            foreach (var item in voucherItems)
            {
                if (item.EndsWith("明细数量]"))
                {
                    // Strips the suffix, "[" and ".", so "[明细A.明细数量]" gives the key "明细A".
                    string countTable = item.Replace("明细数量]", string.Empty).Replace("[", string.Empty).Replace(".", string.Empty);
                    if (!countItems.ContainsKey(countTable) && !string.IsNullOrWhiteSpace(countTable))
                    {
                        countItems.Add(countTable, item);
                    }
                }
                if (item.EndsWith("(表体)]"))
                {
                    // The table part is the text between "[" and the first ".". Removing "总" lets
                    // a sum token such as "[总明细A.金额(表体)]" count for 明细A too.
                    string fieldTable = item.Substring(1, item.IndexOf('.') - 1);
                    if (fieldTable.StartsWith("总"))
                    {
                        fieldTable = fieldTable.Replace("总", string.Empty);
                    }
                    if (!fieldTables.Contains(fieldTable) && !string.IsNullOrWhiteSpace(fieldTable))
                    {
                        fieldTables.Add(fieldTable);
                    }
                }
            }
            // Reports only the first count table without a matching column token.
            foreach (var k in countItems.Keys)
            {
                if (!fieldTables.Contains(k))
                {
                    errorText = string.Format(ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_SMSTemplateDetailCountError"), countItems[k], k);
                    break;
                }
            }
            return errorText;
        }
        #endregion
        #region 单据
        /// <summary>
        /// 加载单据数据项
        /// </summary>
        private void VoucherDataItem()
        {
            // Builds the voucher list. It ensures the header group exists, adds the voucher-name
            // item unless the type code is AA1041 (compared in upper case), then loads header and
            // detail fields. Any exception while loading fields is turned into an alert script in
            // lblShow.
            if (string.IsNullOrEmpty(messageObject))
            {
                messageObject = Request.QueryString["MessageObject"];
            }
            VoucherTypeDTO voucherTypeDto = voucherTypeService.FindById(messageObject);
            // The header group must exist before header items are added, because
            // GetVoucherDataItem indexes headerDetailItemDic["header"] directly.
            if (!headerDetailItemDic.ContainsKey("header"))
            {
                //头字段需要加在前面，这样在标识时回以为到明细表去，所以添加头部一个"header:key"这样的一个标识
                headerDetailItemDic.Add("header", new List<string>());
            }
            if (voucherTypeDto.Code.ToUpper() != "AA1041")
            {
                ListItem voucherNameItem = new ListItem();
                voucherNameItem.Text = "[" + ResourceHelper.GetResourceValue("SM", "SM_MC_VoucherName") + "]";
                // The "SystemInfo." prefix makes GetFormatStr skip this item when building select
                // fields, though it is still rewritten in the text.
                voucherNameItem.Value = "SystemInfo." + voucherTypeDto.VoucherName;
                dicDataItems[voucherNameItem.Text] = voucherNameItem.Value;
                lstDataItem.Items.Add(voucherNameItem);
                headerDetailItemDic["header"].Add(voucherNameItem.Value);
            }

            try
            {
                IMessageAssociateInfo associate = ServiceFactory.getService() as IMessageAssociateInfo;
                // Doubles single quotes so a quote inside the message object stays part of the
                // N'…' literal.
                string conditionStr = string.Format(" messageobject=N'{0}' and associatetype=N'938'", (messageObject ?? string.Empty).Replace("'", "''"));
                associate.FindDTO(conditionStr);
                GetVoucherDataItem(voucherTypeDto.VoucherName);
            }
            catch (Exception)
            {
                lblShow.Text = "<script language='javascript'>PageAlert('" + ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_ColumnIsError") + "');</script>";
            }
        }


        /// <summary>
        /// 添加明细数量数据项
        /// </summary>
        private void SetDetailCountItem(string detailName, string title, bool isMoreDetail)
        {
            // Adds a detail-count item and registers it in the header group. Example with several
            // tables, title "明细A" and detailName "Details": text "[明细A.<count label>]", value
            // "SystemInfo.Details.DetailCount". With one table the text is just "[<count label>]".
            ListItem detailCountItem = new ListItem();
            //如果存在多个明细
            if (isMoreDetail)
            {
                detailCountItem.Text = string.Format("[{0}.{1}]", title, ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_DetailCount"));
                detailCountItem.Value = string.Format("SystemInfo.{0}.DetailCount", detailName);
            }
            //在存在一个明细的情况下
            else
            {
                detailCountItem.Text = string.Format("[{0}]", ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_DetailCount"));
                detailCountItem.Value = string.Format("SystemInfo.{0}.DetailCount", detailName);
            }
            dicDataItems[detailCountItem.Text] = detailCountItem.Value;
            lstDataItem.Items.Add(detailCountItem);
            if (!headerDetailItemDic.ContainsKey("header"))
            {
                //头字段需要加在前面，这样在标识时回以为到明细表去，所以添加头部一个"header:key"这样的一个标识
                headerDetailItemDic.Add("header", new List<string>());
            }
            headerDetailItemDic["header"].Add(detailCountItem.Value);
        }
        /// <summary>
        /// 加载单据数据项新方法
        /// </summary>
        private void GetVoucherDataItem(string voucherName)
        {
            // Fills header items from the voucher's label controls, then detail and sum items per
            // visible detail table, then the two brace items. Developer-defined DTO fields are
            // left out throughout.
            VoucherInfo voucherInfo = (ServiceFactory.getService() as IVoucherService).getVoucherInfo(voucherName);
            //1、通过dto解析可开发字段
            IList<string> devDtoFieldList = new List<string>();
            // The lookup lowercases the control id before Contains, so an entry matches only if it
            // is stored in lower case.
            devDtoFieldList = (ServiceFactory.getService() as ISMSTemplate).getDTODevelopFields(voucherInfo.DtoName);

            //2、单据头
            string strType = Request.QueryString["fromSource"];

            // "gzq" and "msgContent" get no detail column items and no brace items. Every other
            // source gets both.
            bool isUseDtoForDet = !(strType == "gzq" || strType == "msgContent");//工作圈和消息内容不处理明细字段
            foreach (LabelControlInfo lcinfo in voucherInfo.LabelControls)
            {
                if (lcinfo.ShowSysField) //显示系统字段
                {
                    ListItem item = new ListItem();
                    item.Text = "[" + lcinfo.Title + "]";
                    //可开发字段不添加
                    if (string.IsNullOrEmpty(lcinfo.ControlID) || !devDtoFieldList.Contains(lcinfo.ControlID.ToLower()))
                    {
                        // A header item's value is the DTO name plus the path from getOpathstr.
                        // Example: DtoName "X" and path "Customer.Name" give "X.Customer.Name".
                        // Duplicate paths are registered in the header group only once.
                        string opathstr = getOpathstr(lcinfo);
                        item.Value = voucherInfo.DtoName
                        + "."
                        + opathstr;
                        lstDataItem.Items.Add(item);
                        dicDataItems[item.Text] = item.Value;
                        if (!headerDetailItemDic["header"].Contains(item.Value))
                        {
                            headerDetailItemDic["header"].Add(item.Value);
                        }
                    }
                }
            }

            //3、单据明细(添加单据明细表项目)
            int detailsCount = 0;
            bool isMoreDetail = false;
            foreach (TableInfo tinfo in voucherInfo.Tables)
            {
                //明细：不允许出现以_sum为结尾的明细名
                if (tinfo.TableType == "Table" || tinfo.TableType == string.Empty)
                {
                    if (!tinfo.Name.EndsWith("_sum", StringComparison.OrdinalIgnoreCase))
                    {
                        if (tinfo.Visible)
                        {
                            detailsCount++;
                        }
                    }
                }
            }
            if (detailsCount > 1)
            {
                isMoreDetail = true;
            }
            // Used only for sources without detail fields. There a count item is offered only for
            // tables that have a non-developer total column, since only sum items are added for
            // them.
            IList<string> detailTables = GetTableInfoNameList(voucherInfo);
            foreach (TableInfo tinfo in voucherInfo.Tables)
            {
                if (tinfo.TableType == "Table" || tinfo.TableType == string.Empty)
                {
                    if (!tinfo.Name.EndsWith("_sum", StringComparison.OrdinalIgnoreCase))
                    {
                        if (tinfo.Visible)
                        {
                            if (isUseDtoForDet)
                            {
                                SetDetailCountItem(tinfo.ParentFieldName, tinfo.Title, isMoreDetail);
                                // AddTableColumn3 builds and registers the detail group for this
                                // table's ParentFieldName, which SetSelectField later routes
                                // detail entries into.
                                AddTableColumn3(tinfo, isMoreDetail, isUseDtoForDet);
                            }
                            else
                            {
                                if (detailTables.Contains(tinfo.ParentFieldName))
                                {
                                    SetDetailCountItem(tinfo.ParentFieldName, tinfo.Title, isMoreDetail);
                                }
                                AddTableColumn3(tinfo, isMoreDetail, isUseDtoForDet);
                            }
                        }
                    }
                }
            }
            //工作圈不处理左右括号[|]
            if (detailsCount > 0 && isUseDtoForDet)
            {
                ListItem itemL = new ListItem();
                itemL.Text = leftkh;
                itemL.Value = leftkh;
                if (!dicDataItems.ContainsKey(itemL.Text))
                {
                    lstDataItem.Items.Add(itemL);
                    dicDataItems[itemL.Text] = itemL.Value;
                }
                ListItem itemR = new ListItem();
                itemR.Text = rightkh;
                itemR.Value = rightkh;
                if (!dicDataItems.ContainsKey(itemR.Text))
                {
                    lstDataItem.Items.Add(itemR);
                    dicDataItems[itemR.Text] = itemR.Value;
                }
            }
        }
        /// <summary>
        /// Builds the path from the voucher DTO to a header field. Example: RefLinkField
        /// "Customer", RefShowField "Name" and FieldType "dto" give "Customer.Name". No
        /// RefLinkField, no RefShowField and FieldType "enum" give "FieldName.name". A non-dto
        /// field with RefShowField but no RefDTOName gives an empty path.
        /// </summary>
        private string getOpathstr(LabelControlInfo lcinfo)
        {
            string opathstr = string.Empty;
            //参照且关联
            if (!string.IsNullOrEmpty(lcinfo.RefLinkField))
            {
                //参照有显示
                if (!string.IsNullOrEmpty(lcinfo.RefShowField))
                {
                    //字段类型是dto或者枚举
                    if (string.Compare(lcinfo.FieldType, "dto", true) == 0 || string.Compare(lcinfo.FieldType, "enum", true) == 0)
                    {
                        //参照属性加上参照显示
                        opathstr = lcinfo.RefLinkField + "." + lcinfo.RefShowField;
                    }
                    else if (!lcinfo.RefLinkField.EndsWith("dto", StringComparison.CurrentCultureIgnoreCase))//复合字段修改
                    {
                        //参照属性加上参照显示
                        opathstr = lcinfo.RefLinkField + "." + lcinfo.RefShowField;
                    }
                    else
                    {
                        // Reached when the field type is neither dto nor enum and RefLinkField
                        // ends in "dto" (ignoring case). The path then starts from FieldName
                        // instead of the link field.
                        opathstr = lcinfo.FieldName + "." + lcinfo.RefShowField;
                    }
                }
                else
                {
                    //字段类型是dto或者枚举
                    if (string.Compare(lcinfo.FieldType, "dto", true) == 0 || string.Compare(lcinfo.FieldType, "enum", true) == 0)
                    {
                        //枚举的参照应该为Name而不是code
                        opathstr = lcinfo.RefLinkField + "." + lcinfo.FieldName + ".name";
                    }
                    else
                    {
                        opathstr = lcinfo.RefLinkField + "." + lcinfo.FieldName;
                    }
                }
            }
            else//其他情况
            {
                //参照有显示
                if (!string.IsNullOrEmpty(lcinfo.RefShowField))
                {
                    //字段类型是dto或者枚举
                    if (string.Compare(lcinfo.FieldType, "dto", true) == 0 || string.Compare(lcinfo.FieldType, "enum", true) == 0)
                    {
                        //参照属性加上参照显示
                        opathstr = lcinfo.FieldName + "." + lcinfo.RefShowField;
                    }
                    else//复合字段修改
                    {
                        if (!string.IsNullOrEmpty(lcinfo.RefDTOName))
                        {
                            opathstr = lcinfo.FieldName;
                        }
                    }
                }
                else//其他
                {
                    //字段类型是dto或者枚举
                    if (string.Compare(lcinfo.FieldType, "dto", true) == 0 || string.Compare(lcinfo.FieldType, "enum", true) == 0)
                    {
                        //枚举的参照应该为Name而不是code
                        opathstr = lcinfo.FieldName + ".name";
                    }
                    else
                    {
                        opathstr = lcinfo.FieldName;
                    }
                }
            }
            return opathstr;
        }

        /// <summary>
        /// 获取单据模板信息，反射获取可开发DTO字段的集合
        /// </summary>
        /// <param name="dtoname">通过查询单据的xml可获取到DTO名称</param>
        /// <returns>反射得到：1、头内置字段列表2、明细内置字段列表
        /// 3、头可开发DTO字段（必须是非明细，非汇总）
        /// 4、明细可开发DTO字段（必须是非汇总）</returns>
        private IList<string> GetDTODevelopFieldList(string dtoname)
        {
            // Resolves the service and returns its developer-field list for one DTO.
            // GetTableInfoNameList calls it once per detail table.
            IList<string> devDtoFieldList = new List<string>();
            devDtoFieldList = (ServiceFactory.getService() as ISMSTemplate).getDTODevelopFields(dtoname);
            return devDtoFieldList;
        }
        /// <summary>
        /// 仅含存在非可开发的AllowTotal为true字段的明细
        /// </summary>
        /// <param name="voucherInfo"></param>
        /// <returns></returns>
        private IList<string> GetTableInfoNameList(VoucherInfo voucherInfo)
        {
            // Lists the ParentFieldName of each detail table, hidden ones included, that has at
            // least one visible total column whose path is not a developer field. The break adds
            // each table at most once.
            IList<string> detailTablesName = new List<string>();
            foreach (TableInfo tinfo in voucherInfo.Tables)
            {
                if (tinfo.TableType == "Table" || tinfo.TableType == string.Empty)
                {
                    if (!tinfo.Name.EndsWith("_sum", StringComparison.OrdinalIgnoreCase))
                    {
                        string dtoname = tinfo.DtoName;
                        IList<string> devDtoFieldList = GetDTODevelopFieldList(dtoname);
                        foreach (TableColumnInfo tcinfo in tinfo.Columns)
                        {
                            if (tcinfo.ShowSysField && tcinfo.AllowTotal)
                            {
                                ListItem item = new ListItem();
                                // Adding string.Empty turns a null into "", so a null and an empty
                                // RefLinkField are treated alike.
                                if (tcinfo.RefLinkField + string.Empty != string.Empty)
                                {
                                    item.Value = string.Format("{0}.{1}", tcinfo.RefLinkField, tcinfo.FieldName);
                                }
                                else if (tcinfo.EnumName + string.Empty != string.Empty && tcinfo.FieldType.ToLower() != "string")
                                {
                                    item.Value = tcinfo.FieldName + ".Name";
                                }
                                else if (tcinfo.RefDtoName + string.Empty != string.Empty && tcinfo.FieldType.ToLower() != "string")
                                {
                                    item.Value = tcinfo.FieldName + ".Name";
                                }
                                else
                                {
                                    item.Value = tcinfo.FieldName;
                                }
                                if (string.IsNullOrEmpty(item.Value) || !devDtoFieldList.Contains(item.Value.ToLower()))
                                {
                                    detailTablesName.Add(tinfo.ParentFieldName);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return detailTablesName;
        }
        /// <summary>
        /// 生成表体数据项
        /// </summary>
        /// <param name="tinfo"></param>
        private void AddTableColumn3(TableInfo tinfo, bool isMoreDetail, bool isNeedDetailField)
        {
            // Adds one table's items in two passes. First the detail columns (only when
            // isNeedDetailField), then the total columns as "[总…]" sum items. Every value is
            // prefixed with ParentFieldName and registered in that table's group in
            // headerDetailItemDic. The developer-field check is made on the path before the prefix
            // is added.
            IList<string> devDtoFieldList = new List<string>();
            ISMSTemplate smService = ServiceFactory.getService() as ISMSTemplate;
            string dtoname = tinfo.DtoName;
            devDtoFieldList = smService.getDTODevelopFields(dtoname);

            if (!headerDetailItemDic.ContainsKey(tinfo.ParentFieldName))
            {
                //有明细的情况下
                headerDetailItemDic.Add(tinfo.ParentFieldName, new List<string>());
            }

            //如果某些情况下不需要明细内置DTO字段
            if (isNeedDetailField)
            {
                foreach (TableColumnInfo tcinfo in tinfo.Columns)
                {
                    if (tcinfo.ShowSysField)
                    {
                        ListItem item = new ListItem();
                        if (tcinfo.RefLinkField + string.Empty != string.Empty)
                        {
                            // A dto column reached through a link field points at its Name. Enum
                            // and referenced-DTO columns whose type is not "string" also get
                            // ".Name".
                            if (tcinfo.FieldType.ToLower() == "dto")
                            {
                                item.Value = tcinfo.RefLinkField + "." + tcinfo.FieldName + ".Name";
                            }
                            else
                            {
                                item.Value = tcinfo.RefLinkField + "." + tcinfo.FieldName;
                            }
                        }
                        else if (tcinfo.EnumName + string.Empty != string.Empty && tcinfo.FieldType.ToLower() != "string")
                        {
                            item.Value = tcinfo.FieldName + ".Name";
                        }
                        else if (tcinfo.RefDtoName + string.Empty != string.Empty && tcinfo.FieldType.ToLower() != "string")
                        {
                            item.Value = tcinfo.FieldName + ".Name";
                        }
                        else
                        {
                            item.Value = tcinfo.FieldName;
                        }
                        if (isMoreDetail)
                        {
                            item.Text = "[" + tinfo.Title + "." + tcinfo.Title + "(" + ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_VoucherDetail") + ")]";
                        }
                        else
                        {
                            item.Text = "[" + tcinfo.Title + "(" + ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_VoucherDetail") + ")]";
                        }

                        // Example: ParentFieldName "Details" and path "Inventory.Name" give
                        // "Details.Inventory.Name". The inventory-image item is left out both by
                        // its display text and by a path ending ".Inventory.ImageFile".
                        if (string.IsNullOrEmpty(item.Value) || !devDtoFieldList.Contains(item.Value.ToLower()))
                        {
                            //如果明细为存货，需要将存货的图片排除
                            item.Value = tinfo.ParentFieldName + "." + item.Value;
                            if (string.Compare(item.Text, "[存货图片(表体)]", true) != 0
                                && !item.Value.EndsWith(".Inventory.ImageFile", StringComparison.CurrentCultureIgnoreCase))
                            {
                                lstDataItem.Items.Add(item);
                                dicDataItems[item.Text] = item.Value;
                                if (!headerDetailItemDic[tinfo.ParentFieldName].Contains(item.Value))
                                {
                                    headerDetailItemDic[tinfo.ParentFieldName].Add(item.Value);
                                }
                            }
                        }
                    }
                }
            }

            // Only columns marked AllowTotal become sum items. Unlike the first pass, a link-field
            // column gets no ".Name" suffix here, and the image filter is not applied.
            foreach (TableColumnInfo tcinfo in tinfo.Columns)
            {
                if (tcinfo.ShowSysField && tcinfo.AllowTotal)
                {
                    ListItem item = new ListItem();
                    if (tcinfo.RefLinkField + string.Empty != string.Empty)
                    {
                        item.Value = tcinfo.RefLinkField + "." + tcinfo.FieldName;
                    }
                    else if (tcinfo.EnumName + string.Empty != string.Empty && tcinfo.FieldType.ToLower() != "string")
                    {
                        item.Value = tcinfo.FieldName + ".Name";
                    }
                    else if (tcinfo.RefDtoName + string.Empty != string.Empty && tcinfo.FieldType.ToLower() != "string")
                    {
                        item.Value = tcinfo.FieldName + ".Name";
                    }
                    else
                    {
                        item.Value = tcinfo.FieldName;
                    }
                    if (isMoreDetail)
                    {
                        //汇总明细{差旅费申请单.费用报销明细列表.金额}
                        item.Text = "[总" + tinfo.Title + "." + tcinfo.Title + "(" + ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_VoucherDetail") + ")]";
                    }
                    else
                    {
                        item.Text = "[总" + tcinfo.Title + "(" + ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_VoucherDetail") + ")]";
                    }
                    if (string.IsNullOrEmpty(item.Value) || !devDtoFieldList.Contains(item.Value.ToLower()))
                    {
                        item.Value = tinfo.ParentFieldName + "." + item.Value;
                        lstDataItem.Items.Add(item);
                        dicDataItems[item.Text] = item.Value;
                        if (!headerDetailItemDic[tinfo.ParentFieldName].Contains(item.Value))
                        {
                            headerDetailItemDic[tinfo.ParentFieldName].Add(item.Value);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 生成工作圈、vor或是wap的表体item
        /// </summary>
        /// <param name="tinfo"></param>
        private void AddTableColumn2(TableInfo tinfo)
        {
            //Legend:自动生成item的
            //[開始表體的字段] <--items
            //[表體名稱(表體)]
            //{[}
            //[表體的參照字段名稱(表體)] <--items
            //[}]
            //[開始表體的總合計字段部分，f分開打印]
            //[總{0}(表體)] <--items
            //[結束表體的字段]

            foreach (TableColumnInfo tcinfo in tinfo.Columns)
            {
                // Adds single-table detail items, then both brace items, then sum items. It does
                // not filter developer fields and does not register paths in headerDetailItemDic,
                // so saved select entries from these items get no group.
                if (tcinfo.ShowSysField)
                {
                    ListItem item = new ListItem();
                    if (tcinfo.RefLinkField + string.Empty != string.Empty)
                    {
                        item.Value = tcinfo.RefLinkField + "." + tcinfo.FieldName;
                    }
                    else if (tcinfo.EnumName + string.Empty != string.Empty && tcinfo.FieldType.ToLower() != "string")
                    {
                        item.Value = tcinfo.FieldName + ".Name";
                    }
                    else if (tcinfo.RefDtoName + string.Empty != string.Empty && tcinfo.FieldType.ToLower() != "string")
                    {
                        item.Value = tcinfo.FieldName + ".Name";
                    }
                    else
                    {
                        item.Value = tcinfo.FieldName;
                    }
                    item.Text = "[" + tcinfo.Title + "(" + ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_VoucherDetail") + ")]";
                    item.Value = tinfo.ParentFieldName + "." + item.Value;
                    // Leaves out the image column by its display text or by this one exact path,
                    // compared ignoring case.
                    if (string.Compare(item.Text, "[存货图片(表体)]", true) != 0
                                && string.Compare(item.Value, "SaleDeliveryDetails.Inventory.ImageFile", true) != 0)
                    {
                        lstDataItem.Items.Add(item);
                        dicDataItems[item.Text] = item.Value;
                    }
                }
            }

            // Both braces are added without a ContainsKey check, so calling this for two tables
            // puts each brace in the list twice while the dictionary keeps one entry.
            ListItem itemL = new ListItem();
            itemL.Text = leftkh;
            itemL.Value = leftkh;
            lstDataItem.Items.Add(itemL);
            dicDataItems[itemL.Text] = itemL.Value;

            ListItem itemR = new ListItem();
            itemR.Text = rightkh;
            itemR.Value = rightkh;
            lstDataItem.Items.Add(itemR);
            dicDataItems[itemR.Text] = itemR.Value;

            //说明：中括号里面的内容就是一个   明细字段  +  中括号外面的内容就是  合计类型
            {
                //汇总类型        
                foreach (TableColumnInfo tcinfo in tinfo.Columns)
                {
                    if (tcinfo.ShowSysField && tcinfo.AllowTotal)
                    {
                        ListItem item = new ListItem();
                        if (tcinfo.RefLinkField + string.Empty != string.Empty)
                        {
                            item.Value = tcinfo.RefLinkField + "." + tcinfo.FieldName;
                        }
                        else if (tcinfo.EnumName + string.Empty != string.Empty && tcinfo.FieldType.ToLower() != "string")
                        {
                            item.Value = tcinfo.FieldName + ".Name";
                        }
                        else if (tcinfo.RefDtoName + string.Empty != string.Empty && tcinfo.FieldType.ToLower() != "string")
                        {
                            item.Value = tcinfo.FieldName + ".Name";
                        }
                        else
                        {
                            item.Value = tcinfo.FieldName;
                        }
                        item.Text = "[总" + tcinfo.Title + "(" + ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_VoucherDetail") + ")]";
                        item.Value = tinfo.ParentFieldName + "." + item.Value;
                        lstDataItem.Items.Add(item);
                        dicDataItems[item.Text] = item.Value;
                    }
                }
            }
        }
        /// <summary>
        /// 生成其他情况的表体item
        /// </summary>
        /// <param name="tinfo"></param>
        private void AddTableColumn(TableInfo tinfo)
        {
            //Legend:自动生成item的
            //[開始表體的字段] <--items
            //[表體名稱(表體)]
            //{[}
            //[表體的參照字段名稱(表體)] <--items
            //[}]
            //[開始表體的總合計字段部分，f分開打印]
            //[總存貨名稱(表體)] <--items
            //[結束表體的字段]

            //说明：中括号里面的内容就是一个   明细字段  +  中括号外面的内容就是  合计类型
            {
                //汇总类型        
                foreach (TableColumnInfo tcinfo in tinfo.Columns)
                {
                    // Adds only the sum items of one table, with single-table texts. The paths are
                    // not registered in headerDetailItemDic.
                    if (tcinfo.ShowSysField && tcinfo.AllowTotal)
                    {
                        ListItem item = new ListItem();
                        if (tcinfo.RefLinkField + string.Empty != string.Empty)
                        {
                            item.Value = tcinfo.RefLinkField + "." + tcinfo.FieldName;
                        }
                        else if (tcinfo.EnumName + string.Empty != string.Empty && tcinfo.FieldType.ToLower() != "string")
                        {
                            item.Value = tcinfo.FieldName + ".Name";
                        }
                        else if (tcinfo.RefDtoName + string.Empty != string.Empty && tcinfo.FieldType.ToLower() != "string")
                        {
                            item.Value = tcinfo.FieldName + ".Name";
                        }
                        else
                        {
                            item.Value = tcinfo.FieldName;
                        }
                        item.Text = "[总" + tcinfo.Title + "(" + ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_VoucherDetail") + ")]";
                        item.Value = tinfo.ParentFieldName + "." + item.Value;
                        lstDataItem.Items.Add(item);
                        dicDataItems[item.Text] = item.Value;
                    }
                }
            }

        }

        /// <summary>
        /// 根据制单模板将字段替换打印模板的，即制单模板表改成打印模板表AA1041.
        /// </summary>
        /// <param name="oldField"></param>
        /// <returns></returns>
        private string FormatFieldByPrintTemplate(string oldField)
        {
            // Prefixes a field with the associated table name found for this message object.
            // Example: association "PrintTbl" and "Code" give "PrintTbl.Code". With no row an
            // alert script is queued and ".Code" is returned. Quotes in messageObject are doubled
            // to stay inside the literal.
            string s = string.Empty;
            //查询
            UFTable listcolumndto;
            listcolumndto = (ServiceFactory.getService() as IMessageAssociateInfo).FindTable("associatefield", string.Format("messageobject='{0}' and associatetype='936'", (messageObject ?? string.Empty).Replace("'", "''")));
            if (listcolumndto.Count > 0)
            {
                s = listcolumndto.DataTable.Rows[0]["associatefield"].ToString();
            }
            else
            {
                lblShow.Text = "<script language='javascript'>PageAlert('" + ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_VoucherName") + "');</script>";
            }
            return s + "." + oldField;
        }
        /// <summary>
        /// 根据单据Info对象标签中添加相应的单据数据项
        /// </summary>
        /// <param name="headInfos"></param>
        private void GetVoucherFieldDataItem(IList<LabelControlInfo> headInfos)
        {
            // Adds one item per header label: "[Title]" maps to FieldName, or to FieldName.Name
            // for DTO and Enum types compared ignoring case. Labels are not registered in
            // headerDetailItemDic.
            if (headInfos.Count > 0)
            {
                foreach (LabelControlInfo label in headInfos)
                {
                    ListItem item = new ListItem();
                    string key = "[" + label.Title + "]";
                    string value = string.Empty;
                    item.Text = key;
                    if (string.Equals(label.FieldType, "DTO", StringComparison.OrdinalIgnoreCase) || string.Equals(label.FieldType, "Enum", StringComparison.OrdinalIgnoreCase))
                    {
                        value = label.FieldName + ".Name";
                    }
                    else
                    {
                        value = label.FieldName;
                    }
                    item.Value = value;
                    lstDataItem.Items.Add(item);
                    dicDataItems[key] = value;
                }
            }
        }
        /// <summary>
        /// 根据单据Info对象标签中添加相应的单据明细数据项
        /// </summary>
        /// <param name="detailInfos"></param>
        private void GetVoucherDetailDataItem(IList<TableInfo> detailInfos)
        {
            // Adds one item per column of every table, texts not qualified by table. Columns with
            // the same title in two tables share one dictionary entry, and the last one wins.
            foreach (TableInfo detailLabel in detailInfos)
            {
                foreach (TableColumnInfo dColumn in detailLabel.Columns)
                {
                    ListItem item = new ListItem();
                    string key = "[" + dColumn.Title + "]";
                    string value = string.Empty;
                    item.Text = key;
                    if (string.Equals(dColumn.FieldType, "DTO", StringComparison.OrdinalIgnoreCase) || string.Equals(dColumn.FieldType, "Enum", StringComparison.OrdinalIgnoreCase))
                    {
                        value = dColumn.FieldName + ".Name";
                    }
                    else
                    {
                        value = dColumn.FieldName;
                    }
                    item.Value = value;
                    lstDataItem.Items.Add(item);
                    dicDataItems[key] = value;
                }

            }
        }
        #endregion

        #region 查询
        /// <summary>
        /// 加载查询数据项
        /// </summary>
        private void SearchDataItem()
        {
            // Builds the search list: a detail-count item, a search-name item, then the report's
            // displayable, non-bundle columns. Example: "SystemInfo.DetailCount" gets the alias
            // "SystemInfo_DetailCount". Report columns map to SelectFieldName for the select part
            // and to FieldName for the template alias.
            Literal24.Text = ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_SearchInfo");
            if (string.IsNullOrEmpty(messageObject))
            {
                messageObject = Request.QueryString["MessageObject"];
            }
            EnumItem searchSet = enumService.getEnumItem(messageObject);
            ListItem sql = new ListItem();
            sql.Text = "[" + ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_DetailCount") + "]";
            sql.Value = "SystemInfo.DetailCount";
            dicDataItems[sql.Text] = sql.Value;
            searchDataItems[sql.Text] = sql.Value.Replace(".", "_");
            lstDataItem.Items.Add(sql);
            ListItem sqlName = new ListItem();
            sqlName.Text = "[" + ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_SearchName") + "]";
            sqlName.Value = "SystemInfo." + searchSet.Code;
            dicDataItems[sqlName.Text] = sqlName.Value;
            searchDataItems[sqlName.Text] = sqlName.Value.Replace(".", "_");
            lstDataItem.Items.Add(sqlName);
            try
            {
                // A failure loading report columns leaves the two system items in place and queues
                // an alert script.
                IList<ReportTableCol> cols = (ServiceFactory.getService() as IReportService).GetOnlyReportTableColsByName(searchSet.Code, null, false);
                foreach (ReportTableCol columnDto in cols)
                {
                    if (columnDto.CanDisplay && !columnDto.Isbundle)
                    {
                        ListItem dataSelect = new ListItem();
                        dataSelect.Text = "[" + columnDto.Title + "]";
                        dataSelect.Value = columnDto.SelectFieldName;
                        lstDataItem.Items.Add(dataSelect);
                        dicDataItems["[" + columnDto.Title + "]"] = columnDto.SelectFieldName;
                        searchDataItems["[" + columnDto.Title + "]"] = columnDto.FieldName;
                    }
                }
            }
            catch (Exception)
            {
                lblShow.Text = "<script language='javascript'>PageAlert('" + ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_ReportColumnIsError") + "');</script>";
            }
        }
        #endregion

        #region 警告
        /// <summary>
        /// 加载预警数据项
        /// </summary>
        private void WarningDataItem()
        {
            // Builds the alert list the same way as SearchDataItem, but the columns come from the
            // report associated with the alert's code. Items map to SelectFieldName and aliases to
            // FieldName in warningDataItems.
            Literal24.Text = ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_WarningMessage");
            if (string.IsNullOrEmpty(messageObject))
            {
                messageObject = Request.QueryString["MessageObject"];
            }
            EnumItem warningSet = enumService.getEnumItem(messageObject);
            ListItem warning = new ListItem();
            warning.Text = "[" + ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_DetailCount") + "]";
            warning.Value = "SystemInfo.DetailCount";
            dicDataItems[warning.Text] = warning.Value;
            warningDataItems[warning.Text] = warning.Value.Replace(".", "_");
            lstDataItem.Items.Add(warning);
            ListItem warningName = new ListItem();
            warningName.Text = "[" + ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_WarningName") + "]";
            warningName.Value = "SystemInfo." + warningSet.Code;
            dicDataItems[warningName.Text] = warningName.Value;
            warningDataItems[warningName.Text] = warningName.Value.Replace(".", "_");
            lstDataItem.Items.Add(warningName);
            try
            {
                IMessageAssociateInfo am = ServiceFactory.getService() as IMessageAssociateInfo;
                string conditionStr = string.Format(" messageobject=N'{0}' and associatetype=N'{1}'", warningSet.Code, "931");
                MessageAssociateInfoDTO associate = am.FindDTO(conditionStr);
                if (associate != null)
                {
                    IList<ReportTableCol> cols = null;
                    IReportService iReportService = ServiceFactory.getService() as IReportService;
                    //分期收款执行明细报表通过消息类型中的查询方案获取列
                    if (associate.AssociateField.ToLower() == "sa_saleorderinstallmentplanexecdetailrpt")
                    {
                        string solutionId = string.Empty;
                        string strMsgType = (ServiceFactory.getService() as IMessage).GetMessageTypeByCode(warningSet.Code);
                        if (!string.IsNullOrEmpty(strMsgType))
                        {
                            // Takes the fourth comma-separated part and reads the digits after
                            // "SolutionID=". Example: "a,b,c,SolutionID = 12" gives "12". A string
                            // with fewer than four parts throws inside the try, which ends in the
                            // alert script.
                            solutionId = Regex.Match(strMsgType.Split(',')[3], @"SolutionID\s*=\s*(\d+)\s*", RegexOptions.IgnoreCase).Groups[1].Value;
                            if (!string.IsNullOrEmpty(solutionId))
                            {
                                cols = iReportService.GetReportSolution(solutionId, "").TableCols;
                            }
                        }
                    }
                    else
                    {
                        cols = iReportService.GetOnlyReportTableColsByName(associate.AssociateField, null, false);
                    }
                    // cols stays null when no solution id is found, and then only the two system
                    // items are offered.
                    if (cols != null)
                    {
                        foreach (ReportTableCol columnDto in cols)
                        {
                            if (columnDto.CanDisplay && !columnDto.Isbundle)
                            {
                                ListItem dataWarning = new ListItem();
                                dataWarning.Text = "[" + columnDto.Title + "]";
                                dataWarning.Value = columnDto.SelectFieldName;
                                lstDataItem.Items.Add(dataWarning);
                                dicDataItems["[" + columnDto.Title + "]"] = columnDto.SelectFieldName;
                                warningDataItems["[" + columnDto.Title + "]"] = columnDto.FieldName;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                lblShow.Text = "<script language='javascript'>PageAlert('" + ResourceHelper.GetResourceValue("SM", "SM_MessageCenter_ColumnIsError") + "');</script>";
            }
        }
        #endregion



        /// <summary>
        /// 根据消息规则类型的Code获取其内码
        /// </summary>
        /// <param name="messageRuleType"></param>
        /// <returns></returns>
        private string GetEnumItemIDByCode(string messageRuleType)
        {
            // Looks up the value under enum "MessageType" for the given code and returns its Id,
            // or null when no item is found.
            EnumItem E = enumService.getEnumValue("MessageType", messageRuleType);
            string ss = null;
            if (E != null)
            {
                ss = E.Id;
            }
            return ss;
        }
    }
}
