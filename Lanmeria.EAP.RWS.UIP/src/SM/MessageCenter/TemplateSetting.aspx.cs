/*
 * Provides the add/edit dialog for one message template. Flag and id are read from the query
 * string when the page is built; only the part before the first comma is kept. Page_Load registers
 * the class for Ajax. In edit mode it loads the stored template into the text boxes and applies
 * edit rights; otherwise it clears them. The client then calls IsExistByName to check for a
 * duplicate name, and btnOK_Click to save through an update or an add. btnOK_Click passes the
 * close script back in context.Data, or code "999" and the message on error. Page_LoadComplete
 * fills page placeholders with localized texts, the encoded flag, the content box's client ID and
 * setupScript.
 */
namespace Lanmeria.EAP.RWS.UIP.SM.MessageCenter
{
    using AjaxPro;
    using Lanmeria.EAP.RWS.Base;
    using Lanmeria.EAP.RWS.Base.Contexts;
    using Lanmeria.EAP.RWS.Base.Results;
    using Lanmeria.EAP.RWS.UIP.App_Code;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
    using Lanmeria.EAP.TSystem.Web.UI.WebControls;
    using System;
    using System.Collections.Generic;
    using System.Net;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.CommonInterface.SystemManagement;
    using Ufida.T.EAP.DataStruct.Context;
    using Ufida.T.EAP.ErrorInfo;
    using Ufida.T.EAP.MessageCenter.DTO;
    using Ufida.T.EAP.MessageCenter.Interface;
    using Ufida.T.EAP.Privilege.Interface;
    using Ufida.T.EAP.UFWeb.UI;
    using Ufida.T.UIP.Base.ExceptionHandler;

    [AjaxNamespace("TemplateSetting")]
    public class TemplateSetting : BasePage
    {
        /// <summary>
        /// The message center service is fetched once per page instance, and every load, search and
        /// save in this class goes through it.
        /// </summary>
        private IMessageCenterService _IMessageCenterService = (IMessageCenterService)ServiceFactory.getService();
        /// <summary>
        /// btnOK_Click fills this from itemId, and the update takes its ID from here.
        /// </summary>
        private readonly HtmlInputHidden itemIdValue = new HtmlInputHidden()
        {
            ID = "itemIdValue"
        };
        /// <summary>
        /// MaxLength limits the entry to 50 characters in the browser.
        /// </summary>
        private readonly TextBox templateName = new TextBox()
        {
            CssClass = "textbox_normal",
            ID = "templateName",
            Width = Unit.Pixel(300),
            MaxLength = 50,
            ToolTip = "可录入50个字符"
        };
        /// <summary>
        /// MaxLength limits the entry to 254 characters in the browser.
        /// </summary>
        private readonly TextBox templateTitle = new TextBox()
        {
            CssClass = "textbox_normal",
            ID = "templateTitle",
            Width = Unit.Pixel(300),
            MaxLength = 254,
            ToolTip = "可录入254个字符"
        };
        /// <summary>
        /// MaxLength 1000 applies to the multi-line content box.
        /// </summary>
        private readonly TextBox templateContent = new TextBox()
        {
            CssClass = "textbox_normal",
            ID = "templateContent",
            Height = Unit.Pixel(63),
            TextMode = TextBoxMode.MultiLine,
            MaxLength = 1000,
            ToolTip = "可录入1000个字符",
            Width = Unit.Pixel(300)
        };
        /// <summary>
        /// If the client-side CheckData returns false, the click is cancelled.
        /// </summary>
        private readonly Button btnOK = new Button()
        {
            CssClass = "btn_normal big",
            ID = "btnOK",
            OnClientClick = "return CheckData() "
        };
        /// <summary>
        /// Closes the dialog without posting back.
        /// </summary>
        private readonly Button btnCancle = new Button()
        {
            CssClass = "btn_normal big",
            ID = "btnCancle",
            OnClientClick = "closeWindow(); return false;"
        };

        /// <summary>
        /// Stays empty on an ordinary load. btnOK_Click sets it to the close script after a save.
        /// </summary>
        protected string setupScript = string.Empty;
        /// <summary>
        /// Keeps only the text before the first comma, so "edit,edit" gives "edit" and "add" stays
        /// "add".
        /// </summary>
        protected string flag = HttpGetter.GetString("Flag").IndexOf(',') > -1 ? HttpGetter.GetString("Flag").Split(',')[0] : HttpGetter.GetString("Flag");
        /// <summary>
        /// Same rule as flag: "12,34" gives "12" and "12" stays "12".
        /// </summary>
        protected string itemId = HttpGetter.GetString("id").IndexOf(',') > -1 ? HttpGetter.GetString("id").Split(',')[0] : HttpGetter.GetString("id");

        protected override void Page_PreLoad()
        {
            // The inputs are added in PreLoad, before Page_Load writes their Text.
            AddControls(new Control[] { itemIdValue  });
            AddControls(new Control[] { templateName  });
            AddControls(new Control[] { templateTitle  });
            AddControls(new Control[] { templateContent  });
            this.btnOK.Text = GetGlobalResourceObject("Common", "CommonOK");
            AddControls(new Control[] { this.btnOK  });
            this.btnCancle.Text = GetGlobalResourceObject("Common","CommonCancel");
            AddControls(new Control[] { this.btnCancle  });
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "Resources.MessageCenter.msgcenter0108" ,Text = GetGlobalResourceObject("MessageCenter","msgcenter0108") } });
            // flag comes from the query string, so it is HTML-encoded before it goes into the page
            // text.
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "this.flag" ,Text = WebUtility.HtmlEncode(flag) } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "GetGlobalResourceObject(\"MessageCenter\", \"msgcenter0126\").ToString()" ,Text = GetGlobalResourceObject("MessageCenter","msgcenter0126").ToString() } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "GetGlobalResourceObject(\"MessageCenter\", \"msgcenter0112\").ToString()" ,Text = GetGlobalResourceObject("MessageCenter","msgcenter0112").ToString() } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "GetGlobalResourceObject(\"MessageCenter\", \"msgcenter0127\").ToString()" ,Text = GetGlobalResourceObject("MessageCenter","msgcenter0127").ToString() } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "GetGlobalResourceObject(\"MessageCenter\", \"msgcenter0113\").ToString()" ,Text = GetGlobalResourceObject("MessageCenter","msgcenter0113").ToString() } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "GetGlobalResourceObject(\"MessageCenter\", \"msgcenter0125\").ToString()" ,Text = GetGlobalResourceObject("MessageCenter","msgcenter0125").ToString() } });
            // Gives client script the rendered ID of the content box, which can differ from the
            // server ID.
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "this.templateContent.ClientID" ,Text = templateContent.ClientID } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "GetGlobalResourceObject(\"MessageCenter\", \"msgContentErrorTip\").ToString()" ,Text = GetGlobalResourceObject("MessageCenter","msgContentErrorTip").ToString() } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "setupScript" ,Text = setupScript } });
            context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "Resources.MessageCenter.msgcenter0109",Text =GetGlobalResourceObject("MessageCenter","msgcenter0109") } });
             context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "Resources.MessageCenter.msgcenter0110",Text =GetGlobalResourceObject("MessageCenter","msgcenter0110") } });
              context.AddResults(new ReplaceTextResult[] { new ReplaceTextResult(){ Id = "Resources.MessageCenter.msgcenter0111",Text =GetGlobalResourceObject("MessageCenter","msgcenter0111") } });

            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // If registration fails, the handler deals with the error and loading carries on.
                Utility_RWS.RegisterTypeForAjax(typeof(TemplateSetting));
            }
            catch (Exception exception)
            {
               ExceptionHandlerFactory.GetExceptionHandler(exception).Handle(this.Page);
            }

            // Edit mode needs flag "edit" in any letter case and a non-empty id. For example,
            // Flag=EDIT&id=5 loads template 5, while Flag=edit with no id clears the fields.
            if (string.Compare(this.flag, "edit", StringComparison.OrdinalIgnoreCase) == 0 && itemId.Length > 0)
            {
                MessageTemplate handle = this._IMessageCenterService.GetMessageTemplate(itemId);
                // If no template is found, the boxes keep their defaults and SetControlSate is
                // skipped. The form then stays editable and btnOK stays visible.
                if (handle != null)
                {
                    this.templateName.Text = handle.Name;
                    this.templateTitle.Text = handle.Title;
                    this.templateContent.Text = handle.Content;

                    this.SetControlSate();
                }
            }
            else
            {
                this.templateName.Text = string.Empty;
                this.templateTitle.Text = string.Empty;
                this.templateContent.Text = string.Empty;
            }
        }

        /// <summary>
        /// Looks up Edit permission on module "SYS2535" for the current user and throws
        /// SessionException if nobody is logged in. If the account reports IsCarryPerioded for the
        /// user's data source, the right is withdrawn even when it was granted. Without the right,
        /// the boxes become read-only and btnOK is hidden. btnOK_Click reads btnOK.Visible as the
        /// outcome of this check.
        /// </summary>
        protected void SetControlSate()
        {
            string moduleId = "SYS2535";
            UserInfo user = TPContext.Current.User as UserInfo;
            if (!user.IsLogin)
            {
                throw new SessionException();
            }
            IOperationAuthService service = ServiceFactory.getService() as IOperationAuthService;
            bool isHasAuth = service.IsHasAuth(user.UserID, moduleId, "Edit");
            IAccount account = ServiceFactory.getService() as IAccount;
            if (account.IsCarryPerioded(user.DataSource))
            {
                isHasAuth = false;
            }
            this.templateName.ReadOnly = !isHasAuth;
            this.templateTitle.ReadOnly = !isHasAuth;
            this.templateContent.ReadOnly = !isHasAuth;
            this.btnOK.Visible = isHasAuth;
        }

        [AjaxMethod]
        public bool IsExistByName(string name)
        {
            // Builds a where clause with doubled single quotes and treats null as empty. For
            // example, O'Neil becomes Name = 'O''Neil'. Returns true when at least one template
            // matches.
            IList<MessageTemplate> list = _IMessageCenterService.SearchTempletList("1=1 and Name = '" + (name ?? string.Empty).Replace("'", "''") + "'");
            if ((list == null) || (list.Count == 0))
            {
                return false;
            }
            return true;
        }

        [AjaxMethod]
        public PageLoadContext btnOK_Click()
        {
            // This is the Ajax entry point. ProcessPostData hands a context to the protected
            // overload, which does the work.
            return ProcessPostData(ctx => btnOK_Click(ctx));
        }

        protected PageLoadContext btnOK_Click(PageLoadContext context)
        {
            try
            {
                // The update ID comes from the query-string id, not from any posted hidden value.
                this.itemIdValue.Value = this.itemId;

                // Unlike Page_Load, this test does not require a non-empty itemId, so Flag=edit
                // without an id reaches UpdateMessageTemplate with an empty ID.
                if (flag.ToLower() == "edit")
                {
                    // The permission check runs again on the server, and a hidden btnOK means no
                    // right. The UnauthorizedAccessException is caught below and comes back as
                    // code "999".
                    this.SetControlSate();
                    if (!this.btnOK.Visible)
                    {
                        throw new UnauthorizedAccessException();
                    }
                    MessageTemplate messageTemplate = null;
                    messageTemplate = new MessageTemplate();
                    messageTemplate.ID = itemIdValue.Value;
                    // The values are read from the request by field name, not from the TextBox
                    // Text properties.
                    messageTemplate.Name = HttpGetter.GetString("templateName").ToString();
                    // Category always mirrors Name, in both branches.
                    messageTemplate.Category = messageTemplate.Name;
                    messageTemplate.Title = HttpGetter.GetString("templateTitle").ToString();
                    messageTemplate.Content = HttpGetter.GetString("templateContent").ToString();
                    this._IMessageCenterService.UpdateMessageTemplate(messageTemplate);
                }
                else
                {
                    MessageTemplate messageTemplate = null;
                    messageTemplate = new MessageTemplate();
                    messageTemplate.Name = HttpGetter.GetString("templateName").ToString();
                    messageTemplate.Category = messageTemplate.Name;
                    messageTemplate.Title = HttpGetter.GetString("templateTitle").ToString();
                    messageTemplate.Content = HttpGetter.GetString("templateContent").ToString();
                    this._IMessageCenterService.AddMessageTemplate(messageTemplate);
                }
                // Once the save succeeds, the script sets the dialog's return value to true and
                // closes it. It is kept in setupScript and registered as a startup script with an
                // empty key.
                this.setupScript = "top.window.returnValue = true; window.close();";
                base.ClientScript.RegisterStartupScript(base.GetType(), string.Empty, this.setupScript);

                // Sends the registered scripts back to the Ajax caller in context.Data.
                context.Data = this.Page.ClientScript.Scripts;
            }
            catch (Exception exception)
            {
                // Any failure, including the missing permission, goes to the exception handler and
                // then reaches the client as Code "999" with the exception message. The context is
                // returned in both cases.
                ExceptionHandlerFactory.GetExceptionHandler(exception).Handle(this);
                context.Code = "999";
                context.Message = exception.Message;
            }

            return context;
        }
    }
}
