/*
 * Lays out a grid page with a header and footer area around the grid and two hidden selection
 * fields, then hands these controls to the base page by key. Page_PreLoad adds the five controls.
 * CollectControls exposes them under the keys that the view named by ViewName expects. The
 * load-complete hook only defers to the base class.
 */
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.BAP.Web.Base;
using Ufida.T.EAP.WebControls.Grid;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI;
using System.Collections.Generic;

namespace Lanmeria.EAP.RWS.UIP.DR.Retail.BranchStrikeBalance
{
    public class BranchStrikeBalance : TongPage
    {
        private readonly PlaceHolder gridHeader = new PlaceHolder()
        {
            ID = "gridHeader"
        };
        /// <summary>
        /// The grid starts with zero height, and nothing in this class resizes it.
        /// </summary>
        private readonly TongGrid grid = new TongGrid()
        {
            ID = "grid",
            Height = new Unit("0")
        };

        private readonly PlaceHolder gridBottom = new PlaceHolder()
        {
            ID = "gridBottom"
        };
        private readonly HiddenField selectId = new HiddenField()
        {
            ID = "selectId"
        };

        private readonly HiddenField selectRowId = new HiddenField()
        {
            ID = "selectRowId"
        };

        protected override void Page_PreLoad()
        {
            this.AddControls(selectId);
            this.AddControls(selectRowId);
            this.AddControls(gridHeader);
            this.AddControls(grid);
            this.AddControls(gridBottom);
        }
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            // These keys differ from the control IDs: the placeholders are looked up as
            // grid-header and grid-footer, and the hidden fields carry a hidden- prefix.
            return new Dictionary<string, Control>() {
                    {"grid", this.grid},
                    {"grid-footer", this.gridBottom},
                    {"grid-header", this.gridHeader},
                    {"hidden-selectId", this.selectId},
                    {"hidden-selectRowId", this.selectRowId}
                };
        }

        protected override string ViewName
        {
            get { return "queryCustomerListView"; }
        }
    }
}
