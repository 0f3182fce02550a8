/*
 * Lets a user with the B2B6012 Operation right choose which users are ticked in three checkbox
 * columns of recipients. Every request first checks that right. Without it, a startup script sets
 * hasAuth=false, alerts the localized no-permission text and closes the tab or window. Otherwise
 * the page registers with AjaxPro, and on the first load it turns off caching, builds the grid in
 * gridContainer1 and binds it to the recipient config data source. Edits come back through
 * SaveData as three lists of user IDs, one per checkbox column.
 */
using System;
using System.Collections.Generic;
using Ufida.T.EAP.Utils.Http;
using Ufida.T.EAP.UIP.Base;
using AjaxPro;
using Ufida.T.B2BMall.Interface;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.Aop;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;

namespace Lanmeria.EAP.RWS.UIP.B2BMall
{
    [AjaxNamespace("B2BMall_SubmitOrderMessageRecipientConfig")]
    public class SubmitOrderMessageRecipientConfig : PageAspx
    {
        /// <summary>
        /// Added to the page in Page_PreLoad, so InitGrid can place the grid inside it on the first
        /// load.
        /// </summary>
        private readonly HtmlGenericControl gridContainer1 = new HtmlGenericControl("div") { ID = "gridContainer1" };
        private TongGrid grid;

        protected override void Page_PreLoad()
        {
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { gridContainer1 });
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Grid
        /// </summary>
        public TongGrid Grid
        {
            get => grid;
            internal set => grid = value;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The check runs before the postback test and before Ajax registration, so postbacks
            // are checked too, and a user without the right gets no AJAX proxy.
            if (!Ufida.T.UIP.UAUIPrivilige.UAUIPriviligeControl.HavePrevilige("B2B6012", "Operation"))
            {
                // The script carries its own script tags, so addScriptTags is false. If
                // top.closeopenedtab() throws, the catch closes the window instead.
                this.Page.ClientScript.RegisterStartupScript(GetType(), "",
                  "<script>var hasAuth=false;  try  {  alert('" + ResourceHelper.GetResourceValue("B2B", "B2B_NoHoldFunctionAuth") + "'); top.closeopenedtab(); }    catch(ex)    { window.close();  } </script>"
                  , false);
                return;
            }

            Utility_RWS.RegisterTypeForAjax(typeof(SubmitOrderMessageRecipientConfig));
            // Grid setup and binding happen only on the first request. InitGrid must run before
            // BindData, which assigns Grid.DataSource.
            if (!IsPostBack)
            {
                ClearCache();

                InitGrid();

                BindData();
            }
        }

        private void ClearCache()
        {
            // Expiry set a day back, together with no-cache and no-store, makes the browser
            // refetch the page instead of showing a cached recipient list.
            this.Response.Buffer = true;
            this.Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1);
            this.Response.Cache.SetExpires(System.DateTime.Now.AddDays(-1));
            this.Response.Expires = 0;
            this.Response.CacheControl = "no-cache";
            this.Response.Cache.SetNoStore();
        }

        /// <summary>
        /// 初始化GRID控件
        /// </summary>
        private void InitGrid()
        {
            // Creates the grid and adds it to gridContainer1 only when none exists yet.
            if (this.Grid == null)
            {
                this.Grid = new TongGrid() { ID = "grid" };
                gridContainer1.Controls.Add(this.Grid);
            }

            //序号
            var column = new TongColumn("UserId", "序号") { Visible = false };
            this.Grid.Columns.Add(column);


            column = new TongColumn("PersonName", "用户姓名") { ReadOnly = true, Width = 150, HorizontalAlign = Lanmeria.EAP.TSystem.Web.UI.WebControls.HorizontalAlign.Center };
            this.Grid.Columns.Add(column);

            column = new TongColumn("Name", "用户账号") { ReadOnly = true, Width = 150, HorizontalAlign = Lanmeria.EAP.TSystem.Web.UI.WebControls.HorizontalAlign.Center };
            this.Grid.Columns.Add(column);

            column = new TongColumn("Contact", "手机号/邮箱") { ReadOnly = true, Width = 175, HorizontalAlign = Lanmeria.EAP.TSystem.Web.UI.WebControls.HorizontalAlign.Center };
            this.Grid.Columns.Add(column);

            // The three checkbox columns are the only editable ones, with AllowEdit true and
            // ReadOnly false; the text columns above are read-only.
            var ckbcolumn1 = new CheckBoxColumn("AuidtPaymentOrder",//审核收款单
                "收款审核") { AllowEdit = true };
            ckbcolumn1.ReadOnly = false;
            ckbcolumn1.Width = 70;
            ckbcolumn1.HorizontalAlign = Lanmeria.EAP.TSystem.Web.UI.WebControls.HorizontalAlign.Center;
            this.Grid.Columns.Add(ckbcolumn1);

            var ckbcolumn2 = new CheckBoxColumn("AuditSaleOrder", //审核销售单
                "订单确认") { AllowEdit = true };
            ckbcolumn2.ReadOnly = false;
            ckbcolumn2.Width = 70;
            ckbcolumn2.HorizontalAlign = Lanmeria.EAP.TSystem.Web.UI.WebControls.HorizontalAlign.Center;
            this.Grid.Columns.Add(ckbcolumn2);

            var ckbcolumn3 = new CheckBoxColumn("AuditRegistry",//审核订阅登记表
                "客户提醒") { AllowEdit = true };
            ckbcolumn3.ReadOnly = false;
            ckbcolumn3.Width = 70;
            ckbcolumn3.HorizontalAlign = Lanmeria.EAP.TSystem.Web.UI.WebControls.HorizontalAlign.Center;
            this.Grid.Columns.Add(ckbcolumn3);

            this.Grid.IsRenderDefaultRow = false;
            this.Grid.RowHeaderVisible = true;
            this.Grid.ColumnMovable = false;
            this.Grid.ColumnSizeable = true;
            this.Grid.TotalRowVisible = false;
            this.Grid.Height = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit(500);
        }

        private void BindData()
        {
            IB2BMessageRecipientConfig iB2BMessageRecipientConfig = ServiceFactory.getService() as IB2BMessageRecipientConfig;
            Grid.DataSource = iB2BMessageRecipientConfig.GetDataSource();
        }

        /// <summary>
        /// 保存
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public void SaveData(List<string> auditSaleOrderUserIds, List<string> auditPaymentOrderUserIds
            , List<string> auditRegistryOrderUserIds)
        {
            // A null list, for example when the client sends nothing for a column, becomes an
            // empty list, so the service always receives three non-null lists.
            if (auditSaleOrderUserIds == null)
                auditSaleOrderUserIds = new List<string>();

            if (auditPaymentOrderUserIds == null)
                auditPaymentOrderUserIds = new List<string>();

            if (auditRegistryOrderUserIds == null)
                auditRegistryOrderUserIds = new List<string>();

            IB2BMessageRecipientConfig iB2BMessageRecipientConfig = ServiceFactory.getService() as IB2BMessageRecipientConfig;
            // The arguments go in the order sale, payment, registry, which differs from the grid's
            // column order of payment, sale, registry.
            iB2BMessageRecipientConfig.SaveMsgRecipient(auditSaleOrderUserIds, auditPaymentOrderUserIds,
                auditRegistryOrderUserIds);
        }
    }
}
