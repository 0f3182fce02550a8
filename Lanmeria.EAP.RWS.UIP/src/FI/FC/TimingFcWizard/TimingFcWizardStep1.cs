/*
 * A navigator wizard step page that builds one padded, left-floated div for a grid and hands it to
 * the base class. Page_PreLoad styles the div and adds it. CollectControls returns it in a
 * dictionary under a key equal to its ID. Page_LoadComplete only defers to the base.
 */
using System.Collections.Generic;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Ufida.T.BAP.Web.Navigator;
using Ufida.T.FI.Web;

namespace Lanmeria.EAP.RWS.UIP.FI.FC.TimingFcWizard
{
    public class TimingFcWizardStep1 : NavigatorStepPage
    {
        private readonly HtmlGenericControl gridContainer = new HtmlGenericControl("div")
        {
            ID = "gridContainer"
        };

        protected override void Page_PreLoad()
        {
            #region 生成页面控制
            // The five-pixel padding is spelled out for every side, and float:left lets content
            // that follows sit beside the div.
            gridContainer.AddStyle("padding-left:5px; padding-right:5px; padding-top:5px; padding-bottom:5px; float:left;");
            AddControls(gridContainer);
            #endregion 
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override System.Collections.Generic.Dictionary<string, Control> CollectControls()
        {
            // The key is the same string as the div's ID, gridContainer.
            return new System.Collections.Generic.Dictionary<string, Control>()
                {
                    {"gridContainer", gridContainer},
                };
        }
    }
}
