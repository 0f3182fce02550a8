/*
 * Shows the asset unique-code settings in an editable grid so the user can tick which settings are
 * selected for the card IDs passed in the request. The constructor builds the hidden field, grid
 * and buttons, and Page_PreLoad adds them to the page. On the first request Page_Load registers
 * the AjaxPro script, defines the grid columns, then binds a table that SelectTable builds from
 * the dictionaries returned by IAssetService. Client script saves the choices by calling the
 * static UpdateSettingAndGenUCAndARCode, which passes the card IDs and row values straight to the
 * service.
 */
using AjaxPro;
using System;
using System.Web;
using System.Data;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Ufida.T.BAP.Web.Base;

using Ufida.T.EAP.WebControls.Grid;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;

using Ufida.T.AM.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.AM.DTO;

namespace Lanmeria.EAP.RWS.UIP.FI.AM.Asset
{
    /// <summary>
    /// AjaxPro exposes this page's AjaxMethod members to client script under the namespace name
    /// AM_AssetUCSettingSet.
    /// </summary>
    [AjaxPro.AjaxNamespace("AM_AssetUCSettingSet")]
    public class AssetUCSettingSet : PageAspx
	{
		#region - Web 窗体设计器生成的代码 -
		/// <summary>
		/// Receives the CardIDs request value on every request, so the list of cards reaches the
		/// rendered page.
		/// </summary>
		private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden hf_CardIDs;
		private readonly Ufida.T.EAP.WebControls.Grid.TongGrid gridAssetUCSetting;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnOK;
		private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btCancel;
		
		//<auto_generated/>

        protected override void Page_PreLoad()
		{
			// The controls built in the constructor are added here, so the constructor must have
			// run first.
			this.AddControls(hf_CardIDs);
			this.gridAssetUCSetting.Attributes["meta:resourcekey"] = "sgLanMuSetResource1";
			this.AddControls(gridAssetUCSetting);
			this.AddControls(btnOK);
			this.AddControls(btCancel);
		}

		protected override void Page_LoadComplete(PageLoadContext context)
		{
					// The result's Id is the literal expression text, and its Text is the AM
					// resource AM_Asset_00077 that replaces it.
					context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult(){Id="GetGlobalResourceObject(\"AM\", \"AM_Asset_00077\")", Text = this.GetGlobalResourceObject("AM", "AM_Asset_00077")});

			base.Page_LoadComplete(context);
		}
		#endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before the IsPostBack check, so the hidden field is refreshed on postbacks too;
            // it becomes null if the request has no CardIDs.
            hf_CardIDs.Value = Request["CardIDs"];

            // Stops the browser caching the page, so each visit shows the current settings from
            // the service.
            Response.Cache.SetCacheability(HttpCacheability.NoCache);

            if (!IsPostBack)
            {
                try
                {
                    // InitGrid must run before LoadData, because LoadData binds to the columns
                    // defined there and disables cells in the IsSelected column.
                    ResponseScriptAfter();
                    InitGrid();
                    LoadData();
                }
                catch (Exception ex)
                {
                    // An exception from any of the three setup steps is passed to the handler
                    // chosen for that exception type.
                    Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                }
            }
        }

        /// <summary>
        /// 初始化Grid
        /// </summary>
        private void InitGrid()
        {
            // These are names of client-side functions that the grid calls on value change and row
            // entry.
            gridAssetUCSetting.OnValueChange = "onValueChangeHandler";

            gridAssetUCSetting.OnEnterRow = "onEnterHandler";

            TextBoxColumn colOrder = new TextBoxColumn("Order", HttpContext.GetGlobalResourceObject("AM", "AM_Asset_00078").ToString());
            colOrder.DataType = typeof(string).ToString();
            colOrder.ReadOnly = true;
            colOrder.Width = Unit.Pixel(50);
            colOrder.Visible = true;
            gridAssetUCSetting.Columns.Add(colOrder);

            TextBoxColumn colName = new TextBoxColumn("Name", HttpContext.GetGlobalResourceObject("AM", "AM_Asset_00083").ToString());
            colName.DataType = typeof(string).ToString();
            colName.ReadOnly = true;
            colName.Width = Unit.Pixel(50);
            // Name is hidden, but it stays in the grid so each row keeps its setting name
            // alongside the shown caption.
            colName.Visible = false;
            gridAssetUCSetting.Columns.Add(colName);

            TextBoxColumn colCaption = new TextBoxColumn("Caption", HttpContext.GetGlobalResourceObject("AM", "AM_Asset_00079").ToString());
            colCaption.DataType = typeof(string).ToString();
            colCaption.ReadOnly = true;
            colCaption.Width = Unit.Pixel(200);
            colCaption.Visible = true;
            gridAssetUCSetting.Columns.Add(colCaption);

            // IsSelected is the only editable column.
            CheckBoxColumn colIsSelected = new CheckBoxColumn("IsSelected", HttpContext.GetGlobalResourceObject("AM", "AM_Asset_00080").ToString());
            colIsSelected.DataType = typeof(bool).ToString();
            colIsSelected.ReadOnly = false;
            colIsSelected.Width = Unit.Pixel(100);
            colIsSelected.Visible = true;
            colIsSelected.MaxLength = 5;
            colIsSelected.UserPrompt = string.Empty;
            gridAssetUCSetting.Columns.Add(colIsSelected);

            btnOK.Text = HttpContext.GetGlobalResourceObject("AM", "AM_Asset_00081").ToString();
            btCancel.Text = HttpContext.GetGlobalResourceObject("AM", "AM_Asset_00082").ToString();
        }

        /// <summary>
        /// Binds the settings table, then overrides the constructor's RowHeaderVisible = true. It
        /// also disables the checkbox in the first two rows (indexes 0 and 1), so those two
        /// settings cannot be toggled in the grid.
        /// </summary>
        private void LoadData()
        {
            DataTable retTable = SelectTable();
            gridAssetUCSetting.DataSource = retTable;
            gridAssetUCSetting.DataBind();

            gridAssetUCSetting.RowHeaderVisible = false;

            gridAssetUCSetting.setCellEnable(0, "IsSelected", false);
            gridAssetUCSetting.setCellEnable(1, "IsSelected", false);
        }

        private void ResponseScriptAfter()
        {
            // Emits the AjaxPro proxy script for this type, which lets the page's script call
            // UpdateSettingAndGenUCAndARCode.
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(AssetUCSettingSet));
        }

        /// <summary>
        /// Static, so it uses no page state; it returns true only when the service call returns
        /// without throwing, and any exception goes back to the AjaxPro caller.
        /// </summary>
        [AjaxMethod()]
        public static bool UpdateSettingAndGenUCAndARCode(string cardIDs, List<AssetUniqueCodeSettingDTO> rowValues)
        {
            IAssetService iAssetService = ServiceFactory.getService() as IAssetService;
            iAssetService.UpdateSettingAndGenUCAndARCode(cardIDs, rowValues);
            return true;
        }

        /// <summary>
        /// Each item of the returned ArrayList is cast by SelectTable to Dictionary&lt;string,
        /// object&gt;.
        /// </summary>
        private ArrayList GetUCSetting()
        {
            IAssetService iAssetService = ServiceFactory.getService() as IAssetService;
            return iAssetService.GetAssetUCSettings();
        }

        /// <summary>
        /// The four column names match the grid columns' data fields, so DataBind maps each value
        /// to its column; all columns hold strings.
        /// </summary>
        private DataTable SelectTable()
        {
            /* 创建表 */
            DataTable tableSelected = new DataTable();
            tableSelected.Columns.Add("Order");
            tableSelected.Columns.Add("Name");
            tableSelected.Columns.Add("Caption");
            tableSelected.Columns.Add("IsSelected");

            ArrayList lstArea = GetUCSetting();
            Dictionary<string, object> dic = new Dictionary<string, object>();
            for (int iItem = 0; iItem < lstArea.Count; iItem++)
            {
                DataRow row = tableSelected.NewRow();
                dic = (Dictionary<string, object>)lstArea[iItem];
                // The padding depends on the row's position, not on the Order value. For iItem 0
                // to 8 the position 1 to 9 is one digit, so an Order of 3 becomes "03"; from the
                // tenth row on, Order is copied unchanged.
                if ((iItem + 1).ToString().Length == 1)
                {
                    row["Order"] = "0" + dic["Order"].ToString();
                }
                else
                {
                    row["Order"] = dic["Order"].ToString();
                }
                row["Name"] = dic["Name"].ToString();
                row["Caption"] = dic["Caption"].ToString();
                // The selection flag is stored as the string form of the dictionary value; a
                // missing key in any row throws KeyNotFoundException.
                row["IsSelected"] = dic["IsSelected"].ToString();
                tableSelected.Rows.Add(row);
            }

            return tableSelected;
        }
		#region - 构造函数 -

		/// <summary>
		/// The readonly control fields can only be assigned here; Page_PreLoad relies on them being
		/// set.
		/// </summary>
		public AssetUCSettingSet()
		{
			hf_CardIDs=new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden()
			{ID = "hf_CardIDs",
Value = ""
};
			// Grid fixed at 360x348 pixels with the status bar hidden.
			gridAssetUCSetting=new Ufida.T.EAP.WebControls.Grid.TongGrid()
			{ID = "gridAssetUCSetting",
ReadOnly = false,
FillMargins = false,
RowHeaderVisible = true,
Width = Unit.Parse("360px"),
Height = Unit.Parse("348px"),
ActiveCellColor = ColorTranslator.FromHtml("LightSteelBlue"),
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
StatusBarVisible = false
};
			// OK does not submit the form; its client handler passes the element with id
			// gridAssetUCSetting_div to AMUCSettingClose and returns that function's result.
			btnOK=new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button()
			{ID = "btnOK",
UseSubmitBehavior = false,
OnClientClick = "return AMUCSettingClose(document.getElementById('gridAssetUCSetting_div'));"
};
			// Cancel closes the window without calling the server.
			btCancel=new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button()
			{ID = "btCancel",
UseSubmitBehavior = false,
OnClientClick = "window.close();"
};
		}
		#endregion
    }
}
