/*
 * Server side of a tab page where users edit report filter items: an editable grid sits in a
 * one-row table beside up and down image buttons. The child controls are built during Init, and
 * the grid's rows are read and replaced as a DataTable through ReportFilterItems. At render time
 * the control writes its markup and then an inline script that creates a client-side
 * ReportFilterItemControl object under window[ClientID], passing it the grid's client id and the
 * OnValueChange handler name. The move buttons and the grid's value-change and after-load hooks
 * all call client-side code found through this ClientID.
 */
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using Ufida.T.EAP.WebControls.Grid;
using Smart.Web.UI.WebControls;
using System.Drawing;
using Ufida.T.EAP.Query.Interface;

namespace Ufida.T.EAP.SearchControl
{
    [
        AspNetHostingPermission(System.Security.Permissions.SecurityAction.LinkDemand, Level = AspNetHostingPermissionLevel.Minimal),
        AspNetHostingPermission(System.Security.Permissions.SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal)
    ]
   public class ReportFilterItemControl : TabPage
    {
        /// <summary>
        /// Name of a client-side handler; it is written inside a single-quoted JavaScript string
        /// when rendering, so it must not contain a single quote.
        /// </summary>
        private string _OnValueChange = string.Empty;

        public string OnValueChange
        {
            get { return this._OnValueChange; }
            set { this._OnValueChange = value; }
        }

        /// <summary>
        /// Returns the session's "Skin" value when not in the designer and that value is a
        /// non-empty string; in the designer, or when the session holds no such string, it falls
        /// back to "Ufida".
        /// </summary>
        public string Skin
        {
            get
            {
                if (!DesignMode)
                {
                    string skin = Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["Skin"] as string;
                    if (!string.IsNullOrEmpty(skin))
                    {
                        return skin;
                    }
                }
                return "Ufida";
            }
        }

        /// <summary>
        /// 报表过滤器项集合
        /// </summary>
        public DataTable ReportFilterItems
        {
            get
            {
                // Makes sure tongGrid has been created before its DataSource is read; otherwise
                // the field could still be null.
                EnsureChildControls();
                DataTable table = (this.tongGrid.DataSource as DataTable);

                //确保ReportFilterItem发送到前台期间的每行的状态为“未修改”
                //判断某行的“已删除”状态是依据该行的状态(DataRowState是否等于Deleted)取到，如果肯定判断删除状态，要保证该行的状态为：“未修改”
                if (table == null)
                {
                    return null;
                }
                // Besides resetting row states, AcceptChanges removes rows already marked Deleted,
                // so the returned table holds only live rows.
                table.AcceptChanges();
                // A lone row with no ItemID counts as an empty list: for example, one row whose
                // ItemID is DBNull gives an empty string from ToString(), so null is returned
                // instead of the table.
                if (table.Rows.Count == 1)
                {
                    if (table.Rows[0]["ItemID"] == null || String.IsNullOrEmpty(table.Rows[0]["ItemID"].ToString()))
                    {
                        return null;
                    }
                }
                return table;

            }
            set
            {
                // Binding happens as soon as the value is assigned, so the grid shows the new
                // table without a separate DataBind call.
                EnsureChildControls();
                tongGrid.DataSource = value;
                tongGrid.DataBind();
            }
        }

        #region Overrider
        protected override void OnInit(EventArgs e)
        {
            // Builds the grid and buttons at Init, so the page can set or read ReportFilterItems
            // from this point on and the children take part in the later lifecycle stages.
            this.EnsureChildControls();
            base.OnInit(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Adds the shared CommonJS.js script to the page, with its URL resolved through
            // Utility.getHtcJSurl and registered under the key "v.s.CommonJS.js".
            this.Page.ClientScript.RegisterClientScriptInclude("v.s.CommonJS.js", Utility.getHtcJSurl("CommonJS.js"));
            base.OnPreRender(e);
        }

        /// <summary>
        /// 初始化客户端脚本
        /// </summary>
        /// <param name="writer"></param>
        private void RenderCreateClientObjScript(HtmlTextWriter writer)
        {
            StringBuilder sbScript = new StringBuilder();
            // The client object is created first and stored under window[ClientID]; DomElement and
            // OnValueChange are assigned before Init is called last, so Init sees both.
            sbScript.Append("window['" + ClientID + "'] = new ReportFilterItemControl('" + ClientID + "','" + this.tongGrid.ClientID + "'); ");
            sbScript.Append("window['" + ClientID + "'].DomElement = document.getElementById('" + ClientID + "'); ");
            sbScript.Append("window['" + ClientID + "'].OnValueChange = '" + OnValueChange + "'; ");
            sbScript.Append("window['" + ClientID + "'].Init();");
            // The script is written inline right after the control's markup, so
            // document.getElementById can find the element when the script runs.
            writer.Write("<script type=\"text/javascript\">" + sbScript.ToString() + "</script>");
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Markup is rendered first and the script second; in the reverse order the script
            // would run before its element exists in the page.
            base.Render(writer);
            RenderCreateClientObjScript(writer);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            // Stretches the tab page to fill its container, matching the 100% sizes set on the
            // inner table, the grid cell and the grid.
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
            writer.AddStyleAttribute(HtmlTextWriterStyle.Height, "100%");
        }

        protected override void CreateChildControls()
        {
            CreateChildControlsHierarchy();
        }
        #endregion
        private Ufida.T.EAP.WebControls.Grid.TongGrid tongGrid;
        private void CreateChildControlsHierarchy()
        {
            // The grid is kept in the tongGrid field so that ReportFilterItems and the generated
            // script can reach it later.
            Ufida.T.EAP.WebControls.Grid.TongGrid tonggrid = CreateGrid();
            tongGrid = tonggrid;
            //无法完成客户端复制功能，tongGrid.EnableViewState 需要设为false
            tongGrid.EnableViewState = false;

            // The layout is a single table row: a left cell that fills the space and holds the
            // grid, and a 100px right cell that holds the move buttons.
            Lanmeria.EAP.TSystem.Web.UI.WebControls.Table mainTable = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Table();
            mainTable.Style.Add(HtmlTextWriterStyle.Height, "100%");
            mainTable.Style.Add(HtmlTextWriterStyle.Width, "100%");
            TableRow mainRow = new TableRow();
            TableCell gridCell = new TableCell();
            gridCell.Attributes["align"] = "left";
            gridCell.Attributes["valign"] = "top";
            gridCell.Style.Add(HtmlTextWriterStyle.Height, "100%");
            gridCell.Style.Add(HtmlTextWriterStyle.Width, "100%");
            // With overflow hidden, any grid content that runs past the cell is clipped.
            gridCell.Style.Add(HtmlTextWriterStyle.Overflow, "hidden");
            gridCell.Controls.Add(tongGrid);

            mainRow.Cells.Add(gridCell);

            TableCell statusCell = new TableCell();
            statusCell.Attributes["align"] = "left";
            statusCell.Style.Add(HtmlTextWriterStyle.Width, "100px");
            statusCell.Style.Add(HtmlTextWriterStyle.PaddingLeft, "10px");



            // An image input whose picture is swapped on hover and press; clicking it calls
            // GridMoveClickHandler('up') on the client object and returns false, so the image
            // input does not submit the form.
            HtmlGenericControl btnMoveUp = new HtmlGenericControl("input");
            btnMoveUp.ID = "btnUp";
            btnMoveUp.Attributes["type"] = "image";
            btnMoveUp.Attributes["name"] = "btnUp";
            btnMoveUp.Attributes["title"] = "上移";
            btnMoveUp.Attributes["onmouseover"] = "this.src='" + base.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/up-hover.png") + "'";
            btnMoveUp.Attributes["onmouseout"] = "this.src='" + base.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/up-normal.png") + "'";
            btnMoveUp.Attributes["onmousedown"] = "this.src='" + base.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/up-hover.png") + "'";
            btnMoveUp.Style.Add(HtmlTextWriterStyle.BorderWidth, "0px");
            btnMoveUp.Attributes["src"] = base.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/up-normal.png");
            btnMoveUp.Attributes["onclick"] = "window['" + ClientID + "'].GridMoveClickHandler('up');return false;";
            statusCell.Controls.Add(btnMoveUp);

            // An 8px-high div that adds space between the up and down buttons.
            HtmlGenericControl placeHolder = new HtmlGenericControl("div");
            placeHolder.Attributes["type"] = "image";
            placeHolder.Attributes["name"] = "btnTop";
            placeHolder.Style.Add(HtmlTextWriterStyle.Height, "8px");
            placeHolder.Style.Add(HtmlTextWriterStyle.Overflow, "hidden");
            statusCell.Controls.Add(placeHolder);

            // Works like the up button, but uses the down images and calls
            // GridMoveClickHandler('down').
            HtmlGenericControl btnMoveDown = new HtmlGenericControl("input");
            btnMoveDown.ID = "btnDown";
            btnMoveDown.Attributes["type"] = "image";
            btnMoveDown.Attributes["name"] = "btnDown";
            btnMoveDown.Attributes["title"] = "下移";
            btnMoveDown.Attributes["onmouseover"] = "this.src='" + base.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/down-hover.png") + "'";
            btnMoveDown.Attributes["onmouseout"] = "this.src='" + base.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/down-normal.png") + "'";
            btnMoveDown.Attributes["onmousedown"] = "this.src='" + base.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/down-hover.png") + "'";
            btnMoveDown.Style.Add(HtmlTextWriterStyle.BorderWidth, "0px");
            btnMoveDown.Attributes["src"] = base.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/down-normal.png");
            btnMoveDown.Attributes["onclick"] = "window['" + ClientID + "'].GridMoveClickHandler('down');return false;";
            statusCell.Controls.Add(btnMoveDown);

            mainRow.Cells.Add(statusCell);

            mainTable.Rows.Add(mainRow);

            // Only the table is added directly to this control; the grid and the buttons are
            // reached through its cells.
            this.Controls.Add(mainTable);
        }
        /// <summary>
        /// 建立网格
        /// </summary>
        /// <returns></returns>
        private Ufida.T.EAP.WebControls.Grid.TongGrid CreateGrid()
        {
            // Sets up an editable grid with no status bar, no pop toolbar, no blank or default
            // rows and no current row (CurrentRowIndex -1); row deletion is allowed and
            // AutoKeepDtoState is on.
            Ufida.T.EAP.WebControls.Grid.TongGrid grd = new Ufida.T.EAP.WebControls.Grid.TongGrid();

            grd.Height = Unit.Percentage(100);
            grd.Width = Unit.Percentage(100);
            grd.ActiveCellColor = Color.LightSteelBlue;
            grd.CurrentRowIndex = -1;
            grd.FillMargins = false;
            grd.FrozenAlternatingCellStyleName = "frozenCellStyle";
            grd.FrozenAlternatingRowStyleName = "frozenRowStyle";
            grd.FrozenCellStyleName = "frozenCellStyle";
            grd.FrozenRowStyleName = "FrozenRowStyleName";
            grd.StatusBarVisible = false;
            grd.ReadOnly = false;
            grd.AutoKeepDtoState = true;
            grd.BorderStyle = BorderStyle.NotSet;
            grd.EmptyRowCount = 0;
            grd.AllowDelete = true;
            grd.ShowPopToolBar = false;
            grd.IsRenderDefaultRow = false;


            // The hidden ItemID column holds each item's key; ReportFilterItems checks it to
            // decide whether a lone row is only an empty placeholder.
            TextBoxColumn tbcPlanDetailID = new TextBoxColumn("ItemID", "ID");
            tbcPlanDetailID.ReadOnly = true;
            tbcPlanDetailID.HorizontalAlign = HorizontalAlign.Center;
            tbcPlanDetailID.Width = Unit.Pixel(30);
            tbcPlanDetailID.Visible = false;
            grd.Columns.Add(tbcPlanDetailID);

            TextBoxColumn tbcColumnsID = new TextBoxColumn("FilterItemID", "过滤项ID");
            tbcColumnsID.ReadOnly = true;
            tbcColumnsID.Visible = false;
            tbcColumnsID.Width = Unit.Pixel(130);
            grd.Columns.Add(tbcColumnsID);

            TextBoxColumn tbcFieldName = new TextBoxColumn("FieldName", "对应的栏目字段");
            tbcFieldName.ReadOnly = true;
            tbcFieldName.Width = Unit.Pixel(150);
            tbcFieldName.Visible = false;
            grd.Columns.Add(tbcFieldName);

            // Of the ten columns, only DisplayName (read-only), Display and Width are left
            // unhidden; the other seven are set invisible but stay defined on the grid.
            TextBoxColumn tbcDisplayName = new TextBoxColumn("DisplayName", "显示名称");
            tbcDisplayName.ReadOnly = true;
            tbcDisplayName.Width = Unit.Pixel(130);
            grd.Columns.Add(tbcDisplayName);

            CheckBoxColumn chkDisplay = new CheckBoxColumn("Display", "是否显示");
            chkDisplay.ReadOnly = false;
            chkDisplay.Width = Unit.Pixel(60);
            grd.Columns.Add(chkDisplay);

            CheckBoxColumn chkMustDisplay = new CheckBoxColumn("MustDisplay", "是否必显示");
            chkMustDisplay.ReadOnly = false;
            chkMustDisplay.Visible = false;
            chkMustDisplay.Width = Unit.Pixel(60);
            grd.Columns.Add(chkMustDisplay);

            TextBoxColumn tbcShowIndex = new TextBoxColumn("ShowIndex", "显示顺序");
            tbcShowIndex.ReadOnly = false;
            tbcShowIndex.Visible = false;
            tbcShowIndex.HorizontalAlign = HorizontalAlign.Center;
            tbcShowIndex.Width = Unit.Pixel(80);
            grd.Columns.Add(tbcShowIndex);

            TextBoxColumn tbcColumnID = new TextBoxColumn("ColumnID", "栏目ID");
            tbcColumnID.ReadOnly = false;
            tbcColumnID.Visible = false;
            tbcColumnID.Width = Unit.Pixel(130);
            grd.Columns.Add(tbcColumnID);
            TextBoxColumn tbcColumnName = new TextBoxColumn("ColumnName", "栏目名称");
            tbcColumnName.ReadOnly = false;
            tbcColumnName.Visible = false;
            tbcColumnName.Width = Unit.Pixel(130);
            grd.Columns.Add(tbcColumnName);
            // The Width column's header text comes from resource Report2060 in the Report group;
            // the column is typed as int and has MLength set to 4.
            TextBoxColumn tbcWidth = new TextBoxColumn("Width", ResourceHelper.GetResourceValue("Report", "Report2060"));
            tbcWidth.ReadOnly = false;
            tbcWidth.Visible = true;
            tbcWidth.Width = Unit.Pixel(130);
            tbcWidth.DataType = typeof(int).ToString();
            tbcWidth.MLength = 4;
            grd.Columns.Add(tbcWidth);


            // These hooks name client-side functions built from this control's ClientID, so each
            // instance points to its own handlers.
            grd.OnValueChange = this.ClientID + "_GridOnValueChangeHandler";
            grd.RowHeaderVisible = true;
            grd.ShowPopToolBar = false;
            grd.AfterLoadGrid = this.ClientID + "_GridOnInitHandler";

            return grd;
        }

    }
}
