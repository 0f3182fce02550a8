/*
 * Defines the fourth safe-stock navigator step: an info panel and a bold 12px suggestion label,
 * added in Page_PreLoad and exposed by name through CollectControls.
 */
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Web.Navigator;

namespace Lanmeria.EAP.RWS.UIP.ST.StockTools
{
    public class SafeStockSetpFour : NavigatorStepPage
    {
        private readonly Panel panelInfo = new Panel() { ID = "panelInfo" };

        private readonly Label lblSuggestion = new Label() { ID = "lblSuggestion" };

        protected override void Page_PreLoad()
        {
            this.AddControls(panelInfo);

            // Only the label is styled here; the panel keeps default styling.
            lblSuggestion.Font.Size = new FontUnit("12px");
            lblSuggestion.Font.Bold = true;
            this.AddControls(lblSuggestion);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override System.Collections.Generic.Dictionary<string, Control> CollectControls()
        {
            // The keys match the control IDs.
            return new System.Collections.Generic.Dictionary<string, Control>() { { "lblSuggestion", this.lblSuggestion }, { "panelInfo", this.panelInfo } };
        }
    }
}
