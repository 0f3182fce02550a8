/*
 * Builds a result page holding one styled grid container, added in Page_PreLoad and exposed under
 * the key "gridContainer" for the "RRAView" view, which the option and table pages also name.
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

namespace Lanmeria.EAP.RWS.UIP.DR.Distributor.RRA
{
    public class RRAResultTable : TongPage
    {
        private readonly HtmlGenericControl gridContainer = new HtmlGenericControl("div") { ID = "gridContainer" };
        protected override void Page_PreLoad()
        {
            // The container gets a fixed 600px height and a 30px top gap before it is added.
            gridContainer.AddStyle("height:600px; margin-top:30px");
            this.AddControls(gridContainer);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            // The map has a single entry, so this is the only control the view can reach through
            // it.
            return new Dictionary<string, Control> {
                { "gridContainer", gridContainer }
            };
        }

        protected override string ViewName
        {
            get { return "RRAView"; }
        }
    }
}
