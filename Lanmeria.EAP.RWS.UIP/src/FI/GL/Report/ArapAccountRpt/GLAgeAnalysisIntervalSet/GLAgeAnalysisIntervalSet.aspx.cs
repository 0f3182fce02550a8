/*
 * Shows the ageing intervals for one source type, chosen by the Flag query value, in an editable
 * two-column grid, and saves edits back through the same report service. Page_PreLoad adds the
 * hidden field, the grid and three buttons. On the first request only, Page_Load builds the grid
 * columns and captions, binds the rows from SelectTable, then registers the type for AjaxPro and
 * copies Flag into the hidden field. The buttons run client script only. Saving goes through the
 * static UpdateInterval Ajax method, which uses no page state.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Collections;
using AjaxPro;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI._Page;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.BAP.Web.Util;
using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Ufida.T.GL.Report.Interface;
using System.ComponentModel;
namespace Lanmeria.EAP.RWS.UIP.FI.GL.Report.ArapAccountRpt.GLAgeAnalysisIntervalSet
{
    [AjaxNamespace("GLAgeAnalysisIntervalSet")]
    public class GLAgeAnalysisIntervalSet : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        #region redevelopment code

        /// <summary>
        /// Carries the raw Flag query value to the client; it is set only on the first request, in
        /// ResponseScriptAfter.
        /// </summary>
        private readonly HtmlInputHidden g_SouceType = new HtmlInputHidden(){ID = "g_SouceType"};
        /// <summary>
        /// Editable grid, 360 by 348 pixels, with row headers and no status bar; its columns are
        /// added in InitGrid, not here.
        /// </summary>
        private readonly TongGrid sgLanMuSet = new TongGrid{ID = "sgLanMuSet",Height = Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit.Pixel(348),
        ReadOnly = false,FillMargins = false,RowHeaderVisible = true,Width = Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit.Pixel(360),
        ActiveCellColor =System.Drawing.ColorTranslator.FromHtml ("LightSteelBlue"),ClientRuntimePath = (""),ContainerID = (""),
        CssPath = (""),CurrentColumnName = (""),CurrentRowIndex = (-1),FrozenAlternatingCellStyleName = ("frozenCellStyle"),
        FrozenAlternatingRowStyleName = ("frozenRowStyle"),FrozenCellStyleName = ("frozenCellStyle"),FrozenMultirowHeaderXml = (""),
        FrozenRowStyleName = ("frozenRowStyle"),FrozenTotalCellStyleName = ("frozenCellStyle"),FrozenTotalRowStyleName = ("frozenRowStyle"),
        ImgPath = (""),MouseOverRowStyleName = (""),SelectedRowStyleName = (""),StatusBarVisible = false,};
        /// <summary>
        /// With UseSubmitBehavior off, the click runs the client controller method, and a false
        /// return value cancels the postback; the same holds for btDel and btExit.
        /// </summary>
        private readonly Button btAdd = new Button(){ID = "btAdd",UseSubmitBehavior = false,OnClientClick = ("return thisController.Add();")};
        private readonly Button btDel = new Button(){ID = "btDel",UseSubmitBehavior = false,OnClientClick = ("return thisController.Delete();")};
        private readonly Button btExit = new Button(){ID = "btExit",UseSubmitBehavior = false,OnClientClick = ("return thisController.Close();")};
        protected override void Page_PreLoad()
        {
            this.AddControls(g_SouceType);
            this.sgLanMuSet.Attributes["meta:resourcekey"] = "sgLanMuSetResource1";
            this.AddControls(sgLanMuSet);
            this.btAdd.Attributes["class"] = "btn_normal";
            this.AddControls(btAdd);
            this.btDel.Attributes["class"] = "btn_normal";
            this.AddControls(btDel);
            this.btExit.Attributes["class"] = "btn_normal";
            this.AddControls(btExit);
        }
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // Disables caching so each opening of the page fetches the current intervals instead
            // of a stored copy.
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            // Setup runs only on the first request; any exception is shown to the user, so a
            // failed load shows as an error.
            if (!IsPostBack)
            {
                try
                {
                    InitGrid();
                    LoadData();
                    ResponseScriptAfter();
                }
                catch (System.Exception ex)
                {
                    Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                }
            }
        }
        /// <summary>
        /// 初始化表格
        /// </summary>
        private void InitGrid()
        {
            HelpControl.PutContainer(this.Form, Request.Url.ToString(), false);
            // These are names of client-side functions the grid calls on value change and on row
            // entry; renaming either side breaks the link.
            sgLanMuSet.OnValueChange = "OnValueChangeHandler";
            sgLanMuSet.OnEnterRow = "OnEnterHandler";
            // The key "Interval" must match the DataTable column of the same name in SelectTable,
            // or the names will not bind; the column is read-only, so only day counts can be
            // edited.
            TextBoxColumn tbcDay = new TextBoxColumn("Interval", HttpContext.GetGlobalResourceObject("ARAP", "ARAP_Report_AgeAnalysis_Day2").ToString());
            tbcDay.DataType = typeof(string).ToString();
            tbcDay.ReadOnly = true;
            tbcDay.Width = Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit.Pixel(200);
            tbcDay.Visible = true;
            sgLanMuSet.Columns.Add(tbcDay);
            // "Days" likewise binds to the Days column; input is typed as Int32 and capped at five
            // characters, so 99999 is the largest count that fits.
            TextBoxColumn tbcName = new TextBoxColumn("Days", HttpContext.GetGlobalResourceObject("ARAP", "ARAP_Report_AgeAnalysis_Day3").ToString());
            tbcName.DataType = typeof(Int32).ToString();
            tbcName.ReadOnly = false;
            tbcName.Width = Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit.Pixel(130);
            tbcName.Visible = true;
            tbcName.MaxLength = 5;
            tbcName.UserPrompt = string.Empty;
            sgLanMuSet.Columns.Add(tbcName);

            // GetGlobalResourceObject returns null for a missing key, so ToString would throw here
            // and Page_Load would show the error.
            this.Title = HttpContext.GetGlobalResourceObject("ARAP", "ARAP_Report_AgeAnalysis_Title").ToString();
            btAdd.Text = HttpContext.GetGlobalResourceObject("ARAP", "ARAP_Report_AgeAnalysis_BtnAdd").ToString();
            btDel.Text = HttpContext.GetGlobalResourceObject("ARAP", "ARAP_Report_AgeAnalysis_BtnDel").ToString();
            btExit.Text = HttpContext.GetGlobalResourceObject("ARAP", "ARAP_Report_AgeAnalysis_BtnExit").ToString();
        }

        /// <summary>
        /// 给表格绑定数据
        /// </summary>
        private void LoadData()
        {
            DataTable dt = SelectTable();
            sgLanMuSet.DataSource = dt;
            this.sgLanMuSet.DataBind();
        }

        /// <summary>
        /// 初始化Ajax
        /// </summary>
        private void ResponseScriptAfter()
        {
            // Makes the [AjaxMethod] UpdateInterval callable from client script; it runs only on
            // the first request, along with the rest of the setup.
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(GLAgeAnalysisIntervalSet));
            g_SouceType.Value = Request.QueryString["Flag"];
        }

        /// <summary>
        /// 账龄区间数据集
        /// </summary>
        /// <returns></returns>
        private DataTable SelectTable()
        {
            // Both columns are added without a type, so they hold strings; Days values are stored
            // through ToString and rely on the grid column's Int32 DataType for input.
            DataTable dt = new DataTable();
            dt.Columns.Add("Interval");
            dt.Columns.Add("Days");
            IAgeAnalysisSumRpt iAgeAnalysisSumRpt = ServiceFactory.getService() as IAgeAnalysisSumRpt;
            // A missing Flag converts to 0; a non-numeric Flag throws, which Page_Load shows to the user.
            int SouceType = Convert.ToInt32(Request.QueryString["Flag"]);
            // Row i pairs the i-th name with the i-th interval, so GetIntervalName must return at
            // least as many entries as GetInterval. For example, intervals [30, 60] with names [A,
            // B] give rows (A, "30") and (B, "60"). An empty interval list yields a table with
            // columns and no rows.
            ArrayList arInterval = iAgeAnalysisSumRpt.GetInterval(SouceType);
            ArrayList arLIntervalName = iAgeAnalysisSumRpt.GetIntervalName(arInterval);
            for (int i = 0; i < arInterval.Count; i++)
            {
                DataRow dRow = dt.NewRow();
                dRow["Interval"] = arLIntervalName[i].ToString();
                dRow["Days"] = arInterval[i].ToString();
                dt.Rows.Add(dRow);
            }
            return dt;
        }

        /// <summary>
        /// Ajax保存方法
        /// </summary>
        /// <param name="arList"></param>
        /// <param name="flag"></param>
        [AjaxMethod]
        public static void UpdateInterval(ArrayList arList, int flag)
        {
            IAgeAnalysisSumRpt iAgeAnalysisSumRpt = ServiceFactory.getService() as IAgeAnalysisSumRpt;
            iAgeAnalysisSumRpt.UpdateInterval(arList, flag);
        }
    }
}
