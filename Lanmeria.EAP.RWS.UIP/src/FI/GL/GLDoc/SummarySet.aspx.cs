/*
 * Builds a voucher summary-settings page whose three grids and their buttons are all client-side
 * driven. The constructor creates each control with fixed IDs and client handlers, Page_PreLoad
 * attaches them to the page in display order, and Page_Load hands the grids to the inherited
 * InitPage, adds theme stylesheets chosen by the session skin, replaces the placeholder texts with
 * localized resources and registers types for AjaxPro calls. The controls are readonly fields, so
 * this order must hold: they exist from construction, so PreLoad can add them and Page_Load can
 * fill them.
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
    /// Page class over SummarySetController, which supplies InitPage and the server logic the
    /// client calls; this class only lays out and configures controls.
    /// </summary>
    public class SummarySet : SummarySetController
    {
        #region 控件声明

        /// <summary>
        /// Copied from Session["Skin"] in Page_Load, so the rendered page carries the theme name
        /// that was also used to build the stylesheet paths.
        /// </summary>
        private readonly HiddenField ThemeName;
        #region 科目栏目设置
        private readonly TongGrid lstColumn;
        #endregion
        #region 汇总栏目
        /// <summary>
        /// The ID "lstSummary" is the same string the up/down buttons pass to MoveListOrder, so
        /// renaming the ID without the client calls breaks reordering.
        /// </summary>
        private readonly TongGrid lstSummary;
        private readonly ImageButton btnSummaryUP;
        private readonly ImageButton btnSummaryDown;
        #endregion
        #region 款项栏目
        /// <summary>
        /// Second reorderable list, paired with btnAccountUp/btnAccountDown the same way lstSummary
        /// is paired with its buttons.
        /// </summary>
        private readonly TongGrid lstAccount;
        private readonly ImageButton btnAccountUp;
        private readonly ImageButton btnAccountDown;
        #endregion
        #region 按钮区域
        private readonly Button btnOK;
        /// <summary>
        /// Its caption and btnOK's are both empty here and set from the GL resource table in
        /// Page_Load.
        /// </summary>
        private readonly Button Button1;
        #endregion
        #endregion

        #region 构造函数
        /// <summary>
        /// Sets up only settings fixed for the page's life; anything that depends on session or
        /// language waits for Page_Load.
        /// </summary>
        public SummarySet()
        {
            ThemeName = new HiddenField { ID = "ThemeName" };
            #region 科目栏目设置
            // Taller (380px) than the two stacked 180px lists beside it; CurrentRowIndex starts at
            // -1, before any row index, and the status bar and row headers are hidden.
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
            lstSummary = new TongGrid
            {
                ID = "lstSummary",
                Width = new Unit("220px"),
                Height = new Unit("180px"),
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
            // The trailing "return false;" stops the browser's default click, so MoveListOrder
            // reorders the grid on the client with no postback; true moves up, false moves down.
            btnSummaryUP = new ImageButton { ID = "btnSummaryUP", OnClientClick = "MoveListOrder('lstSummary',true);return false;", ToolTip = "上移" };
            btnSummaryDown = new ImageButton { ID = "btnSummaryDown", OnClientClick = "MoveListOrder('lstSummary',false);return false;", ToolTip = "下移" };
            #endregion
            #region 款项栏目
            lstAccount = new TongGrid
            {
                ID = "lstAccount",
                Width = new Unit("220px"),
                Height = new Unit("180px"),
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
            btnAccountUp = new ImageButton { ID = "btnAccountUp", OnClientClick = "MoveListOrder('lstAccount',true);return false;", ToolTip = "上移" };
            btnAccountDown = new ImageButton { ID = "btnAccountDown", OnClientClick = "MoveListOrder('lstAccount',false);return false;", ToolTip = "下移" };
            #endregion
            #region 按钮区域
            // Saving runs only through the client function UpdateSummarySet, since "return false;"
            // suppresses the server postback.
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
            // Controls are added in the order they should appear, so moving a line here moves that
            // control on the page.
            this.AddControls(ThemeName);
            this.AddControls(lstColumn);
            this.AddControls(lstSummary);
            this.AddControls(btnSummaryUP);
            this.AddControls(btnSummaryDown);
            this.AddControls(lstAccount);
            this.AddControls(btnAccountUp);
            this.AddControls(btnAccountDown);
            this.AddControls(btnOK);
            // The margin style is applied before the button is added, spacing it from btnOK to its
            // left.
            Button1.AddStyle("margin-left:3px; margin-right:5px");
            this.AddControls(Button1);
        }

        /// <summary>
        /// 页面加载
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Adds nothing of its own; the base class's load-complete step runs unchanged.
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // All three grids go to the base InitPage first, before theme and texts are set.
            base.InitPage(lstColumn, lstSummary, lstAccount);
            var ctx = new BasePage();
            // Requires Session["Skin"] to hold a value; the string is used both as the hidden
            // field value and as a folder name in the three stylesheet paths.
            ThemeName.Value = TPContext.Current.Session["Skin"].ToString();
            HtmlLink htmlLink = new HtmlLink();
            // With skin "Blue" this becomes "~/App_Themes/Blue/common.css"; each link gets rel and
            // type attributes and is appended to the page header.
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
            // GetGlobalResourceObject returns an object, so each key must exist in the named
            // resource table or ToString fails; these overwrite the empty Text set in the
            // constructor.
            btnOK.Text = this.GetGlobalResourceObject("GL", "GL_UA_00003").ToString();
            Button1.Text = this.GetGlobalResourceObject("GL", "GL_UA_00004").ToString();
            #region 汇总栏目
            // Replaces the fixed Chinese tooltips from the constructor with localized ones; the up
            // and down buttons of both lists share the same two keys.
            btnSummaryUP.ToolTip = this.GetGlobalResourceObject("Common", "Common1006").ToString();
            btnSummaryDown.ToolTip = this.GetGlobalResourceObject("Common", "Common1007").ToString();
            #endregion
            #region 款项栏目
            btnAccountUp.ToolTip = this.GetGlobalResourceObject("Common", "Common1006").ToString();
            btnAccountDown.ToolTip = this.GetGlobalResourceObject("Common", "Common1007").ToString();
            #endregion
            #endregion
            // Registers this page's runtime type and SummarySetController so client script can
            // reach their AjaxPro methods.
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(this.GetType());
            Utility_RWS.RegisterTypeForAjax(typeof(SummarySetController));
        }
        #endregion
    }
}
