/*
 * Lets an operator change the email address or phone number stored on message receivers in bulk,
 * across a chosen set of message types. Page_PreLoad registers the controls with their resource
 * texts. Page_Load fills the message-type checkbox list on the first request, enabling each item
 * only when IsHasUpdatesReceiverAuth grants the operator the matching right, and Page_LoadComplete
 * sends resource texts for client-side placeholders. The Ajax method btnOK_Click reads the control
 * state, builds one or more SQL update statements against sm_messagereceivers, runs them through
 * IMessageReceivers.Update and returns a PageAlert script with the outcome.
 */
using System;
using AjaxPro;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.ErrorInfo;
using Lanmeria.Common;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Domains;
using System.Collections.Generic;
using Ufida.T.EAP.Aop;
using System.Text;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.SM.MessageCenter.Interface;
using Ufida.T.UIP.Base.ExceptionHandler;

namespace Lanmeria.EAP.RWS.UIP.SM.MessageCenter.MassModifyReceivers
{
    /// <summary>
    /// 批量修改消息接收人界面页面
    /// </summary>
    [AjaxNamespace("MassModifyReceivers")]
    public partial class MassModifyReceivers : Lanmeria.EAP.RWS.UIP.App_Code.BasePage
    {

        /// <summary>
        /// Resolved once per page instance; InitMessageType reads the enum items for the
        /// update-range list through it.
        /// </summary>
        private IEnumService enumService = ServiceFactory.getService() as IEnumService;
        #region 控件初始化

        private readonly Label lblShow = new Label
        {
            ID = "lblShow"
        };
        private readonly Literal Literal7 = new Literal
        {
            ID = "Literal7"
        };
        /// <summary>
        /// Filled only by InitMessageType on the first request, laid out four items per row;
        /// btnOK_Click later reads which items are selected and uses their values as message types.
        /// </summary>
        private readonly CheckBoxList chkUpdateRange = new CheckBoxList
        {
            ID = "chkUpdateRange",
            RepeatColumns = 4,
            RepeatDirection = RepeatDirection.Horizontal,

        };

        /// <summary>
        /// When checked, btnOK_Click filters receivers by user name and ignores the old email and
        /// phone boxes; when unchecked it matches on the old values instead.
        /// </summary>
        private readonly CheckBox chkByName = new CheckBox
        {
            ID = "chkByName"
        };
        private readonly Literal Literal9 = new Literal
        {
            ID = "Literal9"
        };
        private readonly Literal Literal2 = new Literal
        {
            ID = "Literal2"
        };
        private readonly TextBox txtPersonName = new TextBox
        {
            CssClass = "textbox_normal",
            ID = "txtPersonName",
            MaxLength = 50
        };
        private readonly Literal Literal3 = new Literal
        {
            ID = "Literal3"
        };
        private readonly TextBox txtOldEmail = new TextBox
        {
            CssClass = "textbox_normal",
            ID = "txtOldEmail",
            MaxLength = 100
        };
        /// <summary>
        /// The four alarm images sit beside the email and phone text boxes.
        /// </summary>
        private readonly HtmlImage Img1 = new HtmlImage
        {
            ID = "Img1",
            Src = "../../img/alarm.gif"
        };
        private readonly Literal Literal4 = new Literal
        {
            ID = "Literal4"
        };
        private readonly TextBox txtNewEmail = new TextBox
        {
            CssClass = "textbox_normal",
            ID = "txtNewEmail",
            MaxLength = 100
        };
        private readonly HtmlImage Img2 = new HtmlImage
        {
            ID = "Img2",
            Src = "../../img/alarm.gif"
        };
        /// <summary>
        /// Starts checked, so an email update is part of the statement unless the user clears it.
        /// </summary>
        private readonly CheckBox chkEmail = new CheckBox
        {
            ID = "chkEmail",
            Checked = true
        };
        private readonly Literal Literal8 = new Literal
        {
            ID = "Literal8"
        };
        private readonly Literal Literal5 = new Literal
        {
            ID = "Literal5"
        };
        /// <summary>
        /// Both phone boxes start disabled, while the email boxes start enabled.
        /// </summary>
        private readonly TextBox txtOldPhone = new TextBox
        {
            CssClass = "textbox_normal",
            ID = "txtOldPhone",
            MaxLength = 20,
            Enabled = false
        };
        private readonly HtmlImage Img3 = new HtmlImage
        {
            ID = "Img3",
            Src = "../../img/alarm.gif"
        };
        private readonly Literal Literal6 = new Literal
        {
            ID = "Literal6"
        };
        private readonly TextBox txtNewPhone = new TextBox
        {
            CssClass = "textbox_normal",
            ID = "txtNewPhone",
            MaxLength = 20,
            Enabled = false
        };
        private readonly HtmlImage Img4 = new HtmlImage
        {
            ID = "Img4",
            Src = "../../img/alarm.gif"
        };
        private readonly CheckBox chkPhone = new CheckBox
        {
            ID = "chkPhone"
        };
        private readonly Literal Literal10 = new Literal
        {
            ID = "Literal10"
        };
        private readonly Literal Literal1 = new Literal
        {
            ID = "Literal1"
        };
        /// <summary>
        /// OnSaving runs in the browser first; returning false from it stops the click from going
        /// further.
        /// </summary>
        private readonly Button btnOK = new Button
        {
            CssClass = "btn_normal big mt10",
            ID = "btnOK",
            OnClientClick = " return OnSaving();"
        };
        private readonly HtmlInputButton btnCancel = new HtmlInputButton
        {
            ID = "btnCancel"
        };

        #endregion

        /// <summary>
        /// 页面Pre_Load事件处理
        /// </summary>
        protected override void Page_PreLoad()
        {
            //lblShow
            this.AddControls(lblShow);
            //Literal7
            Literal7.Text = this.GetGlobalResourceObject("SM", "MC_ReceiversUpdateRange");
            // Each label is added right before the control it describes, so the AddControls order
            // follows the page layout.
            this.AddControls(Literal7);
            this.AddControls(chkUpdateRange);
            this.AddControls(chkByName);
            //Literal9
            Literal9.Text = this.GetGlobalResourceObject("SM", "MC_UpdateReceiverByName");
            this.AddControls(Literal9);
            //Literal2
            Literal2.Text = this.GetGlobalResourceObject("SM", "MC_PersonName");
            this.AddControls(Literal2);
            this.AddControls(txtPersonName);
            //Literal3
            Literal3.Text = this.GetGlobalResourceObject("SM", "MC_OldEmail");
            this.AddControls(Literal3);
            this.AddControls(txtOldEmail);
            this.AddControls(Img1);
            //Literal4
            Literal4.Text = this.GetGlobalResourceObject("SM", "MC_NewEmail");
            this.AddControls(Literal4);
            this.AddControls(txtNewEmail);
            this.AddControls(Img2);
            this.AddControls(chkEmail);
            //Literal8
            Literal8.Text = this.GetGlobalResourceObject("SM", "MC_IsUpdate");
            this.AddControls(Literal8);
            //Literal5
            Literal5.Text = this.GetGlobalResourceObject("SM", "MC_OldPhone");
            this.AddControls(Literal5);
            this.AddControls(txtOldPhone);
            this.AddControls(Img3);
            //Literal6
            Literal6.Text = this.GetGlobalResourceObject("SM", "MC_NewPhone");
            this.AddControls(Literal6);
            this.AddControls(txtNewPhone);
            this.AddControls(Img4);
            this.AddControls(chkPhone);
            //Literal10
            Literal10.Text = this.GetGlobalResourceObject("SM", "MC_IsUpdate");
            this.AddControls(Literal10);
            //Literal1
            Literal1.Text = this.GetGlobalResourceObject("SM", "MC_MassModifyReceivers");
            this.AddControls(Literal1);
            //btnOK
            btnOK.Text = this.GetGlobalResourceObject("SM", "MC_CommonOK");
            this.AddControls(btnOK);
            //btnCancel
            btnCancel.Attributes["class"] = "btn_normal big mt10";
            // An HtmlInputButton exposes its caption through Value, not Text, and its CSS class is
            // set as a raw attribute.
            btnCancel.Value = this.GetGlobalResourceObject("SM", "MC_CommonCancel");
            this.AddControls(btnCancel);
        }

        /// <summary>
        /// Page_LoadComplete事件处理
        /// </summary>
        /// <param name="context">请求上线文context</param>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            //标题
            context.AddResults(new ReplaceTextResult { Id = "Resources:SM,MC_MassModifyReceivers", Text = this.GetGlobalResourceObject("SM", "MC_MassModifyReceivers") });
            //提示
            context.AddResults(new ReplaceTextResult { Id = "Resources.SM.MC_Common_Information", Text = this.GetGlobalResourceObject("SM", "MC_Common_Information") });
            // Each result pairs a placeholder Id with the resolved SM resource text. The title
            // entry uses the form "Resources:SM,key", while these use "Resources.SM.key", so the
            // Id must match whatever the markup holds.
            context.AddResults(new ReplaceTextResult { Id = "Resources.SM.MC_Text_Tips", Text = this.GetGlobalResourceObject("SM", "MC_Text_Tips") });
            context.AddResults(new ReplaceTextResult { Id = "Resources.SM.MC_SessionTimeOut", Text = this.GetGlobalResourceObject("SM", "MC_SessionTimeOut") });
            context.AddResults(new ReplaceTextResult { Id = "Resources.SM.MC_IsChanged", Text = this.GetGlobalResourceObject("SM", "MC_IsChanged") });
            context.AddResults(new ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_EmailIsNull", Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_EmailIsNull") });
            context.AddResults(new ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_PhoneIsNull", Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_PhoneIsNull") });
            context.AddResults(new ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_PhoneIsError", Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_PhoneIsError") });
            context.AddResults(new ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_RangIsNull", Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_RangIsNull") });
            context.AddResults(new ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_PersonNameIsNull", Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_PersonNameIsNull") });
            context.AddResults(new ReplaceTextResult { Id = "Resources.SM.SM_MessageCenter_UpdateRangeIsNull", Text = this.GetGlobalResourceObject("SM", "SM_MessageCenter_UpdateRangeIsNull") });
            // Base processing runs only after all replacement results have been queued.
            base.Page_LoadComplete(context);
        }
        /// <summary>
        /// 页面加载,首次加载时初始化消息类型
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Any failure while setting up the page is shown through RenderPageMessage, including
            // a SessionException thrown by IsHasUpdatesReceiverAuth while the list is being
            // filled.
            try
            {
                Ufida.T.UIP.Util.HelpControl.PutContainer(this.Form, System.Web.HttpContext.Current.Request.Url.ToString());
                Ufida.T.SM.UIP.MessageCenterHelper.SetNoCachePage();
                // Registering the page type makes the AjaxMethod members, CheckSessionTimeout and
                // btnOK_Click, callable from client script.
                Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(MassModifyReceivers));
                if (!IsPostBack)
                {
                    // Passing string.Empty as the selected id leaves every item unselected,
                    // because only the four listed non-empty ids can be added.
                    InitMessageType(chkUpdateRange, "237", string.Empty);
                }
            }
            catch (Exception ex)
            {
                Ufida.T.BAP.Web.ExceptionHandler.ExceptionHandlerEngine.RenderPageMessage(ex, this);
            }
        }
        /// <summary>
        /// Session是否超时
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string CheckSessionTimeout()
        {
            // Returns one of two fixed marker strings, so client script compares against these
            // exact literals.
            UserInfo user = TPContext.Current.User as UserInfo;//当前用户
            if (user != null && !String.IsNullOrWhiteSpace(user.UserID))
            {
                return "sessionnotnull";
            }
            return "sessionnull";
        }

        /// <summary>
        /// 初始化消息类型
        /// </summary>
        /// <param name="ddlMessageType">消息类型列表</param>
        /// <param name="idEnum">消息类型</param>
        /// <param name="idMessageType">消息类型Id</param>
        private void InitMessageType(CheckBoxList ddlMessageType, string idEnum, string idMessageType)
        {
            List<string> lstItems = new List<string>();
            // Only enum items whose Id is one of these four values reach the list; every other
            // item returned for the enum is skipped.
            lstItems.AddRange(new string[] { "944", "945", "946", "947" });
            IList<EnumItem> items = enumService.GetEnumItems(idEnum, 0);
            foreach (EnumItem item in items)
            {
                if (lstItems.Contains(item.Id))
                {
                    ListItem dItem = new ListItem();
                    dItem.Text = item.Name;
                    dItem.Value = item.Id;
                    if (string.Equals(item.Id, idMessageType, StringComparison.OrdinalIgnoreCase))
                    {
                        dItem.Selected = true;
                    }
                    // The item still appears without the right but cannot be ticked, so
                    // btnOK_Click never sees it as selected unless the client changes it.
                    dItem.Enabled = IsHasUpdatesReceiverAuth(item.Code);
                    ddlMessageType.Items.Add(dItem);
                }
            }
        }

        /// <summary>
        /// 确认按钮
        /// </summary>
        [AjaxMethod]
        public PageLoadContext btnOK_Click()
        {
            // Hands the private overload to ProcessPostData, which supplies the PageLoadContext
            // that the overload fills and returns.
            return (this.ProcessPostData(ctx => btnOK_Click(ctx)));
        }
        /// <summary>
        /// 确认按钮
        /// </summary>
        private PageLoadContext btnOK_Click(PageLoadContext context)
        {
            try
            {
                string retStr;
                string strWhere = string.Empty;
                StringBuilder strMsgType = new StringBuilder();
                StringBuilder sbCmdText = new StringBuilder();
                // Template for the item whose text is 查询消息. Both placeholders get the same message
                // type, and it restricts matches to rows whose rule in SM_SearchMessageRule has
                // gzq=0.
                string strSql = @"(messagetype ={0} and id in( select id From SM_SearchMessageRule where id in(select idmessagerule From sm_messagereceivers where messagetype ={1}) and gzq=0))";
                string strSearchMessage = string.Empty;
                foreach (ListItem item in chkUpdateRange.Items)
                {
                    if (item.Selected)
                    {
                        int msgType;
                        // Items whose value is not an integer are skipped, so only numeric values
                        // are placed into the SQL text.
                        if (!int.TryParse(item.Value, out msgType))
                        {
                            continue;
                        }
                        if (item.Text == "查询消息")
                        {
                            strSearchMessage = string.Format(strSql, msgType, msgType);
                        }
                        else
                        {
                            // With values 944 and 945 selected, this builds " 944, 945," and the
                            // TrimEnd(',') below turns it into " 944, 945".
                            strMsgType.Append(" "+msgType +",");
                        }
                    }
                }
                // Three shapes result: plain "messagetype in (...)", that list OR the
                // search-message clause, or the search-message clause alone. Every shape ends in "
                // and " so further conditions can be appended.
                if (string.IsNullOrWhiteSpace(strSearchMessage))
                {
                    strWhere = " messagetype in (" + strMsgType.ToString().TrimEnd(',') + " ) and ";
                }
                else
                {
                    if (strMsgType.ToString().Length > 0)
                    {
                        strWhere = " ( messagetype in (" + strMsgType.ToString().TrimEnd(',') + " ) or " + strSearchMessage + " ) and ";
                    }
                    else
                    {
                        strWhere = " ( " + strSearchMessage + " ) and ";
                    }
                }
                if (chkByName.Checked)
                {
                    string strSet = string.Empty;
                    string personName = string.Empty;
                    //按姓名筛选
                    personName = this.txtPersonName.Text.Trim().Replace("'", "''");
                    strWhere = strWhere + "username=N'" + personName + "' and ";
                    //修改邮箱
                    if (this.chkEmail.Checked)
                    {
                        strSet = strSet + " email='" + this.txtNewEmail.Text.Trim().Replace("'", "''") + "',";
                    }
                    //修改手机
                    if (this.chkPhone.Checked)
                    {
                        strSet = strSet + " phone='" + this.txtNewPhone.Text.Trim().Replace("'", "''") + "',";
                    }
                    // TrimEnd removes any run of trailing 'a', 'n' and 'd' characters. After Trim
                    // the text ends in "... username=N'abc' and", so "and" is removed and trimming
                    // stops at the space before it.
                    strWhere = strWhere.Trim().TrimEnd('a', 'n', 'd');
                    strSet = strSet.Trim().TrimEnd(',');
                    // A single update covers both columns here, setting whichever of email and
                    // phone are checked, for rows with this user name.
                    sbCmdText.Append(" update sm_messagereceivers set " + strSet + " where " + strWhere);
                }
                else
                {
                    if (this.chkEmail.Checked)
                    {
                        string strSet = string.Empty;
                        string strEmailWhere = string.Empty;
                        // Without the name filter, email and phone are separate statements, each
                        // matching only rows whose current value equals the old value entered.
                        strSet = " email='" + this.txtNewEmail.Text.Trim().Replace("'", "''") + "',";
                        if (!string.IsNullOrEmpty(this.txtOldEmail.Text.Trim()))
                        {
                            strEmailWhere = strWhere + " email=N'" + this.txtOldEmail.Text.Trim().Replace("'", "''") + "' and ";
                        }
                        else
                        {
                            // An empty old-email box matches rows whose email is NULL, not rows
                            // holding an empty string.
                            strEmailWhere = strWhere + " email is null and ";
                        }
                        strEmailWhere = strEmailWhere.Trim().TrimEnd('a', 'n', 'd');
                        strSet = strSet.Trim().TrimEnd(',');
                        // Both statements go into sbCmdText one after another, each starting with
                        // " update", and are sent together as one command string.
                        sbCmdText.Append(" update sm_messagereceivers set " + strSet + " where " + strEmailWhere);
                    }

                    if (this.chkPhone.Checked)
                    {
                        string strSet = string.Empty;
                        string strPhoneWhere = string.Empty;
                        strSet = strSet + " phone='" + this.txtNewPhone.Text.Trim().Replace("'", "''") + "',";
                        // Same rule as the email branch: an empty old-phone box selects rows where
                        // phone is NULL.
                        if (!string.IsNullOrEmpty(this.txtOldPhone.Text.Trim()))
                        {
                            strPhoneWhere = strWhere + " phone=N'" + this.txtOldPhone.Text.Trim().Replace("'", "''") + "' and ";
                        }
                        else
                        {
                            strPhoneWhere = strWhere + " phone is null and ";
                        }
                        strPhoneWhere = strPhoneWhere.Trim().TrimEnd('a', 'n', 'd');
                        strSet = strSet.Trim().TrimEnd(',');
                        sbCmdText.Append(" update sm_messagereceivers set " + strSet + " where " + strPhoneWhere);
                    }
                }
                try
                {
                    IMessageReceivers service = ServiceFactory.getService() as IMessageReceivers;
                    // A true result shows the save-success text; a false one shows the text saying
                    // no matching records were modified.
                    if (service.Update(sbCmdText.ToString()))
                    {
                        retStr = "PageAlert('" + ResourceHelper.GetResourceValue("SM", "MC_SaveSuccess") + "');";
                    }
                    else
                    {
                        retStr = "PageAlert('" + ResourceHelper.GetResourceValue("SM", "SM_NoMatchingRecordsWereModified") + "');";
                    }
                }
                catch (BusinessException ex)
                {
                    // Business errors are shown through the resource whose key is the exception's
                    // ErrorCode.
                    retStr = "PageAlert('" + ResourceHelper.GetResourceValue("SM", ex.ErrorCode) + "');";
                }
                catch (Exception ex)
                {
                    // Line breaks and both kinds of quote are removed so the message cannot end
                    // the single-quoted PageAlert argument early or break the script line.
                    retStr = "PageAlert('" + ex.Message.Replace("\n", string.Empty).Replace("\r", string.Empty).Replace("'", string.Empty).Replace("\"", string.Empty) + "');";
                }
                //脚本注册
                ClientScript.RegisterStartupScript(GetType(), string.Empty, retStr);
                // The registered scripts are returned in context.Data so the Ajax caller can run
                // the PageAlert.
                context.Data = Page.ClientScript.Scripts;
            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                // Code "999" together with the exception message marks the request as failed for
                // the caller.
                context.Code = "999";
                context.Message = ex.Message;
            }
            return context;
        }

        /// <summary>
        /// 判断操作员是否有某类消息的编辑权限
        /// </summary>
        /// <param name="messageTypeCode">消息类型Code</param>
        private bool IsHasUpdatesReceiverAuth(string messageTypeCode)
        {
            UserInfo user = TPContext.Current.User as UserInfo; //当前用户
            // An operator who is not logged in gets a SessionException rather than a false result.
            if (!user.IsLogin)
            {
                throw new SessionException();
            }
            // An account manager passes every check without any function-right lookup.
            if ((ServiceFactory.getService() as IUserService).IsAccountManager(user.UserID))
            {
                return true;
            }

            IHoldFunctionAuthService service = ServiceFactory.getService() as IHoldFunctionAuthService;
            //凭证消息修改
            if (messageTypeCode == "VoucherMessageSetting")
            {
                return service.IsHasAuth(user.UserID, "SYS2501", "Edit");
            }
            //个人消息修改
            if (messageTypeCode == "IndMessageSetting")
            {
                return service.IsHasAuth(user.UserID, "SYS2520", "Edit");
            }
            //数据提醒修改
            if (messageTypeCode == "AlertMessageSetting")
            {
                return service.IsHasAuth(user.UserID, "SYS2510", "Edit");
            }
            //查询消息修改
            if (messageTypeCode == "SearchMessageSetting")
            {
                return service.IsHasAuth(user.UserID, "SYS2515", "Edit");
            }
            //报表发送短信/邮箱
            if (messageTypeCode == "ReportSendMessage")
            {
                // The two send-message codes use IsHasAnyOneAuth with a list of numeric values,
                // unlike the Edit checks above.
                return service.IsHasAnyOneAuth(user.UserID, "SendMail", new int[] { 4 });
            }
            //凭证发送短信/邮箱
            if (messageTypeCode == "VoucherSendMessage")
            {
                return service.IsHasAnyOneAuth(user.UserID, "Message", new int[] { 1, 2 });
            }
            // An unknown message-type code yields false, so its checkbox is shown disabled.
            return false;
        }
    }
}
