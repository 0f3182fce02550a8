/*
 * Builds a permission matrix grid for one selected user or group. Each grid row is a menu, and the
 * columns are the function privilege points, optionally followed by field privileges with
 * Read/Edit sub-columns. Page_Load resolves the actor, decides whether headquarters data is
 * filtered, and loads column definitions and granted states from the services into dtbig.
 * GenerateGridColumnByData then turns dtbig's columns into grid columns and a multirow header XML.
 * Shared fields such as authDataTable, dtFunPageAll, listRelation, IsShowAllBtn and AllLinkRowCode
 * are filled in that order and read by later steps, so the call sequence matters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Ufida.T.EAP.Domains;
using UserDTO = Ufida.T.EAP.Privilege.UserDTO;
using Ufida.T.EAP.Privilege;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.SM.AccountInfo.DTO;
using System.Text;
using Ufida.T.EAP.WebControls;
using Ufida.T.UIP.Base;
using Ufida.T.UIP.WebControls;
using Ufida.T.EAP.Aop;
using System.Web;
using AjaxPro;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.Interface;
using Ufida.T.EAP.WebControls.Grid;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Smart.Web.UI.WebControls;
using Ufida.T.EAP.Lock.Sys;
using Lanmeria.EAP.RWS.Base.Controllers;
using Lanmeria.EAP.RWS.Base.Router;
using Lanmeria.EAP.RWS.Base.Attributes;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.ActionResults;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code;

namespace Lanmeria.EAP.RWS.UIP.SM.Privilege
{
    /// <summary>
    /// Exposes the AjaxMethod members below to client script under the AuthGrid namespace. The type
    /// is registered for AjaxPro on every Page_Load.
    /// </summary>
    [AjaxNamespace("AuthGrid")]
    public class AuthGrid : PrivilegePageBase
    {
        #region private变量

        /// <summary>
        /// 权限表格控件
        /// </summary>
        private readonly TongGrid AuthGridPage;

        /// <summary>
        /// 用户服务
        /// </summary>
        private IUserService us = ServiceFactory.getService() as IUserService;

        /// <summary>
        /// 用户组服务
        /// </summary>
        private IGroupService gs = ServiceFactory.getService() as IGroupService;

        /// <summary>
        /// 菜单服务
        /// </summary>
        private IMenuService ms = ServiceFactory.getService() as IMenuService;

        /// <summary>
        /// 权限服务
        /// </summary>
        private IHoldFunctionAuthService hoa = ServiceFactory.getService() as IHoldFunctionAuthService;

        /// <summary>
        /// 字段权限服务
        /// </summary>
        private IFieldAuthService fas = ServiceFactory.getService() as IFieldAuthService;
       
        /// <summary>
        /// 账套参数服务
        /// </summary>
        private IAccountOptionService iaccountoption = ServiceFactory.getService() as IAccountOptionService;

        /// <summary>
        /// CompositeMenuTreeRelation的列表
        /// </summary>
        private List<MenuTreeRelationDTO> listRelation = new List<MenuTreeRelationDTO>();

        /// <summary>
        /// 被选择节点的Id
        /// </summary>
        public string actorID = string.Empty;

        /// <summary>
        /// 被选择节点类型
        /// </summary>
        public string actorType = string.Empty;

        /// <summary>
        /// 选择用户节点类型(用户所属权限、用户自定义权限)
        /// </summary>
        public string belongType = string.Empty;

        /// <summary>
        /// Static, so a single value is shared by every page instance in the process rather than
        /// kept per request or per session.
        /// </summary>
        private static string innerTreeSelect = string.Empty;

        /// <summary>
        /// 是否过滤总部数据（组织如果启用管理组织，那么管理组织下默认授总部数据；否则，不进行过滤）
        /// </summary>
        public bool isFilterHeadQuartersData = false;

        /// <summary>
        /// 是否启用管理组织（如果启用管理组织，那么管理组织下默认授总部数据，其他组织要对总部数据进行过滤；否则，都不限制）
        /// </summary>
        private bool isEnabledMarketingOrgan = true;

        /// <summary>
        /// 当为用户时
        /// </summary>
        public UserDTO actorUser = null;

        /// <summary>
        /// 当为用户组、角色、授权时
        /// </summary>
        public UserDTO actorGroup = null;

        /// <summary>
        /// Comma-separated suffixes used to build field-privilege sub-column names.
        /// GenerateFieldColumn appends "_Read" and "_Edit" to a field's privilegeName, IsMultColumn
        /// rebuilds the same names to detect them, and InitKeywordSources maps each suffix to a
        /// localized caption.
        /// </summary>
        private string keyword = "Read,Edit";
        /// <summary>
        /// 列表关键字
        /// </summary>
        private IList<string> keyWords = new List<string>();
        /// <summary>
        /// 列表关键字比建源
        /// </summary>
        private Dictionary<string, string> keyWordSources = new Dictionary<string, string>();

        /// <summary>
        /// 功能权限表
        /// </summary>
        private IFunctionAuthService functionAuth = ServiceFactory.getService() as IFunctionAuthService;

        /// <summary>
        /// 功能菜单
        /// </summary>
        private DataTable dtFunPageAll = new DataTable();

        /// <summary>
        /// 是否显示全部按钮
        /// </summary>
        bool IsShowAllBtn = false;

        /// <summary>
        /// 显示全部按钮code集合
        /// </summary>
        public List<string> AllLinkRowCode = new List<string>();

        /// <summary>
        /// 额外配置的控制关系
        /// </summary>
        public string ControlRelation = "[]";

        /// <summary>
        /// 权限数据
        /// </summary>
        private DataTable authDataTable;

        /// <summary>
        /// 表头行数
        /// </summary>
        private int rowSpanNum;

        /// <summary>
        /// 多表头XML
        /// </summary>
        private StringBuilder headerXML;

        /// <summary>
        /// 表头第一行XML
        /// </summary>
        private StringBuilder headRowOneXML;

        /// <summary>
        /// 表头第二行XML
        /// </summary>
        private StringBuilder headRowTwoXML;

        /// <summary>
        /// 网格数据
        /// </summary>
        private DataTable dtbig = new DataTable();
        #endregion

        #region 初始化数据

        /// <summary>
        /// Pre_Load方法
        /// </summary>
        protected override void Page_PreLoad()
        {
            // The handler is attached before the grid is added to the page, so AuthGrid_PreRender
            // runs during the grid's own PreRender, after Page_Load has built its columns.
            AuthGridPage.PreRender += new EventHandler(AuthGrid_PreRender);
            this.AddControls(AuthGridPage);
        }

        /// <summary>
        /// Runs after Page_Load, so the fields read here already hold the values set while building
        /// the grid. Each ReplaceTextResult substitutes the placeholder named by Id in the page
        /// markup with Text.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // GetControlIDCode queries the account option again and returns a JSON array of menu
            // codes that have controlled rows, or "[]".
            context.AddResults(new ReplaceTextResult() { Id = "GetControlIDCode()", Text = GetControlIDCode() });
            // The URL and the actor strings end up inside script string literals, so they are
            // JavaScript-encoded. ControlRelation and AllLinkRowCodeStr are passed exactly as
            // built.
            context.AddResults(new ReplaceTextResult() { Id = "Request.Url.ToString()", Text = HttpUtility.JavaScriptStringEncode(base.Request.Url.ToString()) });
            context.AddResults(new ReplaceTextResult() { Id = "actorID", Text = HttpUtility.JavaScriptStringEncode(actorID)});
            context.AddResults(new ReplaceTextResult() { Id = "actorType", Text = HttpUtility.JavaScriptStringEncode(actorType) });
            context.AddResults(new ReplaceTextResult() { Id = "isFilterHeadQuartersData", Text = isFilterHeadQuartersData});
            context.AddResults(new ReplaceTextResult() { Id = "ControlRelation", Text = ControlRelation});
            context.AddResults(new ReplaceTextResult() { Id = "AllLinkRowCodeStr", Text = AllLinkRowCodeStr});
            context.AddResults(new ReplaceTextResult() { Id = "belongType", Text = HttpUtility.JavaScriptStringEncode(belongType)});

            // The base implementation runs only after all replacement results have been added to
            // the context.
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Kept in session state, so the value survives across requests of the same session only.
        /// The getter returns an empty string when nothing has been stored yet, because
        /// Convert.ToString of null gives String.Empty.
        /// </summary>
        public string TreeSelect
        {
            get
            {
                return Convert.ToString(HttpContext.Current.Session["AuthGrid.TreeSelect"]);
            }
            set
            {
                HttpContext.Current.Session["AuthGrid.TreeSelect"] = value;
            }
        }

        /// <summary>
        /// PageLoad方法
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registration happens on every request, postbacks included, so the client proxy for
            // CheckSessionTimeout and CheckControlPage is always emitted.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(AuthGrid));
            // Runs before any grid work so that no response of this page is reused from a browser
            // or proxy cache.
            ClearCache();
            // The grid is built only on the first load. On a postback none of the data loading
            // below runs in this method.
            if (!this.Page.IsPostBack)
            {               
                // paraSome[0] carries the tree id and paraSome[1] the include-field flag. The
                // array is passed down to GetAuthDataAndGridColumn.
                string[] paraSome = new string[2];
                paraSome[0] = Request.QueryString["treeId"];
                paraSome[1] = Request.QueryString["includeField"];
                this.actorType = Request.QueryString["actorType"];
                // GetGroupID reads actorType, so actorType has to be assigned on the line above
                // first.
                this.actorID = GetGroupID(Request.QueryString["actorID"]);

                // "field" reuses the tree stored from an earlier request. TreeSelect is kept in
                // the session, so it is shared only by the requests of this session.
                if (paraSome[0] != "field")
                {
                    TreeSelect = paraSome[0];
                }
                else
                {
                    // When the session holds nothing yet, paraSome[0] becomes an empty string and
                    // GetMenuCodeList receives that value.
                    paraSome[0] = TreeSelect;
                }

                // Must run after actorID is resolved and before GetGridData. Both the menu-code
                // filtering and GetfilterExpressionCommon read isFilterHeadQuartersData.
                SetIsHeadQuarters();

                // Fills authDataTable, dtFunPageAll, listRelation and dtbig, and may set
                // IsShowAllBtn and AllLinkRowCode.
                GetGridData(paraSome);

                // True only for a non-empty value other than "0". For example, "1" gives true,
                // while "0", an empty string or a missing parameter give false.
                // GetAuthDataAndGridColumn checks only for != "0", so a missing parameter still
                // loads field columns, but the name column is then not rendered as a link.
                bool isControlFields = paraSome[1] != "0" && !string.IsNullOrEmpty(paraSome[1]) ? true : false;

                GenerateGridColumnByData(isControlFields);
                // Read here and again in Page_LoadComplete, where it is sent to the client. It is
                // assigned only on this first-load path.
                this.belongType = Request.QueryString["belongType"];
                string type = Request.QueryString["type"];
                // The grid becomes read-only only when both query values match: belongType
                // "BelongGroup" together with type "User".
                if (this.belongType == "BelongGroup" && type == "User")
                {
                    AuthGridPage.ReadOnly = true;
                }

            }
        }

        /// <summary>
        /// Sets the buffer, expiry in the past, no-cache headers and the cache policy together.
        /// This makes every reload fetch a freshly built grid instead of a stored copy.
        /// </summary>
        private void ClearCache()
        {
            HttpContext.Current.Response.Buffer = true;
            HttpContext.Current.Response.ExpiresAbsolute = System.DateTime.Now.AddSeconds(-1);
            HttpContext.Current.Response.Expires = 0;
            HttpContext.Current.Response.CacheControl = "no-cache";
            HttpContext.Current.Response.AddHeader("Pragma", "No-Cache");
            HttpContext.Current.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            HttpContext.Current.Response.Cache.SetExpires(System.DateTime.Now.AddSeconds(-1));
        }

        /// <summary>
        /// 得到被选择节点的ID
        /// </summary>
        /// <param name="actorID">节点的原始ID</param>
        /// <returns>节点ID</returns>
        private string GetGroupID(string actorID)
        {
            // When the incoming id resolves to at least one group object, the first group's ID
            // replaces it, unless that ID is "11". The comparison lowercases both sides.
            List<UserDTO> groupList = us.FindGroupObjects(actorID);
            if (groupList.Count > 0 && Convert.ToString(groupList[0].ID).ToLower() != "11".ToLower()) //编码为11的群组默认授权树，需要特殊处理
            {
                actorID = Convert.ToString(groupList[0].ID);
            }

            // actorType must be set before this call; if it is null, this Equals call throws a
            // NullReferenceException. Only "user" (culture-aware, case-insensitive) takes the user
            // branch.
            if (actorType.Equals("user", StringComparison.CurrentCultureIgnoreCase))
            {
                actorUser = us.FindById(actorID) as UserDTO;
                // A user lookup that returns nothing, or returns a DTO without an ID, falls back
                // to a group lookup with the same id. In that case actorUser ends as null.
                if (actorUser == null || actorUser.ID == null)
                {
                    actorUser = null;
                    actorGroup = gs.FindById(actorID) as UserDTO;
                }
            }
            else
            {
                actorGroup = gs.FindById(actorID) as UserDTO;
            }
            // Returns either the replaced group id or the original value. The caller stores it in
            // actorID, which every later service call uses.
            return actorID;
        }

        /// <summary>
        /// 设置总部数据标识
        /// </summary>
        private void SetIsHeadQuarters()
        {
            // 是否启用管理组织（如果启用管理组织，那么管理组织下默认授总部数据，其他组织要对总部数据进行过滤；否则，都不限制）
            isEnabledMarketingOrgan = functionAuth.IsSetupMarketOrgan();

            // 是否过滤总部数据（组织如果启用管理组织，那么管理组织下默认授总部数据；否则，不进行过滤）
            isFilterHeadQuartersData = !us.IsHeadMarketingOrgan(actorID);
        }

        #endregion

        #region 功能权限

        /// <summary>
        /// 创建功能权限的功能列
        /// </summary>
        /// <param name="menuCodeList">菜单编码</param>
        private void GenerateFuncColumn(IList<string> menuCodeList)
        {
            // When headquarters data is filtered, the relation lookup also receives actorID. The
            // resulting listRelation is later used by CheckInColumn, IsInMorePage and the row
            // filtering in GenerateGridColumnByData.
            if (isFilterHeadQuartersData)
            {
                listRelation = ms.GetMenuTreeRelationByMenuCode(menuCodeList, actorID);
            }
            else
            {
                listRelation = ms.GetMenuTreeRelationByMenuCode(menuCodeList);
            }

            // dtFun holds every operation of the listed menus. dtFunPageAll keeps only the rows
            // that pass GetfilterExpressionCommon, and IsInMorePage and CheckInColumn count
            // positions in that filtered set.
            DataTable dtFun = ms.FindOperationList(menuCodeList).DataTable;
            // Copy followed by Clear keeps the schema but drops the rows, so ImportRow can add
            // only the filtered rows with matching columns.
            dtFunPageAll = dtFun.Copy();
            dtFunPageAll.Clear();

            foreach (DataRow dr in dtFun.Select(GetfilterExpressionCommon()))
            {
                dtFunPageAll.ImportRow(dr);
            }

            // Collapses dtFun to one row per privilegeName. The loop below turns each of those
            // rows into a grid column.
            DataTable dtFuncColumn = GetFuncColumn(dtFun);

            // dtbig is rebuilt on every call. Field columns from GenerateFieldColumn are appended
            // afterwards, so this must run first.
            dtbig.Columns.Clear();
            dtbig.Rows.Clear();
            DataColumn dcFuncName = new DataColumn();
            // The name column is keyed by a resource string. GenerateGridData writes each row's
            // Name under the same resource key, and GenerateGridColumnByData compares the column
            // name against a literal to pick the frozen column.
            dcFuncName.ColumnName = ResourceHelper.GetResourceValue("Privilege", "FunctionName");
            dtbig.Columns.Add(dcFuncName);
            DataColumn dColMenuCode = new DataColumn();
            // The name column and menuCode are the first two columns. GenerateGridColumnByData
            // treats indices 0 and 1 as fixed read-only text columns.
            dColMenuCode.ColumnName = "menuCode";
            dtbig.Columns.Add(dColMenuCode);

            // Columns follow the tabIndex taken from the first row kept for each privilegeName in
            // GetFuncColumn.
            foreach (DataRow dataRow in dtFuncColumn.Select("", "tabIndex"))
            {
                // CheckInColumn returns false only when the privilege overflows its menu's display
                // limit in every menu that has it. As a side effect, it records overflowing menus
                // in AllLinkRowCode and sets IsShowAllBtn.
                if (CheckInColumn(dataRow["privilegeName"].ToString()))
                {
                    DataColumn dColumn = new DataColumn();

                    //添加列，并设置其参数类型
                    dColumn.ColumnName = dataRow["privilegeName"].ToString();
                    dColumn.Caption = dataRow["title"].ToString();

                    // authType 0 marks a function-privilege column, while field columns get 1. The
                    // value reaches CheckBoxColumn.ExtendedProperties through
                    // GenerateCheckBoxColumn.
                    dColumn.DataType = (typeof(System.String));
                    if (dColumn.ExtendedProperties.Count == 0)
                    {
                        dColumn.ExtendedProperties.Add("authType", 0);
                    }
                    dtbig.Columns.Add(dColumn);
                }
            }

            //为超出最大数量的row添加一个点击全选列
            if (IsShowAllBtn)
            {
                DataColumn dCol = new DataColumn();
                dCol.ColumnName = "AllLink";
                dCol.Caption = ResourceHelper.GetResourceValue("Privilege", "AllSelectd").Trim();
                dCol.DataType = (typeof(String));
                dtbig.Columns.Add(dCol);
            }
        }

        /// <summary>
        /// Returns 1 when privilegeName sits beyond ControlNum among the menu's rows ordered by
        /// TabIndex, and 0 otherwise. The menu must have a relation with IsControlShowNum. For
        /// example, with ControlNum 3, a privilege in the 4th row has i = 3, and 3 + 1 &gt; 3
        /// returns 1.
        /// </summary>
        private int IsInMorePage(string menuCode, string privilegeName)
        {
            // With no function rows at all, nothing can overflow.
            if (dtFunPageAll == null || dtFunPageAll.Rows.Count == 0)
            {
                return 0;
            }
            dtFunPageAll.Select("privilegeName='" + privilegeName + "'", "menuCode");

            MenuTreeRelationDTO menuRelation = listRelation.Find(
                delegate(MenuTreeRelationDTO o)
                {
                    return o.MenuCode == menuCode && o.IsControlShowNum == true;

                });

            // Menus without a show-count relation never overflow, whatever their number of
            // privileges.
            if (menuRelation == null)
            {
                return 0;
            }
            // The loop index plus one is the privilege's 1-based position within this menu, which
            // is compared with ControlNum.
            DataRow[] rows = dtFunPageAll.Select("menuCode='" + menuCode + "'", "TabIndex");
            for (int i = 0; i < rows.Length; i++)
            {
                if (rows[i]["privilegeName"].ToString() == privilegeName && i + 1 > menuRelation.ControlNum)
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Decides whether a function privilege gets its own column. When listRelation is empty,
        /// every privilege does. For example, a privilege found in two menus that overflows in only
        /// one gives a count of 1, not 2, so the column is kept and only that menu is added to
        /// AllLinkRowCode.
        /// </summary>
        private bool CheckInColumn(string privilegeName)
        {
            bool isHasDefautColumn = true;
            if (listRelation == null || listRelation.Count == 0)
            {
                return isHasDefautColumn;
            }

            // Each row is one menu that contains this privilege. The count of rows is compared
            // with checkCurFunIsInMorePage at the end.
            DataRow[] drAuthRows = this.dtFunPageAll.Select("privilegeName='" + privilegeName + "'", "menuCode");
            string menuCode = string.Empty;

            int checkCurFunIsInMorePage = 0;
            foreach (DataRow dr in drAuthRows)
            {
                menuCode = dr["menuCode"].ToString();

                // Only relations flagged with IsControlShowNum impose the ControlNum limit.
                MenuTreeRelationDTO menuRelation = listRelation.Find(
                delegate(MenuTreeRelationDTO o)
                {
                    return o.MenuCode == menuCode && o.IsControlShowNum == true;
                });

                //判断的列表右侧有超过最大数量的权限点
                if (menuRelation != null)
                {
                    // Same 1-based position test as in IsInMorePage: a position beyond ControlNum
                    // counts as overflow.
                    DataRow[] rows = dtFunPageAll.Select("menuCode='" + menuCode + "'", "TabIndex");
                    for (int i = 0; i < rows.Length; i++)
                    {
                        if (rows[i]["privilegeName"].ToString() == privilegeName && i + 1 > menuRelation.ControlNum)
                        {
                            isHasDefautColumn = false;
                            IsShowAllBtn = true;
                            // Counted at most once per menu, because every path below breaks out
                            // of the inner loop.
                            checkCurFunIsInMorePage++; //判断当前权限点是否为多个列表共同拥有

                            // A menu can overflow on several privileges, but it is listed in
                            // AllLinkRowCode only once.
                            if (AllLinkRowCode.Contains(menuCode))
                            {
                                break;
                            }

                            AllLinkRowCode.Add(menuCode);
                            break;
                        }
                    }
                }
            }
            // Zero matching rows leaves the count at 0, so a privilege absent from dtFunPageAll
            // still returns true.
            if (checkCurFunIsInMorePage > 0 && checkCurFunIsInMorePage == drAuthRows.Length)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取功能权限的授权详情
        /// </summary>
        /// <param name="userID">用户ID(或组ID)</param>
        /// <param name="treeId">树节点类型</param> 
        /// <param name="menuCodes">菜单编码</param>
        private void GetFuncAuthData(string userID, string treeId, IList<string> menuCodes)
        {
            // Replaces authDataTable with the granted-state rows. Field rows are merged into it
            // later by GetFieldAuthData, so this must run before any field loading.
            authDataTable = hoa.GetFunctionAuthInfo(userID, treeId, menuCodes).DataTable;
            SetParentRelation(authDataTable);
        }

        /// <summary>
        /// 获取功能权限的授权详情
        /// </summary>
        /// <param name="userID">用户ID(或组ID)</param>
        /// <param name="menuCodes">菜单编码</param>
        private void GetFuncAuthData(string userID, IList<string> menuCodes)
        {
            // Same as the overload above but without the tree id. SetParentRelation rebuilds
            // ControlRelation from the new table.
            authDataTable = hoa.GetFunctionAuthInfo(userID, menuCodes).DataTable;
            SetParentRelation(authDataTable);
        }

        /// <summary>
        /// Rows whose ControlID is non-zero point to the ID of a parent row. Children are grouped
        /// under each distinct parent (menuCode, privilegeName) and serialized into
        /// ControlRelation. Parents are looked up in authDataTable, which both callers have just
        /// assigned to the table passed here.
        /// </summary>
        private void SetParentRelation(DataTable dt)
        {
            // isNull turns a DBNull ControlID into 0, so rows without a ControlID are excluded.
            DataRow[] contrlIDRows = dt.Select("isNull(ControlID,0) <> 0");
            List<ControlRelation> controlList = new List<ControlRelation>();
            string controlIDForGetParent = string.Empty;
            string menuCodeParent = string.Empty;
            string controlNameParent = string.Empty;
            foreach (DataRow dr in contrlIDRows)
            {
                controlIDForGetParent = dr["ControlID"].ToString();
                DataRow[] parentRows = authDataTable.Select("ID='" + controlIDForGetParent + "'");

                // A ControlID with no matching parent row is ignored, and the child is not
                // recorded.
                if (parentRows.Length == 0)
                {
                    continue;
                }
                else
                {
                    menuCodeParent = parentRows[0]["menuCode"].ToString();
                    controlNameParent = parentRows[0]["privilegeName"].ToString();

                    // The first child of a parent creates the parent entry. Later children are
                    // appended only when the same (menuCode, privilegeName) pair is not already
                    // among that parent's children.
                    if (!controlList.Exists(delegate(ControlRelation o)
                    {
                        return o.Code == menuCodeParent && o.Name == controlNameParent;
                    }))
                    {
                        List<ControlRelation> children = new List<ControlRelation>();
                        children.Add(new ControlRelation { Code = dr["menuCode"].ToString(), Name = dr["privilegeName"].ToString() });
                        controlList.Add(new ControlRelation
                        {
                            Code = menuCodeParent,
                            Name = controlNameParent,
                            Children = children
                        });
                    }
                    else if (!controlList.Find(delegate(ControlRelation o)
                    {
                        return o.Code == menuCodeParent && o.Name == controlNameParent;
                    }).Children.Exists(delegate(ControlRelation o)
                    {
                        return o.Code == dr["menuCode"].ToString() && o.Name == dr["privilegeName"].ToString();
                    }))
                    {
                        controlList.Find(delegate(ControlRelation o)
                        {
                            return o.Code == menuCodeParent && o.Name == controlNameParent;
                        }).Children.Add(new ControlRelation { Code = dr["menuCode"].ToString(), Name = dr["privilegeName"].ToString() });
                    }
                }

            }

            StringBuilder str = new StringBuilder();
            string Uncheckdo = "false";
            // When the SM StdAccount option equals "1", every parent entry gets Uncheckdo "true";
            // otherwise every entry gets "false".
            AccInformationDTO accountOptionByCode = iaccountoption.GetAccountInfo("SM", "StdAccount");
            if (accountOptionByCode != null && accountOptionByCode.Value == "1")
            {
                Uncheckdo = "true";
            }
            for (int i = 0; i < controlList.Count; i++)
            {
                if (i > 0)
                {
                    str.Append(",");
                }

                // Produces entries such as
                // {"Code":"A","Name":"P","Uncheckdo":"false","Childs":[{"Code":"B","Name":"Q"}]}.
                // With no controlled rows, ControlRelation becomes "[]".
                str.AppendFormat("{{\"Code\":\"{0}\",\"Name\":\"{1}\",\"Uncheckdo\":\"{2}\",\"Childs\":[", controlList[i].Code, controlList[i].Name, Uncheckdo);
                for (int j = 0; j < controlList[i].Children.Count; j++)
                {
                    if (j > 0)
                    {
                        str.Append(",");
                    }

                    str.AppendFormat("{{\"Code\":\"{0}\",\"Name\":\"{1}\"}}", controlList[i].Children[j].Code, controlList[i].Children[j].Name);
                }
                str.Append("]}");
            }

            //为有互斥或者关系的控件构造数据
            this.ControlRelation = "[" + str.ToString() + "]";
        }

        /// <summary>
        /// 获取功能权限的数据
        /// </summary>
        /// <param name="userID">用户ID(或组ID)</param>
        /// <param name="treeId">树节点类型</param>
        /// <param name="menuCodes">菜单编码</param>
        private void GetFuncData(string userID, string treeId, IList<string> menuCodes)
        {
            // Columns come first because GenerateFuncColumn resets dtbig. The field columns added
            // afterwards by GetFieldData append to it.
            GenerateFuncColumn(menuCodes);
            GetFuncAuthData(userID, treeId, menuCodes);
        }

        /// <summary>
        /// 获取功能权限的数据
        /// </summary>
        /// <param name="userID">用户ID(或组ID)</param>
        /// <param name="menuCodes">菜单编码</param>
        private void GetFuncData(string userID, IList<string> menuCodes)
        {
            GenerateFuncColumn(menuCodes);
            GetFuncAuthData(userID, menuCodes);
        }

        /// <summary>
        /// 获取业务权限的授权详情和网格的列信息
        /// </summary>
        /// <param name="paraSome">[0]：树节点类型, [1]：是否包含字段权限</param>
        private void GetAuthDataAndGridColumn(string[] paraSome)
        {
            //获取权限数据
            IList<string> menuCodeList = ms.GetMenuCodeList(paraSome[0]);

            //如果总部数据不需要进行过滤，那么，需要将总部功能列表过滤掉
            if (isFilterHeadQuartersData)
            {
                // When isFilterHeadQuartersData is true, every headquarters menu code is removed
                // from the list before columns and data are loaded.
                IList<string> allHeadMenuCodeList = ms.GetALLHeadOfficeMenuCode();
                foreach (string menuCode in allHeadMenuCodeList)
                {
                    menuCodeList.Remove(menuCode);
                }
            }

            // Falls back to Request.Params, which also searches form, cookie and server variables,
            // only when GetGroupID left actorID empty.
            if (System.String.IsNullOrEmpty(actorID))
            {
                actorID = Convert.ToString(Request.Params["actorID"]);
            }
            // The presence of "cm06" in either letter case selects the overloads that also pass
            // the tree id to the services.
            if (menuCodeList.Contains("cm06") || menuCodeList.Contains("CM06"))
            {
                GetFuncData(actorID, paraSome[0], menuCodeList);

                // Field data loads for any value other than "0", a null value included. It is
                // appended after the function data.
                if (paraSome[1] != "0")
                {
                    GetFieldData(actorID, paraSome[0], menuCodeList);
                }
            }
            else
            {
                GetFuncData(actorID, menuCodeList);

                if (paraSome[1] != "0")
                {
                    GetFieldData(actorID, menuCodeList);
                }
            }
        }

        /// <summary>
        /// Field columns are appended to dtbig and field rows merged into authDataTable.
        /// GetFuncData must already have run so that authDataTable is not null.
        /// </summary>
        private void GetFieldData(string userID, string treeId, IList<string> menuCodes)
        {
            GenerateFieldColumn(menuCodes);
            GetFieldAuthData(userID, treeId, menuCodes);
        }

        private void GetFieldData(string userID, IList<string> menuCodes)
        {
            GenerateFieldColumn(menuCodes);
            GetFieldAuthData(userID, menuCodes);
        }

        /// <summary>
        /// 获取字段权限的数据和菜单字段
        /// </summary>
        /// <param name="userID">用户ID(或组ID)</param>
        /// <param name="treeId">树节点类型</param>
        /// <param name="menuCodes">菜单编码</param>
        private void GetFieldAuthData(string userID, string treeId, IList<string> menuCodes)
        {
            // DataTable.Merge adds the field rows, and by default also adds any columns that are
            // missing from authDataTable. GenerateGridData can then read ishasread and ishasupdate
            // from the combined table.
            DataTable dtFiledAuth = fas.GetBusinessFieldAuth(userID, treeId, menuCodes).DataTable;
            authDataTable.Merge(dtFiledAuth);
        }

        /// <summary>
        /// 获取字段权限的数据和菜单字段
        /// </summary>
        /// <param name="userID">用户ID(或组ID)</param>
        /// <param name="menuCodes">菜单编码</param>
        private void GetFieldAuthData(string userID, IList<string> menuCodes)
        {
            DataTable dtFiledAuth = fas.GetBusinessFieldAuth(userID, menuCodes).DataTable;
            authDataTable.Merge(dtFiledAuth);
        }

        /// <summary>
        /// 创建字段权限的字段列
        /// </summary>
        /// <param name="menuCodeList">菜单编码</param>
        private void GenerateFieldColumn(IList<string> menuCodeList)
        {
            // For each field privilege this adds a base column and then optional _Read and _Edit
            // columns. They are added in that order, and IsMultColumn and GetMultiColumn rely on
            // that adjacency.
            DataTable dtField = ms.FindFieldList(menuCodeList).DataTable;
            DataTable dtFiledColumn = GetFieldColumn(dtField);
            for (int i = 0; i < dtFiledColumn.Rows.Count; i++)
            {
                DataColumn dColumn = new DataColumn();

                //添加列，并设置其参数类型
                dColumn.Caption = dtFiledColumn.Rows[i]["title"].ToString();
                dColumn.ColumnName = dtFiledColumn.Rows[i]["privilegeName"].ToString();
                if (dColumn.ExtendedProperties.Count == 0)
                {
                    dColumn.ExtendedProperties.Add("authType", 1);
                }
                dColumn.DataType = (typeof(System.String));
                // Fields with an empty privilegeName get no base column.
                if (dColumn.ColumnName != "")
                {
                    dtbig.Columns.Add(dColumn);
                }

                // Fills keyWordSources only once, on the first call. The Read and Edit captions
                // below are looked up from it.
                InitKeywordSources();

                //判断字段是否存在读权限,如果有则添加读权限列
                if (Convert.ToBoolean(dtFiledColumn.Rows[i]["isHasRead"]))
                {
                    DataColumn dReadColumn = new DataColumn();
                    // Example: field "Price" with both flags set yields the columns Price,
                    // Price_Read and Price_Edit in that order. GenerateGridData writes "true" or
                    // "false" into the suffixed columns.
                    dReadColumn.ColumnName = dtFiledColumn.Rows[i]["privilegeName"].ToString() + "_Read";
                    dReadColumn.Caption = keyWordSources["Read"];
                    if (dReadColumn.ExtendedProperties.Count == 0)
                    {
                        dReadColumn.ExtendedProperties.Add("authType", 1);
                    }
                    dReadColumn.DataType = (typeof(System.String));

                    if (dReadColumn.ColumnName != "")
                    {
                        dtbig.Columns.Add(dReadColumn);
                    }
                }
                //判断字段是否存在修改权限,如果有则添加修改权限列
                if (Convert.ToBoolean(dtFiledColumn.Rows[i]["isHasUpdate"]))
                {
                    DataColumn dEditColumn = new DataColumn();
                    dEditColumn.ColumnName = dtFiledColumn.Rows[i]["privilegeName"].ToString() + "_Edit";
                    dEditColumn.Caption = keyWordSources["Edit"];
                    if (dEditColumn.ExtendedProperties.Count == 0)
                    {
                        dEditColumn.ExtendedProperties.Add("authType", 1);
                    }
                    dEditColumn.DataType = (typeof(System.String));

                    if (dEditColumn.ColumnName != "")
                    {
                        dtbig.Columns.Add(dEditColumn);
                    }
                }
            }


        }


        #endregion

        #region 数据项



        /// <summary>
        /// 得到两种权限的数据
        /// </summary>
        /// <param name="paraSome">[0]：树节点类型, [1]：是否包含字段权限</param>
        private void GetGridData(string[] paraSome)
        {
            // Columns and authDataTable have to exist before GenerateGridData walks the rows.
            GetAuthDataAndGridColumn(paraSome);
            GenerateGridData();
        }

        /// <summary>
        /// 生成网格数据
        /// </summary>
        private void GenerateGridData()
        {
            // Walks authDataTable in menuIndex order and builds one dtbig row for each run of
            // consecutive rows sharing a menuCode. Cells hold the strings "true" or "false".
            // Overflowing function privileges set AllLink to the menu code instead of their own
            // cell.
            if (authDataTable == null || authDataTable.Rows.Count == 0)
            {
                dtbig.Clear();
            }

            // The same headquarters filter used for the columns applies to the rows, so rows and
            // columns come from the same set.
            DataRow[] drAuthRows = authDataTable.Select(GetfilterExpressionCommon(), "menuIndex");
            string menuCodeTest = "";
            string privilegeNameTest = string.Empty;
            if (drAuthRows.Length != 0)
            {
                // menuCodeTest marks the menu of the current run. privilegeNameTest is the last
                // privilege seen, and IsInMorePage uses it when the run is flushed.
                menuCodeTest = drAuthRows[0]["menuCode"].ToString();
                privilegeNameTest = drAuthRows[0]["privilegeName"].ToString();
            }
            else
            {
                dtbig.Clear();
            }
            DataRow newRow = null;
            string privilegeName = "";
            string menuCode = string.Empty;
            for (int i = 0; i < drAuthRows.Length; i++)
            {
                privilegeName = drAuthRows[i]["privilegeName"].ToString();
                menuCode = drAuthRows[i]["menuCode"].ToString();
                // A privilege without a column (hidden by CheckInColumn or never added) is
                // skipped. If it is the very last row, the pending grid row is flushed here so it
                // is not lost.
                if (!dtbig.Columns.Contains(privilegeName))
                {
                    //若数据集中不包含此列，但newRow不为空。则，表示到了数据集的最后一行，此时将数据集插入数据集。
                    if (newRow != null && i == drAuthRows.Length - 1)
                    {
                        newRow[ResourceHelper.GetResourceValue("Privilege", "FunctionName")] = drAuthRows[i]["Name"].ToString();
                        newRow["menuCode"] = menuCode;
                        if (IsInMorePage(menuCode, privilegeName) != 0)
                        {
                            newRow["AllLink"] = menuCode;
                        }
                        dtbig.Rows.Add(newRow);
                    }
                    privilegeNameTest = privilegeName;
                    continue;

                }

                // The grid row is created lazily on the first row that has a column, and recreated
                // after each flush.
                if (newRow == null)
                {
                    newRow = dtbig.NewRow();
                }
                if (menuCode == menuCodeTest)
                {
                    // A DBNull AuthState means not granted and writes "false". Any other value
                    // writes "true", through the branch below.
                    if (drAuthRows[i]["AuthState"] is DBNull)
                    {
                        // AuthType "1" is a field-privilege row, so it writes the _Read and _Edit
                        // cells, and only those that the field actually has.
                        if (drAuthRows[i]["AuthType"].ToString() == "1")
                        {
                            if (Convert.ToBoolean(drAuthRows[i]["ishasread"]))
                            {
                                string strColume = privilegeName + "_Read";
                                newRow[strColume] = "false";
                            }


                            if (Convert.ToBoolean(drAuthRows[i]["ishasupdate"]))
                            {
                                string strColume = privilegeName + "_Edit";
                                newRow[strColume] = "false";
                            }
                        }
                        else
                        {
                            // An overflowing function privilege gets no cell. Instead the row's
                            // AllLink column is set to the menu code, which renders the open-all
                            // link.
                            if (IsInMorePage(menuCode, privilegeName) == 0)
                            {
                                if (privilegeName != "")
                                {
                                    newRow[privilegeName] = "false";
                                }
                            }
                            else
                            {
                                newRow["AllLink"] = menuCode;
                            }
                        }
                    }
                    else
                    {

                        // Inherited field grants have no read/edit detail, so one is derived here.
                        // privilegetype "1" gives read only. Any other value gives both read and
                        // edit.
                        if (drAuthRows[i]["AuthType"].ToString() == "1")
                        {
                            //功能角色状态表示系统继承而来，这里需要造个状态
                            int isSelectRead = 0;
                            int isSelectEdit = 0;
                            if (drAuthRows[i]["privilegetype"].ToString() == "1")
                            {
                                isSelectRead = 1;
                            }
                            else
                            {
                                isSelectRead = 1;
                                isSelectEdit = 1;
                            }

                            if (Convert.ToBoolean(drAuthRows[i]["ishasread"]))
                            {
                                string strColume = privilegeName + "_Read";
                                newRow[strColume] = isSelectRead == 1 ? "true" : "false";
                            }

                            if (Convert.ToBoolean(drAuthRows[i]["ishasupdate"]))
                            {
                                string strColume = privilegeName + "_Edit";
                                newRow[strColume] = isSelectEdit == 1 ? "true" : "false";
                            }
                        }
                        else
                        {
                            if (IsInMorePage(menuCode, privilegeName) == 0)
                            {
                                if (privilegeName != "")
                                {
                                    newRow[privilegeName] = "true";
                                }
                            }
                            else
                            {
                                newRow["AllLink"] = menuCode;
                            }
                        }
                    }

                    // The last row of the whole set belongs to the current run, so the row is
                    // finished and added here.
                    if (i == drAuthRows.Length - 1)
                    {
                        newRow[ResourceHelper.GetResourceValue("Privilege", "FunctionName")] = drAuthRows[i]["Name"].ToString();
                        newRow["menuCode"] = menuCode;
                        dtbig.Rows.Add(newRow);
                    }
                    continue;


                }
                else
                {

                    // A new menuCode ends the previous run. The row is finished with the previous
                    // row's Name and menuCode and added. Then i-- makes the loop revisit the
                    // current row for the new menu. Example: menus A, A, B. At index 2 the A row
                    // is added, menuCodeTest becomes B, and index 2 is processed again.
                    newRow[ResourceHelper.GetResourceValue("Privilege", "FunctionName")] = drAuthRows[i - 1]["Name"].ToString();
                    newRow["menuCode"] = drAuthRows[i - 1]["menuCode"].ToString();
                    if (IsInMorePage(menuCodeTest, privilegeNameTest) != 0)
                    {

                        newRow["AllLink"] = menuCodeTest;
                    }
                    dtbig.Rows.Add(newRow);
                    newRow = dtbig.NewRow();
                    menuCodeTest = menuCode;
                    privilegeNameTest = privilegeName;

                    i--;
                    continue;

                }
            }
        }

        #endregion

        #region 生成网格

        /// <summary>
        /// 根据数据集生成网格数据
        /// </summary>
        /// <param name="isControlFields">是否包含字段权限</param>
        private void GenerateGridColumnByData(bool isControlFields = false)
        {
            //如果表格有数据,根据表格数据形成到权限矩阵表格中
            if (dtbig != null && dtbig.Rows.Count > 0)
            {
                //过滤总部功能菜单数据
                if (isFilterHeadQuartersData)
                {
                    // Rows are collected first and removed afterwards, because rows cannot be
                    // removed from dtbig.Rows while it is being enumerated. A row is kept only
                    // when listRelation contains its menuCode.
                    List<DataRow> removeDrs = new List<DataRow>();
                    foreach (DataRow dr in dtbig.Rows)
                    {
                        if (!listRelation.Exists(o => o.MenuCode == dr["menuCode"].ToString()))
                        {
                            removeDrs.Add(dr);
                        }
                    }

                    foreach (DataRow dr in removeDrs)
                    {
                        dtbig.Rows.Remove(dr);
                    }
                }

                // Row one of the header is always written. Row two is written only when at least
                // one grouped Read/Edit column exists.
                headerXML.Append("<?xml version='1.0' encoding='gb2312'?><head>");

                headRowOneXML.Append("<row>");
                AuthGridPage.AutoGenerateColumns = false;

                // When the AllLink column exists, the last dtbig column is excluded from this
                // loop. AllLink is also skipped by name below.
                int len = dtbig.Columns.Count;
                if (IsShowAllBtn)
                {
                    len -= 1;
                }
                // The product version is fetched once, before the loop, and used only to hide the
                // mbpublish column.
                VersionTypeEnum type = GetVersionType();
                for (int i = 0; i < len; i++)
                {
                    string columnName = dtbig.Columns[i].ColumnName;

                    //过滤掉点击全选列
                    if (columnName.Equals("AllLink"))
                        continue;

                    //过滤掉公众号字段
                    if (type == VersionTypeEnum.GOV_ENT && "mbpublish".Equals(columnName, StringComparison.InvariantCultureIgnoreCase))
                        continue;

                    // True when the next column is this column's _Read or _Edit. The base column
                    // then becomes a spanning caption in row one, and its sub-columns go into row
                    // two.
                    if (this.IsMultColumn(columnName, i))
                    {
                        //获取起始列
                        int originIndex = i;

                        // Once any grouped column exists, every single column spans both header
                        // rows. The {rowSpanNum} placeholder is replaced at the end.
                        if (rowSpanNum != 2)
                        {
                            rowSpanNum = 2;
                        }

                        if (headRowTwoXML.Length == 0)
                        {
                            headRowTwoXML.Append("<row>");
                        }

                        //获取合并的列
                        i = this.GetMultiColumn(columnName, i);

                        headRowOneXML.AppendFormat("<col colSpan='{0}'>{1}</col>", i - originIndex, dtbig.Columns[originIndex].Caption);
                    }
                    else
                    {
                        // 表头处理
                        headRowOneXML.Append("<col rowSpan='{rowSpanNum}'>" + dtbig.Columns[i].Caption + "&lt;input type='checkbox' onClick= 'OnColSelected(0,&quot;" + dtbig.Columns[i].ColumnName + "&quot;,true)' / &gt;</col>");

                        //菜单名称列固定

                        #region 固定列
                        if (i < 2)
                        {
                            //菜单名称列
                            TextBoxColumn tbc = new TextBoxColumn();
                            // Indices 0 and 1 are the name and menuCode columns from
                            // GenerateFuncColumn. Both are added as read-only text columns.
                            tbc.FieldName = columnName;
                            tbc.ColumnName = columnName;
                            tbc.ReadOnly = true;

                            // When the name column's resource value equals this literal, the plain
                            // column is hidden. A frozen copy shows the names instead: a link that
                            // calls OpenCustomFields when field privileges are included, otherwise
                            // read-only text.
                            if (columnName == ("功能点名称"))
                            {
                                tbc.Width = new Unit(180);

                                tbc.Visible = false;

                                if (isControlFields)
                                {
                                    LinkColumn lc = new LinkColumn(columnName, columnName);
                                    lc.OnClientClick = "OpenCustomFields";
                                    lc.FieldName = columnName;
                                    lc.Width = new Unit(180);
                                    lc.HorizontalAlign = HorizontalAlign.Left;
                                    AuthGridPage.FrozenColumns.Add(lc);
                                }
                                else
                                {
                                    TextBoxColumn tbc1 = new TextBoxColumn();
                                    tbc1.FieldName = columnName;
                                    tbc1.ColumnName = columnName;
                                    tbc1.ReadOnly = true;
                                    tbc1.Width = new Unit(180);
                                    tbc1.HorizontalAlign = HorizontalAlign.Left;
                                    AuthGridPage.FrozenColumns.Add(tbc1);
                                }
                            }
                            else
                            {
                                // Width of the menuCode column; only the name column gets the 180
                                // width.
                                tbc.Width = new Unit(115);
                            }
                            AuthGridPage.Columns.Add(tbc);
                        }
                        else
                        #endregion
                        {
                            //操作
                            GenerateCheckBoxColumn(columnName, dtbig.Columns[i].ExtendedProperties["authType"], dtbig.Columns[i].DataType.ToString(), dtbig.Columns[i].Caption.Length * 12 + 20);
                        }
                    }
                }

                #region "点击全选"列
                // The link column is appended after all the other columns. Each row shows "全部",
                // and OpenAll handles the click on the client.
                if (IsShowAllBtn)
                {
                    string linkColName = ResourceHelper.GetResourceValue("Privilege", "AllSelectd").Trim();

                    //链接列
                    LinkColumn lc = new LinkColumn("AllLink", "全部");
                    lc.OnClientClick = "OpenAll";

                    //将按钮插入头部第一行
                    headRowOneXML.AppendFormat("<col rowSpan='{{rowSpanNum}}'>{0}</col>", linkColName);
                    lc.Visible = true;
                    lc.LinkText = "全部";
                    AuthGridPage.Columns.Add(lc);
                }
                #endregion

                headRowOneXML.Append("</row>");
                if (headRowTwoXML.Length > 0)
                {
                    headRowTwoXML.Append("</row>");
                }

                headerXML.Append(headRowOneXML.ToString() + headRowTwoXML.ToString());
                headerXML.Append("</head>");

                // Every {rowSpanNum} becomes 1, or 2 when a grouped column set rowSpanNum.
                AuthGridPage.MultirowHeaderXml = headerXML.ToString().Replace("{rowSpanNum}", rowSpanNum.ToString());

                //为表格绑定数据源
                AuthGridPage.DataSource = dtbig;
            }
            else //如果表格为空,设置空表
            {
                // With no rows left (including when the headquarters filter removed all of them),
                // the grid is emptied and disabled instead of bound.
                AuthGridPage.Clear();
                AuthGridPage.Columns.Clear();
                AuthGridPage.Enabled = false;
            }
        }


        /// <summary>
        /// 获取产品类型
        /// </summary>
        /// <returns></returns>
        private VersionTypeEnum GetVersionType()
        {
            // Resolves the build-info service on each call and returns the version type of the
            // current product build.
            IBuildInfo build = ServiceFactory.getService() as IBuildInfo;
            return build.GetProductBuildInfo().VersionType;

        }

        /// <summary>
        /// 得到受权限控制的控件的信息
        /// </summary>
        /// <returns></returns>
        public string GetControlIDCode()
        {
            // Returns "[]" when there is no auth data, when either needed column is missing, or
            // when the StdAccount option is not "1". Otherwise it returns the distinct non-empty
            // menu codes of rows with ControlID > 0, for example ["A","B"].
            if (authDataTable == null || !authDataTable.Columns.Contains("ControlID") || !authDataTable.Columns.Contains("menuCode"))
            {
                return "[]";
            }

            AccInformationDTO accountOptionByCode = iaccountoption.GetAccountInfo("SM", "StdAccount");

            if (accountOptionByCode != null && accountOptionByCode.Value == "1")
            {
                List<string> result = new List<string>();
                DataRow[] rows = this.authDataTable.Select("ControlID is not null and ControlID >0");

                string menucode = string.Empty;
                foreach (DataRow dr in rows)
                {
                    if (dr["menuCode"] != System.DBNull.Value)
                    {
                        menucode = dr["menuCode"].ToString();
                        if (!string.IsNullOrEmpty(menucode) && !result.Contains(menucode))
                        {
                            result.Add(menucode);
                        }
                    }
                }

                StringBuilder sb = new StringBuilder();
                sb.Append("[");
                foreach (string item in result)
                {
                    // Only "[" is present before the first item, so no comma is written. After any
                    // item the length is at least 3, because empty codes are excluded, so every
                    // later item is preceded by a comma.
                    if (sb.Length > 2)
                    {
                        sb.Append(",");
                    }

                    sb.AppendFormat("\"{0}\"", item);
                }
                sb.Append("]");

                return sb.ToString();
            }

            return "[]";
        }

        /// <summary>
        /// 是否为多列（如果为多列，则表格中一行数据会插入多个列下）
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        private bool IsMultColumn(string columnName, int columnIndex)
        {
            // Rebuilds keyWords for this column on every call, for example "Price" gives
            // Price_Read and Price_Edit. GetMultiColumn uses the list left by the IsMultColumn
            // call just before it.
            keyWords.Clear();
            foreach (string item in keyword.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                keyWords.Add(columnName + "_" + item);
            }

            // The last column has no next column, so it is never grouped.
            if (columnIndex + 1 < dtbig.Columns.Count)
            {
                string pColComlun = dtbig.Columns[columnIndex + 1].ColumnName;
                if (keyWords.Contains(pColComlun))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 初始化关键字变量值
        /// </summary>
        private void InitKeywordSources()
        {
            // The dictionary is filled only once, so repeated calls from GenerateFieldColumn and
            // GetMultiColumn do not trigger duplicate-key errors from Add.
            if (keyWordSources.Count == 0)
            {
                foreach (string key in keyword.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    keyWordSources.Add(key, ResourceHelper.GetResourceValue("Privilege", key));

                }
            }
        }

        /// <summary>
        /// 生成复选框列（表格中的一个"X"字符串或空字符串）
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="extProperties"></param>
        /// <param name="dataType"></param>
        private void GenerateCheckBoxColumn(string fieldName, string extProperties, string dataType, string Caption)
        {
            //列宽为按汉字算+20px（汉字宽度为12px）
            GenerateCheckBoxColumn(fieldName, extProperties, dataType, Caption.Length * 12 + 20);


        }

        /// <summary>
        /// 生成复选框列（表格中的一个"X"字符串或空字符串）
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="extProperties"></param>
        /// <param name="dataType"></param>
        private void GenerateCheckBoxColumn(string fieldName, object extProperties, string dataType, int colWidth)
        {
            //控制表格的大小设定显示区域的大小
            CheckBoxColumn cbc = new CheckBoxColumn();
            // extProperties arrives as the authType value of the dtbig column ("0" for function,
            // "1" for field). A null value leaves ExtendedProperties unset.
            cbc.FieldName = fieldName;
            cbc.ColumnName = fieldName;
            if (extProperties != null)
            {
                cbc.ExtendedProperties = extProperties.ToString();
            }
            cbc.DataType = dataType;
            //横向居中
            cbc.HorizontalAlign = HorizontalAlign.Center;
            //纵向居中
            cbc.VerticalAlign = VerticalAlign.Middle;
            cbc.HiddenNullValue = true;
            cbc.Width = new Unit(colWidth);
            AuthGridPage.Columns.Add(cbc);
        }

        /// <summary>
        /// 获取权限控制关键字的包含的列个数(表格控制字段的值会同时插入固定中的几列)
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        private int GetMultiColumn(string columnName, int columnIndex)
        {
            // Called after IsMultColumn, so columnIndex + 1 is known to be a keyword column.
            InitKeywordSources();

            //增加第二列
            string currComlun = dtbig.Columns[columnIndex + 1].ColumnName;
            string privilegeDescription = keyWordSources[currComlun.Substring(currComlun.LastIndexOf('_') + 1)];

            headRowTwoXML.AppendFormat("<col>{0}</col>", dtbig.Columns[columnIndex + 1].Caption + "&lt;input type='checkbox' onClick= 'OnColSelected(1,&quot;" + 
                dtbig.Columns[columnIndex + 1].ColumnName + "&quot;,true)' / &gt;");

            // Adds the first sub-column. Its width is computed from the base column's caption,
            // while the third column below uses its own caption.
            GenerateCheckBoxColumn(currComlun, dtbig.Columns[columnIndex + 1].ExtendedProperties["authType"].ToString(), dtbig.Columns[columnIndex + 1].DataType.ToString(),
                dtbig.Columns[columnIndex].Caption);

            if (columnIndex + 2 < dtbig.Columns.Count)
            {
                //增加第三列
                string thirdortherComlun = dtbig.Columns[columnIndex + 2].ColumnName;

                // A third column is consumed only when it is the other suffix of the same base
                // column, for example X_Edit after X_Read.
                if (keyWords.Contains(thirdortherComlun))
                {
                    string ortherprivilegeDescription = keyWordSources[thirdortherComlun.Substring(thirdortherComlun.LastIndexOf('_') + 1)];
                    headRowTwoXML.AppendFormat("<col>{0}</col>", dtbig.Columns[columnIndex + 2].Caption + "&lt;input type='checkbox' onClick= 'OnColSelected(1,&quot;" +
                        dtbig.Columns[columnIndex + 2].ColumnName + "&quot;,true)' / &gt;");

                    GenerateCheckBoxColumn(thirdortherComlun, dtbig.Columns[columnIndex + 2].ExtendedProperties["authType"].ToString(), dtbig.Columns[columnIndex + 2].DataType.ToString(),
                        dtbig.Columns[columnIndex + 2].Caption);
                    columnIndex++;
                }
            }

            // The returned index points at the last column consumed here.
            columnIndex++;

            return columnIndex;
        }

        #region 中间表
        /// <summary>
        /// Returns one row per privilegeName, with case-insensitive matching, taking title and
        /// TabIndex from the first row in sort order. Sorting by privilegeName places the
        /// duplicates next to each other, so comparing only against the previous name is enough.
        /// </summary>
        private DataTable GetFuncColumn(DataTable dtFun)
        {
            //中间表A 功能点对应功能矩阵
            DataTable dtFuncColumn = new DataTable("fdsa");
            DataColumn dColTitle = new DataColumn();
            dColTitle.ColumnName = "title";
            dColTitle.DataType = (typeof(System.String));
            dtFuncColumn.Columns.Add(dColTitle);

            DataColumn dColTabIndex = new DataColumn();
            dColTabIndex.ColumnName = "tabIndex";
            dColTabIndex.DataType = (typeof(System.Int32));
            dtFuncColumn.Columns.Add(dColTabIndex);

            DataColumn dColPrivilegeName = new DataColumn();
            dColPrivilegeName.ColumnName = "privilegeName";
            dColPrivilegeName.DataType = (typeof(System.String));
            dtFuncColumn.Columns.Add(dColPrivilegeName);

            //添加功能点名称列中间数据
            string privilegeName = null;
            DataRow newRowFun = null;

            foreach (DataRow dr in dtFun.Select(GetfilterExpressionCommon(), "privilegeName"))
            {
                if (privilegeName == null || !ColumnEqual(privilegeName, dr["privilegeName"].ToString()))
                {
                    newRowFun = dtFuncColumn.NewRow();

                    privilegeName = dr["privilegeName"].ToString();

                    newRowFun["title"] = dr["title"].ToString();

                    newRowFun["tabIndex"] = dr["TabIndex"];

                    newRowFun["privilegeName"] = privilegeName;

                    dtFuncColumn.Rows.Add(newRowFun);
                }

            }


            return dtFuncColumn;
        }

        /// <summary>
        /// Like GetFuncColumn, but isHasUpdate is combined over duplicate rows, so it is true when
        /// any of them allows update. isHasRead keeps the first row's value. i counts the added
        /// rows, so i - 1 is the last one.
        /// </summary>
        private DataTable GetFieldColumn(DataTable dtField)
        {
            //中间表B 字段对应字段矩阵
            DataTable dtFiledColumn = new DataTable("fdsa");
            DataColumn dColsTitle = new DataColumn();
            dColsTitle.ColumnName = "title";
            dColsTitle.DataType = (typeof(System.String));
            dtFiledColumn.Columns.Add(dColsTitle);
            DataColumn dColsIsHasRead = new DataColumn();
            dColsIsHasRead.ColumnName = "isHasRead";
            dColsIsHasRead.DataType = (typeof(System.Boolean));
            dtFiledColumn.Columns.Add(dColsIsHasRead);
            DataColumn dColsIsHasUpdate = new DataColumn();
            dColsIsHasUpdate.ColumnName = "isHasUpdate";
            dColsIsHasUpdate.DataType = (typeof(System.Boolean));
            dtFiledColumn.Columns.Add(dColsIsHasUpdate);
            DataColumn dColsPrivilegeName = new DataColumn();
            dColsPrivilegeName.ColumnName = "privilegeName";
            dColsPrivilegeName.DataType = (typeof(System.String));
            dtFiledColumn.Columns.Add(dColsPrivilegeName);


            //添加字段名称列中间数据
            string privilegeName = null;
            DataRow newRowField = null;
            int i = 0;
            foreach (DataRow dr in dtField.Select(GetfilterExpressionCommon(), "privilegeName"))
            {
                if (privilegeName == null || !ColumnEqual(privilegeName, dr["privilegeName"].ToString()))
                {
                    newRowField = dtFiledColumn.NewRow();

                    privilegeName = dr["privilegeName"].ToString();

                    newRowField["title"] = dr["title"].ToString();

                    newRowField["isHasRead"] = Convert.ToBoolean(dr["isHasRead"].ToString());

                    newRowField["isHasUpdate"] = Convert.ToBoolean(dr["isHasUpdate"].ToString());

                    newRowField["privilegeName"] = privilegeName;

                    dtFiledColumn.Rows.Add(newRowField);

                    i++;
                }
                else if (ColumnEqual(privilegeName, dr["privilegeName"].ToString()))
                {
                    if (Convert.ToBoolean(dr["isHasUpdate"]))
                    {
                        // The Boolean column converts the string "True" to true.
                        dtFiledColumn.Rows[i - 1]["isHasUpdate"] = "True";
                    }
                }
            }

            return dtFiledColumn;
        }

        /// <summary>
        /// 返回对树形权限数据进行过滤的条件表达式
        /// </summary>
        /// <returns>返回对树形数据项进行操作的条件，【现是总部功能菜单数据过滤】</returns>
        private string GetfilterExpressionCommon()
        {
            // Returns an empty expression when isFilterHeadQuartersData is false, so the Select
            // calls that use it keep every row. Otherwise the service returns the expression for
            // actorID.
            string strFilterExpressionCommon = string.Empty;

            if (isFilterHeadQuartersData)
            {
                strFilterExpressionCommon += functionAuth.GetFilterCantAuth(actorID);
            }

            return strFilterExpressionCommon;
        }
        #endregion

        private bool ColumnEqual(string a, string b)
        {
            // Ordinal and case-insensitive. For example, "Edit" equals "EDIT".
            return a.Equals(b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// For BelongGroup, the grid becomes read-only and the first frozen column is disabled,
        /// with a disabled checkbox as its header. When the grid was emptied there is no frozen
        /// column, and the resulting exception goes to the page's exception handler.
        /// </summary>
        protected void AuthGrid_PreRender(object sender, EventArgs e)
        {
            try
            {
                if (Request.Params["belongType"] == "BelongGroup")
                {
                    AuthGridPage.ReadOnly = true;
                    AuthGridPage.FrozenColumns[0].Disabled = true;
                    AuthGridPage.FrozenColumns[0].HeaderText = "<input type='checkbox' disabled='disabled' />";
                }

                // Client function run when a row is selected.
                AuthGridPage.Attributes.Add("OnRowSelect", "OnRowSelected");
            }
            catch (Exception prEx)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(prEx).Handle(this.Page);
            }
        }

        #endregion

        #region AJAX方法

        /// <summary>
        /// 检测会话是否超时
        /// </summary>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string CheckSessionTimeout()
        {
            // Returns "sessionnull" when the login manager reports the user offline, otherwise
            // "sessionnotnull".
            Ufida.T.SM.Login.UIP.LoginManager loginManager = new Ufida.T.SM.Login.UIP.LoginManager();
            if (loginManager.CheckUserOnline() == false)
            {
                return "sessionnull";
            }
            return "sessionnotnull";
        }

        /// <summary>
        /// 判断是否进入对应的功能点控制页面
        /// </summary>
        /// <param name="menuCode">权限代码</param>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string CheckControlPage(string menuCode)
        {
            // Returns "-1" when the menu has no relation, otherwise the first relation's
            // ControlPage. An empty ControlPage falls back to "ControlPage.aspx".
            List<MenuTreeRelationDTO> list = ms.GetMenuTreeRelationByMenuCode(new List<string>() { menuCode });
            if (list.Count == 0)
            {
                return "-1";
            }
            else
            {
                if (!string.IsNullOrEmpty(list[0].ControlPage))
                {
                    return list[0].ControlPage;
                }

                return "ControlPage.aspx";
            }
        }
        #endregion

        #region 额外的控制关系列表
        /// <summary>
        /// 获取一个列表多余的配置行
        /// </summary>
        public string AllLinkRowCodeStr
        {
            get
            {
                // Builds a comma-separated list of objects without enclosing brackets, for example
                // {"Code":"A"},{"Code":"B"}. With no overflowing menus it returns an empty string.
                StringBuilder strTr = new StringBuilder();
                for (int j = 0; j < AllLinkRowCode.Count; j++)
                {
                    if (j > 0)
                    {
                        strTr.Append(",");
                    }

                    strTr.Append("{\"Code\":\"" + AllLinkRowCode[j] + "\"}");
                }
                return strTr.ToString();
            }
        }

        #endregion

        /// <summary>
        /// 构造权限表格控件
        /// </summary>
        public AuthGrid(): base() 
        {
            // Created here because the field is readonly. OnValueChanged and AfterLoadGrid name
            // client-side functions that the grid calls.
            AuthGridPage = new TongGrid() { ID = "AuthGrid", Height = new Unit("100%") };
            AuthGridPage.ReadOnly = false;
            AuthGridPage.ShowRowCheckBox = true;
            AuthGridPage.OnValueChange = "OnValueChanged";
            AuthGridPage.AfterLoadGrid = "AfterLoadGrid";

            // The header starts with one row. GenerateGridColumnByData raises this to 2 when it
            // finds a grouped column.
            rowSpanNum = 1;

            // The three builders start empty. GenerateGridColumnByData fills them once and
            // combines them into MultirowHeaderXml.
            headerXML = new StringBuilder();

            headRowOneXML = new StringBuilder();

            headRowTwoXML = new StringBuilder();
        }
    }
}
