/*
 * Builds a grid of one user's or group's authorities and binds it to the table returned by the
 * privilege service. The constructor creates the grid, and Page_PreLoad adds its five columns in a
 * fixed order and places it on the page. Page_Load, on the first request only, loads the table for
 * the ID in the request and shows or hides the field-authority column according to the showfield
 * parameter. Page_Load finds that column at index 3, so the columns must be added before it runs
 * and in this order.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Data;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Web;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.Aop;

namespace Lanmeria.EAP.RWS.UIP.SM.Privilege
{
    /// <summary>
    /// 授权列表中间层
    /// </summary>
    [AjaxNamespace("UserAuthGrid")]
    public class UserAuthGrid : PrivilegePageBase
    {
        /// <summary>
        /// Created in the constructor and filled with columns in Page_PreLoad; Page_Load later sets
        /// its data source.
        /// </summary>
        private readonly TongGrid AuthGrid;

        #region Page_PreLoad
        /// <summary>
        /// Page_PreLoad 汇总界面。
        /// </summary>
        protected override void Page_PreLoad()
        {
            #region 减少ajax往返，在客服端构建grid。
            // The first three columns set IsMergeColumn; the field-authority column below does
            // not.
            var ModuleName = new TextBoxColumn { ColumnName = "Name", HeaderText = "模块名称", Width = new Unit("100px"), IsMergeColumn = true, AllowZero = true, MaxValue = "", MinValue = "", Name = "Name", ReadOnly = true, OnValueChange = "", RefDataSource = "", RefLinkField = "", Title = "模块名称" };
            AuthGrid.Columns.Add(ModuleName);

            var FuncName = new TextBoxColumn { ColumnName = "FuncName", HeaderText = "功能点名称", Width = new Unit("300px"), IsMergeColumn = true, AllowZero = true, MaxValue = "", MinValue = "", Name = "FuncName", ReadOnly = true, OnValueChange = "", RefDataSource = "", RefLinkField = "", Title = "功能点名称" };
            AuthGrid.Columns.Add(FuncName);

            var FuncAuth = new TextBoxColumn { ColumnName = "FuncAuth", HeaderText = "具体功能权限", Width = new Unit("300px"), IsMergeColumn = true, AllowZero = true, MaxValue = "", MinValue = "", Name = "FuncAuth", ReadOnly = true, OnValueChange = "", RefDataSource = "", RefLinkField = "", Title = "具体功能权限" };
            AuthGrid.Columns.Add(FuncAuth);

            // Added fourth, so it is Columns[3], the column Page_Load hides or shows.
            var FieldAuth = new TextBoxColumn { ColumnName = "FieldAuth", HeaderText = "具体字段权限", Width = new Unit("300px"), AllowZero = true, MaxValue = "", MinValue = "", Name = "FieldAuth", ReadOnly = true, OnValueChange = "", RefDataSource = "", RefLinkField = "", Title = "具体字段权限" };
            AuthGrid.Columns.Add(FieldAuth);

            // Hidden column that carries each row's menucode value without displaying it.
            var MenuCode = new Ufida.T.EAP.WebControls.Grid.TextBoxColumn { ReadOnly = true, Visible = false, ColumnName = "menucode", HeaderText = "menucode", Name = "menucode", Title = "menucode", Width = new Unit("300px"), AllowZero = true, AllowSorting = false, EditMode = Smart.Web.UI.WebControls.EditMode.ReadOnly, HorizontalAlign = HorizontalAlign.Center, MaxValue = "", MinValue = "", RefDataSource = "", RefLinkField = "" };
            AuthGrid.Columns.Add(MenuCode);
            #endregion

            this.AddControls(AuthGrid);
        }
		#endregion

        #region Page_LoadComplete
        /// <summary>
        /// Page_LoadComplete 汇总界面。
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);

        }
        #endregion

        /// <summary>
        /// Page_Load
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(UserAuthGrid));
            string Id = Request.Params["ID"];
            // A missing showfield gives false; any text other than true or false makes
            // Convert.ToBoolean throw.
            bool showfield = Convert.ToBoolean(Request.Params["showfield"]);
            // Data is loaded only on the first request, not on postbacks.
            if (!Page.IsPostBack)
            {
                try
                {
                    IUserService iUserService = ServiceFactory.getService<IUserService>();
                    DataTable actorAllAuth = new DataTable();
                    // The same flag goes to GetActorAllAuth and to the visibility of column 3, so
                    // the field-authority column is shown only when field data was asked for.
                    if (showfield)
                    {
                        actorAllAuth = iUserService.GetActorAllAuth(Id, true);
                        AuthGrid.Columns[3].Visible = true;
                    }
                    else
                    {
                        actorAllAuth = iUserService.GetActorAllAuth(Id, false);
                        AuthGrid.Columns[3].Visible = false;
                    }
                    AuthGrid.DataSource = actorAllAuth;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
        public UserAuthGrid()
        {
            // The field is readonly, so the grid can only be built here; row checkboxes are turned
            // off and the height is set to 100%.
            AuthGrid = new TongGrid
            {
                ID = "AuthGrid",
                Height = new Unit("100%"),
                ReadOnly = false,
                ShowRowCheckBox = false,
                AfterLoadGrid = "AfterLoadGrid"
            };
        }

    }
}
