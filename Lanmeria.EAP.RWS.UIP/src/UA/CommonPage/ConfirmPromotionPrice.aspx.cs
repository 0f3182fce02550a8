/*
 * Shows a confirmation list of inventory rows whose promotion scheme was re-applied, with buttons
 * to accept or decline the new prices. Page_PreLoad adds the label, grid and buttons. Page_Load
 * reads the column-set and menu codes from the query string, applies the user's saved columns and
 * sort, and binds the grid to a DataTable that earlier code stored in the session under a per-user
 * key. Page_LoadComplete passes both codes to the page context as text replacements, so they hold
 * query-string values only once Page_Load has run. The buttons call client-side script handlers.
 */
using System;
using System.Web.UI;
using System.Data;

using Smart.Web.UI.WebControls;
using Ufida.T.EAP.Utils.Security;
using Ufida.T.EAP.Data;

using AjaxPro;
using Ufida.T.EAP.UIP.Base;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.BAP.Util;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Results;

namespace Lanmeria.EAP.RWS.UIP.UA.CommonPage {
	public partial class ConfirmPromotionPrice : PageAspx {
		/// <summary>
		/// The literal text is only a default; SetLocalResourceObject replaces it with the UA
		/// resource string on every load.
		/// </summary>
		private readonly Label lblTitle = new Label() {
			ID = "lblTitle",
			Text = "以下存货重新执行了促销方案，是否按新方案保存？"
		};

		private readonly Ufida.T.EAP.WebControls.Grid.TongGrid TongGrid = new Ufida.T.EAP.WebControls.Grid.TongGrid() {
			ID = "TongGrid",
			Height = Unit.Pixel(415),
			Width = Unit.Percentage(98),
		};

		private readonly Button btnColumnSet = new Button() {
			ID = "btnColumnSet",
			OnClientClick = "return btnColumnSetClick()"
		};

		/// <summary>
		/// UseSubmitBehavior false renders a plain button instead of a submit input, so pressing
		/// Enter in the form does not activate it.
		/// </summary>
		private readonly Button btnYes = new Button(){
			ID = "btnYes",
			UseSubmitBehavior = false,
			OnClientClick = "return btnYesClick()",
		};

		private readonly Button btnNo = new Button() {
			ID = "btnNo",
			OnClientClick = "return btnNoClick()"
		};

		protected override void Page_PreLoad() {
			this.AddControls(lblTitle);
			this.AddControls(TongGrid);
			this.AddControls(btnColumnSet);
			this.AddControls(btnYes);
			this.AddControls(btnNo);
		}

		protected override void Page_LoadComplete(PageLoadContext context) {
			// Sends the current field values to the page context as text replacements keyed by
			// "ColumnSetName" and "BusinessCode".
			context.AddResults(
				new ReplaceTextResult() { Id = "ColumnSetName", Text = this.ColumnSetName }
			);
			context.AddResults(
				new ReplaceTextResult() { Id = "BusinessCode", Text = this.BusinessCode }
			);
			base.Page_LoadComplete(context);
		}

		/// <summary>
		/// Page_Load overwrites this default with the query-string value, so a request without
		/// ColumnSetName ends up with an empty string, not this name.
		/// </summary>
		public string ColumnSetName = "ConfirmPromotionalPrice";
		public string BusinessCode = string.Empty;

		protected void Page_Load(object sender, EventArgs e) {
			new Ufida.T.SM.UIP.Base.BasePage().RegCtlCss(this);
			// Disables caching before anything is rendered.
			SetShowModalDialogArr();
			
			
			SetLocalResourceObject();
			// Appending string.Empty turns an absent parameter (null) into "".
			ColumnSetName = Request.QueryString["ColumnSetName"] + string.Empty;
			BusinessCode = Request.QueryString["MenuCode"] + string.Empty;
			var userInfo = SessionStateManager.GetSession<UserInfo>("UserInfo");
			string str_userid = userInfo.UserID.ToString();
			// The sort clause comes from the same column set and is applied to the table's view
			// after the memo check below.
			string sortClause = ColumnSetHelp.GetSortClauseFromColumnSet(userInfo.UserName.ToString(), this.ColumnSetName);
			ColumnSetHelp.SetGridColumns(this.TongGrid, userInfo.UserName, this.ColumnSetName, this.ColumnSetName, string.Empty, string.Empty, this.BusinessCode);

			// The key ends in the user id; for user id 5 it is "ConfirmPromotionPriceTable_5".
			var tb = TPContext.Current.Session["ConfirmPromotionPriceTable_" + str_userid] as DataTable;
			if (tb.Rows.Count > 0) {
				// The memo column can be either a scrolling or a frozen column, so both
				// collections are searched.
				SmartGridColumn column = this.TongGrid.Columns.FromColumnName("PromotionBatchMemo");
				if (column == null) {
					column = this.TongGrid.FrozenColumns.FromColumnName("PromotionBatchMemo");
				}
				// This only reveals a hidden memo column: it becomes visible at the first row with
				// a non-empty memo, and it is never hidden here.
				if (column != null && !column.Visible) {
					foreach (DataRow row in tb.Rows) {
						if (row["PromotionBatchMemo"] != DBNull.Value && row["PromotionBatchMemo"] != null && !string.IsNullOrEmpty(row["PromotionBatchMemo"].ToString())) {
							column.Visible = true;
							break;
						}
					}
				}
			}
			
			// Binding a DataTable enumerates its DefaultView, so setting the sort here orders the
			// grid rows.
			tb.DefaultView.Sort = sortClause;
			this.TongGrid.DataSource = tb;
			this.TongGrid.DataBind();
			this.TongGrid.AllowPaging = false;
			
		}
		
		private void SetLocalResourceObject() {
			btnColumnSet.Text = this.GetGlobalResourceObject("UA", btnColumnSet.ID).ToString();
			btnColumnSet.CssClass = "btn_normal";
			btnYes.Text = this.GetGlobalResourceObject("UA", "UA_Common_ClientTip_Yes").ToString();
			btnYes.CssClass = "btn_normal";
			btnNo.Text = this.GetGlobalResourceObject("UA", "UA_Common_ClientTip_No").ToString();
			btnNo.CssClass = "btn_normal";
			this.lblTitle.Text = this.GetGlobalResourceObject("UA", "UA_ConfirmPromotionPrice_Title").ToString();
			
		}

		/// <summary>
		/// Dates the response a day in the past and sets no-cache and no-store, so browsers and
		/// proxies do not reuse an earlier copy of the page.
		/// </summary>
		private void SetShowModalDialogArr() {
			Response.Buffer = true;
			Response.ExpiresAbsolute = DateTime.Now.AddDays(-1);
			Response.Cache.SetExpires(DateTime.Now.AddDays(-1));
			Response.Expires = 0;
			Response.CacheControl = "no-cache";
			Response.Cache.SetNoStore();
		}
	}
}
