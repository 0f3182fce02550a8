/*
 * An ASP.NET composite control that lets the user pick which filterable search items of a saved
 * search plan are shown, and in what order, using an editable grid plus top/up/down/bottom
 * buttons. OnInit registers control state and builds the child tree so the grid exists before
 * OnLoad. OnLoad takes the plan ID from the query string or the property, reads the plan from the
 * cache helper or the search service, copies its name, style and item limit, and binds the grid on
 * the first request only. Render appends an inline script that builds the client-side object the
 * buttons call. CloseFilterSetWindowAndRefresh reads the grid back, caches the result under a new
 * GUID and hands that key to the opening window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Security.Permissions;
using System.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using System.Drawing;
using AjaxPro;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

[assembly: System.Web.UI.WebResource("Ufida.T.EAP.SearchControl.FilterSetInit.js", "text/javascript; charset=UTF-8")]

namespace Ufida.T.EAP.SearchControl
{
    /// <summary>
    /// Renders as a div holding a two-cell table, with the grid on the left and the move buttons on
    /// the right, followed by an inline script block.
    /// </summary>
    [AspNetHostingPermission(SecurityAction.LinkDemand, Level = AspNetHostingPermissionLevel.Minimal)]
    [AspNetHostingPermission(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal)]
    [Lanmeria.EAP.TSystem.Web.UI.ToolboxDataAttribute("<{0}:SearchFilterSet runat=server></{0}:SearchFilterSet>")]
    public class SearchFilterSet : Lanmeria.EAP.TSystem.Web.UI.WebControls.CompositeControl
    {
        /// <summary>
        /// Set from markup, from control state or from the "planId" query value; OnLoad rewrites it
        /// from the loaded plan's ID.
        /// </summary>
        string searchPlanID = string.Empty;
        /// <summary>
        /// Taken from the "mc" query value and passed to every search-service call that loads items
        /// or default plans; it stays empty when the value is absent.
        /// </summary>
        string menuCode = string.Empty;
        /// <summary>
        /// Holds the loaded plan (looked up by a key derived from the plan ID) and the item set
        /// produced on close (stored under a GUID key).
        /// </summary>
        ICacheUtil _cacheHelper = new SearchPlanControlSessionCache();

        #region private fields
        /// <summary>
        /// The name of the search the plan belongs to; it is kept in control state and written into
        /// the client script.
        /// </summary>
        private string SearchName;
        private int maxItemCount;
        private Ufida.T.EAP.QueryExt.DTO.SearchStyle SearchStyle;
        private Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo searchPlan;
        private Ufida.T.EAP.QueryExt.Interface.ISearchService searchSvr;
        private Ufida.T.EAP.WebControls.Grid.TongGrid tongGrid;
        private HtmlGenericControl btnUp;
        private HtmlGenericControl btnDown;
        private HtmlGenericControl btnTop;
        private HtmlGenericControl btnBottom;

        /// <summary>
        /// Resolved lazily from the service factory on first access and then reused for the life of
        /// this control instance; it is null if the factory result is not an ISearchService.
        /// </summary>
        protected Ufida.T.EAP.QueryExt.Interface.ISearchService SearchService
        {
            get
            {
                if (searchSvr == null)
                {
                    searchSvr = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.QueryExt.Interface.ISearchService;
                }
                return searchSvr;
            }
        }
        #endregion

        [
         Bindable(true),
         Category("查询"),
         Description("查询方案ID"),
       DefaultValue(""), PersistenceModeAttribute(PersistenceMode.Attribute),
       ]
        public string SearchPlanID
        {
            set
            {
                this.searchPlanID = value;
            }
            get
            {
                return searchPlanID;
            }
        }

        public Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo SearchPlan
        {
            set { this.searchPlan = value; }
            get { return searchPlan; }
        }

        /// <summary>
        /// DefaultValue only affects designer serialization; the backing field starts at 0 unless
        /// markup, control state or a Multi-style plan in OnLoad sets it.
        /// </summary>
        [
        Bindable(true),
        Category("查询"),
        Description("允许最大查询项个数。"),
        DefaultValue(15),PersistenceModeAttribute(PersistenceMode.Attribute),
        ]
        public int MaxItemCount
        {
            set { maxItemCount = value; }
            get { return maxItemCount; }
        }

        /// <summary>
        /// The array layout is a contract with LoadControlState: slot 0 is base state, then name,
        /// plan ID, item count and style, and both methods must change together.
        /// </summary>
        protected override object SaveControlState()
        {
            object baseState = base.SaveControlState();
            return new object[] { baseState, SearchName, SearchPlanID,MaxItemCount, SearchStyle};
        }

        protected override void LoadControlState(object savedState)
        {
            object[] state = savedState as object[];
            base.LoadControlState(state[0]);
            SearchName = state[1] as string;
            SearchPlanID = state[2] as string;
            // Direct unboxing casts, so a null or mismatched slot throws rather than falling back
            // to a default.
            MaxItemCount = (int)state[3];
            SearchStyle = (Ufida.T.EAP.QueryExt.DTO.SearchStyle)state[4];
        }


        /// <summary>
        /// Registering here is what makes ASP.NET call SaveControlState/LoadControlState, and
        /// EnsureChildControls builds the grid and buttons early so OnLoad can bind the grid and
        /// RegisterScript can read their ClientIDs.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            Page.RegisterRequiresControlState(this);
            this.EnsureChildControls();
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            // Any request without a logged-in user ID fails before the plan is touched.
            if (string.IsNullOrWhiteSpace(Ufida.T.EAP.DataStruct.Context.TPContext.Current.User?.UserID))
            {
                throw new Ufida.T.EAP.ErrorInfo.ServiceException("没有登录，无法得到当前用户信息！");
            }


            // A non-empty "planId" query value overrides any ID from markup or control state.
            if (!String.IsNullOrEmpty(System.Web.HttpContext.Current.Request.QueryString["planId"]))
            {
                this.SearchPlanID = System.Web.HttpContext.Current.Request.QueryString["planId"];
            }
            if (!String.IsNullOrEmpty(System.Web.HttpContext.Current.Request.QueryString["mc"]))
            {
                this.menuCode = System.Web.HttpContext.Current.Request.QueryString["mc"];
            }
         
            if (!string.IsNullOrEmpty(this.SearchPlanID))

            {
                // The cache lookup comes first; the service is queried only when nothing is cached
                // under the key.
                SearchPlan = _cacheHelper.GetFromCache(_cacheHelper.GetCacheKey(this.SearchPlanID)) as Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo;
                if (SearchPlan == null)
                {
                    // Tells apart two failures: an empty cache entry falls through to the service,
                    // while an entry of the wrong type throws at once.
                    if (_cacheHelper.GetFromCache(_cacheHelper.GetCacheKey(this.SearchPlanID)) == null)
                    {
                        SearchPlan = this.SearchService.GetSearchPlanInfoByID(this.SearchPlanID);
                        if (SearchPlan == null)
                        {
                            throw new ArgumentNullException("SearchPlanInfo", "Cache has no item key:" + this.SearchPlanID + ", from Ufida.T.EAP.SearchControl.SearchFilterSet.cs, Method:OnLoad().");
                        }
                    }
                    else
                    {
                        throw new ArgumentNullException("SearchPlanInfo", "Cache Item cast to SearchPlanInfo failed, from Ufida.T.EAP.SearchControl.SearchFilterSet.cs, Method:OnLoad().");
                    }
                }
                Ufida.T.EAP.Logging.LogManager.GetLogger("SearchFilterSet").Warn(string.Format("OnLoad获取缓存查询方案成功,searchPlanId:{0},cacheId:{1}", SearchPlan.ID, _cacheHelper.GetCacheKey(this.SearchPlanID)));


                // Copies plan values into fields that are saved in control state, so postbacks
                // keep them even if the cache entry has gone.
                this.searchPlanID = this.searchPlan.ID.ToString();
                this.SearchName = this.SearchPlan.SearchInfo.Name;
                this.SearchStyle = this.SearchPlan.SearchStyle;

                // Only Multi-style plans supply the item limit; for other styles MaxItemCount
                // keeps its markup or control-state value.
                if (this.SearchStyle == Ufida.T.EAP.QueryExt.DTO.SearchStyle.Multi)
                {
                    this.MaxItemCount = SearchPlan.MaxItemCount;
                }

                // The grid is filled from the plan only on the first request; postbacks do not
                // rebind it here, so user edits in the grid are not overwritten.
                if (!Page.IsPostBack && !this.DesignMode)
                {
                    this.SmartGridBind(this.tongGrid, SearchPlan);
                }
            }

            // Registers the shared common script that the client-side SearchFilterSet code is
            // loaded alongside.
            this.Page.ClientScript.RegisterClientScriptInclude("v.s.CommonJS.js", Utility.getHtcJSurl("CommonJS.js"));
            base.OnLoad(e);
        }

        /// <summary>
        /// Writes the script that creates the client object under window[ClientID]; the move
        /// buttons' onclick handlers call MoveClickHandler on this object, so without it they do
        /// nothing.
        /// </summary>
        void RegisterScript(HtmlTextWriter writer)
        {
            // With no plan loaded (no ID given, or design mode), no client object is written.
            if (this.SearchPlan == null)
            {
                return;
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("window['" + this.ClientID + "'] = new SearchFilterSet('" + this.ClientID + "');");
            sb.Append("window['" + this.ClientID + "'].DomElement = document.getElementById('" + this.ClientID + "');");
            sb.Append("window['" + this.ClientID + "'].GridDom = document.getElementById('" + this.tongGrid.ClientID + "');");
            sb.Append("window['" + this.ClientID + "'].MaxItemCount = " + this.MaxItemCount.ToString() + ";");
            sb.Append("window['" + this.ClientID + "'].SearchStyle = '" + SearchStyle.ToString() + "';");
            // The name and plan ID are JavaScript-encoded because they come from plan data and the
            // query string and are placed inside quoted script literals.
            sb.Append("window['" + this.ClientID + "'].SearchName = '" + HttpUtility.JavaScriptStringEncode(this.SearchName) + "';");
            sb.Append("window['" + this.ClientID + "'].SearchPlanId = '" + HttpUtility.JavaScriptStringEncode(this.SearchPlanID) + "';");
            sb.Append("window['" + this.ClientID + "'].BtnMoveUp = document.getElementById('" + this.btnUp.ClientID + "');");
            sb.Append("window['" + this.ClientID + "'].BtnMoveDown = document.getElementById('" + this.btnDown.ClientID + "');");
            sb.Append("window['" + this.ClientID + "'].Init();");
            writer.Write("<script type=\"text/javascript\">" + sb.ToString() + "</script>");
        }

        /// <summary>
        /// The script is written after the base render so the div, grid and buttons are already in
        /// the document when getElementById runs.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            RegisterScript(writer);
        }
        protected override void RenderContents(HtmlTextWriter writer)
        {
            // The designer gets a fixed mock-up because CreateChildControls builds no children in
            // design mode.
            if (this.DesignMode)
            {
                RenderContentsForDesignMode(writer);
            }
            else
            {
                base.RenderContents(writer);
            }

        }

        /// <summary>
        /// Static markup with three sample checkboxes and up/down buttons, used only as a preview
        /// in the designer.
        /// </summary>
        private void RenderContentsForDesignMode(HtmlTextWriter writer)
        {
            string html = String.Empty;
            html = @"<table style='width:100%; height:160px;'><tr>
                <td align='left' style='overflow:hidden; height:100%;'>
                    查询项1&nbsp;<input id='Checkbox1' type='checkbox' /><br/>
                    查询项2&nbsp;<input id='Checkbox2' type='checkbox' /><br/>
                    查询项3&nbsp;<input id='Checkbox3' type='checkbox' /><br/>
                </td>
                 <td align='left' style='width:60px;padding-left:4px' >
                   <input type='button' name='btUP' value='上移' id='btUP' style='border-width: 0px;'/>
                  <br>
                   <input type='button' name='btDOWN' value='下移' id='btDOWN'  style='border-width: 0px;' /></td>
                 </tr></table>";
            writer.Write(html);
        }

        /// <summary>
        /// Skipped in design mode, so tongGrid and the buttons stay null there and SelectedItemSet
        /// returns null.
        /// </summary>
        protected override void CreateChildControls()
        {
            if (!this.DesignMode)
            {
                this.CreateChildControlsHierarchy();
            }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }

        /// <summary>
        /// Rebuilds the user's choices from the grid rows in row order; it returns null when the
        /// grid is missing or its DataSource is not a DataTable.
        /// </summary>
        public IList<Ufida.T.EAP.QueryExt.DTO.SimpleSearchItem> SelectedItemSet
        {
            get
            {
                if (this.tongGrid == null)
                    return null;

                DataTable table = this.tongGrid.DataSource as DataTable;
                if (table == null)
                    return null;

                Ufida.T.EAP.QueryExt.DTO.SimpleSearchItemCollection coll = new Ufida.T.EAP.QueryExt.DTO.SimpleSearchItemCollection();
                int iOrderNum = 1;
                foreach (DataRow row in table.Rows)
                {
                    // Rows with an empty ItemID are skipped; other rows need a bool in Visible and
                    // an integer string in OrderNum, or the cast and int.Parse throw.
                    if (row["ItemID"] != null && !string.IsNullOrEmpty(row["ItemID"].ToString()))
                    {
                        Ufida.T.EAP.QueryExt.DTO.SimpleSearchItem item = new Ufida.T.EAP.QueryExt.DTO.SimpleSearchItem();
                        item.ItemID = row["ItemID"].ToString();
                        item.FieldTitle = row["FieldTitle"].ToString();
                        item.Visible = (bool)row["Visible"];
                        item.OrderNum = int.Parse(row["OrderNum"].ToString());
                        coll.Add(item);
                        iOrderNum += 1;
                    }
                }

                return coll;
            }
        }
        /// <summary>
        /// Caches the selected item set under a fresh GUID, then emits a startup script that
        /// returns that GUID as FilterSetId through window.returnValue and closes the dialog, so
        /// the opener can fetch the set from the cache by that key.
        /// </summary>
        public void CloseFilterSetWindowAndRefresh()
        {
            Guid guid = Guid.NewGuid();
            string key = guid.ToString();
			_cacheHelper.SetToCache(key,this.SelectedItemSet);

            // The fixed script key means this script is registered at most once per page.
            this.Page.ClientScript.RegisterStartupScript(GetType(), "CloseFilterSetWindowAndRefresh", "var ret = new Object();ret.FilterSetId='" + guid.ToString() + "';window.returnValue=ret; window.close();", true);

        }

        /// <summary>
        /// Returns the "Skin" value stored in the session, or a fixed default name when that value
        /// is empty or the control is in design mode.
        /// </summary>
        private string Skin
        {
            get
            {
                if (!this.DesignMode)
                {
                    string skin = Ufida.T.EAP.DataStruct.Context.TPContext.Current.Session["Skin"] as string;

                    if (!string.IsNullOrEmpty(skin))
                    {
                        return skin;
                    }
                    else
                    {
                        return "Ufida";
                    }
                }
                else
                {
                    return "Ufida";
                }
            }
        }

        #region Interface Method
        /// <summary>
        /// Rebinds the grid to the system default plan for the same search name, style and menu
        /// code; SearchPlan itself is left as it was, so only the grid shows the defaults until the
        /// user saves.
        /// </summary>
        public void LoadDefaultSet()
        {
            if (this.SearchPlan == null)
                return;
            Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo targetPlan = this.SearchService.GetSystemDefaultSearchPlan(this.SearchPlan.SearchInfo.Name, SearchPlan.SearchStyle, menuCode);
            if (targetPlan == null)
            {
                // The alert is keyed by ClientID, so it is registered once per control per
                // request.
                this.Page.ClientScript.RegisterStartupScript(GetType(), this.ClientID, ";alert('系统默认查询方案不存在。');", true);
                return;
            }
            this.SmartGridBind(this.tongGrid, targetPlan);
        }
        #endregion

        #region private method
        /// <summary>
        /// Builds one table row: the left cell holds the grid and the right 100px cell stacks the
        /// four move buttons, separated by 8px spacer divs.
        /// </summary>
        private void CreateChildControlsHierarchy()
        {
            Ufida.T.EAP.WebControls.Grid.TongGrid grid = CreateGrid();
            this.tongGrid = grid;

            Lanmeria.EAP.TSystem.Web.UI.WebControls.Table t = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Table();
            t.Style.Add(HtmlTextWriterStyle.Height, "100%");
            t.Style.Add(HtmlTextWriterStyle.Width, "100%");

            Lanmeria.EAP.TSystem.Web.UI.WebControls.TableRow r = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TableRow();
            Lanmeria.EAP.TSystem.Web.UI.WebControls.TableCell c = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TableCell();
            c.Attributes["align"] = "left";
            c.Style.Add(HtmlTextWriterStyle.Height, "100%");
            c.Style.Add(HtmlTextWriterStyle.Overflow, "hidden");
            c.Controls.Add(grid);
            r.Cells.Add(c);

            c = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TableCell();
            c.Attributes["align"] = "left";
            c.Style.Add(HtmlTextWriterStyle.Width, "100px");

            // Image-type inputs submit the form by default, so each onclick ends with "return
            // false" after calling the client handler; the mouse events swap between the normal
            // and hover images.
            this.btnTop = new HtmlGenericControl("input");
            btnTop.Attributes["type"] = "image";
            btnTop.Attributes["name"] = "btnTop";
            btnTop.Attributes["title"] = "置顶";
            btnTop.Attributes["onmouseover"] = "this.src='" + this.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/top-hover.png") + "'";
            btnTop.Attributes["onmouseout"] = "this.src='" + this.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/top-normal.png") + "'";
            btnTop.Attributes["onmousedown"] = "this.src='" + this.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/top-hover.png") + "'";
            btnTop.Style.Add(HtmlTextWriterStyle.BorderWidth, "0px");
            btnTop.Attributes["src"] = this.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/top-normal.png");
            // Builds the call from the ClientID so it reaches the object that RegisterScript
            // creates under window[ClientID].
            btnTop.Attributes["onclick"] = "window['" + this.ClientID + "'].MoveClickHandler('top');return false;";
            c.Controls.Add(this.btnTop);
            HtmlGenericControl ph = new HtmlGenericControl("div");
            ph.Style.Add(HtmlTextWriterStyle.Height, "8px");
            ph.Style.Add(HtmlTextWriterStyle.Overflow, "hidden");
            c.Controls.Add(ph);

            this.btnUp = new HtmlGenericControl("input");
            btnUp.Attributes["type"] = "image";
            btnUp.Attributes["name"] = "btnUp";
            btnUp.Attributes["title"] = "上移(Ctrl+↑)";
            btnUp.Attributes["onmouseover"] = "this.src='" + this.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/up-hover.png") + "'";
            btnUp.Attributes["onmouseout"] = "this.src='" + this.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/up-normal.png") + "'";
            btnUp.Attributes["onmousedown"] = "this.src='" + this.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/up-hover.png") + "'";
            btnUp.Style.Add(HtmlTextWriterStyle.BorderWidth, "0px");
            btnUp.Attributes["src"] = this.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/up-normal.png");
            btnUp.Attributes["onclick"] = "window['" + this.ClientID + "'].MoveClickHandler('up');return false;";
            c.Controls.Add(this.btnUp);

            ph = new HtmlGenericControl("div");
            ph.Style.Add(HtmlTextWriterStyle.Height, "8px");
            ph.Style.Add(HtmlTextWriterStyle.Overflow, "hidden");
            c.Controls.Add(ph);
            this.btnDown = new HtmlGenericControl("input");
            btnDown.Attributes["type"] = "image";
            btnDown.Attributes["name"] = "btnDown";
            btnDown.Attributes["title"] = "下移(Ctrl+↓)";
            btnDown.Attributes["onmouseover"] = "this.src='" + this.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/down-hover.png") + "'";
            btnDown.Attributes["onmouseout"] = "this.src='" + this.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/down-normal.png") + "'";
            btnDown.Attributes["onmousedown"] = "this.src='" + this.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/down-hover.png") + "'";
            btnDown.Style.Add(HtmlTextWriterStyle.BorderWidth, "0px");
            btnDown.Attributes["src"] = this.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/down-normal.png");
            btnDown.Attributes["onclick"] = "window['" + this.ClientID + "'].MoveClickHandler('down');return false;";
            c.Controls.Add(this.btnDown);

            ph = new HtmlGenericControl("div");
            ph.Style.Add(HtmlTextWriterStyle.Height, "8px");
            ph.Style.Add(HtmlTextWriterStyle.Overflow, "hidden");
            c.Controls.Add(ph);

            this.btnBottom = new HtmlGenericControl("input");
            btnBottom.Attributes["type"] = "image";
            btnBottom.Attributes["name"] = "btnBottom";
            btnBottom.Attributes["title"] = "置底";
            btnBottom.Attributes["onmouseover"] = "this.src='" + this.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/bottom-hover.png") + "'";
            btnBottom.Attributes["onmouseout"] = "this.src='" + this.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/bottom-normal.png") + "'";
            btnBottom.Attributes["onmousedown"] = "this.src='" + this.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/bottom-hover.png") + "'";
            btnBottom.Style.Add(HtmlTextWriterStyle.BorderWidth, "0px");
            btnBottom.Attributes["src"] = this.ResolveUrl("~/UFControls/Ufida/images/RefControlImages/bottom-normal.png");
            btnBottom.Attributes["onclick"] = "window['" + this.ClientID + "'].MoveClickHandler('bottom');return false;";
            c.Controls.Add(this.btnBottom);

            r.Cells.Add(c);
            t.Rows.Add(r);
            this.Controls.Add(t);
        }


        /// <summary>
        /// Builds the grid rows from every item of the plan's search, then overlays the plan's
        /// choices: plan items become visible and take the plan's order number.
        /// </summary>
        private void SmartGridBind(Ufida.T.EAP.WebControls.Grid.TongGrid grid, Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo targetPlan)
        {
            // The service is resolved again here rather than through SearchService, and it is
            // fetched before the null check on targetPlan.
            Ufida.T.EAP.QueryExt.Interface.ISearchService svr = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.QueryExt.Interface.ISearchService;
            if (targetPlan == null)
                return;

            Ufida.T.EAP.QueryExt.DTO.SearchItemCollection items = svr.GetSearchItemListBySearchID(targetPlan.SearchInfo.ID.ToString(), menuCode);
            Ufida.T.EAP.QueryExt.DTO.SimpleSearchItemCollection rawItemSet = new Ufida.T.EAP.QueryExt.DTO.SimpleSearchItemCollection();
            foreach (Ufida.T.EAP.QueryExt.DTO.SearchItem item in items)
            {
                // Only non-system items that allow filter searching are offered; they start
                // hidden, with their default order number.
                if (!item.IsSystem && item.CanFilterSearch)
                {
                    Ufida.T.EAP.QueryExt.DTO.SimpleSearchItem newItem = new Ufida.T.EAP.QueryExt.DTO.SimpleSearchItem();
                    newItem.ItemID = item.ID.ToString();
                    newItem.FieldTitle = item.FieldTitle;
                    newItem.FilterReadOnly = item.CtrlInfo.FilterReadOnly;
                    newItem.OrderNum = item.OrderNum;
                    newItem.Visible = false;
                    newItem.RepelGroup = item.RepelGroup;
                    rawItemSet.Add(newItem);
                }
            }

            // Plan items with no match in the offered set (system or non-filterable items) are
            // ignored.
            foreach (Ufida.T.EAP.QueryExt.DTO.SearchPlanItem selItem in targetPlan.SearchPlanItems)
            {
                Ufida.T.EAP.QueryExt.DTO.SimpleSearchItem rawItem = rawItemSet[selItem.SearchItem.ID.ToString()];
                if (rawItem != null)
                {
                    // Swaps order numbers with the item that already holds the target number, so
                    // no two items share a number. Example: A=1, B=2, C=3, and the plan puts C at
                    // 1; A is found at 1 and gets 3, C gets 1, and the sorted order is C, B, A.
                    if (rawItem.OrderNum != selItem.OrderNum)
                    {
                        Ufida.T.EAP.QueryExt.DTO.SimpleSearchItem substSimpleItem = rawItemSet.FindByOrderNum(selItem.OrderNum);
                        if (substSimpleItem != null)
                            substSimpleItem.OrderNum = rawItem.OrderNum;
                        rawItem.OrderNum = selItem.OrderNum;
                    }
                    rawItem.Visible = true;
                }
            }

            // Sorts by order number, breaking ties by field title, so the grid starts in display
            // order; SelectedItemSet later reads the rows in this same order.
            rawItemSet.Sort(new Comparison<Ufida.T.EAP.QueryExt.DTO.SimpleSearchItem>(delegate (Ufida.T.EAP.QueryExt.DTO.SimpleSearchItem x, Ufida.T.EAP.QueryExt.DTO.SimpleSearchItem y)
            {
                if (x.OrderNum == y.OrderNum)
                {
                    return x.FieldTitle.CompareTo(y.FieldTitle);
                }
                else
                {
                    return x.OrderNum.CompareTo(y.OrderNum);
                }
            }));

            grid.DataSource = rawItemSet;
            grid.DataBind();
        }
        /// <summary>
        /// Linear search comparing each item's ID text to id with a case-insensitive compare; it
        /// returns the first match, or null if none matches.
        /// </summary>
        private Ufida.T.EAP.QueryExt.DTO.SearchItem findSeachItemById(System.Collections.Generic.IList<Ufida.T.EAP.QueryExt.DTO.SearchItem> list, string id)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].ID.ToString().Equals(id, StringComparison.CurrentCultureIgnoreCase))
                    return list[i];
            }

            return null;
        }
        /// <summary>
        /// The column field names (ItemID, FilterReadOnly, FieldTitle, RepelGroup, Visible,
        /// OrderNum) match SimpleSearchItem's properties and the row fields SelectedItemSet reads,
        /// so a rename must change all three places together.
        /// </summary>
        private Ufida.T.EAP.WebControls.Grid.TongGrid CreateGrid()
        {
            Ufida.T.EAP.WebControls.Grid.TongGrid grid = new Ufida.T.EAP.WebControls.Grid.TongGrid();
            // The height follows the control's own Height; the width is fixed at 370px to fit
            // beside the 100px button cell.
            grid.Height = this.Height;
            grid.Width = Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit.Pixel(370);
            grid.ActiveCellColor = Color.LightSteelBlue;
            grid.CurrentRowIndex = -1;
            grid.FillMargins = false;
            grid.FrozenAlternatingCellStyleName = "frozenCellStyle";
            grid.FrozenAlternatingRowStyleName = "frozenRowStyle";
            grid.FrozenCellStyleName = "frozenCellStyle";
            grid.FrozenRowStyleName = "FrozenRowStyleName";
            grid.StatusBarVisible = false;
            grid.ReadOnly = false;
            grid.BorderStyle = Lanmeria.EAP.TSystem.Web.UI.WebControls.BorderStyle.NotSet;
            grid.AutoKeepDtoState = true;
            grid.IsRenderDefaultRow = false;

            Ufida.T.EAP.WebControls.Grid.TextBoxColumn itemIdColumn = new Ufida.T.EAP.WebControls.Grid.TextBoxColumn("ItemID", "ID");
            itemIdColumn.ReadOnly = true;
            itemIdColumn.HorizontalAlign = Lanmeria.EAP.TSystem.Web.UI.WebControls.HorizontalAlign.Center;
            itemIdColumn.Width = Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit.Pixel(30);
            itemIdColumn.Visible = false;
            grid.Columns.Add(itemIdColumn);

            // Hidden, but kept in the grid so each row's read-only filter flag stays with the row
            // on the client.
            Ufida.T.EAP.WebControls.Grid.TongColumn filterReadColumn = new Ufida.T.EAP.WebControls.Grid.TongColumn("FilterReadOnly", "过滤条件是否是只读");
            filterReadColumn.ReadOnly = false;
            filterReadColumn.Visible = false;
            grid.Columns.Add(filterReadColumn);

            Ufida.T.EAP.WebControls.Grid.TextBoxColumn fieldTitleColumn = new Ufida.T.EAP.WebControls.Grid.TextBoxColumn("FieldTitle", "条件名称");
            fieldTitleColumn.ReadOnly = true;
            fieldTitleColumn.Width = Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit.Pixel(130);
            grid.Columns.Add(fieldTitleColumn);

            Ufida.T.EAP.WebControls.Grid.TextBoxColumn repelGroupColumn = new Ufida.T.EAP.WebControls.Grid.TextBoxColumn("RepelGroup", "分组");
            repelGroupColumn.ReadOnly = true;
            repelGroupColumn.Visible = false;
            grid.Columns.Add(repelGroupColumn);

            // The Visible checkbox and the hidden OrderNum column are the only editable fields:
            // the user ticks items, and reordering changes OrderNum on the client.
            Ufida.T.EAP.WebControls.Grid.CheckBoxColumn visibleColumn = new Ufida.T.EAP.WebControls.Grid.CheckBoxColumn("Visible", "是否显示");
            visibleColumn.ReadOnly = false;
            visibleColumn.Width = Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit.Pixel(60);
            grid.Columns.Add(visibleColumn);

            Ufida.T.EAP.WebControls.Grid.TextBoxColumn orderNumColumn = new Ufida.T.EAP.WebControls.Grid.TextBoxColumn("OrderNum", "显示顺序");
            orderNumColumn.ReadOnly = false;
            orderNumColumn.Visible = false;
            orderNumColumn.HorizontalAlign = Lanmeria.EAP.TSystem.Web.UI.WebControls.HorizontalAlign.Center;
            orderNumColumn.Width = Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit.Pixel(80);
            grid.Columns.Add(orderNumColumn);

            // The grid events call client functions whose names are built by adding a fixed suffix
            // to this control's ClientID, so each instance on a page gets its own handlers.
            grid.OnValueChange = this.ClientID + "_OnValueChange";
            grid.RowHeaderVisible = true;
            grid.ShowPopToolBar = false;
            grid.AfterLoadGrid = this.ClientID + "_AfterLoadGrid";
            grid.OnEnterRow = this.ClientID + "_OnEnterRowHandler";
            return grid;
        }
        #endregion

    }

}
