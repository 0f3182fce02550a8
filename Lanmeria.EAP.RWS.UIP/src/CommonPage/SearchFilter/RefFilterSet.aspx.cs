/*
 * Builds a filter-settings page around a search filter-set control. Page_PreLoad styles and
 * registers the filter set and four buttons. Page_Load registers the page for AJAX calls and, on
 * the first request, decides whether the restore button is shown. Page_LoadComplete sends
 * localized texts and the restore button's client ID to the client as text replacements. The save
 * button runs through an AJAX call that returns the scripts produced by the filter set, while
 * restore runs as a server click that reloads the default settings.
 */
using System.Web;
using System;
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Aop;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.SearchFilter
{
    /// <summary>
    /// 查询条件过滤设置页
    /// </summary>
    [AjaxNamespace("SearchFilter_FilterSet")]
    public partial class RefFilterSet : BasePage
    {
        /// <summary>
        /// Each control is styled and given its text before AddControls registers it, so the
        /// settings are in place when it is added.
        /// </summary>
        protected override void Page_PreLoad()
        {
            //绑定按钮
            btnRestore.Click += btnRestore_Click;

            //设置pnlContent位置
            this.SearchFilterSet1.AddStyle("height: 360px; width: 370px; position: absolute;");
            this.AddControls(this.SearchFilterSet1);

            //设置【转到一行】按钮
            this.btnMoveToRow.AddStyle("vertical-align: top");
            // The move-to-row button reuses the same "CommonOK" resource text as the save button.
            this.btnMoveToRow.Text = this.GetGlobalResourceObject("Common", "CommonOK");
            this.AddControls(this.btnMoveToRow);

            //设置【恢复初始设置】按钮
            this.btnRestore.AddStyle("display: none; width: 110px;");
            this.btnRestore.Attributes["class"] = "btn_normal big";
            this.AddControls(btnRestore);

            btnSaveData.Text = this.GetGlobalResourceObject("Common", "CommonOK");
            btnSaveData.ToolTip = this.GetGlobalResourceObject("Common", "CommonOK_Tip");
            AddControls(btnSaveData);

            //添加，取消按钮
            this.btCancle.Text = this.GetGlobalResourceObject("Common", "CommonCancel");
            this.btCancle.ToolTip = this.GetGlobalResourceObject("Common", "CommonCancel_Tip");
            this.AddControls(btCancle);
        }

        /// <summary>
        /// Each result pairs a placeholder Id with a resource string or a client ID. They are added
        /// before the base call, so the context already holds them when the base implementation
        /// runs.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {

            context.AddResults(new ReplaceTextResult() { Id = "Resources.Report.Report3031", Text = GetGlobalResourceObject("Report", "Report3031") });
            // The restore button's client ID is passed as text so client script can find the
            // element by its generated ID.
            context.AddResults(new ReplaceTextResult() { Id = "btnRestore.ClientID", Text = btnRestore.ClientID });
            context.AddResults(new ReplaceTextResult() { Id = "Resources.Report.Report3029", Text = GetGlobalResourceObject("Report", "Report3029") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources.Common.Common1018", Text = GetGlobalResourceObject("Common", "Common1018") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources.Common.Common1016", Text = GetGlobalResourceObject("Common", "Common1016") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources.Common.Common1017", Text = GetGlobalResourceObject("Common", "Common1017") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources.Common.Common1019", Text = GetGlobalResourceObject("Common", "Common1019") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources.Report.Report2004", Text = GetGlobalResourceObject("Report", "Report2004") });
            base.Page_LoadComplete(context);
        }



        /// <summary>
        /// The page type is registered for AJAX on every request, postbacks included, so
        /// btnSaveData_Click stays callable.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Utility_RWS.RegisterTypeForAjax(this.GetType());
            //为了保证只有在显式赋值的情况下，才显示【恢复初始设置】
            if (!this.IsPostBack)
            {
                var request = this.Request;
                string strParameter = request.QueryString["AllowReStoreFilterSet"];
                // The match ignores case, so "True" or "TRUE" also shows the button; a missing
                // parameter or any other value hides it.
                if (strParameter != null && strParameter.ToLower() == "true")
                {
                    this.btnRestore.Visible = true;
                }
                else
                {
                    this.btnRestore.Visible = false;
                    // Besides hiding the server button, this startup script also hides the client
                    // element 'inputRestore'.
                    string strJS = "var btn = document.getElementById('inputRestore');btn.style.display = 'none';";
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "dd", strJS, true);
                }
            }
        }

        /// <summary>
        /// Returns without doing anything when the control is not on a page. Otherwise it registers
        /// a focus script under the key "setfocus"; for a ClientID of "txtName" the script is
        /// document.getElementById('txtName').focus();.
        /// </summary>
        public static void setFocus(global::Lanmeria.EAP.TSystem.Web.UI.Control ctl)
        {
            if (ctl.Page == null)
                return;
            string setFocusScript = "document.getElementById('{0}').focus();";
            ctl.Page.ClientScript.RegisterStartupScript(
                ctl.GetType(), "setfocus", string.Format(setFocusScript, ctl.ClientID), true);
        }
        [AjaxMethod]
        public PageLoadContext btnSaveData_Click()
        {
            return ProcessPostData(ctx =>
            {
                // A new ClientScriptManager is installed first, so that ctx.Data carries the
                // scripts that CloseFilterSetWindowAndRefresh registers on it rather than those
                // held by the page's earlier manager.
                Page.ClientScript = new ClientScriptManager();
                SearchFilterSet1.CloseFilterSetWindowAndRefresh();
                ScriptResult scr = new ScriptResult();
                ctx.Data = Page.ClientScript.Scripts;
            });
        }

        protected void btnRestore_Click(object sender, EventArgs e)
        {
            SearchFilterSet1.LoadDefaultSet();
            // The client flag isRestore tells page script that the defaults were just reloaded.
            base.ClientScript.RegisterStartupScript(this.GetType(), "setRestore", ";isRestore = true;", true);
        }


		private readonly Ufida.T.EAP.SearchControl.SearchFilterSet SearchFilterSet1 = new Ufida.T.EAP.SearchControl.SearchFilterSet
		{
			ID = "SearchFilterSet1"
		};
		/// <summary>
		/// A static client ID keeps the element ID "btnMoveToRow" fixed for client script. The
		/// click runs toInputRow and returns false, so it stays on the client.
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnMoveToRow = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ClientIDMode = ClientIDMode.Static,
            UseSubmitBehavior = false,
            ID = "btnMoveToRow",
            CssClass = "btn_normal",
            OnClientClick = "toInputRow();return false"
        };
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnRestore = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "btnRestore",
            Text = "恢复初始设置",
            AccessKey = "r",
        };
		
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnSaveData = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "btnSaveData",
            CssClass = "btn_normal big",
            AccessKey = "o",
        };
		
		/// <summary>
		/// ClosePage runs on the client, and the trailing return false keeps the click from posting
		/// back.
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btCancle = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "btCancle",
            CssClass = "btn_normal big",
            AccessKey = "c",
            OnClientClick = "ClosePage();return false;"
        };

    }
}
