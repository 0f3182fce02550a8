/*
 * Shows every message template in a read-only grid and serves client calls to search, delete and
 * check template names. The constructor builds the hidden search input, the hidden Find button,
 * the grid and the add-template button. Page_PreLoad places them on the page, and
 * Page_LoadComplete sends localized strings and the grid's client id to the client as text
 * replacements. Page_Load lays out the grid columns, loads every template through the message
 * center service, binds them, builds the permission-aware toolbar and registers the page's Ajax
 * methods. Find_Click, Del and IsExistByName are called over Ajax and share the grid, the search
 * input and the service field.
 */
using System;
using System.Data;
using System.Collections;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.MessageCenter.Interface;
using Ufida.T.EAP.MessageCenter.DTO;
using Ufida.T.EAP.VCache;
using Ufida.T.EAP.WebControls.Grid;
using Smart.Web.UI.WebControls;
using Ufida.T.UIP.Base;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.EAP.Privilege.Interface;

using System.Drawing;
using AjaxPro;
using System.Collections.Generic;

using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code;

namespace Lanmeria.EAP.RWS.UIP.SM.MessageCenter
{
	//参照元： SM/MessageCenter/MessageTemplateList.aspx.cs
    [AjaxNamespace("MessageTemplateList")]
    public class MessageTemplateList : BasePage
    {
        /// <summary>
        /// Hidden input that client script fills with the search condition key; Find_Click reads it
        /// and then clears it.
        /// </summary>
        readonly HtmlInputText sqlWhere;
        readonly Button Find;
        readonly TongGrid GridDoc1;
        readonly Button AddTemplet;
        
        #region 变量申明
        /// <summary>
        /// Set once in the constructor and used by Page_Load, Find_Click, Del, IsExistByName and
        /// SearchTemplate.
        /// </summary>
        private IMessageCenterService _IMessageCenterService;//消息中心业务接口

        #endregion

        /// <summary>
        /// Controls are created in code and stored in readonly fields, so each is assigned exactly
        /// once here; adding them to the page waits until Page_PreLoad.
        /// </summary>
        public MessageTemplateList()
        {
           sqlWhere = new HtmlInputText() { ID = "sqlWhere" };
           Find = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "Find" };
           TongGrid __GridDoc1 = new TongGrid() { ID = "GridDoc1" };
           __GridDoc1.ActiveCellColor = System.Drawing.ColorTranslator.FromHtml("LightSteelBlue");
           __GridDoc1.RowHeaderVisible = false;
           __GridDoc1.Height = new Unit("400");
           __GridDoc1.CurrentRowIndex = -1;
           __GridDoc1.FillMargins = false;
           __GridDoc1.FrozenAlternatingCellStyleName = "frozenCellStyle";
           __GridDoc1.FrozenAlternatingRowStyleName = "frozenRowStyle";
           __GridDoc1.FrozenCellStyleName = "frozenCellStyle";
           __GridDoc1.FrozenRowStyleName = "frozenRowStyle";
           __GridDoc1.FrozenTotalCellStyleName = "frozenCellStyle";
           __GridDoc1.FrozenTotalRowStyleName = "frozenRowStyle";
           __GridDoc1.ShowRowCheckBox = true;
           __GridDoc1.BorderWidth = new Unit("0");
           // The grid starts read-only with no blank filler rows; SetGridFeature and InitGrid set
           // further options on every load.
           __GridDoc1.ReadOnly = true;
           __GridDoc1.EmptyRowCount = 0;
           GridDoc1 = __GridDoc1;

           // Clicking calls the client function GetSelectRowInfo; Page_Load hides this button
           // unless the HasReturn query value is long enough.
           AddTemplet = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "AddTemplet", OnClientClick = "GetSelectRowInfo()" };
           // The result of getService is cast directly, so a service of another type throws
           // InvalidCastException when the page is constructed, while the 'as' casts in
           // InitToolbar and Del give null instead.
           _IMessageCenterService = (IMessageCenterService)ServiceFactory.getService();
        }
        /// <summary>
        /// Find and sqlWhere are hidden with inline styles but still added, so they are present on
        /// the page without being visible.
        /// </summary>
        protected override void Page_PreLoad()
        {
            //隐藏掉button
            Find.AddStyle("display: none");

            sqlWhere.AddStyle("display:none");
            AddControls(sqlWhere);
            
            AddControls(Find);

            AddControls(GridDoc1);
            
            // Only the text and CSS class are set here; whether the button shows is decided later
            // in Page_Load.
            AddTemplet.Text = GetGlobalResourceObject("MessageCenter", "msgcenter0094");//添加消息模板。
            AddTemplet.Attributes["class"] = "btn_normal";
            AddControls(AddTemplet);
        }

		/// <summary>
		/// Each ReplaceTextResult pairs an Id, written as the literal text of a server expression
		/// such as this.GridDoc1.ClientID, with the value computed now, so the client gets server
		/// values for those placeholders.
		/// </summary>
		protected override void Page_LoadComplete(PageLoadContext context)
        {
            #region 客户端资源
            context.AddResults(new ReplaceTextResult 
            { 
                Id = "Resources.MessageCenter.msgcenter0089",
                Text = GetGlobalResourceObject("MessageCenter", "msgcenter0089")
            });

            context.AddResults(new ReplaceTextResult
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\", \"msgcenter0088\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter","msgcenter0088").ToString()
            });

            context.AddResults(new ReplaceTextResult
            {
                Id = "ThemeName",
                Text = ThemeName
            });

            // Supplies the grid's rendered client id, which can differ from the server ID
            // "GridDoc1".
            context.AddResults(new ReplaceTextResult
            {
                Id = "this.GridDoc1.ClientID",
                Text = GridDoc1.ClientID
            });

            context.AddResults(new ReplaceTextResult
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\", \"msgcenter0120\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter","msgcenter0120").ToString()
            });

            context.AddResults(new ReplaceTextResult
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\", \"msgcenter0121\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter","msgcenter0121").ToString()
            });

            context.AddResults(new ReplaceTextResult
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\", \"msgcenter0122\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter","msgcenter0122").ToString()
            });

            context.AddResults(new ReplaceTextResult
            {
                Id = "GetGlobalResourceObject(\"MessageCenter\", \"msgDelAlert\").ToString()",
                Text = GetGlobalResourceObject("MessageCenter","msgDelAlert").ToString()
            });

            #endregion
            // The base method runs only after all replacement results have been added to the
            // context.
            base.Page_LoadComplete(context);
        }
        #region 页面Load
        /// <summary>
        /// 页面Load
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Hidden on every load and shown only when the HasReturn query value is longer than
            // one character, so "HasReturn=1" keeps it hidden while "HasReturn=11" shows it.
            AddTemplet.Visible = false;

            string itemId = HttpGetter.GetString("itemId");
            string flag = HttpGetter.GetString("flag");
            //如果存在该参数则直接显示添加模板按钮
            if (HttpGetter.GetString("HasReturn").Length > 1){
                AddTemplet.Visible = true;
            }

            //初始化消息模板列表
            InitGrid(GridDoc1);

            //获取所有消息模板
            IList<MessageTemplate> templateList = _IMessageCenterService.GetMessageTemplateList();

            //将消息模板集合绑定到DataTable
            Bind(templateList);

            //初始化页面菜单
            InitToolbar();

            // Sorting is switched on only after InitGrid has built the columns, and the loop
            // copies the flag to each column, so it must stay after InitGrid.
            GridDoc1.AllowSorting = true;

            for (int i = 0; i < GridDoc1.Columns.Count; i++)
            {
                GridDoc1.Columns[i].AllowSorting = GridDoc1.AllowSorting;
            }

            // Runs after InitGrid, so where both set the same option, such as RowHeaderVisible or
            // ColumnSizeable, the values here are the ones left.
            SetGridFeature();
            try
            {
                // Registers this type so the methods marked AjaxMethod can be called from the
                // client; a failure is passed to the exception handler with the page, and loading
                // continues.
                AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(GetType());
            }
            catch (Exception exception)
            {
                ExceptionHandlerFactory.GetExceptionHandler(exception).Handle(Page);
            }
        }
		#endregion 页面Load

        /// <summary>
        /// Ajax entry point: ProcessPostData supplies the PageLoadContext that the protected
        /// overload fills and returns.
        /// </summary>
        [AjaxMethod]
        public PageLoadContext Find_Click()
        {
            return ProcessPostData((ctx) => Find_Click(ctx));
        }
        /// <summary>
        /// 查询
        /// </summary>
        protected PageLoadContext Find_Click(PageLoadContext context)
        {
            try{
                // The condition comes from sqlWhere. An empty value gives "1 = 1", which lists all
                // templates. A value longer than 10 characters that starts with "searchsql_" is
                // looked up in the memory cache under SearchSqlKey, and the cached value becomes
                // the condition. Any other value, including exactly "searchsql_" (length 10) or a
                // key missing from the cache, leaves the condition as an empty string.
                string where = sqlWhere.Value;
                string strWhere = string.Empty;
                if (string.IsNullOrEmpty(where)){
                    strWhere = "1 = 1";
                }
                else{
                    if (where.Length > 10 && where.Substring(0, 10) == "searchsql_"){
                        ICache _var = CacheManager.getMemoryCache(SearchCacheKey.SearchSqlKey);
                        if (_var.Contains(where)){
                            strWhere = Convert.ToString(_var[where]);
                        }
                    }
                }
                //赋值查询方案
                SearchTemplate(strWhere);
                //清空，防止重复输入查询条件
                sqlWhere.Value = string.Empty;
                // Converted after SearchTemplate has rebound the grid, so the result holds the
                // filtered rows.
                var gridResult = MapperInstance.ConvertToResult(GridDoc1);
                context.AddResults(gridResult);
                context.Data = new { msg = "" };
            }
            catch (Exception exception)
            {
                // Errors are not rethrown: the client receives code "999" and the exception
                // message in the returned context.
                ExceptionHandlerFactory.GetExceptionHandler(exception).Handle(this);
                context.Code = "999";
                context.Message = exception.Message;
            }
            return context;
        }

        /// <summary>
        /// 初始化工具栏
        /// </summary>
        private void InitToolbar()
        {
        
             //新建
            Ufida.T.BAP.Web.Base.ObjectInfo.ToolbarItemInfo ItemAdd = new Ufida.T.BAP.Web.Base.ObjectInfo.ToolbarItemInfo();
            // Five items are built: Add, Setting, Delete, Find and Exit. Each starts enabled, and
            // the permission checks below may disable the first three.
            ItemAdd.Enable = true;
            ItemAdd.HasEvent = true;
            ItemAdd.ShortKey = string.Empty;
            ItemAdd.Id = "Add";
            ItemAdd.Text = GetGlobalResourceObject("MessageCenter", "msgcenter0090").ToString();//新建
            ItemAdd.Visible = true;


            //消息模板设置。
            Ufida.T.BAP.Web.Base.ObjectInfo.ToolbarItemInfo ItemSetting = new Ufida.T.BAP.Web.Base.ObjectInfo.ToolbarItemInfo();
            ItemSetting.Enable = true;
            ItemSetting.HasEvent = true;
            ItemSetting.Id = "Setting";
            ItemSetting.ShortKey = string.Empty;
            ItemSetting.Text = GetGlobalResourceObject("MessageCenter", "msgcenter0116").ToString();//消息模板设置。
            ItemSetting.Visible = true;
            
            //删除
            Ufida.T.BAP.Web.Base.ObjectInfo.ToolbarItemInfo ItemDelete = new Ufida.T.BAP.Web.Base.ObjectInfo.ToolbarItemInfo();
            ItemDelete.Enable = true;
            ItemDelete.HasEvent = true;
            ItemDelete.Id = "Delete";
            ItemDelete.ShortKey = string.Empty;
            ItemDelete.Text = GetGlobalResourceObject("MessageCenter", "msgcenter0010").ToString();//删除
            ItemDelete.Visible = true;
            
            //查询
            Ufida.T.BAP.Web.Base.ObjectInfo.ToolbarItemInfo ItemFind = new Ufida.T.BAP.Web.Base.ObjectInfo.ToolbarItemInfo();
            ItemFind.Enable = true;
            ItemFind.HasEvent = true;
            ItemFind.Id = "Find";
            ItemFind.ShortKey = string.Empty;
            ItemFind.Text = GetGlobalResourceObject("MessageCenter", "msgcenter0007").ToString();//查询
            ItemFind.Visible = true;
            
            //取消。
            Ufida.T.BAP.Web.Base.ObjectInfo.ToolbarItemInfo ItemExit = new Ufida.T.BAP.Web.Base.ObjectInfo.ToolbarItemInfo();
            ItemExit.Enable = true;
            ItemExit.HasEvent = true;
            ItemExit.Id = "Exit";
            ItemExit.ShortKey = string.Empty;
            ItemExit.Text = GetGlobalResourceObject("MessageCenter", "msgcenter0012").ToString();//取消。
            ItemExit.Visible = true;


            // Items are added in the order Add, Setting, Delete, Find, Exit before serialization.
            List<Ufida.T.BAP.Web.Base.ObjectInfo.ToolbarItemInfo> RecordsetMenus = new List<Ufida.T.BAP.Web.Base.ObjectInfo.ToolbarItemInfo>();

            RecordsetMenus.Add(ItemAdd);
            RecordsetMenus.Add(ItemSetting);
            RecordsetMenus.Add(ItemDelete);
            RecordsetMenus.Add(ItemFind);
            RecordsetMenus.Add(ItemExit);

			
            #region 上下文执行环境【身份和权限认证】

            //功能号
            string functionID = "SYS2535";
            // If the user is not logged in, a SessionException stops the toolbar build, and with
            // it the rest of Page_Load.
            UserInfo userInfo = TPContext.Current.User as UserInfo;
            if (!userInfo.IsLogin)
            {
                throw new SessionException();
            }
            IOperationAuthService opAuthService = ServiceFactory.getService() as IOperationAuthService;
            // Function SYS2535's Edit right enables Setting, Add enables Add and Delete enables
            // Delete; Find and Exit are never disabled.
            bool canEdit = opAuthService.IsHasAuth(userInfo.UserID, functionID, "Edit");//暂定有编辑权限才使用修改按钮用
            bool canAdd = opAuthService.IsHasAuth(userInfo.UserID, functionID, "Add");
            bool canDelete = opAuthService.IsHasAuth(userInfo.UserID, functionID, "Delete");
            ItemAdd.Enable = canAdd;
            ItemSetting.Enable = canEdit;
            ItemDelete.Enable = canDelete;

            #region 如果启用结账后,禁用增删改。

            IAccount accountService = ServiceFactory.getService() as IAccount;
            // Once the account's period is closed, Add, Setting and Delete are all disabled,
            // whatever rights the user holds.
            if (accountService.IsCarryPerioded(userInfo.DataSource))
            {

                ItemAdd.Enable = false;
                ItemSetting.Enable = false;
                ItemDelete.Enable = false;
            }
            #endregion
            #endregion

            //为js准备的toolbars描述串
            string toolbarTag = new Ufida.T.BAP.Web.Base.Loader.ToolbarItemConverter().Serialize(RecordsetMenus);
            //初始化工具栏
            string toolbarScripts = "$T.Bap.UI.Toolbar.Create('toolbarContainer','ToolbarClicked',{0});";
            // The serialized item list is substituted as the third argument of the client Create
            // call, which is registered once per page under the key "__toolbar".
            toolbarScripts = string.Format(toolbarScripts, toolbarTag);
            ClientScript.RegisterStartupScript(GetType(), "__toolbar", toolbarScripts, true);
        }

        /// <summary>
        /// 将消息模板集合绑定到DataTable
        /// </summary>
        /// <param name="list">消息模板集合</param>
        private void Bind(IList<MessageTemplate> list)
        {
            // A null or empty list still yields a table with the four columns and no rows, so the
            // grid always receives a data source.
            DataTable dataTable = CreateDataStruct();
            if (list != null && list.Count > 0)
            {
                foreach (MessageTemplate model in list)
                {
                    DataRow row = dataTable.NewRow();
                    row["ID"] = model.ID.ToString();
                    row["Name"] = model.Name;
                    row["Title"] = model.Title;
                    row["Content1"] = model.Content;
                    dataTable.Rows.Add(row);
                }
            }
            //绑定到GridDoc1，UI层执行的时候会将DataTable绑定起来
            GridDoc1.DataSource = dataTable;
        }

        #region Grid设置，基础档案目录统一设置
        /// <summary>
        /// Grid设置，基础档案目录统一设置
        /// </summary>
        private void SetGridFeature()
        {
            // Keeps the grid display-only: no editing, no row insertion and no row deletion inside
            // the grid itself.
            GridDoc1.ReadOnly = true;
            GridDoc1.Enabled = true;
            GridDoc1.AllowAdd = false;//禁用插入数据
            GridDoc1.RowHeaderVisible = true;//显示序号列
            GridDoc1.ColumnSizeable = true;

            //禁用删除，标识为删除
            GridDoc1.AllowDelete = false;

            //不显示TongGrid中的表格工具条
            GridDoc1.ShowPopToolBar = false;
        }
        #endregion

        #region 设置消息模板列表
        /// <summary>
        /// 初始化网格：消息模板列表。
        /// </summary>
        /// <param name="grid"></param>
        private void InitGrid(TongGrid grid)
        {
            // The column set is defined here on every load, after grid.Clear(); the visible widths
            // 150 + 220 + 260 = 630 plus the hidden 20 make 650, inside the 710 grid width.
            grid.Clear();
            grid.ShowRowCheckBox = true;
            grid.AllowPaging = false;
            grid.ColumnSizeable = true;
            grid.AllowCustomPaging = true;
            grid.RowHeaderVisible = true;
            grid.IsRenderDefaultRow = false;
            grid.Width = new Unit(710);
            grid.OnRowDblClicked = "TongGird_OnRowDblClicked";

            // Hidden column holding the template ID string written by Bind; its name must match
            // the "ID" column from CreateDataStruct.
            TextBoxColumn IDColumn = new TextBoxColumn("ID", "ID");
            IDColumn.Title = string.Empty;
            IDColumn.Width = new Unit(20);
            IDColumn.Visible = false;
            grid.AddColumn(IDColumn);


            //消息模板编码
            TextBoxColumn Name = new TextBoxColumn();
            Name.Title = GetGlobalResourceObject("MessageCenter", "msgcenter0091").ToString();
            Name.Name = "Name";
            Name.Width = new Unit(150);
            grid.AddColumn(Name);


            //消息模板标题
            TextBoxColumn Title = new TextBoxColumn();
            Title.Title = GetGlobalResourceObject("MessageCenter", "msgcenter0092").ToString();
            Title.Name = "Title";
            Title.Width = new Unit(220);
            grid.AddColumn(Title);

            //消息模板内容
            TextBoxColumn Content = new TextBoxColumn();
            Content.Title = GetGlobalResourceObject("MessageCenter", "msgcenter0093").ToString();
            Content.Name = "Content1";
            Content.Width = new Unit(260);
            grid.AddColumn(Content);
        }
        #endregion 设置消息模板列表
        #region 创建数据结构
        /// <summary>
        /// 创建数据结构
        /// </summary>
        /// <returns>返回数据结构。</returns>
        private DataTable CreateDataStruct()
        {
            // All four columns are strings, and their names ID, Name, Title and Content1 must
            // match both the row keys in Bind and the column names in InitGrid.
            DataTable result = new DataTable();
            DataColumn IDColumn = new DataColumn("ID", typeof(string));
            result.Columns.Add(IDColumn);
            DataColumn NameColumn = new DataColumn("Name", typeof(string));
            result.Columns.Add(NameColumn);
            DataColumn TitleColumn = new DataColumn("Title", typeof(string));
            result.Columns.Add(TitleColumn);
            DataColumn ContentColumn = new DataColumn("Content1", typeof(string));
            result.Columns.Add(ContentColumn);
            return result;
        }
        #endregion

        /// <summary>
        /// 按ID删除消息模板
        /// </summary>
        [AjaxMethod]
        public bool Del(string itemId)
        {
            // Rechecks login, the Delete right and the closed period on the server, so a call made
            // past a disabled toolbar button returns false and deletes nothing.
            UserInfo userInfo = TPContext.Current.User as UserInfo;
            if (!userInfo.IsLogin)
            {
                throw new SessionException();
            }
            IOperationAuthService opAuthService = ServiceFactory.getService() as IOperationAuthService;
            IAccount accountService = ServiceFactory.getService() as IAccount;
            if (!opAuthService.IsHasAuth(userInfo.UserID, "SYS2535", "Delete") || accountService.IsCarryPerioded(userInfo.DataSource))
            {
                return false;
            }
            // IDs are separated by ';' and empty pieces are skipped, so "a;b;" deletes a and b,
            // and each ID is deleted with its own service call.
            string[] ids = itemId.Split(';');
            for (int i = 0; i < ids.Length; i++)
            {
                if (ids[i].Length > 0)
                {
                    _IMessageCenterService.DeleteMessageTemplate(ids[i]);
                }
            }
            return true;
        }

        /// <summary>
        /// 按消息模板名称查询
        /// </summary>
        [AjaxMethod]
        public bool IsExistByName(string name)
        {
            // A null name is treated as empty, and single quotes are doubled so the name stays
            // inside the quoted literal; for example it's becomes 'it''s'. Any number of matches
            // from one up returns true.
            string safeName = (name ?? string.Empty).Replace("'", "''");
            IList<MessageTemplate> list = _IMessageCenterService.SearchTempletList("1=1 and Name = '" + safeName + "'");
            if (list == null || list.Count == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        //查询消息模板信息，绑定到UI层的grid
        /// </summary>
        /// <param name="strWhere">查询条件</param>
        private void SearchTemplate(string strWhere)
        {
            // Used by Find_Click: the condition goes straight to the service, and the result
            // replaces the grid's data source through Bind.
            IList<MessageTemplate> list = _IMessageCenterService.SearchTempletList(strWhere);
            Bind(list);
        }
    }
}
