/*
 * Builds a page that batch-changes the replenishment rule of inventory records, either for those
 * matching a saved search or for all of them. The constructor creates the controls, Page_PreLoad
 * adds them to the page, and Page_Load picks the store or customer rule enumeration from the
 * "flag" request value. After the search plan binds, filter fields are hidden according to
 * ReplenishmentRuleObj, and the inventory and class pickers are limited by row authority and by
 * the current rule. The Ajax method btnUpdateClick then turns the chosen scope into a filter
 * string, sends it with the picked rule to the replenishment service, and returns a client script
 * that reports the outcome.
 */
using System;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.DI.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.WebControls;
using Ufida.T.DI.UIP.RRA;

namespace Lanmeria.EAP.RWS.UIP.DR.Distributor.RRA
{
	[AjaxPro.AjaxNamespace("BatchUpdate")]
	public partial class BatchUpdate : PageAspx
	{
		public BatchUpdate()
		{
			// Both radio buttons share group "UCCI", so only one can be checked; the
			// matching-inventory scope starts checked.
			rbtnPartInventory = new RadioButton { ID = "rbtnPartInventory", Text = "修改符合条件的存货", Checked = true, GroupName = "UCCI", AutoPostBack = true };
			rbtnAllInventory = new RadioButton { ID = "rbtnAllInventory", Text = "修改所有存货", Checked = false, GroupName = "UCCI", AutoPostBack = true };
			// SearchName is also passed to SearchControlManager in btnUpdateClick_Inner, so the
			// saved condition and the generated SQL use the same plan.
			CommonSearchControl1 = new Ufida.T.EAP.SearchControl.SimpleSearchControl { ID = "CommonSearchControl1", SearchStyle = SearchStyle.左Like, SearchName = SearchName };
			// Page_Load fills in EnumName and the where clauses; the selected Value becomes the Id
			// of the rule item sent to BatchUpdate.
			ddlReplenishmentRule = new RefComboBox
			{
				ID = "ddlReplenishmentRule",
				AutoHover = false,
				Width = new Unit("258px"),
				AllowColumnSet = false,
				AutoLoadData = true,
				DropDownPanelID = "DropDownComboList",
				DropDownStyle = EnumDropDownStyle.DropDownList,
				RefObject = "Eap_EnumItemDTO",
				ShowRefButton = false,
				ShowComboButton = true,
				RefEditPage = "",
				RefAddPage = "",
				AllowEdit = true,
				AllowInput = true
			};
			btnUpdate = new Button { TabIndex = 2016, CssClass = "btn_normal", ID = "btnUpdate", Text = "修改" };
		}

		/// <summary>
		/// Adds the controls built in the constructor to the page; the two scope options are shown
		/// in bold.
		/// </summary>
		protected override void Page_PreLoad()
		{
			this.rbtnPartInventory.Font.Bold = true;
			AddControls(this.rbtnPartInventory);

			this.rbtnAllInventory.Font.Bold = true;
			AddControls(this.rbtnAllInventory);
			AddControls(CommonSearchControl1);

			AddControls(ddlReplenishmentRule);

			AddControls(btnUpdate);

		}

		protected override void Page_LoadComplete(Base.Contexts.PageLoadContext context)
		{
			base.Page_LoadComplete(context);

		}
		/// <summary>
		/// Each read builds a new template, so each Page_Load branch creates two.
		/// </summary>
		public RRADefaultWhereTemplate defaultWhereSqlTemplate
		{
			get
			{
				return new RRADefaultWhereTemplate();
			}
		}
		protected void Page_Load(object sender, EventArgs e)
		{
			new App_Code.BasePage().RegCtlCss(this);
			// The handler is attached before LoadSearchPlan so it is in place when this load binds
			// the plan's filter controls.
			CommonSearchControl1.AfterBindSearchPlan += CommonSearchControl1_AfterBindSearchPlan;
			CommonSearchControl1.LoadSearchPlan(SearchName, SearchStyle.左Like);
			// Contains is used here, so a flag holding both words runs both branches, and the
			// customer settings win because they are set last.
			if (Request["flag"].Contains("store"))
			{
				ddlReplenishmentRule.EnumName = "StoreReplenishmentRule";
				// RefWhere takes the clause with a leading ":" while DropDownWhere takes it bare;
				// the inventory pickers below follow the same pairing.
				ddlReplenishmentRule.RefWhere = ":" + defaultWhereSqlTemplate.DefaultStoreOrwarehouseReplenishmentRule;
				ddlReplenishmentRule.DropDownWhere = defaultWhereSqlTemplate.DefaultStoreOrwarehouseReplenishmentRule;
			}
			if (Request["flag"].Contains("customer"))
			{
				ddlReplenishmentRule.EnumName = "CustomerReplenishmentRule";
				ddlReplenishmentRule.RefWhere = ":" + defaultWhereSqlTemplate.DefaultCustomerReplenishmentRule;
				ddlReplenishmentRule.DropDownWhere = defaultWhereSqlTemplate.DefaultCustomerReplenishmentRule;
			}
			AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(BatchUpdate));
			Title = GetGlobalResourceObject("DI", "DI_RRA_BatchUpdate");
		}

		private void CommonSearchControl1_AfterBindSearchPlan(object sender, EventArgs e)
		{
			// Only when exactly three filter controls exist is the idinventoryclass filter looked
			// up and changed.
			bool ReplenishmentRulesetflagStore = CommonSearchControl1.FilterControls.Count==3;
			if (CommonSearchControl1.FilterControls.Count > 0)
			{
				// ToLower leaves digits unchanged, so this is a plain equality test: 2116 hides
				// product info and code, 2117 hides code, 2115 hides product info, and the last
				// two also hide the class filter when it exists.
				if (Request["ReplenishmentRuleObj"] == "2116".ToLower())
				{
					CommonSearchControl1.FilterControls["ProductInfo"].Visible = false;
					CommonSearchControl1.FilterControls["Code"].Visible = false;
				}
				else if (Request["ReplenishmentRuleObj"] == "2117".ToLower())
				{
					CommonSearchControl1.FilterControls["Code"].Visible = false;
					if (ReplenishmentRulesetflagStore)
					{
						CommonSearchControl1.FilterControls["idinventoryclass"].Visible = false;
					}
				}
				else if (Request["ReplenishmentRuleObj"] == "2115".ToLower())
				{
					CommonSearchControl1.FilterControls["ProductInfo"].Visible = false;
					if (ReplenishmentRulesetflagStore)
					{
						CommonSearchControl1.FilterControls["idinventoryclass"].Visible = false;
					}
				}

				// The as casts yield null for searchers that are not RefComboBox; those are
				// skipped below.
				RefComboBox SearchFilterCodeSelectControl1 = CommonSearchControl1.FilterControls["Code"].SearcherControl1 as RefComboBox;

				RefComboBox SearchFilterCodeSelectControl2 = CommonSearchControl1.FilterControls["Code"].SearcherControl2 as RefComboBox;


				// When the service cannot be cast to IHoldRowAuthService, none of the pickers gets
				// a restriction.
				Ufida.T.EAP.Privilege.Interface.IHoldRowAuthService rowAuth = ServiceFactory.getService() as Ufida.T.EAP.Privilege.Interface.IHoldRowAuthService;
				string UserID = (Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo).UserID;
				if (rowAuth != null)
				{
					// A trimmed result of exactly "1=1" means no row limit, so the id in (...)
					// part is left out; any other result is inserted as text inside id in ( ).
					string rowAm = rowAuth.GetRowAuth(UserID, "241");
					string INVENTORYWHERE = "";
					if (string.CompareOrdinal(rowAm.Trim(), "1=1") == 0)
					{
						// This test is an exact match, unlike the Contains test in Page_Load; any
						// other flag uses the customer rule-set table.
						if (Request["flag"] == "store")
						{
							// The rule ID is quoted as a literal, so O'K becomes 'O''K'.
							INVENTORYWHERE = "disabled=0 and id  in (select idInventory from di_rraruleset_store where StoreReplenishmentRule= '" + EscapeSqlValue(Request["ReplenishmentRuleID"]) + "') ";
						}
						else
						{
							INVENTORYWHERE =
								"disabled=0 and id  in (select idInventory from di_rraruleset_customer where CustomerReplenishmentRule= '" +
								EscapeSqlValue(Request["ReplenishmentRuleID"]) + "')";
						}
					}
					else
					{
						if (Request["flag"] == "store")
						{
							INVENTORYWHERE = "disabled=0 and id in (" + rowAm + ") and id  in (select idInventory from di_rraruleset_store where StoreReplenishmentRule= '" + EscapeSqlValue(Request["ReplenishmentRuleID"]) + "')";
						}
						else
						{
							INVENTORYWHERE = "disabled=0 and id in (" + rowAm + ") and id  in (select idInventory from di_rraruleset_customer where CustomerReplenishmentRule= '" + EscapeSqlValue(Request["ReplenishmentRuleID"]) + "')";
						}

					}
					if (SearchFilterCodeSelectControl1 != null)
					{
						SearchFilterCodeSelectControl1.RefWhere = ":" + INVENTORYWHERE;
						SearchFilterCodeSelectControl1.DropDownWhere = INVENTORYWHERE;
					}
					if (SearchFilterCodeSelectControl2 != null)
					{
						SearchFilterCodeSelectControl2.RefWhere = ":" + INVENTORYWHERE;
						SearchFilterCodeSelectControl2.DropDownWhere = INVENTORYWHERE;
					}

					// The class picker is limited to enabled end-node classes in the rule-set
					// table for this rule; row authority is not applied, and RefWhere gets no ":"
					// prefix.
					string InventoryClasswhere;
					if (Request["flag"] == "store")
					{
						InventoryClasswhere = "InventoryClassDTO.disabled=0 and InventoryClassDTO.isEndNode=1 and id  in (select idInventoryClass from di_rraruleset_store where StoreReplenishmentRule= '" + EscapeSqlValue(Request["ReplenishmentRuleID"]) + "') ";
					}
					else
					{
						InventoryClasswhere = "InventoryClassDTO.disabled=0 and InventoryClassDTO.isEndNode=1 and id  in (select idInventoryClass from di_rraruleset_customer where CustomerReplenishmentRule= '" + EscapeSqlValue(Request["ReplenishmentRuleID"]) + "') ";
					}
					if (ReplenishmentRulesetflagStore)
					{
						MultiRefTextBox SearchFilterinventoryclassSelectControl1 = CommonSearchControl1.FilterControls["idinventoryclass"].SearcherControl1 as MultiRefTextBox;
						if (SearchFilterinventoryclassSelectControl1 != null)
						{
							
							SearchFilterinventoryclassSelectControl1.Attributes.Add("TreeReturnValueMode", "EndNodeMode");
							SearchFilterinventoryclassSelectControl1.RefWhere = InventoryClasswhere;
							SearchFilterinventoryclassSelectControl1.DropDownWhere = InventoryClasswhere;
						}
					}
				}
			}
		}

		/// <summary>
		/// Switching to all inventories disables the search and clears its values;
		/// btnUpdateClick_Inner reads the search only when the matching scope is checked.
		/// </summary>
		protected void OnPartCheckedChanged(object sender, EventArgs e)
		{
			if (rbtnPartInventory.Checked)
			{
				CommonSearchControl1.Enabled = true;
			}
			else
			{
				CommonSearchControl1.Enabled = false;
				CommonSearchControl1.ClearFilterControlValue();
			}
		}
		/// <summary>
		/// Ajax entry point; ProcessPostData supplies the page context to btnUpdateClick_Inner.
		/// </summary>
		[AjaxPro.AjaxMethod]
		public Base.Contexts.PageLoadContext btnUpdateClick()
		{
			return ProcessPostData(ctx => btnUpdateClick_Inner(ctx));
		}

		public Base.Contexts.PageLoadContext btnUpdateClick_Inner(Base.Contexts.PageLoadContext context)
		{
			string FilterStr = string.Empty;
			// Escaped once here and reused in every literal below.
			string ReplenishmentRuleID = EscapeSqlValue(Request["ReplenishmentRuleID"]);

			if (ddlReplenishmentRule.EnumName == "StoreReplenishmentRule")
			{
				if (rbtnPartInventory.Checked)
				{
					Ufida.T.BAP.Web.Manager.SearchControlManager searchControlManager = new SearchControlManager(CommonSearchControl1, SearchName, SearchStyle.左Like);
					searchControlManager.SaveCommonSearch();
					FilterStr = searchControlManager.GetSeachSql();
					// A search with no conditions yields "1=1"; it becomes "1=2" so that the
					// matching scope with an empty search matches no rows.
					if (string.CompareOrdinal(FilterStr.Trim(), "1=1") == 0)
					{
						FilterStr = "1=2";
					}
					else
					{
						// For 2115 the search SQL is applied to AA_Inventory and wrapped as a
						// subquery on idinventory; other objects use it directly.
						if (Request["ReplenishmentRuleObj"] == "2115".ToLower())
						{
							FilterStr = "idinventory in (select ID from AA_Inventory where " + FilterStr + ")";
						}
						// Example: search code like 'A%' with rule R1 gives "code like 'A%' and
						// StoreReplenishmentRule= 'R1'".
						FilterStr = FilterStr + " and StoreReplenishmentRule= '" + ReplenishmentRuleID + "'";
					}
				}
				else if (rbtnAllInventory.Checked)
				{
					// For all inventories, a missing rule ID gives " 2=2 ", which matches every
					// row; otherwise only rows carrying the current rule match.
					if (String.IsNullOrEmpty(ReplenishmentRuleID))
					{
						FilterStr = " 2=2 ";
					}
					else
					{
						FilterStr = " StoreReplenishmentRule= '" + ReplenishmentRuleID + "'";
					}
				}
			}
			else if (ddlReplenishmentRule.EnumName == "CustomerReplenishmentRule")
			{
				// Mirrors the store branch but filters on CustomerReplenishmentRule.
				if (rbtnPartInventory.Checked)
				{
					Ufida.T.BAP.Web.Manager.SearchControlManager searchControlManager = new SearchControlManager(CommonSearchControl1, SearchName, SearchStyle.左Like);
					searchControlManager.SaveCommonSearch();
					FilterStr = searchControlManager.GetSeachSql();
					if (string.CompareOrdinal(FilterStr.Trim(), "1=1") == 0)
					{
						FilterStr = "1=2";
					}
					else
					{
						if (Request["ReplenishmentRuleObj"] == "2115".ToLower())
						{
							FilterStr = "idinventory in (select ID from AA_Inventory where " + FilterStr + ")";
						}
						FilterStr = FilterStr + " and CustomerReplenishmentRule= '" + ReplenishmentRuleID + "'";
					}
				}
				else if (rbtnAllInventory.Checked)
				{
					if (String.IsNullOrEmpty(ReplenishmentRuleID))
					{
						FilterStr = " 2=2 ";
					}
					else
					{
						FilterStr = " CustomerReplenishmentRule= '" + ReplenishmentRuleID + "'";
					}
				}
			}
			// If EnumName matches neither rule kind, FilterStr is still empty when it reaches the
			// service.
			IReplenishmentRuleSetting iReplenishmentRuleSetting = ServiceFactory.getService() as IReplenishmentRuleSetting;


			EnumItem SetupItem = new EnumItem { Id = ddlReplenishmentRule.Value };
			// When no rule is picked, the failure script is returned without calling the service.
			if (string.IsNullOrEmpty(SetupItem.Id))
			{
				ClientScript.RegisterStartupScript(GetType(), string.Empty, "batUpdateResult_N();");
				context.Data = Page.ClientScript.Scripts;
				return context;
			}
			// EnumId is 410 for customer rules and 409 for anything else.
			SetupItem.EnumId = ddlReplenishmentRule.EnumName == "CustomerReplenishmentRule" ? "410" : "409";

			// A count above zero registers batUpdateResult_Y and anything else batUpdateResult_N;
			// the scripts go back to the client in context.Data.
			int result = iReplenishmentRuleSetting.BatchUpdate(FilterStr, SetupItem, Request["ReplenishmentRuleObj"]);
			ClientScript.RegisterStartupScript(GetType(), string.Empty, result > 0 ? "batUpdateResult_Y();" : "batUpdateResult_N();");
			context.Data = Page.ClientScript.Scripts;
			return context;
		}

		/// <summary>
		/// Doubles each single quote so the value fits inside a '...' literal; "a'b" becomes
		/// "a''b", and null stays null.
		/// </summary>
		private static string EscapeSqlValue(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		private const string SearchName = "ReplenishmentRuleBatchUpdateCondition";
	}
}
