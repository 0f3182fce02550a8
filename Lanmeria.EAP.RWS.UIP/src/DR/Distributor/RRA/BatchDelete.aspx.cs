/*
 * Deletes replenishment rule rows in batches, either those matching a search or every row of the
 * current rule. Page_Load loads a search plan and hooks CommonSearchControl1_AfterBindSearchPlan,
 * which hides some filters and limits the inventory and class pickers to the rule taken from the
 * query string. A client AJAX call to btnDeleteClick runs btnDeleteClick_Inner. When the partial
 * option is checked, that method stores the scoped where clause in the SCM session under
 * IsSearchPlanWhereOql. It then returns a script calling batDelete. batDeleteServer reads that
 * same session key back when Part is true and passes the final clause to
 * IReplenishmentRuleSetting.Delete.
 */
using System;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.DI.Interface;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.SearchControl;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.SCM.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;

namespace Lanmeria.EAP.RWS.UIP.DR.Distributor.RRA
{
    /// <summary>
    /// Client script calls the AjaxMethod members under the BatchDelete namespace once Page_Load
    /// has registered this type.
    /// </summary>
    [AjaxNamespace("BatchDelete")]
    public class BatchDelete : PageAspx
    {
        #region 控件
        /// <summary>
        /// Both radio buttons share GroupName UCCI, so checking one unchecks the other. The partial
        /// option starts checked, and AutoPostBack posts back on every change.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.RadioButton rbtnPartInventory = new Lanmeria.EAP.TSystem.Web.UI.WebControls.RadioButton { ID = "rbtnPartInventory", Text = @"删除符合条件的存货", Checked = true, GroupName = "UCCI", AutoPostBack = true };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.RadioButton rbtnAllInventory = new Lanmeria.EAP.TSystem.Web.UI.WebControls.RadioButton { ID = "rbtnAllInventory", Text = @"删除所有存货", Checked = false, GroupName = "UCCI", AutoPostBack = true };
        /// <summary>
        /// Page_Load and btnDeleteClick_Inner load and save the plan through the SearchName
        /// constant, not through this SearchName property.
        /// </summary>
        private readonly SimpleSearchControl CommonSearchControl1 = new SimpleSearchControl
        {
            ID = "CommonSearchControl1",
            SearchStyle = SearchStyle.unionSearch,
            SearchName = "ReplenishmentRuleBatchDeleteCondition"
        };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnDelete = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button { ID = "btnDelete", TabIndex = 2016, CssClass = "btn_normal", Text = @"删除" };
        #endregion
        const string SearchName = "ReplenishmentRuleBatchUpdateCondition";
        #region 重载

        protected override void Page_PreLoad()
        {
            rbtnPartInventory.Font.Bold = true;
            AddControls(new Control[] {   rbtnPartInventory   });

            rbtnAllInventory.Font.Bold = true;
            AddControls(new Control[] { rbtnAllInventory });
          
            AddControls(new Control[] { CommonSearchControl1 });
            AddControls(new Control[] { btnDelete });


        } 
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        #endregion

        #region 事件

        protected void Page_Load(object sender, EventArgs e)
        {
            new App_Code.BasePage().RegCtlCss(this);
            // The handler is attached before LoadSearchPlan, so it is already in place for any
            // bind that call raises.
            CommonSearchControl1.AfterBindSearchPlan += CommonSearchControl1_AfterBindSearchPlan;
            CommonSearchControl1.LoadSearchPlan(SearchName, SearchStyle.unionSearch);
            Utility_RWS.RegisterTypeForAjax(typeof(BatchDelete));

            Title = (string)GetGlobalResourceObject("DI",  "DI_RRA_BatchDelete" );
        }

        private void CommonSearchControl1_AfterBindSearchPlan(object sender, EventArgs e)
        {
            // Exactly three filter controls enable the inventory-class handling below. That filter
            // is hidden for codes 2117 and 2115, and its picker is limited to end nodes.
            var CreateLeafNode = (CommonSearchControl1.FilterControls.Count == 3);
            if (CommonSearchControl1.FilterControls.Count > 0)
            {
                #region 客商/零售门店补货规则中新增批量删除：不显示存货分类、商品名称、商品编码，显示启用的商品分类
                // The ReplenishmentRuleObj query value picks which filters are hidden. For any
                // other value nothing is hidden, but the picker filtering below still applies.
                if (Request["ReplenishmentRuleObj"] == "2116".ToLower())//零售门店补货规则
                {
                    //隐藏存货编码、商品描述
                    CommonSearchControl1.FilterControls["ProductInfo"].Visible = false;
                    CommonSearchControl1.FilterControls["Code"].Visible = false;
                }
                else if (Request["ReplenishmentRuleObj"] == "2117".ToLower())//客户补货规则
                {
                    CommonSearchControl1.FilterControls["Code"].Visible = false;
                    if (CreateLeafNode)
                    {
                        CommonSearchControl1.FilterControls["idinventoryclass"].Visible = false;
                    }
                }
                else if (Request["ReplenishmentRuleObj"] == "2115".ToLower())
                {
                    //供应商补货规则
                    CommonSearchControl1.FilterControls["ProductInfo"].Visible = false;
                    if (CreateLeafNode)
                    {
                        CommonSearchControl1.FilterControls["idinventoryclass"].Visible = false;
                    }
                }
                #region 绑定存货 添加启用过滤
                // The as casts give null when the searcher is not a RefComboBox, which the null
                // checks below allow for.
                RefComboBox Code = CommonSearchControl1.FilterControls["Code"].SearcherControl1 as RefComboBox;
                RefComboBox Code1 = CommonSearchControl1.FilterControls["Code"].SearcherControl2 as RefComboBox;
                // If no row-authorization service is returned, the pickers keep their default
                // filtering.
                IHoldRowAuthService rowAuthService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IHoldRowAuthService;
                string UserId = (TPContext.Current.User as UserInfo).UserID;
                // Doubling single quotes keeps the rule ID inside the SQL string literal. For
                // example, R'1 becomes R''1, and a missing parameter becomes an empty string.
                string ruleId = (Request["ReplenishmentRuleID"] ?? string.Empty).Replace("'", "''");
                if (rowAuthService != null)
                {
                    string rowAuth = rowAuthService.GetRowAuth(UserId, "241");
                    string invWhere;
                    // A row-auth value of 1=1 adds no restriction. Any other value is spliced
                    // inside id in (...) alongside the rule subquery.
                    if (string.CompareOrdinal(rowAuth.Trim(), "1=1") == 0)
                    {
                        if (Request["flag"] == "store")
                        {
                            // A flag of store reads di_rraruleset_store. Any other flag, including
                            // a missing one, reads di_rraruleset_customer.
                            invWhere = "disabled=0 and id  in (select idInventory from di_rraruleset_store where StoreReplenishmentRule= '" + ruleId + "') ";
                        }
                        else
                        {
                            invWhere =
                             "disabled=0 and id  in (select idInventory from di_rraruleset_customer where CustomerReplenishmentRule= '" + ruleId + "')";
                        }

                    }
                    else
                    {
                        if (Request["flag"] == "store")
                        {
                            invWhere =
                            "disabled=0 and id in (" + rowAuth + ") and id  in (select idInventory from di_rraruleset_store where StoreReplenishmentRule= '" + ruleId + "')";
                        }
                        else
                        {
                            invWhere = "disabled=0 and id in (" + rowAuth + ") and id  in (select idInventory from di_rraruleset_customer where CustomerReplenishmentRule= '" + ruleId + "')";
                        }
                    }
                    if (Code != null)
                    {
                        // Both pickers get the same filter. RefWhere carries a leading colon and
                        // DropDownWhere does not.
                        Code.RefWhere = ":" + invWhere;
                        Code.DropDownWhere = invWhere;
                    }
                    if (Code1 != null)
                    {
                        Code1.RefWhere = ":" + invWhere;
                        Code1.DropDownWhere = invWhere;
                    }

                    string clsWhere;
                    if (Request["flag"] == "store")
                    {
                        // Only enabled end-node inventory classes that appear in the rule's
                        // settings can be chosen.
                        clsWhere = "InventoryClassDTO.disabled=0 and InventoryClassDTO.isEndNode=1 and id  in (select idInventoryClass from di_rraruleset_store where StoreReplenishmentRule= '" + ruleId + "') ";
                    }
                    else
                    {
                        clsWhere = "InventoryClassDTO.disabled=0 and InventoryClassDTO.isEndNode=1 and id  in (select idInventoryClass from di_rraruleset_customer where CustomerReplenishmentRule= '" + ruleId + "') ";
                    }
                    if (CreateLeafNode)
                    {
                        // The picker is configured only when the searcher really is a
                        // MultiRefTextBox. The pattern variable is null-safe.
                        if (CommonSearchControl1.FilterControls["idinventoryclass"].SearcherControl1 is MultiRefTextBox inventoryClass)
                        {
                            inventoryClass.Attributes.Add("TreeReturnValueMode", "EndNodeMode");
                            inventoryClass.RefWhere = clsWhere;
                            inventoryClass.DropDownWhere = clsWhere;
                        }
                    }
                }
                #endregion
                #endregion
            }
        }
        /// <summary>
        /// Disabling the search also clears its values, so switching back to partial starts with
        /// empty filters.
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
        #endregion

        #region AJAX方法
        /// <summary>
        /// 进行批量删除
        /// </summary>
        [AjaxMethod()]
        public void batDeleteServer(string ReplenishmentRuleID, string flag, bool Part)
        {
            // flag must be non-null because ToLower is called on it. For any flag other than store
            // or customer, where stays empty and EnumId stays 409.
            string where = string.Empty;
            if (flag.ToLower() == "store")
            {
                if (Part)
                {
                    where = Convert.ToString(SCMSession.GetSession("IsSearchPlanWhereOql"));
                    // A session value of 1=1 means no conditions were set, so it becomes 1=2,
                    // which matches no rows and deletes nothing.
                    if (string.CompareOrdinal(where.Trim(), "1=1") == 0)
                    {

                        //选中删除符合条件时，判断其where为1=1
                        where = "1=2";

                    }
                }
                else
                {
                    // Without a rule ID the clause 2=2 matches every row. Otherwise the clause is
                    // limited to that rule, with quotes doubled.
                    if (string.IsNullOrEmpty(ReplenishmentRuleID))
                    {
                        where = " 2=2 ";
                    }
                    else
                    {
                        where = " StoreReplenishmentRule= '" + ReplenishmentRuleID.Replace("'", "''") + "'";
                    }
                }
            }
            else if (flag.ToLower() == "customer")
            {
                if (Part)
                {
                    where = Convert.ToString(SCMSession.GetSession("IsSearchPlanWhereOql"));
                    if (string.CompareOrdinal(where.Trim(), "1=1") == 0)
                    {

                        //选中删除符合条件时，判断其where为1=1
                        where = "1=2";

                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(ReplenishmentRuleID))
                    {
                        where = " 2=2 ";
                    }
                    else
                    {
                        where = " CustomerReplenishmentRule= '" + ReplenishmentRuleID.Replace("'", "''") + "'";
                    }
                }
            }

            IReplenishmentRuleSetting service = Ufida.T.EAP.Aop.ServiceFactory.getService() as IReplenishmentRuleSetting;
            // EnumId starts at 409 and becomes 410 only for customer. Delete receives it together
            // with the where clause.
            EnumItem settingType = new EnumItem { EnumId = "409" };
            if (flag.ToLower() == "customer")
            {
                settingType.EnumId = "410";
            }
            // If the service lookup gives null, nothing is deleted and no error is reported.
            if (service != null)
            {
                service.Delete(where, settingType);
            }
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <returns></returns>
        [AjaxMethod()]
        public PageLoadContext btnDeleteClick()
        {
            // ProcessPostData wraps the inner method. Its returned context carries the scripts
            // that the client runs.
            return ProcessPostData(ctx => btnDeleteClick_Inner(ctx));
        }
        #endregion

        #region 内部方法
        /// <summary>
        /// In the delete-all case this method only queues batDelete. It leaves the session
        /// untouched.
        /// </summary>
        public PageLoadContext btnDeleteClick_Inner(PageLoadContext context)
        {
            string ruleId = (Request["ReplenishmentRuleID"] ?? string.Empty).Replace("'", "''");
            if (rbtnPartInventory.Checked)   //删除符合条件的存货
            {
                SearchControlManager searchPlanManager = new SearchControlManager(CommonSearchControl1, SearchName, SearchStyle.unionSearch);
                // The current filter values are saved before GetSeachSql builds the clause from
                // them.
                searchPlanManager.SaveCommonSearch();
                string where = searchPlanManager.GetSeachSql();
                // An empty search yields 1=1. The user then gets the DI1004 message and the method
                // returns early, without setting the session or queuing batDelete.
                if (string.CompareOrdinal(where.Trim(), "1=1") == 0)
                {

                    ClientScript.RegisterStartupScript(GetType(), string.Empty, "MessageBox.Alert('" + GetGlobalResourceObject("DI", "DI1004") + "');");
                    context.Data = Page.ClientScript.Scripts;
                    return context;

                }
                if (Request["flag"] == "store")
                {
                    // For code 2115 the clause is matched against AA_Inventory. For example,
                    // code='A1' becomes idinventory in (select ID from AA_Inventory where
                    // code='A1') and StoreReplenishmentRule= 'R1'.
                    if (Request["ReplenishmentRuleObj"] == "2115".ToLower())
                    {
                        where = "idinventory in (select ID from AA_Inventory where " + where + ")";
                    }
                    where = where + " and StoreReplenishmentRule= '" + ruleId + "'";
                }
                else
                {
                    if (Request["ReplenishmentRuleObj"] == "2115".ToLower())
                    {
                        where = "idinventory in (select ID from AA_Inventory where " + where + ")";
                    }
                    where = where + " and CustomerReplenishmentRule= '" + ruleId + "'";
                }
                // batDeleteServer reads this key when Part is true, so it must be set before that
                // call.
                SCMSession.SetSession("IsSearchPlanWhereOql", where);
            }
         
            // The script is queued on both paths and returned through context.Data rather than
            // rendered with the page.
            ClientScript.RegisterStartupScript(GetType(), string.Empty, "batDelete();");
          
            context.Data = Page.ClientScript.Scripts;
            return context;
        }
        #endregion
    }
}
