/*
 * Shows a grid of employees, with ID hidden and code and name visible, that the user ticks with
 * row checkboxes before printing. Page_Load first resolves a comma-separated ID list, either from
 * a session cache entry named in the query string or directly from the query string. It then
 * defines the grid columns, binds a DataTable built from a person-service query, and registers the
 * page type for AjaxPro. The DataTable column names must match the grid column names for the
 * binding to fill them. An empty ID list shows an alert but still binds an empty grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using AjaxPro;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Cache.Interface;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.VCache;
using Lanmeria.EAP.RWS.UIP.App_Code;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    public class PieceWageSplitPersonPrint : BasePage
    {
        /// <summary>
        /// The grid is created with the page instance and only added to the control tree in
        /// Page_PreLoad. Its columns and data are supplied later in Page_Load.
        /// </summary>
        private readonly TongGrid gridItem = new TongGrid
        {
            ID = "gridItem",
            Height = new Unit("600px"),
            ReadOnly = false,
            FillMargins = false,
            RowHeaderVisible = true,
            Width = new Unit("456px"),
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
            StatusBarVisible = true
          
        };

        /// <summary>
        /// Holds the raw comma-separated employee IDs. Page_Load sets it and SelectTable reads it,
        /// so Page_Load must run first.
        /// </summary>
        private string idPersons;

        /// <summary>
        /// Adds the grid to the page before Page_Load fills its columns and data.
        /// </summary>
        protected override void Page_PreLoad()
        {
            gridItem.Attributes["meta:resourcekey"] = "sgLanMuSetResource1";
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { gridItem });
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string cacheKeyIdPersons = Request.QueryString["cacheKeyIdPersons"];
            if (!string.IsNullOrEmpty(cacheKeyIdPersons))
            {
                ICacheService cacheService = Ufida.T.EAP.Aop.ServiceFactory.getService() as ICacheService;
                idPersons = Convert.ToString(cacheService.Get(cacheKeyIdPersons, Ufida.T.EAP.Cache.Interface.DataType.UserDefine, CacheLevel.Session_Level));
                // The cache entry is deleted right after it is read, so the key works once.
                // Reloading with the same key leaves idPersons empty and triggers the alert.
                cacheService.Delete(cacheKeyIdPersons, Ufida.T.EAP.Cache.Interface.DataType.UserDefine, CacheLevel.Session_Level);
            }
            else
            {
                // With no cache key, the IDs come straight from the query string.
                idPersons = Request.QueryString["idPersons"];
            }

            if (string.IsNullOrEmpty(idPersons))
            {
                // This only queues a client alert. Loading continues, and SelectTable returns an
                // empty table for empty IDs.
                RegisterClientScriptBlock("PieceWageSplitPersonPrint", "<script language='javascript'>top.alert('请勾选需要打印的员工！');</script>");
            }

            // Columns must exist before LoadData binds, because binding maps DataTable columns to
            // these column keys.
            InitGrid();
            LoadData();

            ResponseScriptAfter();
        }

        private void InitGrid()
        {
            gridItem.OnValueChange = "onValueChangeHandler";
            gridItem.AfterClientDTOBind = "AfterClientDTOBind";
            //员工ID
            var col1 = new TextBoxColumn("ItemID", "员工ID") { DataType = typeof(string).ToString(), ReadOnly = true, Width = Unit.Pixel(10), Visible = false };
            // ItemID is hidden and read-only, so each row still carries its ID without showing it.
            gridItem.Columns.Add(col1);
            //员工编码
            var col2 = new TextBoxColumn("ItemCode", "员工编码") { DataType = typeof(string).ToString(), ReadOnly = true, Width = Unit.Pixel(150), Visible = true };
            gridItem.Columns.Add(col2);
            //员工名称
            var col3 = new TextBoxColumn("ItemName", "员工姓名") { DataType = typeof(string).ToString(), ReadOnly = true, Width = Unit.Pixel(150), Visible = true, UserPrompt = string.Empty };
            gridItem.Columns.Add(col3);
        }

        private void LoadData()
        {
            DataTable table = SelectTable();

            gridItem.DataSource = table;
            gridItem.DataBind();
            // The multi-select and row-checkbox settings are applied after DataBind. Together they
            // let the user tick several rows.
            gridItem.RowHeaderVisible = true;

            gridItem.FrozenMultiSelect = true;//输出多选
            gridItem.ShowRowCheckBox = true;  //选择多行框
        }

        private DataTable SelectTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ItemID");
            dt.Columns.Add("ItemCode");
            dt.Columns.Add("ItemName");

            // The ids are spliced into a filter condition, so each one is reparsed as a number
            // first; for example "12, x,7" becomes "12,7". If nothing parses, no row is read.
            string ids = SanitizeIdList(idPersons);
            if (string.IsNullOrEmpty(ids))
            {
                return dt;
            }
            // After sanitizing, the list holds only integers and commas, and the service returns
            // rows sorted by code.
            string condition = string.Format("id in ({0}) order by code", ids);
            IPersonService service = Ufida.T.EAP.Aop.ServiceFactory.getService() as IPersonService;
            Ufida.T.EAP.Data.UFTable itemTable = service.FindTable("id,code,name", condition);
            // A null or empty result leaves the table with its three columns and no rows.
            if (itemTable != null && itemTable.Count > 0)
            {
                for (int i = 0; i < itemTable.Count; i++)
                {
                    DataRow row = dt.NewRow();
                    row["ItemID"] = itemTable[i]["id"].ToString();
                    row["ItemCode"] = itemTable[i]["code"].ToString();
                    row["ItemName"] = itemTable[i]["name"].ToString();
                    dt.Rows.Add(row);
                }
            }

            return dt;
        }

        /// <summary>
        /// Parses each comma-separated segment as a long after trimming and writes it back in
        /// canonical form. For example, " 0012,abc,-3" becomes "12,-3". Null or empty input is
        /// returned unchanged, and input with no valid numbers yields an empty string.
        /// </summary>
        private static string SanitizeIdList(string ids)
        {
            if (string.IsNullOrEmpty(ids))
            {
                return ids;
            }
            List<string> parts = new List<string>();
            foreach (string part in ids.Split(','))
            {
                long id;
                if (long.TryParse(part.Trim(), out id))
                {
                    parts.Add(id.ToString());
                }
            }
            return string.Join(",", parts);
        }

        /// <summary>
        /// 解决Ajax的WebMethod方法返回Null的时候，会出现javascript错误
        /// </summary>
        private void ResponseScriptAfter()
        {
            // Registers this page type with AjaxPro so the client-side proxy script is emitted.
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(PieceWageSplitPersonPrint));
        }
    }
}
