/*
 * Lets a user with the B2B7025 Operation right choose which uploaded warehouses take part in B2B
 * stock sync and set its schedule. Page_PreLoad adds the Container div. The first, non-postback
 * load checks the right, turns off caching, builds the grid inside Container and fills it.
 * LoadPage marks the rows whose warehouse Id is in the saved config and writes that config to the
 * page as a script variable named dto, next to hasAuth. The client sends edits back through the
 * AjaxPro Save method, which validates them before the stock service stores them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.B2BMall.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Privilege;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.WebControls.Grid;

namespace Lanmeria.EAP.RWS.UIP.B2BMall
{
    [AjaxNamespace("B2BMall_StockConfig")]
    public class StockConfig : PageAspx
    {
        /// <summary>
        /// Created with the page and added in Page_PreLoad, so it exists before InitGrid places the
        /// grid inside it.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl Container = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl("div") { ID = "Container" };
        private TongGrid grid;

        protected override void Page_PreLoad()
        {
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { Container });
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        public TongGrid Grid
        {
            get => grid;
            internal set => grid = value;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            //Ajax注册
            Utility_RWS.RegisterTypeForAjax(typeof(StockConfig));

            // The rights check and the grid setup run only on the first request; postbacks skip
            // both.
            if (IsPostBack == false)
            {
                //判断是否有使用此功能的权限
                IHoldFunctionAuthService holdFunctionAuthService = ServiceFactory.getService() as IHoldFunctionAuthService;
                UserDTO userDto = ((IUserService)ServiceFactory.getService()).GetCurrentUser();
                string functionCode = "B2B7025";
                if (!holdFunctionAuthService.IsHasAuth(userDto.ID.ToString(), functionCode, "Operation"))
                {
                    // Without the right, only hasAuth=false is emitted, and the method returns
                    // before the grid is created or filled.
                    this.Page.ClientScript.RegisterStartupScript(GetType(), "", "var hasAuth=false;", true);
                    return;
                }

                ClearCache();

                // InitGrid must come first, because LoadPage assigns Grid.DataSource and needs the
                // grid object to exist.
                InitGrid();
                LoadPage();
            }
        }

        private void ClearCache()
        {
            // Sets expiry a day in the past along with no-cache and no-store, so the browser
            // fetches fresh settings instead of reusing a cached page.
            this.Response.Buffer = true;
            this.Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1);
            this.Response.Cache.SetExpires(System.DateTime.Now.AddDays(-1));
            this.Response.Expires = 0;
            this.Response.CacheControl = "no-cache";
            this.Response.Cache.SetNoStore();
        }

        private void LoadPage()
        {
            IB2BWarehouse iB2BWarehouse = ServiceFactory.getService<IB2BWarehouse>();
            DataTable topdt = iB2BWarehouse.GetUploadedDataSource();
            Grid.DataSource = topdt;

            IB2BStock iB2BStock = ServiceFactory.getService<IB2BStock>();
            B2BStockSyncConfigDTO configDTO = iB2BStock.GetConfigDTO();
            //选中复选框
            if (configDTO.WarehouseIds.Count > 0)
            {
                // Sets Selected to "1" for each row whose Id is in the saved list. For example,
                // WarehouseIds [3, 7] with rows 3, 5 and 7 marks rows 3 and 7. An Id that is not
                // an integer makes int.Parse throw.
                foreach (DataRow row in topdt.Rows)
                {
                    if (configDTO.WarehouseIds.Contains(int.Parse(row["Id"].ToString())))
                    {
                        row["Selected"] = "1";
                    }
                }
            }

            // The startup script that follows declares hasAuth=true and dto as the serialized
            // config, so client code can read both.
            Grid.DataSource = topdt;
            //传给客户端的js对象
            this.Page.ClientScript.RegisterStartupScript(GetType(), "", "var hasAuth=true;var dto=" + JavaScriptSerializer.Serialize(configDTO), true);
        }

        /// <summary>
        /// Builds a script object literal by hand, with a comma after each field. The last comma is
        /// removed before the closing brace is appended, and WarehouseIds [1, 2] becomes
        /// WarehouseIds:[1,2].
        /// </summary>
        private string ToJSON(B2BStockSyncConfigDTO configDTO)
        {
            StringBuilder json = new StringBuilder("{");
            json.AppendFormat("IsEnabled:{0},", configDTO.IsStarted);
            json.AppendFormat("IsUploadWithNoWarehouse:{0},", configDTO.IsSyncWithNoWarehouse);
            json.AppendFormat("UploadInterval:'{0}',", configDTO.SyncInterval);
            json.AppendFormat("UploadType:{0},", (int)configDTO.SyncType);
            json.AppendFormat("WarehouseIds:[{0}],", string.Join(",", configDTO.WarehouseIds));
            json.Remove(json.Length - 1, 1).Append("}");
            return json.ToString();
        }

        /// <summary>
        /// 初始化GRID控件
        /// </summary>
        private void InitGrid()
        {
            // The grid is created and placed in Container only when none exists yet.
            if (this.Grid == null)
            {
                this.Grid = new TongGrid() { ID = "grid" };
                Container.Controls.Add(this.Grid);
            }

            //序号
            var column = new TongColumn("Id", "序号") { Visible = false };
            // Id and Selected are hidden columns that keep each row's warehouse Id and the
            // selection flag set by LoadPage in the grid data.
            this.Grid.Columns.Add(column);
            //是否选中
            var selectedColumn = new TongColumn("Selected", "是否选中") { Visible = false };
            this.Grid.Columns.Add(selectedColumn);

            //仓库编码
            column = new TongColumn("Code", "仓库编码") { ReadOnly = true, Width = 150, HorizontalAlign = Lanmeria.EAP.TSystem.Web.UI.WebControls.HorizontalAlign.Center };
            this.Grid.Columns.Add(column);
            //仓库名称
            column = new TongColumn("Name", "仓库名称") { ReadOnly = true, Width = 200, HorizontalAlign = Lanmeria.EAP.TSystem.Web.UI.WebControls.HorizontalAlign.Center };
            this.Grid.Columns.Add(column);

            // Shows a checkbox on every row, with no default empty row and a fixed height of 280.
            this.Grid.ShowRowCheckBox = true;
            this.Grid.IsRenderDefaultRow = false;
            this.Grid.RowHeaderVisible = true;
            this.Grid.ColumnMovable = false;
            this.Grid.ColumnSizeable = true;
            this.Grid.TotalRowVisible = false;
            this.Grid.Height = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit(280);
        }

        /// <summary>
        /// 保存
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public void Save(B2BStockSyncConfigDTO dto)
        {
            // Validation runs only when sync is started; a stopped config is saved as sent,
            // whatever its interval or warehouses.
            if (dto.IsStarted)
            {
                // For 定时, SyncInterval must parse as a non-zero integer: "30" passes, while "0"
                // and "abc" both throw SyncInterval0FormatError. Any other sync type needs text
                // that DateTime.TryParse accepts.
                if (dto.SyncType == B2BStockSyncTypeEnum.定时)
                {
                    int interval = 0;
                    if (!Int32.TryParse(dto.SyncInterval, out interval))
                    {
                        // The exception messages are short codes such as SyncInterval0FormatError
                        // rather than display text.
                        throw new Exception("SyncInterval0FormatError");
                    }
                    if (interval == 0)
                    {
                        throw new Exception("SyncInterval0FormatError");
                    }
                }
                else
                {
                    DateTime time;
                    if (!DateTime.TryParse(dto.SyncInterval, out time))
                    {
                        throw new Exception("SyncInterval1FormatError");
                    }
                }
                // A started sync needs at least one warehouse unless IsSyncWithNoWarehouse is set.
                if (dto.WarehouseIds.Count == 0 && !dto.IsSyncWithNoWarehouse)
                {
                    throw new Exception("NoSelUploadWarehouse");
                }
            }
            ServiceFactory.getService<IB2BStock>().SaveConfigDTO(dto);
        }
    }
}
