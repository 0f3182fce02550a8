/*
 * Defines the first step page of the safe-stock navigator: a hidden span and three larger,
 * hand-cursor labels tied to the inputs "st1" to "st3", which are exposed to the base step page by
 * name.
 */
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Web.Navigator;
using Ufida.T.EAP.QueryExt.DTO;

namespace Lanmeria.EAP.RWS.UIP.ST.StockTools
{
    public class SafeStockSetpOne : NavigatorStepPage
    {
        /// <summary>
        /// Added hidden. It is still registered under "lbExplain" in CollectControls.
        /// </summary>
        private readonly HtmlGenericControl sp = new HtmlGenericControl("span") { ID = "sp", Visible = false };

        private readonly HtmlGenericControl l1 = new HtmlGenericControl("label") { ID = "l1" };

        private readonly HtmlGenericControl l2 = new HtmlGenericControl("label") { ID = "l2" };

        private readonly HtmlGenericControl l3 = new HtmlGenericControl("label") { ID = "l3" };

        protected override void Page_PreLoad()
        {
            AddControls(this.sp);

            // The for attribute links the label to the element with id "st1", so clicking the text
            // acts on that element.
            l1.Attributes.Add("for", "st1");
            l1.AddStyle("cursor:hand;font-size:larger");
            AddControls(this.l1);

            l2.Attributes.Add("for", "st2");
            l2.AddStyle("cursor:hand;font-size:larger");
            AddControls(this.l2);

            l3.Attributes.Add("for", "st3");
            l3.AddStyle("cursor:hand;font-size:larger");
            AddControls(this.l3);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {

            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// Each key names one of the four controls that Page_PreLoad adds.
        /// </summary>
        protected override System.Collections.Generic.Dictionary<string, Control> CollectControls()
        {
            return new System.Collections.Generic.Dictionary<string, Control>() { { "lbExplain", this.sp }, { "lbUpdateSelected", this.l1 }, { "lbUpdateSearch", this.l2 }, { "lbInsertSearch", this.l3 } };
        }
    }
}
