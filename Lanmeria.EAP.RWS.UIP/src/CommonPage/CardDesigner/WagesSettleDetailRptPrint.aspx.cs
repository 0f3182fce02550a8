/*
 * Builds a printable grid listing selected employees by code and name for the wage settlement
 * detail report. Page_Load gets a comma-separated list of employee codes, either from a one-time
 * cache entry or from the idPersons query parameter, and stores it in the idPersons field. It then
 * calls InitGrid to define the grid's columns and LoadData to fill them, with SelectTable querying
 * the person service. The grid is created in the constructor and added to the page in
 * Page_PreLoad, so it exists before any data is bound to it.
 */
using System;
using System.Data;
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.VServices;
using Ufida.T.EAP.WebControls.Grid;
using Unit = Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit;
using Ufida.T.EAP.Cache.Interface;
using Ufida.T.EAP.VCache;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    public class WagesSettleDetailRptPrint : BasePage
    {
        /// <summary>
        /// The single grid instance for this page, shared by Page_PreLoad, InitGrid and LoadData.
        /// </summary>
        private readonly TongGrid gridItem;
        /// <summary>
        /// Set in Page_Load and read by SelectTable, so it must be assigned before LoadData runs;
        /// it stays null when neither query parameter is given.
        /// </summary>
        private string idPersons;

        /// <summary>
        /// The grid is created in the constructor so it exists before Page_PreLoad adds it to the
        /// page.
        /// </summary>
        public WagesSettleDetailRptPrint()
        {
            var temp = new TongGrid
                {
                  ID = "gridItem",
                  Height = new Unit("600px")
                };

            // The grid itself is editable, but every column added in InitGrid is read-only, so
            // editing is controlled per column.
            temp.ReadOnly = false;
            temp.FillMargins = false;
            temp.RowHeaderVisible = true;
            temp.Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("456px");
            temp.ActiveCellColor = System.Drawing.ColorTranslator.FromHtml("LightSteelBlue");
            temp.ClientRuntimePath = "";
            temp.ContainerID = "";
            temp.CssPath = "";
            temp.CurrentColumnName = "";
            temp.CurrentRowIndex = -1;
            temp.FrozenAlternatingCellStyleName = "frozenCellStyle";
            temp.FrozenAlternatingRowStyleName = "frozenRowStyle";
            temp.FrozenCellStyleName = "frozenCellStyle";
            temp.FrozenMultirowHeaderXml = "";
            temp.FrozenRowStyleName = "frozenRowStyle";
            temp.FrozenTotalCellStyleName = "frozenCellStyle";
            temp.FrozenTotalRowStyleName = "frozenRowStyle";
            temp.ImgPath = "";
            temp.MouseOverRowStyleName = "";
            temp.SelectedRowStyleName = "";
            temp.StatusBarVisible = true;

            gridItem = temp;
        }

        protected override void Page_PreLoad()
        {
            gridItem.Attributes["meta:resourcekey"] = "sgLanMuSetResource1";
            // Puts the grid in the page's control tree before Page_Load adds columns and binds
            // data to it.
            AddControls(new Control[] { gridItem });
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            var cacheKeyIdPersons = Request.QueryString["cacheKeyIdPersons"];
            // A cache key takes priority over the idPersons parameter. The cached value is read
            // once and then deleted, so reloading the page with the same key will not find it.
            if (!string.IsNullOrEmpty(cacheKeyIdPersons))
            {
               //优化：大量打印从参数传递转化为缓存中取值后删除缓存
                var c = ServiceFactory.getService() as ICacheService;
                // A key that has already been removed or has expired yields an empty string.
                this.idPersons = Convert.ToString(c.Get(cacheKeyIdPersons, DataType.EAPFormula, CacheLevel.All));
                // Deleting right after the read makes each cache key usable only once.
                c.Delete(cacheKeyIdPersons, DataType.EAPFormula, CacheLevel.All);
            }
            else
            {
                // A missing parameter leaves idPersons null, which SelectTable treats as an empty
                // list.
                this.idPersons = Request.QueryString["idPersons"];
            }

            // With no ids the user gets an alert, but the grid is still built and comes back
            // empty.
            if (string.IsNullOrEmpty(idPersons))
            {
                RegisterClientScriptBlock("WagesSettleDetailRptPrint","<script language='javascript'>top.alert('请勾选需要打印的员工！');</script>");
            }

            // Columns are added first so their field names (ItemID, ItemCode, ItemName) exist when
            // LoadData binds the table.
            InitGrid();
            LoadData();

            ResponseScriptAfter();
        }

        private void InitGrid()
        {
            // These are the names of client-side script functions the grid calls when a cell value
            // changes and after client DTO binding.
            this.gridItem.OnValueChange = "onValueChangeHandler";
            this.gridItem.AfterClientDTOBind = "AfterClientDTOBind";
            #region 动态添加列

            //员工ID
            var flyOrderEmployeeID = new TextBoxColumn("ItemID", "员工ID");
            // The hidden ItemID column keeps each row's person id next to the visible code and
            // name.
            flyOrderEmployeeID.DataType = typeof(string).ToString();
            flyOrderEmployeeID.ReadOnly = true;
            flyOrderEmployeeID.Width = Unit.Pixel(10);
            flyOrderEmployeeID.Visible = false;
            gridItem.Columns.Add(flyOrderEmployeeID);

            //员工编码
            var flyOrderEmployeeCode = new TextBoxColumn("ItemCode", "员工编码");
            flyOrderEmployeeCode.DataType = typeof(string).ToString();
            flyOrderEmployeeCode.ReadOnly = true;
            flyOrderEmployeeCode.Width = Unit.Pixel(150);
            flyOrderEmployeeCode.Visible = true;
            gridItem.Columns.Add(flyOrderEmployeeCode);

            //员工名称
            var flyFullName = new TextBoxColumn("ItemName", "员工姓名");
            flyFullName.DataType = typeof(string).ToString();
            flyFullName.ReadOnly = true;
            flyFullName.Width = Unit.Pixel(150);
            flyFullName.Visible = true;
            flyFullName.UserPrompt = string.Empty;
            gridItem.Columns.Add(flyFullName);

            #endregion
        }

        private void LoadData()
        {
            var dt = SelectTable();

            // The bound table can be empty, in which case the grid shows headers and no rows.
            gridItem.DataSource = dt;
            gridItem.DataBind();
            gridItem.RowHeaderVisible = true;

            //动态加勾选框(可以打印部分员工的明细工资条)
            gridItem.FrozenMultiSelect = true;
            // Adds a checkbox to each row, and the frozen multi-select setting allows several rows
            // to be ticked at once.
            gridItem.ShowRowCheckBox = true;
        }

        private DataTable SelectTable()
        {
            var dt = new DataTable();

            // These column names must match the field names of the grid columns, or the bound
            // values will not appear.
            dt.Columns.Add("ItemID");
            dt.Columns.Add("ItemCode");
            dt.Columns.Add("ItemName");

            var ids = string.Empty;
            // The ids are comma-separated employee codes, since the filter matches on code, not
            // id. Each is quoted, with single quotes doubled. For example "A1,B'2" becomes
            // 'A1','B''2'.
            foreach (var s1 in (idPersons ?? string.Empty).Split(','))
            {
                // Empty or null input splits into one empty element, so the list becomes '' and
                // the query looks for an empty code. A trailing comma, as in "A1,", adds the same
                // extra '' entry.
                ids += string.Format("'{0}',", s1.Replace("'", "''"));
            }

            // The order-by clause is appended into the filter text, so rows come back sorted by
            // code.
            var filter = string.Format("code in ({0}) order by code", ids.TrimEnd(','));
            // The person service is asked for the id, code and name fields, with the built text
            // used as its filter.
            var uft = (ServiceFactory.getService() as IPersonService).FindTable("id,code,name", filter);

            // A null or empty result skips the loop and returns a table that has columns but no
            // rows.
            if (uft != null && uft.Count > 0)
            {
                for (int i = 0; i < uft.Count; i++)
                {
                    var dr = dt.NewRow();
                    // Values are converted to strings, which matches the untyped string columns of
                    // the table.
                    dr["ItemID"] = uft[i]["id"].ToString();
                    dr["ItemCode"] = uft[i]["code"].ToString();
                    dr["ItemName"] = uft[i]["name"].ToString();
                    dt.Rows.Add(dr);
                }
            }

            return dt;
        }

        private void ResponseScriptAfter()
        {
            // Registers this page type for AjaxPro client script through the shared RWS helper,
            // once the grid has been set up.
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(WagesSettleDetailRptPrint));
        }
    }
}
