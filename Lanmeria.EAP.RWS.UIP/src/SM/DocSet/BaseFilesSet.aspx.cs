/*
 * Drives a page for editing the per-field settings of a document layout. For each field it edits
 * the title, the required flag, the record-value flag and visibility. Page_PreLoad adds the
 * controls. Page_Load decides which document to show, fills the document combo and loads that
 * document's VoucherInfo. SetControls then builds one tab and one grid per visible tab or table
 * through GridsDateBind and InitTable. Client script reads and writes grid rows through the
 * AjaxPro methods GetVoucherMetaData and SaveVoucherMetaData; btnSave_Click saves every grid on a
 * postback. Both save paths copy rows onto LabelControlInfo or TableColumnInfo objects and queue
 * title changes in lstUpdateTitle before persisting, resetting and refreshing the document cache.
 */
namespace Lanmeria.EAP.RWS.UIP.SM.DocSet
{
    using AjaxPro;
    using Lanmeria.EAP.RWS.Base.Reflections;
    using Lanmeria.EAP.RWS.UIP.App_Code;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
    using Lanmeria.EAP.TSystem.Web.UI.WebControls;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Ufida.T.BAP.App_Code.ImportExport;
    using Ufida.T.BAP.Using;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.CommonDTO;
    using Ufida.T.EAP.DataStruct.Context;
    using Ufida.T.EAP.Domains;
    using Ufida.T.EAP.ErrorInfo;
    using Ufida.T.EAP.Interface;
    using Ufida.T.EAP.Privilege.Interface;
    using Ufida.T.EAP.SystemObject;
    using Ufida.T.EAP.UIP;
    using Ufida.T.UIP.Base.ExceptionHandler;
    using Ufida.T.EAP.VoucherExt.Interface;
    using Ufida.T.EAP.VoucherExt.DTO;
    using Ufida.T.EAP.WebControls;
    using Ufida.T.EAP.WebControls.Grid;
    using Ufida.T.EAP.Mutex.Interface;
    using Ufida.T.EAP.Voucher.WebController;
    using Ufida.T.EAP.WebController;
    using Ufida.T.SM.CommonInterface;
	using Smart.Web.UI.WebControls;
	using Lanmeria.EAP.RWS.Base;
	using Lanmeria.EAP.RWS.Base.Contexts;
	using Lanmeria.EAP.RWS.Base.Hosting;
	using Lanmeria.EAP.RWS.Base.Results;

    [AjaxNamespace("DragDesign_BaseFilesSet")]
    public class BaseFilesSet : BasePage
    {
        /// <summary>
        /// These service handles are static, so every request and page instance shares them. Each
        /// is resolved once, when the type initializes, by calling ServiceFactory.getService and
        /// casting the result to the needed interface.
        /// </summary>
        public static IVoucherService vouService = (IVoucherService) ServiceFactory.getService();
        public static IVoucherDesignService vouDesService = (IVoucherDesignService) ServiceFactory.getService();
        public static IUserDefineExtendService defItemExendSvc = (IUserDefineExtendService) ServiceFactory.getService();
        public static IUserService userService = (IUserService) ServiceFactory.getService();
        /// <summary>
        /// The controls are created in field initializers and only attached to the page in
        /// Page_PreLoad. Some of them refer to each other by ID string: rcbBaseFiles points at
        /// "DropDownComboList1" and RadTabStrip1 points at "RadMultiPage1". Renaming one of these
        /// IDs breaks its link.
        /// </summary>
        private readonly HtmlHead Head1 = new HtmlHead { ID = "Head1" };
        /// <summary>
        /// Set at the end of Page_Load and of setDataByNodeValue to the Name of the document that
        /// is shown, so the client can read which document the grids belong to.
        /// </summary>
        private readonly HtmlInputHidden txtCurVoucherName = new HtmlInputHidden { ID = "txtCurVoucherName" };
        /// <summary>
        /// When this is non-empty it takes priority over the combo selection. Page_Load uses it
        /// when the query string gives no name. btnSave_Click and btnRefresh_Click use it and then
        /// clear it, so a value is used for one reload only.
        /// </summary>
        private readonly HtmlInputHidden txtNewVoucherName = new HtmlInputHidden { ID = "txtNewVoucherName", Value = "" };
        /// <summary>
        /// Kept in the page but hidden by a display:none style in Page_PreLoad; its server click
        /// runs btnRefresh_Click.
        /// </summary>
        private readonly Button btnRefresh = new Button { ID = "btnRefresh", Text = "refresh" };
        private readonly TongGrid TongGrid1 = new TongGrid { ID = "TongGrid1", Height = new Unit("0px"), Width = new Unit("0px") };
        private readonly DropDownComboList DropDownComboList1 = new DropDownComboList { ID = "DropDownComboList1", ShowAddButton = false };
        private readonly Label LabTitle = new Label { ID = "LabTitle" };
        /// <summary>
        /// Filled by RadBaseFilesBind: each item's Id is a document Name and its Text is that
        /// document's Title. Value is therefore the document name that btnSave_Click and
        /// btnRefresh_Click reload.
        /// </summary>
        private readonly RefComboBox rcbBaseFiles = new RefComboBox
        {
            ID = "rcbBaseFiles",
            Width = new Unit("220px"),
            DropDownPanelID = "DropDownComboList1",
            OnRefCboClick = "OnClientSelectedIndexChanging",
            OnRefChanged = "rcbBaseFiles_SelectedIndexChanged()"
        };
        /// <summary>
        /// With ClientIDMode.Static, the rendered id stays exactly "txtLocation" and "btnLocation"
        /// wherever the control is placed.
        /// </summary>
        private readonly TextBox txtLocation = new TextBox { ClientIDMode = ClientIDMode.Static, ID = "txtLocation", CssClass = "textbox_normal" };
        /// <summary>
        /// UseSubmitBehavior false, together with the trailing "return false;" in OnClientClick,
        /// keeps the click on the client with no postback.
        /// </summary>
        private readonly Button btnLocation = new Button
        {
            ClientIDMode = ClientIDMode.Static,
            UseSubmitBehavior = false,
            ID = "btnLocation",
            CssClass = "btn_normal",
            OnClientClick = "Location();return false;"
        };
        /// <summary>
        /// MultiPageID ties this strip to RadMultiPage1. SetControls rebuilds both in step, one tab
        /// and one page view per grid, so tab i shows page view i.
        /// </summary>
        private readonly TabStrip RadTabStrip1 = new TabStrip
        {
            ID = "RadTabStrip1",
            MultiPageID = "RadMultiPage1",
            OnClientTabSelected = "tgSumSelectedTab",
            Skin = "Ufida",
            Width = new Unit("100%"),
            Height = new Unit("100%"),
            ClickSelectedTab = true,
            EnableViewState = false,
            MustRenderHtml = true
        };
        private readonly MultiPage RadMultiPage1 = new MultiPage { ID = "RadMultiPage1", SelectedIndex = 0, EnableViewState = false, MustRenderHtml = true };
        private readonly PlaceHolder plhMove = new PlaceHolder { ID = "plhMove" };
        /// <summary>
        /// The widths of tdUserDefine and space trade off in Page_Load: 120 + 465 when user-defined
        /// fields can be set, 0 + 585 for the Account document. Either way the pair adds up to 585.
        /// </summary>
        private readonly HtmlTableCell tdUserDefine = new HtmlTableCell { Align = "left", Width = "120", ID = "tdUserDefine" };
        private readonly HtmlTableCell space = new HtmlTableCell { Width = "465px", ID = "space" };
        /// <summary>
        /// The button scripts for the dialogs do nothing until document.readyState is 'complete'.
        /// They end with "return false" so no postback follows.
        /// </summary>
        private readonly Button btnUserDefine = new Button
        {
            ID = "btnUserDefine",
            TabIndex = 3,
            CssClass = "btn_normal",
            OnClientClick = "if (document.readyState != 'complete') return false;ShowUserDefineDialog('AdvanceSetWindow');return false;",
            Width = new Unit("92px")
        };
        private readonly Button btnAdvanceSet = new Button
        {
            ID = "btnAdvanceSet",
            TabIndex = 4,
            CssClass = "btn_normal",
            OnClientClick = "if (document.readyState != 'complete') return false;ShowDialog('AdvanceSetWindow');return false;",
            Width = new Unit("92px")
        };
        private readonly Button btnAuxAccountingSet = new Button
        {
            ID = "btnAuxAccountingSet",
            CssClass = "btn_normal",
            TabIndex = 5,
            OnClientClick = "if (document.readyState != 'complete') return false;ShowDialogAuxAccounting('AuxAccountingSet');return false;",
            Width = new Unit("92px")
        };
        /// <summary>
        /// OnClientClick returns ClientClickOK's result, so a false result from that script stops
        /// the postback to btnSave_Click.
        /// </summary>
        private readonly Button btnSave = new Button { ID = "btnSave", TabIndex = 1, CssClass = "btn_normal big", OnClientClick = "return ClientClickOK();" };
        private readonly Button btnCancel = new Button { ID = "btnCancel", TabIndex = 2, CssClass = "btn_normal big", OnClientClick = "CloseConfirm();return false;" };
        /// <summary>
        /// Starts as the plain key text. ReadResources replaces it with the localized message,
        /// which btnSave_Click embeds in the success notice script.
        /// </summary>
        private string SaveSuccess = "SaveSuccess";
        /// <summary>
        /// The document being worked on. Page_Load, btnSave_Click, setDataByNodeValue and each Ajax
        /// get and save method reassign it. getLabelControlInfo, getVoucherInfo and the table save
        /// read its Name and DtoName when they queue title updates, so it must hold the same
        /// document as the rows being applied.
        /// </summary>
        private VoucherInfo voucherInfo;
        /// <summary>
        /// Grids are ordered as follows: visible non-foot tab grids, then "Table" grids, then the
        /// foot tab grid, then popup tables, then child tables. This order is the tab order, so
        /// Grids[0] and Grids[RadMultiPage1.SelectedIndex] address the first and the selected tab.
        /// </summary>
        public IList<TongGrid> Grids = new List<TongGrid>();
        /// <summary>
        /// Holds the grid of a visible tab flagged FootTab. If several tabs carry that flag, the
        /// last one seen is kept.
        /// </summary>
        public TongGrid footTongGrid;
        protected string strVoucherName = string.Empty;
        protected string strDTOName = string.Empty;
        protected string strLoadJavaScript = string.Empty;
        /// <summary>
        /// Collects one UpdateTitleInfo for every row whose title differs from the stored title.
        /// Each save path passes every entry to AllUpdateTitleAndVisable after the main update.
        /// </summary>
        public IList<UpdateTitleInfo> lstUpdateTitle = new List<UpdateTitleInfo>();
        /// <summary>
        /// Set in Page_Load from IsHeadMarketingOrgan. GridsDateBind reads it to decide whether the
        /// InventoryPrice table of the Inventory document gets a grid.
        /// </summary>
        protected bool isHeadUser;

        /// <summary>
        /// Attaches every field-created control in a fixed order and fills its localized text and
        /// tooltip. The order in which AddControls is called is the only place here that decides
        /// how the controls are registered with the page.
        /// </summary>
        protected override void Page_PreLoad()
		{
			this.AddControls(Head1);
			this.AddControls(txtCurVoucherName);
			this.AddControls(txtNewVoucherName);
			btnRefresh.AddStyle("display: none");
			this.AddControls(btnRefresh);
			this.AddControls(TongGrid1);
			this.AddControls(DropDownComboList1);
			LabTitle.Text = GetGlobalResourceObject("Voucher", "Voucher8011");
			this.AddControls(LabTitle);
			this.AddControls(rcbBaseFiles);
			txtLocation.Attributes["placeholder"] = GetGlobalResourceObject("Voucher", "Voucher_FieldNameHolder");
			txtLocation.AddStyle("width: 150px;");
			this.AddControls(txtLocation);
			btnLocation.AddStyle("vertical-align: top");
			btnLocation.Text = GetGlobalResourceObject("Voucher", "Voucher_ColumnSet_MoveToName");
			this.AddControls(btnLocation);
			RadTabStrip1.Attributes["class"] = "clearfix";
			this.AddControls(RadTabStrip1);
			this.AddControls(RadMultiPage1);
			this.AddControls(plhMove);
			tdUserDefine.AddStyle("padding-left: 0px;");
			this.AddControls(tdUserDefine);
			this.AddControls(space);
			btnUserDefine.Text = GetGlobalResourceObject("Voucher", "Voucher8016");
			btnUserDefine.ToolTip = GetGlobalResourceObject("Voucher", "Voucher8016");
			this.AddControls(btnUserDefine);
			btnAdvanceSet.Text = GetGlobalResourceObject("Voucher", "Voucher8017");
			btnAdvanceSet.ToolTip = GetGlobalResourceObject("Voucher", "Voucher8017");
			this.AddControls(btnAdvanceSet);
			btnAuxAccountingSet.Text = GetGlobalResourceObject("Voucher", "Voucher8150");
			btnAuxAccountingSet.ToolTip = GetGlobalResourceObject("Voucher", "Voucher8150");
			this.AddControls(btnAuxAccountingSet);
			btnSave.Text = GetGlobalResourceObject("Common", "CommonSave");
			btnSave.ToolTip = GetGlobalResourceObject("Common", "CommonSaveTip");
			this.AddControls(btnSave);
			btnCancel.Text = GetGlobalResourceObject("Common", "CommonExit");
			btnCancel.ToolTip = GetGlobalResourceObject("Common", "CommonExit");
			this.AddControls(btnCancel);
		}

		/// <summary>
		/// Each ReplaceTextResult pairs a literal placeholder string (the Id, written as the
		/// expression text itself) with the localized text or ThemeName that should stand in its
		/// place. The base implementation runs after these results are added.
		/// </summary>
		protected override void Page_LoadComplete(PageLoadContext context)
		{
			context.AddResults(new ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8012\")", Text = GetGlobalResourceObject("Voucher", "Voucher8012") });
			context.AddResults(new ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8013\")", Text = GetGlobalResourceObject("Voucher", "Voucher8013") });
			context.AddResults(new ReplaceTextResult { Id = "ThemeName", Text = ThemeName });
			context.AddResults(new ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8014\")", Text = GetGlobalResourceObject("Voucher", "Voucher8014") });
			context.AddResults(new ReplaceTextResult { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8015\")", Text = GetGlobalResourceObject("Voucher", "Voucher8015") });

			base.Page_LoadComplete(context);
		}

        /// <summary>
        /// Overwrites the default SaveSuccess value. Page_Load calls it after the session check
        /// succeeds.
        /// </summary>
        private void ReadResources()
        {
            this.SaveSuccess = GetGlobalResourceObject("Voucher", "SaveSuccess").ToString();
        }

		protected void Page_Load(object sender, EventArgs e)
		{
			// Registers this type with AjaxPro so that the [AjaxMethod] members below can be
			// called from page script.
			Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(BaseFilesSet));

            try
            {
                // The "as" cast gives null for a user object of another type, and reading IsLogin
                // then throws. That exception, like SessionException for a user who is not logged
                // in, goes to the shared handler and stops the load.
                UserInfo oUser = TPContext.Current.User as UserInfo;
                if (!oUser.IsLogin)
                    throw new SessionException();

                isHeadUser = userService.IsHeadMarketingOrgan(oUser.UserID);
            }
            catch (Exception err)
            {
                ExceptionHandlerFactory.GetExceptionHandler(err).Handle(this);
                return;
            }

            ReadResources();

			// The query value is used only when it is non-empty and is not the text "null" or
			// "undefined" in any letter case. For example, ?VoucherName=Undefined is ignored and
			// the name stays empty.
			if (!string.IsNullOrEmpty(Request.QueryString["VoucherName"]) && Request.QueryString["VoucherName"].ToLower() != "null" && Request.QueryString["VoucherName"].ToLower() != "undefined")
			{
				try
				{
					this.strVoucherName = Request.QueryString["VoucherName"].Trim();
				}
				catch
				{
					this.strVoucherName = string.Empty;
				}
			}
            // RadBaseFilesBind must run after strVoucherName has been read from the query string:
            // it selects the combo item whose Id matches that name, or the first item when the
            // name is empty. The fallback below then takes txtNewVoucherName or that combo Value.
            RadBaseFilesBind();
            rcbBaseFiles.EnumName = "rcbBaseFiles";
            if (strVoucherName == "")
            {
                if (string.IsNullOrEmpty(txtNewVoucherName.Value))
                {
                    strVoucherName = rcbBaseFiles.Value;
                }
                else
                {
                    strVoucherName = txtNewVoucherName.Value;  
                }
            }
		    // On failure the shared handler deals with the exception and the rest of the load is
		    // skipped, so no grids are built for this request.
		    try
		    {
		        voucherInfo = VoucherHelper.getVoucherInfo(strVoucherName, null);
		    }
		    catch (Exception err)
		    {
		        ExceptionHandlerFactory.GetExceptionHandler(err).Handle(this);
		        return;
		    }
            // Only the Inventory document shows btnAdvanceSet.
            if (voucherInfo.Name == "Inventory")
            {
                btnAdvanceSet.Visible = true;
            }
            else
            {
                btnAdvanceSet.Visible = false;
            }
            // Account shows the auxiliary-accounting button instead of the user-define button and
            // moves the 120 pixels of tdUserDefine into space.
            if (voucherInfo.Name == "Account")
            {
                btnAuxAccountingSet.Visible = true;
                btnUserDefine.Visible = false;
                tdUserDefine.Width = "0";
                space.Width = "585";
            }
            else
            {
                //EShop/AliProductInventoryRelation单据不允许设置。
                if (voucherInfo.Name == "EShop" || voucherInfo.Name == "AliProductInventoryRelation" || !voucherInfo.IsAllowUDI)
                {
                    btnUserDefine.Visible = false;
                }
                else
                {
                    btnUserDefine.Visible = true;
                }
                btnAuxAccountingSet.Visible = false;
                tdUserDefine.Width = "120";
                space.Width = "465"; 
            }
			// Grids and tabs are built and the "prepare" script is registered only on the first
			// request; postbacks rely on the click handlers to rebuild.
			// IsClientScriptBlockRegistered keeps the block from being added twice under the same
			// key.
			if (!IsPostBack)
			{
				this.SetControls(voucherInfo);
				string strFunctions = "<script language='javascript'> " ;
				strFunctions += this.getScript();
				strFunctions += "</script>" ;
				if (!this.Page.ClientScript.IsClientScriptBlockRegistered("prepare"))
				{
					this.Page.ClientScript.RegisterClientScriptBlock(GetType(),"prepare",strFunctions);
				}
                // Grids[0] assumes SetControls produced at least one grid. Setting AfterLoadGrid
                // names the client function that runs once the first grid has loaded.
                Grids[0].AfterLoadGrid = "LoadData";            
            }
			// Runs on every request, unlike the first-load block above, so ThemeName is available
			// to script after postbacks too.
			RegisterScript();
            txtCurVoucherName.Value = voucherInfo.Name;

		}

        /// <summary>
        /// Returns the names, in order, of visible tabs that are not foot tabs, then of visible
        /// tables whose TableType is Table, PopupTable, ChildTable or PopupChildTable. Example: a
        /// visible tab "Head", a foot tab "Foot" and tables "Body" (Table) and "Extra" (PopupTable)
        /// give ["Head", "Body", "Extra"]. It reads through vouService.getVoucherInfo directly
        /// rather than VoucherHelper.
        /// </summary>
        [AjaxMethod]
        public string[] GetGridIds(string voucherName)
        {
            VoucherInfo vinfo = vouService.getVoucherInfo(voucherName);

            List<string> ids = new List<string>();

            foreach (TabInfo tinfo in vinfo.Tabs)
            {
                if (tinfo.Visible && !tinfo.FootTab)
                {
                    ids.Add(tinfo.Name);
                }
            }
            foreach (TableInfo tinfo in vinfo.Tables)
            {
                if (tinfo.Visible)
                {
                    if (tinfo.TableType == "Table" || tinfo.TableType == "PopupTable" || tinfo.TableType =="ChildTable" || tinfo.TableType =="PopupChildTable" )
                    {
                        ids.Add(tinfo.Name);
                    }
                }
            }

            return ids.ToArray();
        }

		/// <summary>
		/// Builds two script functions, prepareGridData and AllDataCheck. For each grid they look
		/// up the element "&lt;ID&gt;_div" and call prepareData() or DataCheck(true) on it. For
		/// grids "Head" and "Body" the first function becomes: var Head
		/// =document.getElementById('Head_div');Head.prepareData(); followed by the same for Body.
		/// Grid IDs become script variable names, so they must be valid script identifiers.
		/// </summary>
		private string getScript()
		{
			string str = string.Empty;

			#region 编辑网格后生成数据，供保存提交时使用
			str += " function prepareGridData(){ ";
			foreach (TongGrid grid in Grids)
			{
				// Appending string.Empty turns a null ID into "", so grids without an ID are left
				// out of the generated script.
				if (grid.ID + string.Empty != string.Empty)
				{
                    str += "var " + grid.ID + " =document.getElementById('" + grid.ID + "_div');"; ;
					str += grid.ID + ".prepareData(); ";
				}
			}
			str += "}";
			#endregion

			#region 保存提交判断 
			str += " function AllDataCheck(){ ";
			foreach (TongGrid grid in Grids)
			{
				if (grid.ID + string.Empty != string.Empty)
				{
                    str += "var " + grid.ID + " =document.getElementById('" + grid.ID + "_div');"; ;
					str += grid.ID + ".DataCheck(true); ";
				}
			}
			str += "}";
			#endregion

			return str;
		}
		 
		/// <summary>
		/// Defines the grid columns, whose names match the DataTable columns from newDataTable. The
		/// visible AllowNull, RecordValue and Visible checkboxes carry the values. The hidden
		/// oAllowNull, AllowRecordValue and oVisible columns carry whether each value may be
		/// edited. With isRecordValueChk the three visible checkboxes are 159 wide each (477 in
		/// total). Without it, the record-value pair is hidden and AllowNull and Visible keep 238
		/// each (476).
		/// </summary>
		private void InitTable(TongGrid grid ,bool isRecordValueChk)
		{ 
		    var id = new TextBoxColumn("ID", "id");
		    id.Visible = false;
		    id.DataType = typeof (int).FullName;
			var parent = new TextBoxColumn("Parent", "Parent");
            parent.Visible = false;
			var ctlIndex = new TextBoxColumn("CtlIndex", ResourceHelper.GetResourceValue("Voucher", "Voucher8001"));
			ctlIndex.Visible = false;
		    ctlIndex.Width = new Unit(60);

			// Name and OriginalTitle share a caption; Name stays hidden and read-only, while
			// OriginalTitle is the visible read-only copy of the original caption.
			var name = new TextBoxColumn("Name", ResourceHelper.GetResourceValue("Voucher", "Voucher8002"));
			name.ReadOnly = true;
			name.Visible = false;
			
			var originalTitle = new TextBoxColumn("OriginalTitle", ResourceHelper.GetResourceValue("Voucher", "Voucher8002"));
			originalTitle.DataType = typeof(string).ToString();
		    originalTitle.MaxLength = 50;
			originalTitle.ReadOnly = true;
			originalTitle.Width = new Unit(140);

			// Title is the only editable text column. It may not be empty and holds at most 50
			// characters.
			var title = new TextBoxColumn("Title", ResourceHelper.GetResourceValue("Voucher", "Voucher8022"));
            title.DataType = typeof(string).ToString();
            title.MaxLength = 50;
            title.AllowNull = false;
            title.ReadOnly = false;
            title.Width = new Unit(140);

			var allowNulltemp = new CheckBoxColumn();
			allowNulltemp.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8003");
			allowNulltemp.Name = "AllowNull";
			allowNulltemp.Width = new Unit(238);

			var allowNull = new CheckBoxColumn();
			allowNull.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8004");
			allowNull.Name = "oAllowNull";
			allowNull.Width = new Unit(60);
			allowNull.Visible = false;

			var recordValuelTemp = new CheckBoxColumn();
			recordValuelTemp.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8187");
			recordValuelTemp.Name = "RecordValue";
            recordValuelTemp.Width = new Unit(160);

			var recordValue = new CheckBoxColumn();
			recordValue.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8187");
			recordValue.Name = "AllowRecordValue";
            recordValue.Width = new Unit(160);
			recordValue.Visible = false;

			var visibletemp = new CheckBoxColumn();
			visibletemp.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8005");
			visibletemp.Name = "Visible";
			visibletemp.Width = new Unit(238);

			var visble = new CheckBoxColumn();
			visble.Title = ResourceHelper.GetResourceValue("Voucher", "Voucher8006");
			visble.Name = "oVisible";
            visble.Width = new Unit(60);
            visble.Visible = false;

			// The order of the Add calls is the order of the columns on screen.
			grid.Columns.Add(id);
			grid.Columns.Add(parent);
			grid.Columns.Add(ctlIndex);

			grid.Columns.Add(name);
			grid.Columns.Add(originalTitle);
			grid.Columns.Add(title);

			grid.Columns.Add(allowNulltemp);
			grid.Columns.Add(allowNull);
            // The widths and visibility flags are set after allowNulltemp has been added but
            // before the record-value and Visible columns are added. All of them are set on the
            // column objects that end up in the grid.
            if (isRecordValueChk)
            {
                allowNulltemp.Width = new Unit(159);
                recordValuelTemp.Width = new Unit(159);
                visibletemp.Width = new Unit(159);
            }
            else
            {
                recordValuelTemp.Visible = false;
                recordValue.Visible = false;
            }
			grid.Columns.Add(recordValuelTemp);
			grid.Columns.Add(recordValue);
			grid.Columns.Add(visibletemp);
			grid.Columns.Add(visble);
			 
			#region 列属性：左上宽高tab状态标志
            var top = new TextBoxColumn("Top", "Top");
            top.Visible = false;
            top.ReadOnly = true;
			grid.Columns.Add(top);

            var left = new TextBoxColumn("Left", "Left");
            left.Visible = false;
            left.ReadOnly = true;
			grid.Columns.Add(left);

            var tabIndex = new TextBoxColumn("TabIndex", "TabIndex");
            tabIndex.Visible = false;
            tabIndex.ReadOnly = true;
			grid.Columns.Add(tabIndex);

            // The grid calls this column EditState while the DataTable has Status.
            // ConvertJSONObjectToDataTable drops both names when rows come back from the client.
            var status = new TextBoxColumn("EditState", "EditState");
            status.Visible = false;
            status.ReadOnly = true;
            status.DataType = "string";
			grid.Columns.Add(status);
			#endregion

			// Cells can be edited, but rows cannot be added or deleted, so the row set always
			// matches the metadata fetched for the tab or table.
			grid.ReadOnly = false;
			grid.AllowAdd = false;
		    grid.AllowDelete = false;

		    grid.Height = new Unit(480);
		    grid.Width = new Unit(800);
		    grid.ColumnSizeable = true;
		    grid.SkinID = "Ufida";

			grid.OnValueChange = "myOnValueChange";
			grid.OnRowClicked = "myOnRowClicked";
		}

        /// <summary>
        /// Builds the 21-column table for grid rows. GetVoucherTabMetaData and
        /// GetVoucherTableMetaData fill it with positional dt.Rows.Add calls, so the order of
        /// columns here must match the order of their arguments. Inserting or moving a column
        /// shifts every later value into the wrong column.
        /// </summary>
        public DataTable newDataTable()
        {
            DataTable dt = new DataTable();
            DataColumn ID = new DataColumn("ID", typeof(int));
            DataColumn Parent = new DataColumn("Parent", typeof(string));
            DataColumn CtlIndex = new DataColumn("CtlIndex", typeof(int));
            DataColumn Name = new DataColumn("Name", typeof(string));
            DataColumn OriginalTitle = new DataColumn("OriginalTitle", typeof(string));
            DataColumn Title = new DataColumn("Title", typeof(string));
            DataColumn Visible = new DataColumn("Visible", typeof(bool));
            DataColumn oVisible = new DataColumn("oVisible", typeof(bool));
            DataColumn AllowNull = new DataColumn("AllowNull", typeof(bool));
            DataColumn oAllowNull = new DataColumn("oAllowNull", typeof(bool));
            DataColumn EditReadOnly = new DataColumn("EditReadOnly", typeof(bool));
            DataColumn oEditReadOnly = new DataColumn("oEditReadOnly", typeof(bool));
            DataColumn RecordValue = new DataColumn("RecordValue", typeof(bool));
            DataColumn AllowRecordValue = new DataColumn("AllowRecordValue", typeof(bool));
            DataColumn Width = new DataColumn("Width", typeof(int));
            DataColumn Enable = new DataColumn("Enable", typeof(bool));
            DataColumn AllowUserDef = new DataColumn("AllowUserDef", typeof(bool));

            DataColumn Top = new DataColumn("Top", typeof(int));
            DataColumn Left = new DataColumn("Left", typeof(int));
            DataColumn TabIndex = new DataColumn("TabIndex", typeof(int));
            DataColumn Status = new DataColumn("Status", typeof(int));
            dt.Columns.Add(ID);
            dt.Columns.Add(Parent);
            dt.Columns.Add(CtlIndex);
            dt.Columns.Add(Name);
            dt.Columns.Add(OriginalTitle);
            dt.Columns.Add(Title);
            dt.Columns.Add(Visible);
            dt.Columns.Add(oVisible);
            dt.Columns.Add(AllowNull);
            dt.Columns.Add(oAllowNull);
            dt.Columns.Add(EditReadOnly);
            dt.Columns.Add(oEditReadOnly);
            dt.Columns.Add(RecordValue);
            dt.Columns.Add(AllowRecordValue);
            dt.Columns.Add(Width);
            dt.Columns.Add(Enable);
            dt.Columns.Add(AllowUserDef);
            dt.Columns.Add(Top);
            dt.Columns.Add(Left);
            dt.Columns.Add(TabIndex);
            dt.Columns.Add(Status);
            return dt;
        }

		/// <summary>
		/// Rebuilds Grids from vinfo. Visible tabs get one grid each, except those whose Title
		/// equals resource Voucher8007 or contains Voucher8008. Visible tables get one grid each,
		/// sorted into three groups by TableType. Tab grids carry Type "TabInfo"; table grids carry
		/// Type "TableInfo" and a TableID. getVoucherInfo later relies on that Type attribute to
		/// tell the two apart.
		/// </summary>
		private void GridsDateBind(VoucherInfo vinfo)
		{
		    IList<TongGrid> lstpopupTable = new List<TongGrid>();
		    IList<TongGrid> lstpopupTableDown = new List<TongGrid>();
            Grids.Clear();

		    // One visible tab with AutoReDeploy false is enough to hide plhMove.
		    bool isAutoDeploy = true;
            foreach (TabInfo tabInfo in vinfo.Tabs)
            {

                if (tabInfo.Visible)
                {
                    if (tabInfo.AutoReDeploy == false)
                    {
                        isAutoDeploy = false;
                    }
                    if (tabInfo.Visible)
                    {
                        if (tabInfo.Title == ResourceHelper.GetResourceValue("Voucher", "Voucher8007") || tabInfo.Title.Contains(ResourceHelper.GetResourceValue("Voucher", "Voucher8008")))
                        {

                        }
                        else
                        {
                            TongGrid table = new TongGrid();
                            // The document DtoName is compared with "AccountDTO" ignoring case.
                            // For AccountDTO the tab grids are built without the record-value
                            // columns; all other tab grids include them.
                            if (String.Compare(vinfo.DtoName, "AccountDTO", true) == 0)
                            {
                                InitTable(table, false);
                            }
                            else
                            {
                                InitTable(table, true);
                            }
                           
                            table.ID = tabInfo.Name;
                            table.ParentFieldName = tabInfo.Title;
                            table.Attributes.Add("Type", "TabInfo");
                            // This reads the field voucherInfo, not vinfo, so the field must
                            // already hold the same document before this method runs, as it does
                            // in Page_Load and setDataByNodeValue.
                            table.Attributes.Add("DtoName", voucherInfo.DtoName);
                            
                            if (tabInfo.FootTab)
                            {
                                footTongGrid = table;
                            }
                            else
                            {
                                Grids.Add(table);
                            }
                            
                        }
                    }
                }
            }
		    plhMove.Visible = isAutoDeploy;
			foreach (TableInfo tableInfo in vinfo.Tables)
			{
			    if (tableInfo.Visible)
			    {
                    // A table is skipped only when all three hold: the user is not a head user,
                    // the document is Inventory and the table is InventoryPrice. For example, a
                    // non-head user sees InventoryPrice on any other document.
                    if ((isHeadUser || vinfo.Name != "Inventory" || tableInfo.Name != "InventoryPrice"))
                    {
                        TongGrid grid = new TongGrid();
                        grid.ID = tableInfo.Name;
                        grid.ParentFieldName = tableInfo.Title;
                        grid.Attributes.Add("Type", "TableInfo");
                        grid.Attributes.Add("DtoName", tableInfo.DtoName);
                        grid.Attributes.Add("TableID", tableInfo.ID.ToString());
                        InitTable(grid, false);
                        // A visible table of any other TableType still gets a grid built here, but
                        // that grid is never added to Grids.
                        if (tableInfo.TableType == "Table")
                        {
                            Grids.Add(grid);
                        }
                        else if (tableInfo.TableType == "PopupTable")
                        {
                            lstpopupTable.Add(grid);
                        }
                        else if (tableInfo.TableType == "ChildTable" || tableInfo.TableType == "PopupChildTable")
                        {
                            lstpopupTableDown.Add(grid);
                        }
                    }
			    }
			}

            // Appending the groups in this order places the foot tab after the plain tables and
            // before the popup and child tables.
            if (footTongGrid != null)
            {
                Grids.Add(footTongGrid);
            }
            foreach (TongGrid grid in lstpopupTable)
            {
                Grids.Add(grid);
            }
            foreach (TongGrid grid in lstpopupTableDown)
            {
                Grids.Add(grid);
            }

		}

		/// <summary>
		/// A null vinfo leaves the existing tabs untouched. Otherwise all tabs and page views are
		/// cleared and one tab (text = grid title, value = grid ID) plus one page view holding the
		/// grid is added per grid. Each page view's first control is therefore its grid.
		/// </summary>
		private void SetControls(VoucherInfo vinfo)
		{
			if (vinfo == null)
			{
				return;
			}
            
            RadTabStrip1.Tabs.Clear();
            RadMultiPage1.PageViews.Clear();

            GridsDateBind(vinfo);
            
			foreach(TongGrid tg in Grids)
			{
                RadTabStrip1.Tabs.Add(new Tab(tg.ParentFieldName, tg.ID));
                PageView pageView = new PageView();
                RadMultiPage1.PageViews.Add(pageView);
                pageView.Controls.Add(tg);
			}

		}

		/// <summary>
		/// Binds dt to the grid with ID GridID, but only if that grid has no DataSource and no rows
		/// yet. CtlIndex is renumbered 1..n in row order. The AllowNull and Visible cells are
		/// enabled from oAllowNull and oVisible. A row whose Name contains "freeitem" in any case
		/// gets its Title and AllowNull cells locked whatever its flags say.
		/// </summary>
		private void SetGridDataSource(string GridID, DataTable dt)
		{
			foreach (PageView pageView in RadMultiPage1.PageViews)
			{
                Lanmeria.EAP.TSystem.Web.UI.Control control = pageView.Controls[0];
                if (control is TongGrid)
                {
                    TongGrid tg = (TongGrid)control;
                    if (GridID == tg.ID)
                    {
                        if (tg.DataSource != null)
                        {
                            return;;
                        }
                        if (tg.RowCount > 0)
                        {
                            return;
                        }
                        tg.DataSource = dt;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            dt.Rows[i]["CtlIndex"] = (i + 1).ToString();
                            tg.setEnableCell(i, "AllowNull", Convert.ToBoolean(dt.Rows[i]["oAllowNull"]));
                            tg.setEnableCell(i, "Visible", Convert.ToBoolean(dt.Rows[i]["oVisible"]));
                            if (dt.Rows[i]["Name"].ToString().ToLower().IndexOf("freeitem") != -1)
                            {
                                tg.setEnableCell(i, "Title", false);
                                tg.setEnableCell(i, "AllowNull", false);
                            }
                        }
                        return;
                    }
                }
			}
		}

		#region 单据下拉菜单绑定
		/// <summary>
		/// Fills the combo from getAllVoucher(6, ""), with trimmed Title as the text and trimmed
		/// Name as the Id. When strVoucherName is empty the first item is selected. Otherwise the
		/// item whose Id equals it is selected, and if none matches the combo Value stays unset. If
		/// the service throws, the handler runs and the item list is left as it was.
		/// </summary>
		private void RadBaseFilesBind()
		{
            IList<VoucherInfo> vlist = new List<VoucherInfo>();
            try
            {
                vlist = vouService.getAllVoucher(6, "");
            }
            catch (Exception err)
            {
                ExceptionHandlerFactory.GetExceptionHandler(err).Handle(this);
                return;
            }
            rcbBaseFiles.EnumItems = new List<EnumItem>();
			if (vlist != null && vlist.Count > 0)
			{
				for (int i = 0; i < vlist.Count; i++)
				{
					EnumItem et = new EnumItem();
					et.Name = vlist[i].Title.Trim();
                    et.Id = vlist[i].Name.Trim();
					rcbBaseFiles.EnumItems.Add(et);
				    if (string.IsNullOrEmpty(strVoucherName))
				    {
				        if (rcbBaseFiles.EnumItems.Count == 1)
				        {
                            rcbBaseFiles.Value = et.Id;
                            rcbBaseFiles.Text = et.Name;
				        }
				    }
                    else if (strVoucherName == et.Id)
                    {
                    	rcbBaseFiles.Value = et.Id;
                    	rcbBaseFiles.Text = et.Name;
                    }
				}
			}
		}
		#endregion

		/// <summary>
		/// Moves newIndex up until it is not already in hidCtlIndexs. Example: with {3, 4, 7}
		/// taken, a request for 3 checks 3 and then 4 and returns 5, while a request for 6 returns
		/// 6. Each taken index in a row adds one level of recursion.
		/// </summary>
		private int getCurControlIndex(IList<int> hidCtlIndexs, int newIndex)
		{
			if (hidCtlIndexs.Contains(newIndex))
			{
				return getCurControlIndex(hidCtlIndexs, newIndex + 1);
			}
			else
			{
				return newIndex;
			}
		}

		/// <summary>
		/// Finds the LabelControlInfo in vinfo whose ID matches the row's ID, comparing text and
		/// ignoring case. It overwrites that object's fields in place and returns it, or returns
		/// null when no ID matches. The row's CtlIndex is stored as given. The grid's AllowNull
		/// checkbox means "required", so a checked box sets AllowNone false. Convert throws on
		/// DBNull, so CtlIndex, Visible, AllowNull, RecordValue, Top, Left and TabIndex must all
		/// hold values.
		/// </summary>
		public LabelControlInfo getLabelControlInfo(VoucherInfo vinfo, DataRow dr)
		{
            LabelControlInfo label = null;
            IList<int> lstCtlIndex = new List<int>();
            foreach (LabelControlInfo lci in vinfo.LabelControls)
            {
                if (!lci.ShowSysField)
                {
                    lstCtlIndex.Add(lci.CtlIndex);//该控件无ctlIndex
                }
                if (!lci.AllowUserDef)
                {
                    lstCtlIndex.Add(lci.CtlIndex);//该控件禁止自定义字段
                }
            }

			foreach (LabelControlInfo lbli in vinfo.LabelControls)
			{
				try
				{
					// An exception in this comparison is swallowed and the search moves on to the
					// next label.
					if (dr["ID"].ToString().Equals(lbli.ID.ToString(), StringComparison.CurrentCultureIgnoreCase))
					{
						label = lbli;
						break;
					}
				}
				catch
				{
				}
			}
			if (label == null)
			{
				return null;
            }

			label.TabPageName = dr["Parent"].ToString();

		    int ctlIndex = Convert.ToInt32(dr["CtlIndex"]);
		    label.CtlIndex = ctlIndex;
		    lstCtlIndex.Add(label.CtlIndex);

			label.Name = dr["Name"].ToString();
			label.Visible = Convert.ToBoolean(dr["Visible"]);
			// A changed title is queued in lstUpdateTitle with the label's DtoProp and the Name
			// and DtoName of the field voucherInfo, before the new title is stored.
			if (label.Title != dr["Title"].ToString())
				{
                    UpdateTitleInfo uti=new UpdateTitleInfo();
                    uti.VoucherName = voucherInfo.Name;
                    uti.DtoName = voucherInfo.DtoName;
                    uti.Title = dr["Title"].ToString();
                    
                    uti.DTOProp = label.DtoProp;
                    lstUpdateTitle.Add(uti);
				}
			label.Title = dr["Title"].ToString();
			label.AllowNone = !(Convert.ToBoolean(dr["AllowNull"]));
			label.RecordValue = Convert.ToBoolean(dr["RecordValue"]);
			label.Top = Convert.ToInt32(dr["Top"]);
			label.Left = Convert.ToInt32(dr["Left"]);
			label.TabIndex = Convert.ToInt32(dr["TabIndex"]);

			return label;
		}

		/// <summary>
		/// Writes the rows of every grid back into vinfo and returns the same object. Rows of
		/// "TabInfo" grids go through getLabelControlInfo, which changes the matching labels in
		/// place, so its return value is not needed. Rows of table grids are matched to a column by
		/// ID inside the TableInfo whose Name equals the grid ID. Each grid's DataSource must be a
		/// DataTable.
		/// </summary>
		public VoucherInfo getVoucherInfo(VoucherInfo vinfo)
		{
            foreach (PageView pageView in RadMultiPage1.PageViews)
            {
                Lanmeria.EAP.TSystem.Web.UI.Control control = pageView.Controls[0];
                if (control is TongGrid)
                {
                    TongGrid tg = (TongGrid)control;
			        DataTable dt = (DataTable) tg.DataSource;
                    if (tg.Attributes["Type"] == "TabInfo")
                    {
                        #region 获得表头
                        foreach (DataRow dr in dt.Rows)
                        {
                            if (dr["ID"] != DBNull.Value)
                            {
                                LabelControlInfo labelInfo = getLabelControlInfo(vinfo, dr);
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        #region 获得表体
                        TableInfo tableInfo = null;
                        foreach (TableInfo table in vinfo.Tables)
						{
                            if (table.Name == tg.ID)
							{
								tableInfo = table;
								break;
							}
						}
						if (tableInfo != null)
						{
                            
							foreach (DataRow dr in dt.Rows)
							{
                                if (dr["ID"] != DBNull.Value)
                                {

                                    #region 获取原有控件的i

                                    //将原有的控件index缓存起来，用于判断取得的表格中更改后的i值

                                    TableColumnInfo ctlInfo = null;
                                    // Indexes of columns that are hidden from users or not
                                    // user-definable are reserved for each row. The requested
                                    // CtlIndex is shifted past them: with reserved {2, 3}, a row
                                    // asking for 2 is stored at 4.
                                    IList<int> lstctlIndex = new List<int>();
                                    foreach (TableColumnInfo tci in tableInfo.Columns)
                                    {
                                        if (!tci.ShowSysField)
                                        {
                                            lstctlIndex.Add(tci.ColIndex);//该控件无ctlIndex
                                        }
                                        if (!tci.AllowUserDef)
                                        {
                                            lstctlIndex.Add(tci.ColIndex);//该控件禁止自定义字段
                                        }
                                    }
                                    foreach (TableColumnInfo ctli in tableInfo.Columns)
                                    {
                                        if (dr["ID"].ToString().Equals(ctli.ID.ToString(), StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            ctlInfo = ctli;
                                            break;
                                        }
                                    }
                                    if (ctlInfo != null)
                                    {
                                        int ctlIndex = Convert.ToInt32(dr["CtlIndex"]);
                                        ctlInfo.ColIndex = getCurControlIndex(lstctlIndex, ctlIndex);
                                        lstctlIndex.Add(ctlInfo.ColIndex);
                                        ctlInfo.Name = dr["Name"].ToString();
                                        ctlInfo.Visible = Convert.ToBoolean(dr["Visible"]);
                                        if (ctlInfo.Title != dr["Title"].ToString())
                                        {
                                            UpdateTitleInfo uti = new UpdateTitleInfo();
                                            uti.VoucherName = voucherInfo.Name;
                                            uti.DtoName = voucherInfo.DtoName;
                                            uti.Title = dr["Title"].ToString();
                                            uti.DTOProp = ctlInfo.DtoProp;
                                            lstUpdateTitle.Add(uti);
                                        }
                                        ctlInfo.Title = dr["Title"].ToString();

                                        // An empty AllowNull cell leaves the column not nullable.
                                        // Otherwise the value is inverted, because the grid column
                                        // carries "required" (GetVoucherTableMetaData fills it
                                        // with !AllowNull).
                                        if (dr["AllowNull"] == DBNull.Value)
                                        {
                                            ctlInfo.AllowNull = false;
                                        }
                                        else
                                        {
                                            ctlInfo.AllowNull = !Convert.ToBoolean(dr["AllowNull"]);
                                        }
                                    }
                                    #endregion
                                }
							}
						}
                        #endregion
                    }
			    }
			}
                
			return vinfo;
		}

		/// <summary>
		/// Does nothing when the combo has no selection. Otherwise it reloads the document fresh
		/// from the service and applies the grid edits. AutoLayer runs before SaveVoucherInfo, and
		/// the queued title updates are applied after it. Only then are the cache reset and
		/// refreshed, so the reload further down sees the saved data.
		/// </summary>
		protected void btnSave_Click(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(rcbBaseFiles.Value))
			{
				return;
			}
			//get最新的voucherInfo，修改相应的业务字典ctlIndex、Visible、title值
            try
            {
                voucherInfo = vouService.getVoucherInfo(rcbBaseFiles.Value.Trim());
            }
            catch (Exception err)
            {
                ExceptionHandlerFactory.GetExceptionHandler(err).Handle(this);
                return;
            }

			voucherInfo = getVoucherInfo(voucherInfo);
			VoucherDesignHelper.AutoLayer(voucherInfo);
            
            vouService.SaveVoucherInfo(voucherInfo);
            if (lstUpdateTitle != null)
            {
                if (lstUpdateTitle.Count > 0)
                {
                    foreach (UpdateTitleInfo uti in lstUpdateTitle)
                    {
                        vouDesService.AllUpdateTitleAndVisable(uti.DTOProp, uti.DtoName, uti.VoucherName, uti.Title);
                    }
                }
            }    
            VoucherHelper.ResetVoucher(voucherInfo.Name);
            VoucherHelper.Refresh();
            ((IOperationLogService)ServiceFactory.getService()).AddLog(Ufida.T.EAP.CommonDTO.BringType.Manage, "SYS", "SYS0803", ResourceHelper.GetResourceValue("Voucher", "Voucher8009") + voucherInfo.Title, Ufida.T.EAP.CommonDTO.Status.Success, "", "");
			Page.ClientScript.RegisterClientScriptBlock(GetType(),null,this.getScript(),true);
            // A pending txtNewVoucherName switches the page to that document after the save and is
            // then cleared. Otherwise the saved document is reloaded.
            if (txtNewVoucherName.Value != "")
            {
                setDataByNodeValue(txtNewVoucherName.Value.Trim());
                txtNewVoucherName.Value = string.Empty;
            }
            else
            {
                setDataByNodeValue(voucherInfo.Name);
            }
            // The notice script resets the client's bChanged flag and shows the SaveSuccess text.
            // Because the text is placed inside single quotes, it must not contain a quote itself.
            Page.ClientScript.RegisterClientScriptBlock(GetType(), "SaveSuccessNotice", "bChanged=false;TalertOnServer('" + SaveSuccess +"',5);", true);
			// RadMultiPage1.SelectedIndex is used as an index into the rebuilt Grids, which
			// matches because SetControls adds one page view per grid in Grids order.
			Grids[RadMultiPage1.SelectedIndex].AfterLoadGrid = "LoadData";            
		}

		/// <summary>
		/// Reloads either the pending new document (clearing the field afterwards) or the combo
		/// selection. It then selects the first tab in both the strip and the multipage, so the
		/// first grid is the one whose AfterLoadGrid is set.
		/// </summary>
		protected void btnRefresh_Click(object sender, EventArgs e)
		{
            if (txtNewVoucherName.Value != "")
            {
                setDataByNodeValue(txtNewVoucherName.Value.Trim());
                txtNewVoucherName.Value = string.Empty;
            }
            else
            {
                setDataByNodeValue(rcbBaseFiles.Value.Trim());
            }
            Grids[0].AfterLoadGrid = "LoadData";

            RadTabStrip1.SelectedIndex = 0;
            RadMultiPage1.SelectedIndex = 0;
		}

        /// <summary>
        /// Loads the named document, rebuilds tabs and grids and the button visibility, and
        /// re-registers the grid script. btnAdvanceSet is decided from nodevalue, while
        /// btnAuxAccountingSet is decided from the loaded voucherInfo.Name. Unlike Page_Load, it
        /// leaves btnUserDefine and the cell widths as they are. A load failure goes to the handler
        /// and leaves the old grids in place.
        /// </summary>
        public void setDataByNodeValue(string nodevalue)
        {
            try
            {
                voucherInfo = VoucherHelper.getVoucherInfo(nodevalue, null);
            }
            catch (Exception err)
            {
                ExceptionHandlerFactory.GetExceptionHandler(err).Handle(this);
                return;
            }
            SetControls(voucherInfo);
            if (nodevalue == "Inventory")
            {
                btnAdvanceSet.Visible = true;
            }
            else
            {
                btnAdvanceSet.Visible = false;
            }

            if (voucherInfo.Name == "Account")
            {
                btnAuxAccountingSet.Visible = true;
            }
            else
            {
                btnAuxAccountingSet.Visible = false;
            }
          
            Page.ClientScript.RegisterClientScriptBlock(GetType(),null,this.getScript(),true);
            txtCurVoucherName.Value = voucherInfo.Name;
        }

		/// <summary>
		/// Exposes ThemeName to page script as a global variable. Registering under the key
		/// "ThemeName" means a second call in the same request adds nothing, because
		/// ClientScriptManager ignores repeated type and key pairs.
		/// </summary>
		private void RegisterScript()
		{
			string strFunctions = "<script language='javascript'> " ;
			strFunctions += "var ThemeName='" + ThemeName + "';";
			strFunctions += "</script>" ;
			this.Page.ClientScript.RegisterClientScriptBlock(GetType(),"ThemeName",strFunctions);
		}

        /// <summary>
        /// 根据资源变量获取当前资源是否可以修改字典
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public string GetMutexError()
        {
            // Registers the function under the page path and the code "SYS0803", then always logs
            // it out again, so nothing stays held. A MutexException during registration returns
            // its MutexMessage, and a clean registration returns "". Any other exception is not
            // caught and reaches the Ajax caller.
            IMutex mutex = ServiceFactory.getService() as IMutex;
            try
            {
                mutex.RegisterFunction("CommonPage/CardDesigner/BaseFilesSet.aspx", "SYS0803");

            }
            catch (MutexException err)
            {
                mutex.LogoutFunction("CommonPage/CardDesigner/BaseFilesSet.aspx", "SYS0803");
                return err.MutexMessage;
            }
            mutex.LogoutFunction("CommonPage/CardDesigner/BaseFilesSet.aspx", "SYS0803");
            return "";
        }

        /// <summary>
        /// Sends the call to the tab or the table reader according to tabType. Any other tabType
        /// returns null. strVoucherName is set as a side effect.
        /// </summary>
        [AjaxMethod]
        public DataTable GetVoucherMetaData(string voucherName, string tabName, string tabType)
        {
            this.strVoucherName = voucherName;
            if (tabType == "TabInfo")
            {
                return GetVoucherTabMetaData(voucherName, tabName);
            }
            else if (tabType == "TableInfo")
            {
                return GetVoucherTableMetaData(voucherName, tabName);
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 判断自定义档案是否正在扩展
        /// </summary>
        [AjaxMethod]
        public int IsDefItemsExtending()
        {
            return defItemExendSvc.IsDefItemsExtending();
        }

        /// <summary>
        /// Builds one row per label that sits on the tab named tabName, is shown to users and is
        /// user-definable. The o-prefixed "may edit" flags come from getAllowDefineProp, and any
        /// exception there counts as false. AllowRecordValue is asked for only when SysPropValue
        /// contains that name. Required and editable are stored inverted (!AllowNone,
        /// !EditReadOnly), and Status is 0.
        /// </summary>
        private DataTable GetVoucherTabMetaData(string voucherName, string tabName)
        {
            this.voucherInfo = VoucherHelper.getVoucherInfo(voucherName, null);
            DataTable dt = newDataTable();
            if (dt.Columns["RecordValue"] == null)
            {
                DataColumn RecordValue = new DataColumn("RecordValue", typeof(bool));
                dt.Columns.Add(RecordValue);
            }

            if (dt.Columns["AllowRecordValue"] == null)
            {
                DataColumn AllowRecordValue = new DataColumn("AllowRecordValue", typeof(bool));
                dt.Columns.Add(AllowRecordValue);
            }

            dt.Clear();
            foreach (TabInfo tabInfo in voucherInfo.Tabs)
            {
                if (tabInfo.Name == tabName)
                {
                    foreach (LabelControlInfo labelInfo in voucherInfo.LabelControls)
                    {
                        if (labelInfo.TabPageName == tabInfo.Name)
                        {
                            if (labelInfo.ShowSysField)
                            {
                                if (labelInfo.AllowUserDef)
                                {

                                    bool visible = false;
                                    try
                                    {
                                        visible = labelInfo.getAllowDefineProp("Visible");
                                    }
                                    catch
                                    {
                                        visible = false;
                                    }

                                    bool allowNull = false;
                                    try
                                    {
                                        allowNull = labelInfo.getAllowDefineProp("AllowNone");
                                    }
                                    catch
                                    {
                                        allowNull = false;
                                    }

                                    bool editReadOnly = false;
                                    try
                                    {
                                        editReadOnly = labelInfo.getAllowDefineProp("EditReadOnly");
                                    }
                                    catch
                                    {
                                        editReadOnly = false;
                                    }

                                    bool recordValue = false;
                                    try
                                    {
                                        if (labelInfo.SysPropValue.Contains("AllowRecordValue"))
                                        {
                                            recordValue = labelInfo.getAllowDefineProp("AllowRecordValue");
                                        }
                                        else
                                        {
                                            recordValue = false;
                                        }

                                    }
                                    catch
                                    {
                                        recordValue = false;
                                    }

                                    // The 21 positional values follow the column order of
                                    // newDataTable exactly.
                                    dt.Rows.Add(labelInfo.ID, labelInfo.TabPageName, labelInfo.CtlIndex
                                        , labelInfo.Name, labelInfo.OriginalTitle, labelInfo.Title, labelInfo.Visible, visible
                                        , !labelInfo.AllowNone, allowNull, !labelInfo.EditReadOnly, editReadOnly, labelInfo.RecordValue, recordValue, labelInfo.Width, labelInfo.Enable, labelInfo.AllowUserDef
                                        , labelInfo.Top, labelInfo.Left, labelInfo.TabIndex, 0);
                                }
                            }
                        }
                    }
                }
            }
            return dt;
        }

        
        /// <summary>
        /// Builds one row per column of the table named tableName that is shown to users and is
        /// user-definable. Parent and Name both get the column Name. Both EditReadOnly flags are
        /// false. The RecordValue pair carries !ReadOnly and the ReadOnly permission. Enable gets
        /// ReadOnly, and Top, Left, TabIndex and Status are 0.
        /// </summary>
        private DataTable GetVoucherTableMetaData(string voucherName, string tableName)
        {
            this.voucherInfo = VoucherHelper.getVoucherInfo(voucherName, null);
            DataTable dt = newDataTable();

            foreach (TableInfo table in voucherInfo.Tables)
            {
                if (table.Name == tableName)
                {
                    foreach (TableColumnInfo tableCol in table.Columns)
                    {
                        if (tableCol.ShowSysField)
                        {
                            if (tableCol.AllowUserDef)
                            {
                                bool visible = false;
                                try
                                {
                                    visible = tableCol.getAllowDefineProp("Visible");
                                }
                                catch
                                {
                                    visible = false;
                                }
                                bool allowNull = false;
                                try
                                {
                                    allowNull = tableCol.getAllowDefineProp("AllowNull");
                                }
                                catch
                                {
                                    allowNull = false;
                                }
                                bool readOnly = false;
                                try
                                {
                                    readOnly = tableCol.getAllowDefineProp("ReadOnly");
                                }
                                catch
                                {
                                    readOnly = false;
                                }
                                dt.Rows.Add(tableCol.ID, tableCol.Name, tableCol.ColIndex
                                    , tableCol.Name, tableCol.OriginalTitle, tableCol.Title, tableCol.Visible, visible
                                    , !tableCol.AllowNull, allowNull, false, false, !tableCol.ReadOnly, readOnly, tableCol.Width, tableCol.ReadOnly, tableCol.AllowUserDef
                                    , 0, 0, 0, 0);
                            }
                        }
                    }
                }
            }
            return dt;
        }
        

	    /// <summary>
	    /// The names passed here are left out of the DataTable columns, so the save methods never
	    /// see Status or EditState.
	    /// </summary>
	    private DataTable ConvertJSONObjectToDataTable(AjaxPro.JavaScriptObject dtAjax)
        {
            //有个Hashtable没有必要的属性，排除掉
            List<string> excludeProps = new List<string>();
            excludeProps.Add("Status");
            excludeProps.Add("EditState");
            return ConvertJSON.ConvertJSONObjectToDataTable(dtAjax, excludeProps);
        }

        /// <summary>
        /// Converts the client rows and sends them to the tab or the table save. An unknown tabType
        /// returns true without saving anything.
        /// </summary>
        [AjaxMethod]
        public bool SaveVoucherMetaData(string voucherName, string tabName, string tabType, AjaxPro.JavaScriptObject dtAjax)
        {
            DataTable dt = ConvertJSONObjectToDataTable(dtAjax);
            if (tabType == "TabInfo")
            {
                return SaveVoucherTabMetaData(voucherName, tabName, dt);
            }
            else if (tabType == "TableInfo")
            {
                return SaveVoucherTableMetaData(voucherName, tabName, dt);
            }
            else
            {
                return true;
            }
            
        }

        /// <summary>
        /// Reloads the document, maps every row with an ID onto its label through
        /// getLabelControlInfo and passes the tab and the labels to UpdateVoucherInfo. It then
        /// applies the queued title updates, resets and refreshes the cached document, and returns
        /// true. A failure in any step throws rather than returning false.
        /// </summary>
        private bool SaveVoucherTabMetaData(string voucherName, string tabName, DataTable dt)
        {
            TabInfo tInfo = null;
            List<LabelControlInfo> listLabelInfo=new List<LabelControlInfo>();
            this.voucherInfo = VoucherHelper.getVoucherInfo(voucherName, null);

            foreach (TabInfo tabInfo in voucherInfo.Tabs)
            {
                if (tabInfo.Name == tabName)
                {
                    tInfo = tabInfo;
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (dr["ID"] != DBNull.Value)
                        {
                            LabelControlInfo labelInfo = getLabelControlInfo(voucherInfo, dr);
                            listLabelInfo.Add(labelInfo);
                        }
                    }
                }
            }
            vouDesService.UpdateVoucherInfo(tInfo,listLabelInfo);
            
            if (lstUpdateTitle != null)
            {
                if (lstUpdateTitle.Count > 0)
                {
                    foreach (UpdateTitleInfo uti in lstUpdateTitle)
                    {
                        vouDesService.AllUpdateTitleAndVisable(uti.DTOProp, uti.DtoName, uti.VoucherName, uti.Title);
                    }
                }
            }    
            VoucherHelper.ResetVoucher(voucherInfo.Name);
            VoucherHelper.Refresh();
            return true;
        }

        /// <summary>
        /// Reloads the document and copies each row onto the column of the named table with the
        /// same ID. The row's CtlIndex is stored as ColIndex as given. An empty AllowNull cell
        /// becomes false; otherwise the required checkbox is inverted. Changed titles are queued,
        /// and only matched columns are sent to UpdateVoucherInfo.
        /// </summary>
        private bool SaveVoucherTableMetaData(string voucherName, string tableName, DataTable dt)
        {
            this.voucherInfo = VoucherHelper.getVoucherInfo(voucherName, null);
            TableInfo tInfo = null;
            List<TableColumnInfo> listLabelInfo = new List<TableColumnInfo>();
            foreach (TableInfo table in voucherInfo.Tables)
            {
                if (table.Name == tableName)
                {
                    tInfo = table;
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (dr["ID"] != DBNull.Value)
                        {
                            #region 获取原有控件的i

                            //将原有的控件index缓存起来，用于判断取得的表格中更改后的i值

                            TableColumnInfo ctlInfo = null;
                            IList<int> lstctlIndex = new List<int>();
                            foreach (TableColumnInfo tci in table.Columns)
                            {
                                if (!tci.ShowSysField)
                                {
                                    lstctlIndex.Add(tci.ColIndex);//该控件无ctlIndex
                                }
                                if (!tci.AllowUserDef)
                                {
                                    lstctlIndex.Add(tci.ColIndex);//该控件禁止自定义字段
                                }
                            }
                            foreach (TableColumnInfo ctli in table.Columns)
                            {
                                if (dr["ID"].ToString().Equals(ctli.ID.ToString(), StringComparison.CurrentCultureIgnoreCase))
                                {
                                    ctlInfo = ctli;
                                    break;
                                }
                            }
                            if (ctlInfo != null)
                            {
                                int ctlIndex = Convert.ToInt32(dr["CtlIndex"]);
                                ctlInfo.ColIndex = ctlIndex;
                                lstctlIndex.Add(ctlInfo.ColIndex);
                                ctlInfo.Name = dr["Name"].ToString();
                                ctlInfo.Visible = Convert.ToBoolean(dr["Visible"]);
                                if (ctlInfo.Title != dr["Title"].ToString())
                                {
                                    UpdateTitleInfo uti = new UpdateTitleInfo();
                                    uti.VoucherName = voucherInfo.Name;
                                    uti.DtoName = voucherInfo.DtoName;
                                    uti.Title = dr["Title"].ToString();
                                    uti.DTOProp = ctlInfo.DtoProp;
                                    lstUpdateTitle.Add(uti);
                                }
                                ctlInfo.Title = dr["Title"].ToString();

                                if (dr["AllowNull"] == DBNull.Value)
                                {
                                    ctlInfo.AllowNull = false;
                                }
                                else
                                {
                                    ctlInfo.AllowNull = !Convert.ToBoolean(dr["AllowNull"]);
                                }
                                listLabelInfo.Add(ctlInfo);
                            }
                            #endregion
                        }
                    }
                }
            }
            // The table record gets the document's ID when it has no VoucherID, before the update
            // is sent.
            if (tInfo.VoucherID == null)
            {
                tInfo.VoucherID = voucherInfo.ID;
            }
            vouDesService.UpdateVoucherInfo(tInfo, listLabelInfo);

            if (lstUpdateTitle != null)
            {
                if (lstUpdateTitle.Count > 0)
                {
                    foreach (UpdateTitleInfo uti in lstUpdateTitle)
                    {
                        vouDesService.AllUpdateTitleAndVisable(uti.DTOProp, uti.DtoName, uti.VoucherName, uti.Title);
                    }
                }
            }
            // Resetting and refreshing after both updates makes later reads of this document pick
            // up the saved columns and titles.
            VoucherHelper.ResetVoucher(voucherInfo.Name);
            VoucherHelper.Refresh();
            return true;
        }
    }
}
