/*
 * Builds the report variant of the summary-settings page, showing a column grid and one
 * reorderable summary list, with no account list. It follows the same sequence as the voucher
 * page: the constructor builds fixed controls, Page_PreLoad adds them, and Page_Load passes two
 * grids to the inherited InitPage, applies theme stylesheets, localizes captions and tooltips and
 * registers types for AjaxPro. Unlike the voucher page, it falls back to a fixed theme name when
 * the session skin is not a string.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.GL.UIP.SummarySet;

namespace Lanmeria.EAP.RWS.UIP.FI.GL.GLDoc
{
    /// <summary>
    /// Derives from SummarySetControllerForReport, whose InitPage receives two grids here.
    /// </summary>
    public class SummarySetForReport : SummarySetControllerForReport
    {
        #region 控件声明

        /// <summary>
        /// Holds either the session skin or the fallback theme name, whichever Page_Load chose.
        /// </summary>
        private readonly HiddenField ThemeName;
        #region 科目栏目设置
        private readonly TongGrid lstColumn;
        #endregion
        #region 汇总栏目
        /// <summary>
        /// Reordered only through MoveListOrder('lstSummary', ...) from the two buttons below, so
        /// its ID must match that argument.
        /// </summary>
        private readonly TongGrid lstSummary;
        private readonly ImageButton btnSummaryUP;
        private readonly ImageButton btnSummaryDown;
        #endregion
        #region 按钮区域
        private readonly Button btnOK;
        /// <summary>
        /// Caption comes from resource key GL_UA_00004 in Page_Load; the client click runs
        /// DataChangedAlert and suppresses postback.
        /// </summary>
        private readonly Button Button1;
        #endregion
        #endregion

        #region 构造函数
        /// <summary>
        /// Creates every control with its ID and client handler; nothing here reads session or
        /// resources.
        /// </summary>
        public SummarySetForReport()
        {
            ThemeName = new HiddenField { ID = "ThemeName" };
            #region 科目栏目设置
            // Same 220x380px configuration as the voucher page's column grid.
            lstColumn = new TongGrid
            {
                ID = "lstColumn",
                Width = new Unit("220px"),
                Height = new Unit("380px"),
                FillMargins = false,
                ActiveCellColor = System.Drawing.ColorTranslator.FromHtml("LightSteelBlue"),
                ClientRuntimePath = "",
                ContainerID = "",
                CssPath = "",
                CurrentColumnName = "",
                CurrentRowIndex = -1,
                FrozenAlternatingCellStyleName = "frozenCellStyle",
                FrozenAlternatingRowStyleName = "frozenRowStyle",
                FrozenCellStyleName = "frozenCellStyle",
                FrozenMultirowHeaderXml = "",
                FrozenRowStyleName = "frozenRowStyle",
                FrozenTotalCellStyleName = "frozenCellStyle",
                FrozenTotalRowStyleName = "frozenRowStyle",

                ImgPath = "",
                MouseOverRowStyleName = "",
                SelectedRowStyleName = "",
                RowHeaderVisible = false,
                StatusBarVisible = false
            };
            #endregion
            #region 汇总栏目
            // Set to 380px, matching lstColumn's height, since this page has no second list below
            // it.
            lstSummary = new TongGrid
            {
                ID = "lstSummary",
                Width = new Unit("220px"),
                Height = new Unit("380px"),
                FillMargins = false,
                ActiveCellColor = System.Drawing.ColorTranslator.FromHtml("LightSteelBlue"),
                ClientRuntimePath = "",
                ContainerID = "",
                CssPath = "",
                CurrentColumnName = "",
                CurrentRowIndex = -1,
                FrozenAlternatingCellStyleName = "frozenCellStyle",
                FrozenAlternatingRowStyleName = "frozenRowStyle",
                FrozenCellStyleName = "frozenCellStyle",
                FrozenMultirowHeaderXml = "",
                FrozenRowStyleName = "frozenRowStyle",
                FrozenTotalCellStyleName = "frozenCellStyle",
                FrozenTotalRowStyleName = "frozenRowStyle",
                RowHeaderVisible = false,
                ImgPath = "",
                MouseOverRowStyleName = "",
                SelectedRowStyleName = "",
                StatusBarVisible = false
            };
            // The boolean picks the direction (true moves up, false moves down); "return false;"
            // keeps the click on the client.
            btnSummaryUP = new ImageButton { ID = "btnSummaryUP", OnClientClick = "MoveListOrder('lstSummary',true);return false;", ToolTip = "上移" };
            btnSummaryDown = new ImageButton { ID = "btnSummaryDown", OnClientClick = "MoveListOrder('lstSummary',false);return false;", ToolTip = "下移" };
            #endregion
            #region 按钮区域
            // Saving happens only in the client function UpdateSummarySet, with no server
            // postback.
            btnOK = new Button { ID = "btnOK", Text = "", OnClientClick = "UpdateSummarySet();return false;" };
            Button1 = new Button { ID = "Button1", Text = "", OnClientClick = "DataChangedAlert();return false;" };
            #endregion
        }
        #endregion

        #region 页面生命周期
        /// <summary>
        /// 该事件在控件初始化完成之前触发。可用来添加控件
        /// </summary>
        protected override void Page_PreLoad()
        {
            // The add order sets the on-page order; there are no account controls to add here.
            this.AddControls(ThemeName);
            this.AddControls(lstColumn);
            this.AddControls(lstSummary);
            this.AddControls(btnSummaryUP);
            this.AddControls(btnSummaryDown);
            this.AddControls(btnOK);
            // The margin style must be set before the button is added so it renders spaced from
            // btnOK.
            Button1.AddStyle("margin-left:3px; margin-right:5px");
            this.AddControls(Button1);
        }

        /// <summary>
        /// 页面加载
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Delegates directly to the base class's load-complete handling.
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only two grids are passed, matching this page's layout.
            base.InitPage(lstColumn, lstSummary);
            var ctx = new BasePage();
            // If Session["Skin"] is missing or not a string, the fixed default name is used, so
            // the stylesheet paths always get a folder name.
            ThemeName.Value = TPContext.Current.Session["Skin"] is string ? TPContext.Current.Session["Skin"].ToString() : "Ufida";
            HtmlLink htmlLink = new HtmlLink();
            // Each stylesheet path embeds the theme name as a folder, and each link is appended to
            // the page header.
            htmlLink.Href = "~/App_Themes/" + ThemeName.Value + "/common.css";
            htmlLink.Attributes.Add("rel", "stylesheet");
            htmlLink.Attributes.Add("type", "text/css");
            this.Page.Header.Controls.Add(htmlLink);
            HtmlLink htmlLink1 = new HtmlLink();
            htmlLink1.Href = "~/UFControls/" + ThemeName.Value + "/css/LayOutElements/LayOutElements.css";
            htmlLink1.Attributes.Add("rel", "stylesheet");
            htmlLink1.Attributes.Add("type", "text/css");
            this.Page.Header.Controls.Add(htmlLink1);
            HtmlLink htmlLink2 = new HtmlLink();
            htmlLink2.Href = "UFControls/" + ThemeName.Value + "/css/Button/Button.css";
            htmlLink2.Attributes.Add("rel", "stylesheet");
            htmlLink2.Attributes.Add("type", "text/css");
            this.Page.Header.Controls.Add(htmlLink2);

            #region 处理多语
            // Both button captions come from the GL resource table; a missing key makes ToString
            // fail.
            btnOK.Text = this.GetGlobalResourceObject("GL", "GL_UA_00003").ToString();
            Button1.Text = this.GetGlobalResourceObject("GL", "GL_UA_00004").ToString();
            #region 汇总栏目
            // Overwrites the constructor's fixed tooltips with localized text from the Common
            // table.
            btnSummaryUP.ToolTip = this.GetGlobalResourceObject("Common", "Common1006").ToString();
            btnSummaryDown.ToolTip = this.GetGlobalResourceObject("Common", "Common1007").ToString();
            #endregion

            #endregion
            // Registers this page's runtime type and SummarySetController, not the report
            // controller it derives from, for AjaxPro client calls.
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(this.GetType());
            Utility_RWS.RegisterTypeForAjax(typeof(SummarySetController));
        }
        #endregion
    }
}
