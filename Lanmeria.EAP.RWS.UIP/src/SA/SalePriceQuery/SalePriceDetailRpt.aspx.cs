/*
 * Backs a sale price detail report page with a search form and two grids. The constructor creates
 * every control, Page_PreLoad adds them to the page, and CollectControls maps them to the keys the
 * view uses. Page_LoadComplete checks whether a client script named "chaxun" is registered. If it
 * is, it strips the results for the grids, placeholders, search controls, buttons and
 * "toolbarContainer" from the response and hides the search container; otherwise the container is
 * shown. Either way, the chosen CSS display value is sent as the text replacement
 * "searchContainerVisible".
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using System.Collections.Generic;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.PageModel.BasicPara;
using Ufida.T.EAP.Data.Filter;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.SearchControl;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.SA.DTO;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;

namespace Lanmeria.EAP.RWS.UIP.SA.SalePriceQuery
{
    /// <summary>
    /// 销售价格查询-明细表
    /// </summary>
    public class SalePriceDetailRpt : TongPage
    {
        #region 声明
        /// <summary>
        /// All these readonly fields are created in the constructor, so they are non-null by the
        /// time Page_PreLoad and CollectControls use them.
        /// </summary>
        private readonly HiddenField selectId;
        private readonly HiddenField selectRowId;
        private readonly HtmlGenericControl searchContainer1;

        private readonly SimpleSearchControl SimpleSearchControl1;
        private readonly Button btnSearch;
        private readonly Button btnFilterSet;

        private readonly PlaceHolder gridHeader;
        private readonly TongGrid grid;
        private readonly PlaceHolder gridBottom;
        private readonly TongGrid grid2;

        /// <summary>
        /// Holds a CSS display value. Page_LoadComplete overwrites it in both branches before
        /// sending it.
        /// </summary>
        private string searchContainerVisible = "none";
        #endregion

        protected override void Page_PreLoad()
        {
            AddControls(selectId);
            AddControls(selectRowId);
            
            searchContainer1.AddStyle("height: 100px;");
            AddControls(searchContainer1);
            AddControls(SimpleSearchControl1);
            AddControls(btnSearch);
            AddControls(btnFilterSet);
            AddControls(gridHeader);
            AddControls(grid);
            AddControls(gridBottom);
            AddControls(grid2);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
            // FindIndex returns -1 when no script has that name, which selects the else branch.
            var corectscript = this.Page.ClientScript.Scripts.FindIndex(X => X.Name == "chaxun");
            if (corectscript > -1)
            {
                var list = new List<Lanmeria.EAP.RWS.Base.Results.IControlResult>();
                foreach (var item in context.Results)
                {
                    // A result is kept only when its Id matches none of the nine listed IDs. The
                    // grids, placeholders, search control, search container and both buttons are
                    // therefore absent from the response, along with "toolbarContainer".
                    if (item.Id != grid.ID && item.Id != grid2.ID && item.Id != gridHeader.ID && item.Id != gridBottom.ID && item.Id != "toolbarContainer" && item.Id != SimpleSearchControl1.ID && item.Id != searchContainer1.ID && item.Id != btnSearch.ID && item.Id!=btnFilterSet.ID)
                    {
                        list.Add(item);
                    }
                }
                searchContainerVisible = "none";
                context.Results = list;
            }
            else
            {
                searchContainerVisible = "block";
            }

            // The replacement is added after the filtering, so it is sent in both branches.
            context.AddResults(new ReplaceTextResult
            {
                Id = "searchContainerVisible",
                Text = searchContainerVisible
            });
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            var controls = new Dictionary<string, Control>();

            //注意！禁止删除，否则无法展示报表字段格式
            Utility_RWS.RegisterTypeForAjax(typeof(Ufida.T.UIP.Util.PagePreConditionManager));
            // The two grids are keyed by their own IDs, the other controls by view names.
            // Dictionary.Add throws if two entries ever share a key.
            controls.Add(grid.ID, grid);
            controls.Add(grid2.ID, grid2);

            controls.Add("searchContainer", searchContainer1);
            controls.Add("search", SimpleSearchControl1);
            controls.Add("searchButton", btnSearch);
            controls.Add("filterSetButton", btnFilterSet);

            controls.Add("grid-footer", gridBottom);
            controls.Add("grid-header", gridHeader);
            controls.Add("hidden-selectId", selectId);
            controls.Add("hidden-selectRowId", selectRowId);
            return controls;
        }

        protected override string ViewName
        {
            get
            {
                return "queryPriceListView";
            }
        }
        public SalePriceDetailRpt()
        {
            selectId = new HiddenField
            {
                ID = "selectId"
            };
            selectRowId = new HiddenField
            {
                ID = "selectRowId"
            };

            searchContainer1 = new HtmlGenericControl("div")
            {
                ID = "searchContainer1"
            };
            // Three columns of a 215px control plus a 60px title take 3 × (215 + 60) = 825px,
            // which fits inside the 900px width.
            SimpleSearchControl1 = new SimpleSearchControl
            {
                IsFilterSetByGET = true,
                ID = "SimpleSearchControl1",
                IsAutoValidation = true,
                SearchStyle = Ufida.T.EAP.QueryExt.DTO.SearchStyle.UserDefined,
                LayoutColumns = 3,
                LayoutStyle = ItemLayoutStyle.Block,
                ControlWidth = new Unit("215px"),
                TitleWidth = new Unit("60px"),
                Width = new Unit("900px"),
                Height = new Unit("85px")
            };
                
            // The click returns the result of ServerExecute('SimpleSearch'), so a false result
            // cancels the button's default action. TabIndex 100 places it after fields with lower
            // indexes.
            btnSearch = new Button
            {
                ID = "btnSearch",
                Text = "查询",
                CssClass = "btn_normal",
                OnClientClick = "return $T.ServerExecute('SimpleSearch');",
                TabIndex=100
            };
            // The same pattern runs the 'FilterSet' command.
            btnFilterSet = new Button
            {
                ID = "btnFilterSet",
                Text = "滤设",
                CssClass = "btn_normal",
                OnClientClick = "return $T.ServerExecute('FilterSet');",
                TabIndex = 0
            };
            gridHeader = new PlaceHolder
            {
                ID = "gridHeader"
            };
            grid = new TongGrid
            {
                ID = "grid"
            };
            gridBottom = new PlaceHolder
            {
                ID = "gridBottom"
            };
            // Height 100% lets the second grid fill its container, while the first grid keeps its
            // default height.
            grid2 = new TongGrid
            {
                ID = "grid2",
                Height = new Unit("100%")
            };
        }
    }
}
