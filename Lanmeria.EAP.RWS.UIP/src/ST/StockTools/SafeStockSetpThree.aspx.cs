/*
 * Defines the third safe-stock navigator step, which holds one full-width div for the calculation
 * formula, shifted 90px left and exposed by name through CollectControls.
 */
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.BAP.Web.Navigator;

namespace Lanmeria.EAP.RWS.UIP.ST.StockTools
{
    public class SafeStockSetpThree : NavigatorStepPage
    {
        private readonly HtmlGenericControl divCalculationFormula = new HtmlGenericControl("div") { ID = "divCalculationFormula" };

        protected override void Page_PreLoad()
        {
            // The negative left offset and absolute positioning pull the div 90px left of where it
            // would normally sit.
            divCalculationFormula.AddStyle("border: 0px solid gray; width:100%; position:absolute;left:-90px;");
            this.AddControls(divCalculationFormula);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override System.Collections.Generic.Dictionary<string, Control> CollectControls()
        {
            return new System.Collections.Generic.Dictionary<string, Control>() { { "divCalculationFormula", this.divCalculationFormula } };
        }
    }
}
