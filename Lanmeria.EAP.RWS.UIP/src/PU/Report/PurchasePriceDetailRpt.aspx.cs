/*
 * Builds a report page with a two-column simple search, search and filter-setting buttons, two
 * grids with header and footer placeholders, and two hidden fields. Page_PreLoad adds the controls
 * to the page, and CollectControls hands the same instances to the view "queryPriceListView" under
 * its own keys. After loading, Page_LoadComplete checks whether a client script named "chaxun" is
 * registered. If it is, the page drops the results of the search and grid controls from the
 * response and sets the search container's display value to "none"; otherwise the value is
 * "block". It then adds one replace-text result carrying that value in both cases.
 */
using System.Web;
using System.Collections.Generic;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.Security.Extensions;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.UIP.Util;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.BAP.Web.Base;
using Ufida.T.EAP.SearchControl;
using Ufida.T.EAP.SystemObject.SearchPlan;
using Ufida.T.EAP.Voucher.WebComponent;
using Ufida.T.EAP.Voucher.WebComponent.Model;

namespace Lanmeria.EAP.RWS.UIP.PU.Report
{
    public class PurchasePriceDetailRpt : TongPage
    {
        /// <summary>
        /// The height style is applied to searchContainer1 before the container is added. Every
        /// control added here is the same readonly instance that CollectControls returns, so
        /// settings made on either path reach the same object.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(selectId);
            AddControls(selectRowId);
            this.searchContainer1.AddStyle("height:100px;");
            AddControls(searchContainer1);
            AddControls(SimpleSearchControl1);
            AddControls(btnSearch);
            AddControls(btnFilterSet);
            AddControls(gridHeader);
            AddControls(grid);
            AddControls(gridBottom);
            AddControls(grid2);
        }



        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
            // FindIndex returns -1 when no registered script has that name, so the filtering
            // branch runs only if at least one script named "chaxun" is present.
            if (this.Page.ClientScript.Scripts.FindIndex(X => X.Name == "chaxun") > -1) {
                List<Lanmeria.EAP.RWS.Base.Results.IControlResult> tmp = new List<Lanmeria.EAP.RWS.Base.Results.IControlResult>();
                // The kept results go into a new list that is assigned afterwards, so
                // context.Results is never changed while this foreach walks it.
                foreach (var item in context.Results) {
                    // Results whose Id matches any of the nine listed ids are dropped. All others,
                    // such as the hidden fields selectId and selectRowId, pass through in their
                    // original order.
                    if (item.Id != "grid" && item.Id != "grid2" && item.Id != "gridHeader" && item.Id != "gridBottom" && item.Id != "toolbarContainer" && item.Id != "SimpleSearchControl1" && item.Id != "searchContainer1" && item.Id != "btnSearch" && item.Id != "btnFilterSet")
                    {
                        tmp.Add(item);
                    }
                }
                // This field starts as "none" and is reassigned on every load completion, so its
                // value always reflects the branch taken for the current request.
                searchContainerVisible = "none";

                context.Results =tmp;
            }
            else
            {
                searchContainerVisible = "block";
            }
            // This result is added after any filtering, so it survives in both branches. Its Text
            // is either "none" or "block".
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[] { new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "searchContainerVisible", Text = searchContainerVisible } });
        }

        readonly HiddenField selectId = new HiddenField { ID = "selectId" };
        readonly HiddenField selectRowId = new HiddenField { ID = "selectRowId" };
        readonly HtmlGenericControl searchContainer1 = new HtmlGenericControl("div") { ID = "searchContainer1" };
        /// <summary>
        /// The search control lays out caption-and-control pairs in two columns, with 60px titles
        /// and 260px inputs inside a 66px-high control.
        /// </summary>
        readonly SimpleSearchControl SimpleSearchControl1 = new SimpleSearchControl { IsAutoValidation = true, IsFilterSetByGET = true, SearchStyle = Ufida.T.EAP.QueryExt.DTO.SearchStyle.FixedAndOpen, LayoutColumns = 2, LayoutStyle = Ufida.T.EAP.QueryExt.DTO.ItemLayoutStyle.CaptionAndControl, ControlWidth = new Unit("260px"), TitleWidth = new Unit("60px"), ID = "SimpleSearchControl1", Height = new Unit("66px") };
        /// <summary>
        /// Each button's client click returns the result of $T.ServerExecute, passing
        /// 'SimpleSearch' here and 'FilterSet' for btnFilterSet.
        /// </summary>
        readonly Button btnSearch = new Button { ID = "btnSearch", Text = "查询", CssClass = "btn_normal", OnClientClick = "return $T.ServerExecute('SimpleSearch');", TabIndex = 100 };
        readonly Button btnFilterSet = new Button { ID = "btnFilterSet", Text = "滤设", CssClass = "btn_normal", OnClientClick = "return $T.ServerExecute('FilterSet');", TabIndex = 0 };
        readonly PlaceHolder gridHeader = new PlaceHolder { ID = "gridHeader" };
        readonly TongGrid grid = new TongGrid { ID = "grid", Height = new Unit("100%") };
        readonly PlaceHolder gridBottom = new PlaceHolder { ID = "gridBottom" };
        readonly TongGrid grid2 = new TongGrid { ID = "grid2", Height = new Unit("100%") };
        private string searchContainerVisible = "none";

        protected override string ViewName
        {
            get
            {
                return "queryPriceListView";
            }
        }

        /// <summary>
        /// The dictionary keys differ from the control IDs: for example, searchContainer1 is keyed
        /// "searchContainer" and gridBottom is keyed "grid-footer". Dictionary.Add throws on a
        /// repeated key, so each key here must stay unique.
        /// </summary>
        protected override Dictionary<string, Control> CollectControls()
        {
            Dictionary<string, Control> controls = new Dictionary<string, Control>();
            // PagePreConditionManager is registered for AjaxPro every time the controls are
            // collected.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(Ufida.T.UIP.Util.PagePreConditionManager));
            controls.Add("grid", grid);
            controls.Add("grid2", grid2);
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
    }
}
