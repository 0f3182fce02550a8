/*
 * Builds the replenishment list page for the "RRAView" view: a header placeholder, a title label,
 * two grid containers, a footer for each grid and a list footer. Page_PreLoad styles the two grid
 * containers and adds all seven controls in top-to-bottom order. CollectControls maps every
 * control to a key, where the grid footer and the title use keys that differ from their IDs.
 */
using System.Collections.Generic;
using Lanmeria.EAP.WebController.Consts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.EAP.UIP.Base;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.BAP.Msg;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.EAP.Util.Log;
using Ufida.T.BAP.Web.Base;
using Ufida.T.EAP.WebControls;
using Ufida.T.Enums;
using Ufida.T.EAP.WebUtil;

namespace Lanmeria.EAP.RWS.UIP.DR.Distributor.RRA
{
    public class RRATable : TongPage
    {
        private readonly PlaceHolder listHeader = new PlaceHolder { ID = "listHeader" };
        private readonly Label titleText = new Label { ID = "titleText" };
        private readonly HtmlGenericControl gridContainer = new HtmlGenericControl("div") { ID = "gridContainer" };
        private readonly HtmlGenericControl grid2Container = new HtmlGenericControl("div") { ID = "grid2Container" };
        private readonly PlaceHolder gridFooter = new PlaceHolder { ID = "gridFooter" };
        private readonly PlaceHolder grid2Footer = new PlaceHolder() { ID = "grid2Footer" };
        private readonly PlaceHolder listFooter = new PlaceHolder { ID = "listFooter" };

        protected override void Page_PreLoad()
        {
            // Controls are added in this order: header, title, main grid, second grid, the two
            // grid footers, then the list footer.
            this.AddControls(listHeader);
            this.AddControls(titleText);

            // The main grid container fills the full width at a fixed 600px height.
            gridContainer.AddStyle("height: 600px; width: 100%; overflow: no-display");
            this.AddControls(gridContainer);

            // The second grid container is only 10px high, with a 10px gap below it.
            grid2Container.AddStyle("margin-bottom: 10px; height: 10px; width: 100%; overflow: no-display");
            this.AddControls(grid2Container);

            this.AddControls(gridFooter);
            this.AddControls(grid2Footer);
            this.AddControls(listFooter);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            // gridFooter is exposed as "grid-footer" and titleText as "title", so a lookup by the
            // control ID alone would not find these two.
            return new Dictionary<string, Control> {
                { "gridContainer", gridContainer },
                { "listHeader", listHeader },
                { "listFooter", listFooter },
                { "grid2Container", grid2Container },
                { "grid-footer", gridFooter },
                { "grid2Footer", grid2Footer },
                { "title", titleText }
            };
        }

        protected override string ViewName
        {
            get { return "RRAView"; }
        }
    }
}
