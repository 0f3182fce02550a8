/*
 * Lets a logged-in user pick a workbench module from a dropdown, choose which items of that module
 * are shown and in what order across three grids, and save the choice through the workbench form
 * service. Page_PreLoad builds the tab strips, grids, radio list and buttons. On the first request
 * Page_Load fills the dropdown from GetWorkPlatItems, keeps only modules that pass a
 * menu-visibility check, and binds the selected module's three tables to the grids. Saving goes
 * through ExecuteResult, which renumbers OrderIndex from row order and passes the three tables
 * with the module value to SaveWorkPlatFormList. ExecuteResult is reached from the OK button, from
 * a dropdown change while the hidden save-changed checkbox is checked, and from AJAX wrappers that
 * run the same steps inside ProcessPostData. ViewState["DDLOldIndex"] carries the previous
 * dropdown index between requests, so a pending save is stored under the module whose rows the
 * grids still hold.
 */
using System;
using System.Data;
using System.Configuration;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;
using System.IO;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.UFWeb.UI;
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using System.Text;
using Ufida.T.EAP.Portal.Interface;
using Ufida.T.SM.Login.UIP;


namespace Lanmeria.EAP.RWS.UIP.Portal
{
    /// <summary>
    /// The AjaxNamespace attribute exposes the [AjaxMethod] members to client script under
    /// "_Setting". Page_Load registers this type with Utility_RWS.RegisterTypeForAjax on every
    /// request.
    /// </summary>
    [AjaxNamespace("_Setting")]
    public class Setting : Lanmeria.EAP.RWS.UIP.App_Code.BasePage
    {
        /// <summary>
        /// Hidden input whose Value Page_Load fills with a "$_$"-joined list of client IDs and the
        /// selected index. It uses a static client ID, so script can always find it as
        /// "GridControls" whatever its naming container.
        /// </summary>
        private readonly TSystem.Web.UI.HtmlControls.HtmlInputHidden GridControls;
        /// <summary>
        /// Top-level tab strip, linked to Pages through MultiPageID "Pages". Page_PreLoad gives it
        /// one tab, and Pages gets one page view, page1.
        /// </summary>
        private readonly Ufida.T.EAP.WebControls.TabStrip Tabs;
        private readonly Ufida.T.EAP.WebControls.MultiPage Pages;
        private readonly Ufida.T.EAP.WebControls.PageView page1;
        /// <summary>
        /// Dropdown of workbench modules. Each item's Value is the module's Name column, and that
        /// value is what BindDataToGrid and ExecuteResult receive. AutoPostBack is off, so a change
        /// is handled only when some other action posts the form.
        /// </summary>
        private readonly TSystem.Web.UI.WebControls.DropDownList cmbAllModules;
        /// <summary>
        /// Hidden checkbox that client script can set to ask for a save of the old module's grids
        /// when the dropdown changes. Both change handlers read it and then clear it.
        /// </summary>
        private readonly TSystem.Web.UI.HtmlControls.HtmlInputCheckBox chkIsSaveChanged;
        /// <summary>
        /// Second-level tab strip. The three tabs added in Page_PreLoad pair by position with
        /// ChildPage0, ChildPage1 and ChildPage2 in ChildPages.
        /// </summary>
        private readonly Ufida.T.EAP.WebControls.TabStrip ChildTab;
        private readonly Ufida.T.EAP.WebControls.MultiPage ChildPages;
        private readonly Ufida.T.EAP.WebControls.PageView ChildPage0;
        private readonly Ufida.T.EAP.WebControls.PageView ChildPage1;
        private readonly Ufida.T.EAP.WebControls.PageView ChildPage2;
        /// <summary>
        /// The three grids hold, in order, Tables[0], Tables[1] and Tables[2] of
        /// GetWorkPlatFormList. ExecuteResult puts them back into a DataSet in the same order, so
        /// that order must not change.
        /// </summary>
        private readonly TongGrid sgSelectedArch;
        private readonly TongGrid sgSelectedVoucher;
        private readonly TongGrid sgSelectedReport;
        /// <summary>
        /// Display-mode radio list. Page_PreLoad fills it with the values Normal, Expand and
        /// IDesktop, with Normal selected.
        /// </summary>
        private readonly TSystem.Web.UI.WebControls.RadioButtonList radBtn_PortalDisplay;
        /// <summary>
        /// OK button. Its client click cancels the postback whenever ClientValidate() returns
        /// false.
        /// </summary>
        private readonly TSystem.Web.UI.WebControls.Button btnOk;
        /// <summary>
        /// Hidden button whose handlers only rebind the grids for the selected module and switch
        /// tabs; they do not save.
        /// </summary>
        private readonly TSystem.Web.UI.WebControls.Button ServerFounction;

        //工作台单据表单设置接口
        IWorkPlanForm workPlanFormService = ServiceFactory.getService<IWorkPlanForm>();
        ISkin ISkinServcie = ServiceFactory.getService<ISkin>();//服务接口    
        /// <summary>
        /// Services are obtained from ServiceFactory once per page instance. portalSet is used to
        /// check menu visibility by code, to read the show flag in GetSystemIsShow and to write it
        /// with UpdateAccInformation.
        /// </summary>
        IPortalSet portalSet = ServiceFactory.getService<IPortalSet>();

        /// <summary>
        /// Creates the controls and sets their fixed properties; they join the page only when
        /// Page_PreLoad adds them. The IDs set here must stay in step with the MultiPageID
        /// references and with client script, which looks controls up by these IDs.
        /// </summary>
        public Setting()
        {
            GridControls = new TSystem.Web.UI.HtmlControls.HtmlInputHidden()
            {
                ID = "GridControls",
                ClientIDMode = TSystem.Web.UI.ClientIDMode.Static
            };
            Tabs = new Ufida.T.EAP.WebControls.TabStrip()
            {
                ID = "Tabs",
                Skin = "Ufida",
                MultiPageID = "Pages",
                SelectedIndex = 0,
                OnClientTabSelected = "OnChildSelected",
                Align = Ufida.T.EAP.WebControls.TabStripAlign.Left,
                Width = new TSystem.Web.UI.WebControls.Unit("100%"),
                Height = new TSystem.Web.UI.WebControls.Unit("100%"),
                BorderWidth = new TSystem.Web.UI.WebControls.Unit("0px")
            };
            Pages = new Ufida.T.EAP.WebControls.MultiPage()
            {
                ID = "Pages",
                SelectedIndex = 0,
                Width = new TSystem.Web.UI.WebControls.Unit("100%"),
                Height = new TSystem.Web.UI.WebControls.Unit("100%")
            };
            page1 = new Ufida.T.EAP.WebControls.PageView()
            {
                ID = "page1",
                Width = new TSystem.Web.UI.WebControls.Unit("100%"),
                Height = new TSystem.Web.UI.WebControls.Unit("100%")
            };
            cmbAllModules = new TSystem.Web.UI.WebControls.DropDownList()
            {
                ID = "cmbAllModules",
                AutoPostBack = false,
                Width = new TSystem.Web.UI.WebControls.Unit("120px")
            };
            chkIsSaveChanged = new TSystem.Web.UI.HtmlControls.HtmlInputCheckBox()
            {
                ID = "chkIsSaveChanged",
                Checked = false
            };
            ChildTab = new Ufida.T.EAP.WebControls.TabStrip()
            {
                ID = "ChildTab",
                Skin = "Ufida",
                MultiPageID = "ChildPages",
                OnClientTabSelected = "OnChildSelected",
                SelectedIndex = 0,
                Align = Ufida.T.EAP.WebControls.TabStripAlign.Left,
                BorderWidth = new TSystem.Web.UI.WebControls.Unit("0px")
            };
            ChildPages = new Ufida.T.EAP.WebControls.MultiPage()
            {
                ID = "ChildPages",
                SelectedIndex = 0
            };
            ChildPage0 = new Ufida.T.EAP.WebControls.PageView()
            {
                ID = "ChildPage0",
                Width = new TSystem.Web.UI.WebControls.Unit("100%"),
                Height = new TSystem.Web.UI.WebControls.Unit("100%")
            };
            ChildPage1 = new Ufida.T.EAP.WebControls.PageView()
            {
                ID = "ChildPage1",
                Width = new TSystem.Web.UI.WebControls.Unit("100%"),
                Height = new TSystem.Web.UI.WebControls.Unit("100%")
            };
            ChildPage2 = new Ufida.T.EAP.WebControls.PageView()
            {
                ID = "ChildPage2",
                Width = new TSystem.Web.UI.WebControls.Unit("100%"),
                Height = new TSystem.Web.UI.WebControls.Unit("100%")
            };
            // The three grids share identical settings. CurrentRowIndex -1 means no current row.
            // Columns are not defined here but by the Set...GridColumns methods during the first
            // load.
            sgSelectedArch = new TongGrid()
            {
                ID = "sgSelectedArch",
                Height = new TSystem.Web.UI.WebControls.Unit("295px"),
                Width = new TSystem.Web.UI.WebControls.Unit("100%"),
                ColumnForSaveOrder = "",
                ReadOnly = false,
                FillMargins = false,
                RowHeaderVisible = true,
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
                StatusBarVisible = false
            };
            sgSelectedVoucher = new TongGrid()
            {
                ID = "sgSelectedVoucher",
                Height = new TSystem.Web.UI.WebControls.Unit("295px"),
                Width = new TSystem.Web.UI.WebControls.Unit("100%"),
                ColumnForSaveOrder = "",
                ReadOnly = false,
                FillMargins = false,
                RowHeaderVisible = true,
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
                StatusBarVisible = false
            };
            sgSelectedReport = new TongGrid()
            {
                ID = "sgSelectedReport",
                Height = new TSystem.Web.UI.WebControls.Unit("295px"),
                Width = new TSystem.Web.UI.WebControls.Unit("100%"),
                ColumnForSaveOrder = "",
                ReadOnly = false,
                FillMargins = false,
                RowHeaderVisible = true,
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
                StatusBarVisible = false
            };
            // Items are added in Page_PreLoad. Vertical repeat stacks the three options one above
            // another.
            radBtn_PortalDisplay = new TSystem.Web.UI.WebControls.RadioButtonList()
            {
                ID = "radBtn_PortalDisplay",
                TextAlign = TSystem.Web.UI.WebControls.TextAlign.Right,
                RepeatDirection = TSystem.Web.UI.WebControls.RepeatDirection.Vertical
            };
            // Text and tooltip come from the Common resources in Page_PreLoad, so only the style
            // and the client validation are set here.
            btnOk = new TSystem.Web.UI.WebControls.Button()
            {
                CssClass = "btn_normal big",
                ID = "btnOk",
                OnClientClick = "if(!ClientValidate()){return false;}"
            };
            ServerFounction = new TSystem.Web.UI.WebControls.Button()
            {
                ID = "ServerFounction",
                CssClass = "btn_normal big",
                Text = "确定"
            };
        }

        protected override void Page_PreLoad()
        {
            // Controls are added in a fixed order, and each container is filled first. For
            // example, page views go into their MultiPage before that MultiPage is added, so the
            // control tree is complete when it joins the page.
            this.AddControls(this.GridControls);//网格控件
            // tabs "基本设置"
            this.Tabs.Tabs.Add(new Ufida.T.EAP.WebControls.Tab
            {
                Width = new TSystem.Web.UI.WebControls.Unit("85px"),
                Text = this.GetGlobalResourceObject("SysManage", "SysManage1014")
            });
            this.AddControls(this.Tabs);

            this.Pages.PageViews.Add(this.page1);
            this.AddControls(this.Pages);
            this.AddControls(this.cmbAllModules);
            // display:none hides the checkbox while it is still posted with the form, which lets
            // client script signal a pending save without a visible control.
            this.chkIsSaveChanged.AddStyle("display: none;");
            this.AddControls(this.chkIsSaveChanged);

            //二级tab
            //“单据模块
            this.ChildTab.Tabs.Add(new Ufida.T.EAP.WebControls.Tab
            {
                Text = this.GetGlobalResourceObject("SysManage", "SysManage1001")
            });
            //“相关操作”
            this.ChildTab.Tabs.Add(new Ufida.T.EAP.WebControls.Tab
            {
                Text = this.GetGlobalResourceObject("SysManage", "SysManage1002")
            });
            //“相关报表”
            this.ChildTab.Tabs.Add(new Ufida.T.EAP.WebControls.Tab
            {
                Text = this.GetGlobalResourceObject("SysManage", "SysManage1003")
            });
            this.AddControls(this.ChildTab);

            // Page views must be added in the same order as the three child tabs above, because
            // tabs and views are matched by index.
            this.ChildPages.PageViews.Add(this.ChildPage0);
            this.ChildPages.PageViews.Add(this.ChildPage1);

            this.ChildPages.PageViews.Add(this.ChildPage2);
            this.AddControls(this.ChildPages);

            // All three grids get the same meta:resourcekey, so their localized texts come from
            // one resource entry.
            this.sgSelectedArch.Attributes["meta:resourcekey"] = "sgLanMuSetResource1";
            this.AddControls(this.sgSelectedArch);
           
            this.sgSelectedVoucher.Attributes["meta:resourcekey"] = "sgLanMuSetResource1";
            this.AddControls(this.sgSelectedVoucher);
            
            this.sgSelectedReport.Attributes["meta:resourcekey"] = "sgLanMuSetResource1";
            this.AddControls(this.sgSelectedReport);
            
            this.AddControls(this.radBtn_PortalDisplay);
            // The Value strings are what gets posted back. Text comes from SysManage resources.
            this.radBtn_PortalDisplay.Items.Add(new TSystem.Web.UI.WebControls.ListItem()
            {
                Value = "Normal",
                Text = this.GetGlobalResourceObject("SysManage", "SysManage1017"),
                Selected = true
            });
            this.radBtn_PortalDisplay.Items.Add(new TSystem.Web.UI.WebControls.ListItem()
            {
                Value = "Expand",
                Text = this.GetGlobalResourceObject("SysManage", "SysManage1018")
            });
            this.radBtn_PortalDisplay.Items.Add(new TSystem.Web.UI.WebControls.ListItem()
            {
                Value = "IDesktop",
                Text = this.GetGlobalResourceObject("SysManage", "SysManage3160")
            });
            this.AddControls(this.radBtn_PortalDisplay);

            //确定按钮
            this.btnOk.Text = this.GetGlobalResourceObject("Common", "CommonOK");
            //添加确定按钮鼠标停留在其上的提示信息
            this.btnOk.ToolTip = this.GetGlobalResourceObject("Common", "CommonOK_Tip");
            this.AddControls(this.btnOk);

            //隐藏ServerFounction
            this.ServerFounction.AddStyle("display: none;");
            this.AddControls(this.ServerFounction);
        }
        /// <summary>
        /// 返回脚本,用于AJAX方式更换界面词汇
        /// 要求页面的稿件对象设置resourcekey
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
    
            // Each ReplaceTextResult pairs a client-side Id with localized text. The Ids use two
            // formats, "Resources.X.Y" and "Resources:X,Y", and each must match the Id used in the
            // page markup exactly, or that text is not replaced. All results are added before the
            // base implementation runs.
            context.AddResults(new ReplaceTextResult() { Id = "Resources.Common.CommonHelp", Text = this.GetGlobalResourceObject("Common", "CommonHelp") });
            //生效顺序
            context.AddResults(new ReplaceTextResult() { Id = "Resources:SysManage,SysManage1013", Text = this.GetGlobalResourceObject("SysManage", "SysManage1013") });
            //保存成功
            context.AddResults(new ReplaceTextResult() { Id = "Resources:SysManage,SysManage1026", Text = this.GetGlobalResourceObject("SysManage", "SysManage1026") });
            //请输入正整数
            context.AddResults(new ReplaceTextResult() { Id = "Resources.SysManage.SysManage1020", Text = this.GetGlobalResourceObject("SysManage", "SysManage1020") });
            //该字段只能输入1~1000的数值！
            context.AddResults(new ReplaceTextResult() { Id = "Resources.SysManage.SysManage1021", Text = this.GetGlobalResourceObject("SysManage", "SysManage1021") });
            //请输入数字！
            context.AddResults(new ReplaceTextResult() { Id = "Resources.SysManage.SysManage1016", Text = this.GetGlobalResourceObject("SysManage", "SysManage1016") });
            //您已经开启“自动弹出工作台”的开关...
            context.AddResults(new ReplaceTextResult() { Id = "Resources.SysManage.SysManage1019", Text = this.GetGlobalResourceObject("SysManage", "SysManage1019") });
            //请输入显示类型
            context.AddResults(new ReplaceTextResult() { Id = "Resources.SysManage.SysManage1022", Text = this.GetGlobalResourceObject("SysManage", "SysManage1022") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources.Common.CommonCancel", Text = this.GetGlobalResourceObject("Common", "CommonCancel") });

            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Page加载事件
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Expires = -1 marks the response as already expired, so the browser requests
            // the page again instead of reusing a cached copy.
            Response.Expires = -1;//设置缓存过期时间为-1
            this.Page.Title = ResourceHelper.GetResourceValue("SysManage", "SysManage1007");
            try
            {
                //绑定静态方法
                Utility_RWS.RegisterTypeForAjax(typeof(Setting));

                // Controls are filled only on the first request; postbacks rely on the posted
                // control state. DDLOldIndex, stored here, is the baseline that the change
                // handlers compare with the posted selection.
                if (!IsPostBack)
                {
                    InitControls();
                    //用于解决显示类型点击后,自动弹框初始化问题
                    ViewState["DDLOldIndex"] = this.cmbAllModules.SelectedIndex; 
                }
                //将要交付服务器的网格控件ID放到此控件的Value属性中
                //此控件中包含所有网格的ClientID，供Page_Param.js进行交付
                string strAppend = "$_$";
                // Example: with dropdown index 2, Value becomes the three grid ClientIDs, then
                // '2', then the ServerFounction ClientID in single quotes, each followed by "$_$".
                // Splitting on "$_$" therefore leaves an empty last part.
                StringBuilder sb = new StringBuilder();
                sb.Append(this.sgSelectedArch.ClientID);
                sb.Append(strAppend);
                sb.Append(this.sgSelectedVoucher.ClientID);
                sb.Append(strAppend);
                sb.Append(this.sgSelectedReport.ClientID);
                sb.Append(strAppend);
                sb.Append("'" + this.cmbAllModules.SelectedIndex.ToString() + "'");
                sb.Append(strAppend);
                sb.Append("'" + this.ServerFounction.ClientID + "'");//特殊产品默认选中指定功能模块
                sb.Append(strAppend);

                // These client handlers call EnableControls only once document.readyState is
                // 'complete', then queue ExecuteTip or DropClientClick to run 200 ms later.
                this.cmbAllModules.Attributes.Add("onchange", "if(document.readyState=='complete'){EnableControls();} setTimeout('ExecuteTip();',200)");
                /*val selected在没有数据  时会默认选中一个，这个方法会导致页面本没有选中却将页面置为不可修改状态修改为加载完毕后选中*/
                this.cmbAllModules.Attributes.Add("onclick", "if(document.readyState=='complete') {EnableControls();} setTimeout('DropClientClick();',200)");
                // The server handler is attached on every request because event subscriptions are
                // not kept across postbacks. It fires on a postback whose posted selection differs
                // from the previous one.
                this.cmbAllModules.SelectedIndexChanged += new System.EventHandler(this.cmbAllModules_SelectedIndexChanged);
                GridControls.Value = sb.ToString();

                // A guest user raises SessionException inside the try block. The catch below
                // passes every exception from this block to the handler chosen for its type, which
                // acts on this page, and nothing is rethrown.
                UserInfo user = TPContext.Current.User as UserInfo;
                //如果是游客态的用户
                if (!user.IsLogin)
                {
                    throw new SessionException();
                }
                StringBuilder sb2 = new StringBuilder();
                sb2.AppendFormat("var VersionType='{0}';", user.VersionType.ToString().ToLower());
                sb2.AppendFormat("var SysManage1023='{0}';", this.GetGlobalResourceObject("SysManage", "SysManage1023"));
                sb2.AppendFormat("var SysManage1024='{0}';", this.GetGlobalResourceObject("SysManage", "SysManage1024"));
                sb2.AppendFormat("var SysManage1025='{0}';", this.GetGlobalResourceObject("SysManage", "SysManage1025"));

            }
            catch (Exception ex)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
            }
        }

        /// <summary>
        /// 改变下拉菜单
        /// </summary>
        private void cmbAllModules_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Example: ViewState holds 0, the user picks index 2, and the checkbox is checked. The
            // checkbox is cleared, the grid data is saved under Items[0].Value through
            // ExecuteResult, and ViewState then stores 2. With the checkbox unchecked, only the
            // new index is recorded.
            int ddlOldIndex = System.Int32.Parse(ViewState["DDLOldIndex"].ToString());//旧的IndexValue
            int ddlNewIndex = this.cmbAllModules.SelectedIndex; //新的IndexValue
            if (this.chkIsSaveChanged.Checked == true)
            {
                this.chkIsSaveChanged.Checked = false;
                string strSelectedValue = this.cmbAllModules.Items[ddlOldIndex] == null ? string.Empty : this.cmbAllModules.Items[ddlOldIndex].Value;
                if (!string.IsNullOrEmpty(strSelectedValue))
                {
                    ExecuteResult(strSelectedValue);
                }
            }
            ViewState["DDLOldIndex"] = ddlNewIndex;//记录更改后的结果
        }

		/// <summary>
		/// AJAX entry point that runs the private overload inside ProcessPostData and returns the
		/// PageLoadContext that ProcessPostData yields. The lambda's own return value is not used.
		/// </summary>
		[AjaxMethod]
		public PageLoadContext cmbAllModules_Click()
		{
			return ProcessPostData((ctx) =>
			{
                cmbAllModules_Click(ctx);
			});
		}
        /// <summary>
        /// Same steps as cmbAllModules_SelectedIndexChanged, including clearing the checkbox and
        /// recording the new index. It returns the given context unchanged.
        /// </summary>
        private PageLoadContext cmbAllModules_Click(PageLoadContext context)
        {
            int ddlOldIndex = System.Int32.Parse(ViewState["DDLOldIndex"].ToString());//旧的IndexValue
            int ddlNewIndex = this.cmbAllModules.SelectedIndex; //新的IndexValue
            if (this.chkIsSaveChanged.Checked == true)
            {
                this.chkIsSaveChanged.Checked = false;
                string strSelectedValue = this.cmbAllModules.Items[ddlOldIndex] == null ? string.Empty : this.cmbAllModules.Items[ddlOldIndex].Value;
                if (!string.IsNullOrEmpty(strSelectedValue))
                {
                    ExecuteResult(strSelectedValue);
                }
            }
            ViewState["DDLOldIndex"] = ddlNewIndex;//记录更改后的结果
            return context;
        }

        /// <summary>
        /// 加载数据下拉菜单
        /// 网格数据初始化
        /// </summary>
        private void InitControls()
        {
            // Stops with SessionException when the current user is not logged in, before any
            // service call is made.
            UserInfo user = TPContext.Current.User as UserInfo;
            if (!user.IsLogin)
            {
                throw new SessionException();
            }
            // Each row supplies a Title, used as the item text, and a Name, used as the item value
            // and as the key into the visibility map below.
            DataTable dtWorkItems = this.workPlanFormService.GetWorkPlatItems().DataTable;

            // The selectedName request value picks the initial module. When it is absent, or names
            // a module that was filtered out, index 0 is used.
            string strSelectedName = HttpGetter.GetString("selectedName");
            int SelectedIndex = 0;
            if (dtWorkItems != null)
            {
                // Maps a module Name to the menu code checked by CheckMenuVisibilityByCode. "RE"
                // and "RE_new" both map to "RE". Any Name not listed here is added to the dropdown
                // without a visibility check.
                Hashtable hs = new Hashtable();
                hs.Add("Stock", "ST");
                hs.Add("Sales", "SA");
                hs.Add("Purchase", "PU");
                hs.Add("Business", "ARAP");
                hs.Add("Bank", "CS");
                hs.Add("GL", "GL");
                hs.Add("MP", "MP");
                hs.Add("DM", "DM");
                hs.Add("FiReport", "FiReport");
                hs.Add("MC", "MC");
                hs.Add("AM", "AM");
                hs.Add("RE", "RE");//阿米巴是：RE
                hs.Add("RE_new", "RE");//新阿米巴是：RE_new ---》菜单初始化 2015001051
                hs.Add("DI", "DI");
                hs.Add("DIM", "DIM");
                hs.Add("OM", "OM");
                hs.Add("PR", "PR");
                hs.Add("ME", "ME");
                hs.Add("CM", "CM");
                hs.Add("AIMarketing", "AIMarketing");
                hs.Add("PDA", "PDA");
                hs.Add("WA", "WA");
                hs.Add("MR", "MR");
                hs.Add("PW", "PW");
                hs.Add("SW", "SW");
                hs.Add("WL", "WL");
                foreach (DataRow drWorkItem in dtWorkItems.Rows)
                {
                    TSystem.Web.UI.WebControls.ListItem li;
                    li = new TSystem.Web.UI.WebControls.ListItem();
                    li.Text = Convert.ToString(drWorkItem["Title"]);
                    li.Value = Convert.ToString(drWorkItem["Name"]);

                    string key = Convert.ToString(drWorkItem["Name"]);
                    string hsvalue = string.Empty;
                    if (hs.ContainsKey(key))
                    {
                        hsvalue = hs[key].ToString();
                    }

                    if (string.IsNullOrEmpty(hsvalue))
                    {
                        this.cmbAllModules.Items.Add(li);
                    }
                    else
                    {
                        //过滤了   没有投资的时候  不能显示对应的工作台类型
                        if (this.portalSet.CheckMenuVisibilityByCode(hs[Convert.ToString(drWorkItem["Name"])].ToString()))
                        {
                            this.cmbAllModules.Items.Add(li);
                        }
                    }
                    // The index is taken right after the item is added, so it is the item's
                    // position. Example: A is added, B is filtered out, C matches selectedName and
                    // is added, so Count is 2 and SelectedIndex becomes 1.
                    if (li.Value.Equals(strSelectedName) && this.cmbAllModules.Items.Contains(li))
                    {
                        SelectedIndex = this.cmbAllModules.Items.Count - 1;
                    }
                }
                // When no module survives filtering, the dropdown and all three grids are
                // disabled, both client handlers are replaced by disableCombox, and the method
                // returns before columns are set or data is bound.
                if (this.cmbAllModules.Items.Count < 1)
                {
                    this.cmbAllModules.Attributes.Add("onchange", "return disableCombox();");
                    this.cmbAllModules.Attributes.Add("onclick", "return disableCombox();");
                    this.cmbAllModules.Enabled = false;
                    this.sgSelectedArch.Enabled = false;
                    this.sgSelectedReport.Enabled = false;
                    this.sgSelectedVoucher.Enabled = false;
                    return;
                }
            }
            //当没有Default，且没有设置默认值。设置最小一个为初始化内容
            this.cmbAllModules.ClearSelection();
            this.cmbAllModules.SelectedIndex = SelectedIndex;

            // Columns are defined before binding, and the selected item's Value is the module key
            // sent to GetWorkPlatFormList.
            SetWorkPlanFormGridCol();
            string selectedItem = this.cmbAllModules.SelectedItem.Value;
            BindDataToGrid(selectedItem);
        }

        /// <summary>
        /// 设置各网格列
        /// </summary>
        //Grid 网格基本属性设置包括 列和行
        private void SetWorkPlanFormGridCol()
        {
            // Each setter clears its grid's columns before adding new ones, so calling this again
            // does not duplicate columns.
            SetBasalArchGridColumns();
            SetRelaVoucherGridColumns();
            SetRelaReportGridColumns();
        }
        /// <summary>
        /// 设置基本档案网格列
        /// </summary>
        private void SetBasalArchGridColumns()
        {
            //Grid 网格设置
            #region Grid 网格设置
            //清空数据

            ((TongGrid)this.sgSelectedArch).Columns.Clear();


            #region 选择 列 设置
            // Same layout in all three grids: an editable checkbox column bound to Visible (90px),
            // a read-only Name column (210px), and hidden Code, OrderIndex and MustSelect columns
            // that keep those fields in the grid without showing them. ExecuteResult later
            // rewrites OrderIndex.
            CheckBoxColumn colCheck_Arch = new CheckBoxColumn("Visible", ResourceHelper.GetResourceValue("Common", "CommonSelect"));
            colCheck_Arch.ReadOnly = false;
            colCheck_Arch.Width = TSystem.Web.UI.WebControls.Unit.Pixel(90);
            this.sgSelectedArch.Columns.Add(colCheck_Arch);
            #endregion

            #region 名称 列 设置
            TextBoxColumn txtColName_Arch = new TextBoxColumn("Name", ResourceHelper.GetResourceValue("SysManage", "SysManage2218"));
            txtColName_Arch.ReadOnly = true;
            txtColName_Arch.FieldName = "Name";
            txtColName_Arch.Width = TSystem.Web.UI.WebControls.Unit.Pixel(210);
            this.sgSelectedArch.Columns.Add(txtColName_Arch);
            #endregion

            #region 编码名称（存在样式数据从缓存加载）
            TextBoxColumn txtColCode_Arch = new TextBoxColumn("Code", "编码名称");
            txtColCode_Arch.Visible = false;
            txtColCode_Arch.ReadOnly = false;
            txtColCode_Arch.FieldName = "Code";
            txtColCode_Arch.Width = TSystem.Web.UI.WebControls.Unit.Pixel(316);
            this.sgSelectedArch.Columns.Add(txtColCode_Arch);
            #endregion

            #region 索引
            TextBoxColumn txtIndex_Arch = new TextBoxColumn("OrderIndex", "索引");
            txtIndex_Arch.Visible = false;
            txtIndex_Arch.ReadOnly = false;
            txtIndex_Arch.FieldName = "OrderIndex";
            txtIndex_Arch.DataType = typeof(string).ToString();
            this.sgSelectedArch.Columns.Add(txtIndex_Arch);
            #endregion

            #region 必选显示
            TextBoxColumn txtColMust_Arch = new TextBoxColumn("MustSelect", "必选");
            txtColMust_Arch.Visible = false;
            txtColMust_Arch.ReadOnly = false;
            txtColMust_Arch.FieldName = "MustSelect";
            txtColMust_Arch.DataType = typeof(String).ToString();
            this.sgSelectedArch.Columns.Add(txtColMust_Arch);
            #endregion

            // Overrides the RowHeaderVisible = true set in the constructor, so the grid is shown
            // without row headers.
            this.sgSelectedArch.RowHeaderVisible = false;
            #endregion
        }
        /// <summary>
        /// 设置相关凭证网格列
        /// </summary>
        private void SetRelaVoucherGridColumns()
        {
            //Grid 网格设置
            #region Grid 网格设置
            //清空数据

            ((TongGrid)this.sgSelectedVoucher).Columns.Clear();

            #region 选择 列 设置
            // Same column layout as the basic archive grid, applied to the voucher grid.
            CheckBoxColumn colCheck_Voucher = new CheckBoxColumn("Visible", ResourceHelper.GetResourceValue("Common", "CommonSelect"));
            colCheck_Voucher.ReadOnly = false;
            colCheck_Voucher.Width = TSystem.Web.UI.WebControls.Unit.Pixel(90);
            this.sgSelectedVoucher.Columns.Add(colCheck_Voucher);
            #endregion

            #region 名称 列 设置
            TextBoxColumn txtColName_Voucher = new TextBoxColumn("Name", ResourceHelper.GetResourceValue("SysManage", "SysManage2218"));
            txtColName_Voucher.ReadOnly = true;
            txtColName_Voucher.FieldName = "Name";
            txtColName_Voucher.Width = TSystem.Web.UI.WebControls.Unit.Pixel(210);
            this.sgSelectedVoucher.Columns.Add(txtColName_Voucher);
            #endregion

            #region 编码名称（存在样式数据从缓存加载）
            TextBoxColumn txtColCode_Voucher = new TextBoxColumn("Code", "编码名称");
            txtColCode_Voucher.Visible = false;
            txtColCode_Voucher.ReadOnly = false;
            txtColCode_Voucher.FieldName = "Code";
            txtColCode_Voucher.Width = TSystem.Web.UI.WebControls.Unit.Pixel(316);
            this.sgSelectedVoucher.Columns.Add(txtColCode_Voucher);
            #endregion

            #region 索引
            TextBoxColumn txtIndex_Voucher = new TextBoxColumn("OrderIndex", "索引");
            txtIndex_Voucher.Visible = false;
            txtIndex_Voucher.ReadOnly = false;
            txtIndex_Voucher.FieldName = "OrderIndex";
            txtIndex_Voucher.DataType = typeof(string).ToString();
            this.sgSelectedVoucher.Columns.Add(txtIndex_Voucher);
            #endregion

            #region 必选显示
            TextBoxColumn txtColMust_Voucher = new TextBoxColumn("MustSelect", "必选");
            txtColMust_Voucher.Visible = false;
            txtColMust_Voucher.ReadOnly = false;
            txtColMust_Voucher.FieldName = "MustSelect";
            txtColMust_Voucher.DataType = typeof(string).ToString();
            this.sgSelectedVoucher.Columns.Add(txtColMust_Voucher);
            #endregion

            this.sgSelectedVoucher.RowHeaderVisible = false;
            #endregion
        }

        /// <summary>
        /// 设置相关报表网格列
        /// </summary>
        private void SetRelaReportGridColumns()
        {
            //Grid 网格设置
            #region Grid 网格设置
            //清空数据

            ((TongGrid)this.sgSelectedReport).Columns.Clear();

            #region 选择 列 设置
            // Same column layout as the other two grids, applied to the report grid.
            CheckBoxColumn colCheck_Report = new CheckBoxColumn("Visible", ResourceHelper.GetResourceValue("Common", "CommonSelect"));
            colCheck_Report.ReadOnly = false;
            colCheck_Report.Width = TSystem.Web.UI.WebControls.Unit.Pixel(90);
            this.sgSelectedReport.Columns.Add(colCheck_Report);
            #endregion

            #region 名称 列 设置
            TextBoxColumn txtColName_Report = new TextBoxColumn("Name", ResourceHelper.GetResourceValue("SysManage", "SysManage2218"));
            txtColName_Report.ReadOnly = true;
            txtColName_Report.FieldName = "Name";
            txtColName_Report.Width = TSystem.Web.UI.WebControls.Unit.Pixel(210);
            this.sgSelectedReport.Columns.Add(txtColName_Report);
            #endregion

            #region 编码名称（存在样式数据从缓存加载）
            TextBoxColumn txtColCode_Report = new TextBoxColumn("Code", "编码名称");
            txtColCode_Report.Visible = false;
            txtColCode_Report.ReadOnly = false;
            txtColCode_Report.FieldName = "Code";
            txtColCode_Report.Width = TSystem.Web.UI.WebControls.Unit.Pixel(316);
            this.sgSelectedReport.Columns.Add(txtColCode_Report);
            #endregion

            #region 索引
            TextBoxColumn txtIndex_Report = new TextBoxColumn("OrderIndex", "索引");
            txtIndex_Report.Visible = false;
            txtIndex_Report.ReadOnly = false;
            txtIndex_Report.FieldName = "OrderIndex";
            txtIndex_Report.DataType = typeof(string).ToString();
            this.sgSelectedReport.Columns.Add(txtIndex_Report);
            #endregion

            #region 必选显示
            TextBoxColumn txtColMust_Report = new TextBoxColumn("MustSelect", "必选");
            txtColMust_Report.Visible = false;
            txtColMust_Report.ReadOnly = false;
            txtColMust_Report.FieldName = "MustSelect";
            txtColMust_Report.DataType = typeof(string).ToString();
            this.sgSelectedReport.Columns.Add(txtColMust_Report);
            #endregion

            this.sgSelectedReport.RowHeaderVisible = false;
            #endregion
        }

        /// <summary>
        /// 绑定数据到网格
        /// </summary>
        /// <param name="strSelectedItem"></param>
        public void BindDataToGrid(string strSelectedItem)
        {
            //如果是游客态的用户
            if (TPContext.Current.User as UserInfo == null)
            {
                // When the current user is not a UserInfo, a SessionException is handed to the
                // exception handler for this page.
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(new SessionException()).Handle(this.Page);
            }

            // The DataSet returned for the module must hold at least three tables; indexing a
            // fourth-missing position such as Tables[2] on a shorter set throws
            // IndexOutOfRangeException.
            DataSet dsWorkPlanForm = new DataSet();
            dsWorkPlanForm = workPlanFormService.GetWorkPlatFormList(strSelectedItem);
            this.sgSelectedArch.DataSource = dsWorkPlanForm.Tables[0];
            this.sgSelectedVoucher.DataSource = dsWorkPlanForm.Tables[1];
            this.sgSelectedReport.DataSource = dsWorkPlanForm.Tables[2];
        }

        /// <summary>
        ///  将用字符串XML数据转换为DataTable
        /// </summary>
        /// <param name="strXmlData">要转换的XML字符串</param>
        private DataTable ChangeXmlStringToDataTable(string strXmlData)
        {
            // ReadXml loads the string into a new DataSet, inferring a schema when the XML carries
            // none, and the first table is returned. XML that yields no table makes Tables[0]
            // throw.
            StringReader strXmlReader = new StringReader(strXmlData);
            DataSet dsTemp = new DataSet();
            dsTemp.ReadXml(strXmlReader);
            return dsTemp.Tables[0];
        }


        /// <summary>
        /// 确定按钮点击事件
        /// </summary>
        protected void btnOk_Click(object sender, EventArgs e)
        {
            // isUsed is fixed at 1. isChangTabShow is true only when GetSystemIsShow returns
            // exactly one row whose second column is not 1; a value of 0 gives true, and zero or
            // two rows give false. The flag is then written, the grids are saved for the selected
            // module, and the result script is registered.
            try
            {
                int isUsed = 1;

                DataTable dt = portalSet.GetSystemIsShow();
                bool isChangTabShow = false;
                if (dt.Rows.Count == 1)
                {
                    isChangTabShow = (isUsed != Convert.ToInt32(dt.Rows[0][1]));
                }
                portalSet.UpdateAccInformation(isUsed);
                // With an empty dropdown, SelectedItem is null, nothing is saved, and the success
                // script is still registered.
                string selItemValue = this.cmbAllModules.SelectedItem == null ? string.Empty : this.cmbAllModules.SelectedItem.Value;
                if (!string.IsNullOrEmpty(selItemValue))
                {
                    ExecuteResult(selItemValue);
                }

                //设置保存成功后脚本
                this.ClientScript.RegisterStartupScript(GetType(), "setting_result", GetSaveResultScript(true, isChangTabShow), true);
            }
            catch (Exception ex)
            {
                // Any failure in the steps above registers the failure script under the same
                // "setting_result" key, showing AlertTip(false) with IsRre false.
                this.ClientScript.RegisterStartupScript(GetType(), "setting_result", GetSaveResultScript(false, false), true);
            }

        }


		/// <summary>
		/// AJAX entry point for the OK action. It runs the private overload inside ProcessPostData
		/// and returns the context from ProcessPostData.
		/// </summary>
		[AjaxMethod]
		public PageLoadContext btnOk_Click()
		{
			return ProcessPostData((ctx) =>
			{
                btnOk_Click(ctx);
			});
		}
        
        private PageLoadContext btnOk_Click(PageLoadContext context)
        {
            try
            {
                int isUsed = 1;
                // In this AJAX path a non-empty selectedName request value replaces the dropdown
                // selection, so the grid tables are saved under the module the caller names.
                string strSelectedName = HttpGetter.GetString("selectedName");

                DataTable dt = portalSet.GetSystemIsShow();
                bool isChangTabShow = false;
                if (dt.Rows.Count == 1)
                {
                    isChangTabShow = (isUsed != Convert.ToInt32(dt.Rows[0][1]));
                }
                portalSet.UpdateAccInformation(isUsed);
                string selItemValue = this.cmbAllModules.SelectedItem == null ? string.Empty : this.cmbAllModules.SelectedItem.Value;

                if (!string.IsNullOrEmpty(strSelectedName))
                {
                    selItemValue = strSelectedName;
                }

                if (!string.IsNullOrEmpty(selItemValue))
                {
                    ExecuteResult(selItemValue);
                }

                //设置保存成功后脚本
                this.ClientScript.RegisterStartupScript(GetType(), "setting_result", GetSaveResultScript(true, isChangTabShow), true);
                return context;
            }
            catch (Exception ex)
            {
                this.ClientScript.RegisterStartupScript(GetType(), "setting_result", GetSaveResultScript(false, false), true);
                return context;
            }


        }
		/// <summary>
		/// AJAX entry point for the hidden button. It wraps the private overload in
		/// ProcessPostData.
		/// </summary>
		[AjaxMethod]
		public PageLoadContext ServerFounction_Click()
		{
			return ProcessPostData((ctx) =>
			{
                ServerFounction_Click(ctx);
			});
		}
        
        private PageLoadContext ServerFounction_Click(PageLoadContext context)
        {

            // A selected item is required, since SelectedItem.Value is read directly. The grids
            // are rebound from the service for that module, and both Tabs and Pages are switched
            // to index 1.
            string selectedItem = this.cmbAllModules.SelectedItem.Value;
            BindDataToGrid(selectedItem);

            this.Tabs.SelectedIndex = 1;
            this.Pages.SelectedIndex = 1;
            return context;
        }

        /// <summary>
        /// 特殊交付指令 不调用缓存更新接口 只用于选中功能模块
        /// </summary>
        protected void ServerFounction_Click(object sender, EventArgs e)
        {
            // Same steps as the AJAX overload: rebind the grids for the selected module, then
            // select index 1 on Tabs and Pages.
            string selectedItem = this.cmbAllModules.SelectedItem.Value;
            BindDataToGrid(selectedItem);
            this.Tabs.SelectedIndex = 1;
            this.Pages.SelectedIndex = 1;
        }

        /// <summary>
        /// 获取保存结果
        /// </summary>
        private string GetSaveResultScript(bool isSaveSuccess, bool IsRre)
        {
            // Example: (true, false) produces "AlertTip(true);var IsRre = false;". bool.ToString()
            // yields "True" or "False", so ToLower() turns the value into a JavaScript literal.
            StringBuilder sbScript = new StringBuilder();
            //再次回调客户端执行方法，将更新后的数据返回
            sbScript.Append(string.Format("AlertTip({0});", isSaveSuccess.ToString().ToLower()));
            sbScript.Append("var IsRre = " + IsRre.ToString().ToLower() + ";");
            return sbScript.ToString();
        }

        /// <summary>
        /// Saves the three grids' current data sources under the given module value. The data
        /// sources must be DataTables, or the casts below throw.
        /// </summary>
        private void ExecuteResult(string selItemValue)
        {
            DataSet dsTemp = new DataSet();
            // A DataTable that already belongs to a DataSet cannot be added to another one. Copy()
            // makes detached tables with the same schema and rows, which also leaves the grids'
            // own data sources untouched.
            dsTemp.Tables.Add(((DataTable)sgSelectedArch.DataSource).Copy());
            dsTemp.Tables.Add(((DataTable)sgSelectedVoucher.DataSource).Copy());
            dsTemp.Tables.Add(((DataTable)sgSelectedReport.DataSource).Copy());
            //序列化将用户选择框 选中并按顺序存储
            //重新进行排序
            for (int i = 0; i < dsTemp.Tables.Count; i++)
            {
                // Empty tables are skipped. Each other table has OrderIndex rewritten as 1..n in
                // its current row order, so three rows get 1, 2 and 3, and row order becomes the
                // saved order. AcceptChanges then commits the edits before the DataSet is passed
                // to SaveWorkPlatFormList.
                DataTable dataTableBpeTree = dsTemp.Tables[i];
                if (dataTableBpeTree.Rows.Count <= 0)
                {
                    continue;
                }            
                for (int j = 0; j < dataTableBpeTree.Rows.Count; j++)
                {
                    dataTableBpeTree.Rows[j]["OrderIndex"] = (j + 1);
                }
                //更新操作markDelete
                dataTableBpeTree.AcceptChanges();
            }

            workPlanFormService.SaveWorkPlatFormList(selItemValue, dsTemp);
        }


        /// <summary>
        /// 使用SSO获取自动登录的URL
        /// </summary>
        /// <param name="fromApp">发出请求的应用</param>
        [AjaxMethod]
        public string SSOGetAutoLoginUrl(string fromApp)
        {
            // A new LoginManager is created per call, and its result is returned unchanged.
            LoginManager loginMgr = new LoginManager();
            return loginMgr.SSOGetAutoLoginUrl(fromApp);
        }

        /// <summary>
        /// 使用SSO获取已关联的应用
        /// </summary>
        [AjaxMethod]
        public List<Array> SSOGetApps()
        {
            // Turns each row into a three-string array [AppCode, AppName, AppUserID] in table
            // order, with a null AppUserID becoming an empty string. An empty table gives an empty
            // list.
            LoginManager loginMgr = new LoginManager();
            DataTable dt = loginMgr.SSOGetApps();

            List<Array> list = new List<Array>();
            foreach (DataRow row in dt.Rows)
            {
                string appCode = row["AppCode"].ToString();
                string appName = row["AppName"].ToString();
                string appUserID = row["AppUserID"] == DBNull.Value ? string.Empty : row["AppUserID"].ToString();

                string[] array = new string[] { appCode, appName, appUserID };
                list.Add(array);
            }
            return list;
        }
        /// <summary>
        /// 使用SSO解除应用关联
        /// </summary>
        /// <param name="fromApp">发出请求的应用</param>
        [AjaxMethod]
        public bool SSORemoveAssociate(string fromApp)
        {
            // A new LoginManager is created per call, and its boolean result is passed straight
            // back to the caller.
            LoginManager loginMgr = new LoginManager();
            return loginMgr.SSORemoveAssociate(fromApp);
        }

    }
}
