/*
 * Builds the export/import dialog page from request data and the current operator type. Pre-load
 * adds the download and close buttons. Page_Load picks a script path, sets the title and button
 * texts, reads ReportId and opFlag from the request and builds a count message. Load completion
 * then copies these fields into the page as text replacements, so Page_Load has to fill them
 * first. An empty ReportId also registers a startup script that alerts and hides the modal dialog,
 * but the page still renders.
 */
using System;
using System.Web;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Print.Utils;

namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport
{
    /// <summary>
    /// 导出
    /// </summary>
    public partial class Export : Ufida.T.TUFO.FormReport.UIP.FormReportControlerBase
    {
        /// <summary>
        /// The Text given here is overwritten in InitForm with a resource string, as is the close
        /// button's.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button ButtDownFile = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "ButtDownFile", CssClass = "btn_normal", Text = "下载" };
        /// <summary>
        /// The client-side click script calls the client utility's Close.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button BtnClose = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "BtnClose", OnClientClick = "new $T.Util().Close()", CssClass = "btn_normal", Text = "关闭" };

        protected string pageTitle = string.Empty;          // 页面标题
        /// <summary>
        /// Stays empty unless DealId yields at least one entry for ReportId.
        /// </summary>
        protected string exportResult = string.Empty;      // 导出文本
        protected string targetZipFile = string.Empty;     // 下载文件名
        /// <summary>
        /// Read from the request in Page_Load and emitted JavaScript-string-encoded at load
        /// completion.
        /// </summary>
        private string ReportId = string.Empty;             // 报表ID
        private string opFlag = string.Empty;              // 操作标识
        /// <summary>
        /// Chosen in Page_Load by operator type and used only to build exportResult.
        /// </summary>
        private string tip = string.Empty;                // 导入导出时的提示文本
        protected string windowbaseJsPath = string.Empty;	// 可导入导出模板窗口引用的第三方控件路径

        #region 页面事件

        /// <summary>
        /// 在页面预加载时进行控件的初始化
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(ButtDownFile);
            AddControls(BtnClose);
        }

        /// <summary>
        /// Each result pairs an Id string with the text to substitute for it. ReportId and opFlag
        /// come straight from the request, so they are JavaScript-string-encoded; the other values
        /// are inserted as they are.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult { Id = "pageTitle", Text = pageTitle });
            context.AddResults(new ReplaceTextResult { Id = "windowbaseJsPath", Text = windowbaseJsPath });
            context.AddResults(new ReplaceTextResult { Id = "GetResourceName(\"FP0120\")", Text = GetResourceName("FP0120") });
            context.AddResults(new ReplaceTextResult { Id = "exportResult", Text = exportResult });
            context.AddResults(new ReplaceTextResult { Id = "targetZipFile", Text = targetZipFile });
            // The operator type is emitted as its enum name via ToString.
            context.AddResults(new ReplaceTextResult { Id = "optType", Text = CurrentOperatorType.ToString() });
            context.AddResults(new ReplaceTextResult { Id = "ReportId", Text = HttpUtility.JavaScriptStringEncode(ReportId) });
            context.AddResults(new ReplaceTextResult { Id = "opFlag", Text = HttpUtility.JavaScriptStringEncode(opFlag) });
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            InitRelyJs();
            InitForm();

            // Any operator type other than EXPORT, including IMPORT, gets the second tip.
            if (CurrentOperatorType == OperatorType.EXPORT)
            {
                tip = GetResourceName("FP0117");
            }
            else
            {
                tip = GetResourceName("FP0118");
            }
            ReportId = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("ReportId");
            opFlag = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("opFlag");
            // N is the count of what DealId returns for ReportId; for example N = 3 gives "3",
            // then the unit character, the tip, the FP0119 text and a CRLF.
            int N = Ufida.T.TUFO.FormReport.UIP.FormReportCommon.DealId(ReportId).Count;
            if (N > 0)
            {
                exportResult = N.ToString() + "个" + tip + GetResourceName("FP0119") + "\r\n";
            }

            // The alert and dialog close run on the client; nothing here stops the rest of the
            // page lifecycle.
            if (ReportId.Length < 1)
            {
                string script = "<script language=javascript>alert('" + GetResourceName("FP0053") + "');frameElement.modalDialog.modal('hide');</script>";
                Page.ClientScript.RegisterStartupScript(GetType(), string.Empty, script);
            }
        }

        /// <summary>
        /// 加载页面所需js引用文件
        /// </summary>
        private void InitRelyJs()
        {
            // The chosen path reaches the page through the windowbaseJsPath replacement at load
            // completion.
            if (TUFOPrintHelper.IsTplusBrowser())
            {
                windowbaseJsPath = "js/windowbase.js";
            }
            else
            {
                windowbaseJsPath = "FormReport_New/windowbase.js";
            }
        }

        /// <summary>
        /// Called from Page_Load after InitRelyJs. Only EXPORT and IMPORT set a title, so any other
        /// operator type leaves pageTitle empty.
        /// </summary>
        protected override void InitForm()
        {
            if (CurrentUser == null)
            {
                HandleException();
            }
            if (CurrentOperatorType == OperatorType.EXPORT)
            {
                pageTitle = GetResourceName("FPtitle024");
            }
            if (CurrentOperatorType == OperatorType.IMPORT)
            {
                pageTitle = GetResourceName("FPtitle037");
            }
            BtnClose.Text = GetResourceName("FPTemplateType002");
            ButtDownFile.Text = GetResourceName("FP0116");
        }
        #endregion
    }
}
