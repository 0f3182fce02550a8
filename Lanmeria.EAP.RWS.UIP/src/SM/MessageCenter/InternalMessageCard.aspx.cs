/*
 * Shows one internal message read-only. Page_Load runs InitControls and then InitData.
 * InitControls fills the priority combo with enum items on the first request and records each item
 * in enumItemCache. InitData loads the message named by MsgId and renders its body as HTML or as
 * plain text. It also fills in the title and priority. GetPriority maps the message priority to an
 * enum item key and tries the cache before asking the enum service.
 */
using System;
using System.Collections.Generic;
using Ufida.T.UIP.Util;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Web.ExceptionHandler;
using Ufida.T.EAP.MessageCenter.DTO;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.MessageCenter.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.WebControls;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Enums;
using Lanmeria.EAP.RWS.Base.Results;

namespace Lanmeria.EAP.RWS.UIP.SM.MessageCenter
{
	public class InternalMessageCard : PageAspx
	{
        #region 控件定义
		protected override void Page_PreLoad()
		{
			// Labels get their localized text here because these controls are built in field
			// initializers rather than in markup.
			Literal3.Text = GetGlobalResourceObject("SM", "MC_Priority");
			this.AddControls(Literal3);
			this.AddControls(rcbMessagePriority);
			Literal2.Text = GetGlobalResourceObject("SM", "SM_MC_SendTitle");
			this.AddControls(Literal2);
			// The title box has a fixed height and width and scrolls vertically; the same
			// 718-pixel width is used for the body below.
			txtMessageTitle.AddStyle("height:30px;width:718px;overflow:hidden;overflow-y:auto;");
			this.AddControls(txtMessageTitle);
			Literal4.Text = GetGlobalResourceObject("SM", "SM_MC_SendText");
			this.AddControls(Literal4);
			this.AddControls(phMessageText);
			// Button1 is given the localized close caption and the normal button style.
			Button1.Attributes["class"] = "btn_normal";
			Button1.Value = GetGlobalResourceObject("UA", "UA_Common_ClientTip_Close");
			this.AddControls(Button1);
			this.AddControls(ddlShow);
		}
		protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
		{
			#region 设置多语资源
			// Registers a text replacement so the page's MC_InterMessage resource placeholder is
			// shown in the current language.
			context.AddResults(new ReplaceTextResult[]{new ReplaceTextResult(){Id = "Resources:SM,MC_InterMessage",Text = GetGlobalResourceObject("SM", "MC_InterMessage")}});
			#endregion
			base.Page_LoadComplete(context);
		}
        #endregion

		protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // A separate BasePage instance is created only to register the control CSS on this
                // page.
                Lanmeria.EAP.RWS.UIP.App_Code.BasePage basePage = new Lanmeria.EAP.RWS.UIP.App_Code.BasePage();
                basePage.RegCtlCss(this);

                //调用帮助功能.
                HelpControl.PutContainer(Form, System.Web.HttpContext.Current.Request.Url.ToString());
                // InitControls must run before InitData because GetPriority reads the cache that
                // InitControls fills.
                this.InitControls();
                this.InitData();
            }
            catch (Exception exc)
            {
                ExceptionHandlerEngine.RenderPageMessage(exc, this);
            }
        }
        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitControls()
        {
            // On postbacks the cache stays empty, so GetPriority falls back to the enum service
            // each time.
            if (!this.IsPostBack)
            {
                EnumItem[] enumItems = (ServiceFactory.getService() as IEnumService).GetEnumItems("239", 0);
                this.rcbMessagePriority.EnumItems = enumItems;
                this.rcbMessagePriority.EnumName = "Priority";
                foreach (EnumItem enumItem in enumItems)
                {
                    // Keys are the item ids as strings, which are the same keys GetPriority looks
                    // up.
                    enumItemCache[enumItem.Id.ToString()] = enumItem;
                }
            }
        }
        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            // Request.Params also covers form fields, cookies and server variables besides the
            // query string; without MsgId the page shows empty fields.
            string msgId = Request.Params["MsgId"];
            if (!string.IsNullOrEmpty(msgId))
            {
                UFMessage ufm = (ServiceFactory.getService() as IMessageCenterService).FindById(msgId);
                // An HTML body is placed as markup in a div inside a scrolling panel, and any
                // other body goes in a read-only multiline text box of the same size.
                if (ufm.IsBodyHtml)
                {
                    Panel panel = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Panel();
                    panel.ScrollBars = ScrollBars.Auto;
                    HtmlGenericControl divHtml = new HtmlGenericControl("div");
                    if (!string.IsNullOrEmpty(ufm.Body))
                    {
                        divHtml.InnerHtml = ufm.Body;
                    }
                    // The div is 469 pixels high inside a 479-pixel panel, which leaves room
                    // within the panel's scroll area.
                    divHtml.Style.Add(HtmlTextWriterStyle.Height, "469");
                    divHtml.Style.Add(HtmlTextWriterStyle.Width, "718");
                    divHtml.ID = "contentHtmlDiv";

                    panel.Width = 718; panel.Height = 479; panel.Visible = true;
                    panel.Controls.Add(divHtml);

                    this.phMessageText.Controls.Add(panel);
                }
                else
                {
                    Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox tb = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox();
                    tb.TextMode = TextBoxMode.MultiLine;
                    if (!string.IsNullOrEmpty(ufm.Body))
                    {
                        tb.Text = ufm.Body;
                    }
                    tb.ReadOnly = true;
                    tb.Width = 718;
                    tb.Height = 479;
                    this.phMessageText.Controls.Add(tb);
                }

                if (!string.IsNullOrEmpty(ufm.Subject))
                {
                    txtMessageTitle.Value = ufm.Subject;
                }

                // The item id becomes the combo's value and the item name its shown text.
                EnumItem enumItem = GetPriority(ufm.Priority);
                this.rcbMessagePriority.Value = enumItem.Id.ToString();
                this.rcbMessagePriority.Text = enumItem.Name;
            }
        }


        /// <summary>
        /// 获得紧急度
        /// </summary>
        /// <param name="priority"></param>
        /// <returns></returns>
        public EnumItem GetPriority(MessagePriority priority)
        {
            string key;
            // Normal maps to key "955", Urgent to "956", and any other priority to "957".
            switch (priority)
            {
                case MessagePriority.Normal:
                    key = "955";
                    break;
                case MessagePriority.Urgent:
                    key = "956";
                    break;
                default:
                    key = "957";
                    break;
            }

            EnumItem value;
            // A cache hit avoids a service call, which happens only on a first request after
            // InitControls has run.
            if (enumItemCache.TryGetValue(key, out value))
            {
                return value;
            }

            return (ServiceFactory.getService() as IEnumService).getEnumItem(key);

        }

        /// <summary>
        /// Read-only combo whose drop-down panel is the ddlShow control that Page_PreLoad adds to
        /// the page.
        /// </summary>
        private readonly Ufida.T.EAP.WebControls.RefComboBox rcbMessagePriority = new Ufida.T.EAP.WebControls.RefComboBox() { ID = "rcbMessagePriority", ReadOnly = true, DropDownPanelID = "ddlShow" };


        /// <summary>
        /// Filled per page instance in InitControls and read by GetPriority.
        /// </summary>
        private Dictionary<string, EnumItem> enumItemCache = new Dictionary<string, EnumItem>();
        private readonly Literal Literal3 = new Literal() { ID = "Literal3" };
        private readonly Literal Literal2 = new Literal() { ID = "Literal2" };
        private readonly HtmlTextArea txtMessageTitle = new HtmlTextArea() { ID = "txtMessageTitle", Rows = 2, Cols = 2 };
        private readonly Literal Literal4 = new Literal() { ID = "Literal4" };
        private readonly PlaceHolder phMessageText = new PlaceHolder() { ID = "phMessageText" };
        private readonly HtmlInputButton Button1 = new HtmlInputButton() { ID = "Button1" };
        private readonly DropDownComboList ddlShow = new DropDownComboList() { ID = "ddlShow" };
	}
}
