/*
 * Backs the dialog for downloading the member import template for one chosen column. On the first
 * request it fills a drop-down with an empty entry, then one entry for each import-column setting
 * returned by the member service. The Ajax DownLoadTempButton_Click stores the chosen column's
 * Name in the session under a per-user key. It answers with code 302 and the template download
 * page address; when no column is chosen it registers an alert and answers with code 0.
 */
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using Ufida.T.AA.DR.DTO;
using Ufida.T.AA.DR.Interface;
using Ufida.T.BAP.Web.ExceptionHandler;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.FI.DR.DTO;
using Ufida.T.EAP.FI.DR.Interface;
using Ufida.T.UIP.Base.ExceptionHandler;
namespace Lanmeria.EAP.RWS.UIP.BaseInfo.DR.Member
{
    using AjaxPro;
    [AjaxNamespace("MemberColumnImport")]
    public class MemberColumnImport : PageAspx
    {
        private readonly HtmlGenericControl cardContainer = new HtmlGenericControl("div") { ID = "card", };
        /// <summary>
        /// Page_PreLoad places this list inside cardContainer, where the click handler looks it up
        /// by ID.
        /// </summary>
        private readonly DropDownList DropDownList_memberColumn = new DropDownList
        {
            ID = "DropDownList_memberColumn"
        };
        private readonly Button DownLoadTempButton = new Button
        {
            ID = "DownLoadTempButton",
            CssClass="btn_normal",
            Text = "确定"
        };
        protected override void Page_PreLoad()
        {
            this.AddControls(DropDownList_memberColumn);
            DownLoadTempButton.AddStyle("margin-bottom: 10px; margin-left: 250px; margin-top:25px;width:50px;");
            this.AddControls(cardContainer);
            cardContainer.Controls.Add(DropDownList_memberColumn);           
            this.AddControls(DownLoadTempButton);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The list is filled only when the request is not a postback. Each item's text is the
            // setting's Title and its value is the setting's Name.
            if (!IsPostBack)
            {
                var columnSetingList = (ServiceFactory.getService() as IMember).GetMemberColumnImportSettings();
                //默认值加载
                DropDownList_memberColumn.Items.Add(new ListItem("", ""));
                foreach (MemberColumnImportSetting item in columnSetingList)
                {
                    DropDownList_memberColumn.Items.Add(new ListItem(item.Title, item.Name));
                }
            }
        }

        #region 附件下载模板
        /// <summary>
        /// 附件下载模板
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public PageLoadContext DownLoadTempButton_Click()
        {
            return this.ProcessPostData(ctx =>
            {
                this.DownLoadTempButton_Click(ctx);
            });
        }

        /// <summary>
        /// Code is "0" when no column is chosen, "302" once the choice is stored, and "999" on an
        /// exception. Data is set to the page's client script collection.
        /// </summary>
        public PageLoadContext DownLoadTempButton_Click(PageLoadContext context)
        {
            context.Code = "0";
            context.Data = this.Page.ClientScript.Scripts;
            try
            {
                // FindControl searches cardContainer; SelectedItem.Value is read from the found
                // list.
                DropDownList ddl_typeId = (cardContainer.FindControl("DropDownList_memberColumn")) as DropDownList;
                if (string.IsNullOrEmpty(ddl_typeId.SelectedItem.Value))
                {
                    context.Code = "0";
                    base.ClientScript.RegisterStartupScript(GetType(), "Alert", "MessageBox.Alert('提示', '请选择下载列!');", true);
                    return context;
                }
                UserInfo user = TPContext.Current.User as UserInfo;
                // The key ends with the user's UserID, so each user's choice is kept separately.
                // For example, user 15 choosing the column named Mobile stores "Mobile" under
                // downloadMemberselectedColumn15.
                TPContext.Current.Session["downloadMemberselectedColumn" + user.UserID] = ddl_typeId.SelectedItem.Value;
                // The text registered as the startup script is the relative address of the
                // template download page with voucherName=Member, not JavaScript code.
                string scriptName = "UA/ImportExport/DownloadTemplate.aspx?voucherName=Member";
                context.Code = "302";
                base.ClientScript.RegisterStartupScript(GetType(), "href", scriptName, true);
                
            }
            catch (Exception ex)
            {
                string message = ExceptionHandlerEngine.GetMessage(ex);
                // Same escaping as the other member dialogs: backslashes first, then quotes, CR
                // and LF, so the message fits one single-quoted JavaScript string; a null message
                // becomes empty.
                string safeMessage = (message ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
                ClientScript.RegisterStartupScript(GetType(), "eee", "MessageBox.Alert('d','" + safeMessage + "');", true);
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                context.Code = "999";
                context.Message = ex.Message;
            }
            return context;
        }
        #endregion
    }


}
