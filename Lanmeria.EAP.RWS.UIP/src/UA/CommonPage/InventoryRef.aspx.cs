/*
 * Lists inventory records for the user to pick from, limited to ids that an earlier step stored in
 * the session. Page_Load sets the text, then the styles, then InitPage. InitPage applies the
 * user's InventoryDTO column set and builds a where clause from several parts: the query-string
 * WhereOql, a filter on disabled items, a unit filter and the session id list. It then fetches the
 * rows through the inventory service and binds them. Row double-click, Enter and the OK/Cancel
 * buttons go to client functions. GridColumnResized is exposed through AjaxPro to store a column's
 * new width.
 */
using System;
using System.Linq;
using System.Web.UI;

using Smart.Web.UI.WebControls;
using Ufida.T.EAP.Utils.Security;
using Ufida.T.EAP.Data;

using AjaxPro;
using Ufida.T.UIP.Privilege;
using Ufida.T.EAP.Aop;

using Ufida.T.EAP.DataStruct.Context;

using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.ST.DTO;
using Ufida.T.ST.Interface;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Lanmeria.EAP.TSystem.Web.UI;
using System.Data;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.RWS.UIP.App_Code;

namespace Lanmeria.EAP.RWS.UIP.UA.CommonPage {
	[AjaxNamespace("CommonPage_InventoryRef")]
	public partial class InventoryRef : PageAspx {
        /// <summary>
        /// Double-clicking a row calls the client function onRowDblClick.
        /// </summary>
        private readonly TongGrid GridDoc1 = new TongGrid() {
            ID = "GridDoc1",
            ColumnSizeable = true,
            Height = Unit.Pixel(300),
            Width = Unit.Percentage(98),
            OnRowDblClicked = "onRowDblClick"
        };
        /// <summary>
        /// The literal tooltip is replaced in InitCulture with the localized button text plus
        /// "(Alt+C)".
        /// </summary>
        private readonly Button btnCancel = new Button() {
            ID = "btnCancel",
            OnClientClick = "return cancelClick();",
            AccessKey = "c",
            ToolTip = "取消(Alt+C)",
        };
        private readonly Button btnOk = new Button() {
            ID = "btnOk",
            OnClientClick = "return okClick();",
            AccessKey = "o",
            ToolTip = "确定(Alt+O)",
        };
		protected override void Page_PreLoad() {
			GridDoc1.Attributes["clientpath"] = "..\\..\\UFControls";

			this.AddControls(GridDoc1);
			this.AddControls(btnCancel);
			this.AddControls(btnOk);
		}

		protected override void Page_LoadComplete(PageLoadContext context) {
			base.Page_LoadComplete(context);
		}
		/// <summary>
		/// The service is looked up again on each access; the as-cast yields null if the returned
		/// object is not an IInventoryService.
		/// </summary>
		private IInventoryService inventoryService {
            get { return ServiceFactory.getService() as IInventoryService; }
        }
        protected void Page_Load(object sender, EventArgs e) {
			InitCulture();
			InitStyle();

			InitPage();
        }

		private void InitPage() {
            // Registering the page type with AjaxPro lets client script call GridColumnResized.
            Utility_RWS.RegisterTypeForAjax(typeof(InventoryRef));
			string userName = PrivilegeManager.CurrentUserName;
			//获取存货的字段和where条件
            ColumnSetHelp.SetGridColumns(GridDoc1, PrivilegeManager.CurrentUserID, "InventoryDTO", "InventoryDTO", string.Empty, string.Empty, string.Empty);
			GridDoc1.Attributes.Add("onRowReturnKeyStroked", "InventroyRefKeyDownHandler");
            // The selected fields come from the same InventoryDTO column set that defines the grid
            // columns.
            string sql = ColumnSetHelp.GetSelectFieldsByColumnSet("InventoryDTO", "InventoryDTO", string.Empty);

            string wherestr = this.GetWhereOql();
            //存货可否已停用控制
            if (string.IsNullOrEmpty(Request.QueryString["IsContainDisabled"])) {
                if (string.IsNullOrEmpty(wherestr)) {
                    wherestr = " InventoryDTO.Disabled = 0 ";
                } else {
                    wherestr += " and InventoryDTO.Disabled = 0 ";
                }
            }
			// Keeps single-unit items. For multi-unit items it keeps only the main-unit row, and
			// only when there is no price unit or the price unit is the first one found in
			// AA_InventoryPrice for that item.
			string isUnitStr = @" ((InventoryDTO.isSingleUnit=1)
                        or ([InvUnitPriceDTOs.Unit].isMainUnit=1
                        and ((InventoryPriceDTOs.idunit is null)
                        or (InventoryPriceDTOs.idunit in (select top 1 idunit from [AA_InventoryPrice] where [AA_InventoryPrice].idinventory=[InventoryDTO].id)) ) ) )  ";
			if (string.IsNullOrEmpty(wherestr)) {
				wherestr = isUnitStr;
			}
			else {
				wherestr = wherestr + " and " + isUnitStr;
			}

			// The session value is placed verbatim inside in(...); "3,7" gives "InventoryDTO.id
			// in(3,7)". By this point wherestr always contains the unit filter, so the " and "
			// prefix is valid.
			string iDinevtolys = TPContext.Current.Session["BarCode_InventoryList" + userName].ToString();
			wherestr = wherestr + " and InventoryDTO.id in(" + iDinevtolys + ")";

			if (GridDoc1.Columns.FromColumnName("ImageFile") != null) {
				GridDoc1.Columns.FromColumnName("ImageFile").Visible = false;
			}
			GridDoc1.OnColumnResize = "OnGridColumnResize";

			Ufida.T.EAP.Data.UFTable dt = inventoryService.FindTable(sql, wherestr);
			// A result with no DataTable is replaced by an empty table, so the grid binds with no
			// rows.
			DataTable tableList = dt.DataTable == null ? new DataTable() : dt.DataTable;
			foreach (DataRow row in tableList.Rows) {
				// For multi-unit items (isSingleUnit "0") the unit column shows the unit group
				// name. This happens only when both columns were selected.
				if (row["isSingleUnit"] != null && "0".Equals(row["isSingleUnit"].ToString()) && tableList.Columns.Contains("Unit_Name") && tableList.Columns.Contains("UnitGroup_Name")) {
					row["Unit_Name"] = row["UnitGroup_Name"];
				}
			}
            GridDoc1.DataSource = tableList;
            GridDoc1.DataBind();
        }

		/// <summary>
		/// 获取where查询条件
		/// </summary>
		/// <returns></returns>
		private string GetWhereOql() {

            // The raw query value is passed to BaseUtil.GetWhereSqlByKey; the code here only
            // reshapes the string that comes back.
            string whereOql = Request.QueryString["WhereOql"];
            whereOql = Ufida.T.BAP.Base.Util.BaseUtil.GetWhereSqlByKey(whereOql);

            // Only one leading "and " and one trailing " and" are removed, case-insensitively. For
            // example, " and Inventory.Code like 'A%' and " becomes "InventoryDTO.Code like 'A%'".
            whereOql = whereOql.Replace("Inventory.", "InventoryDTO.");
            if (whereOql.Trim().ToLower().StartsWith("and "))
            {
                whereOql = whereOql.Trim().Substring(4);
            }
            if (whereOql.Trim().ToLower().EndsWith(" and"))
            {
                whereOql = whereOql.Trim();
                whereOql = whereOql.Substring(0, whereOql.Length - 4);
            }

            return whereOql;
		}

		private void InitStyle() {
			new BasePage().RegCtlCss(this);
		}


		private void InitCulture() {
			btnCancel.Text = this.GetGlobalResourceObject("UA", "UA_Common_ClientTip_Cancel").ToString();
            btnOk.Text = this.GetGlobalResourceObject("UA", "UA_Common_ClientTip_OK").ToString();
            btnCancel.CssClass = "btn_normal";
            btnOk.CssClass = "btn_normal";
			this.Title = this.GetGlobalResourceObject("UA", "BarCodeToInventoryList").ToString();
			// Tooltips are rebuilt from the localized text so they match the button captions.
			btnCancel.ToolTip = btnCancel.Text + "(Alt+C)";
			btnOk.ToolTip = btnOk.Text + "(Alt+O)";
		}
		/// <summary>
		/// Saves the width under the current user and the "InventoryDTO" set, the same user and set
		/// name InitPage passes to SetGridColumns.
		/// </summary>
		[AjaxMethod]
		public void GridColumnResized(string gridName, string strColName, int strColWidth) {
            ColumnSetHelp.ChangeGridColumnWidth(PrivilegeManager.CurrentUserID, "InventoryDTO", strColName, strColWidth);
		}	
	}
}
