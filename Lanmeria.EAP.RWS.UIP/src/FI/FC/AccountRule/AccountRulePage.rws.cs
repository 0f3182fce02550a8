/*
 * Defines the account rule page, which adds one full-height div as the grid container and leaves
 * the rest to the base FC view. CollectControls looks up two names by ID for the base view.
 * CreateController builds one AccountRuleController on first use and reuses it afterwards.
 */
using System.Collections.Generic;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using CAP.Base.BPD;
using Lanmeria.EAP.RWS.Base;
using Ufida.T.SM.ComParam.UIP;
using Ufida.T.SM.UIP;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.Web.Base;
using Ufida.T.SM.General.UIP;

namespace Lanmeria.EAP.RWS.UIP.FI.FC.AccountRule
{
    public class AccountRulePage : Ufida.T.SM.FC.UIP.FCView
    {
        readonly HtmlGenericControl gridContainer = new HtmlGenericControl("div")
        {
            ID = "gridContainer"
        };

        protected override void Page_PreLoad()
        {
            // position:relative with height:100% makes the div take its parent's full height and
            // gives any absolutely positioned children a reference box.
            gridContainer.AddStyle("position:relative;height:100%");
            this.AddControls(this.gridContainer);

        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            Dictionary<string, Control> controlsDic = new Dictionary<string, Control>();
            List<string> controlList = new List<string>();
            controlList.Add("cbCategory");
            controlList.Add("gridContainer");
            // Each name is resolved through FindControl, and whatever it returns is stored under
            // that name.
            foreach (string controlName in controlList)
            {
                controlsDic.Add(controlName, this.FindControl(controlName));
            }
            return controlsDic;
        }



        IController controller;
        protected override IController CreateController()
        {
            if (controller == null)
            {
                controller = new Ufida.T.SM.FC.UIP.AccountRuleController();
            }
            return controller;
        }
    }
}
