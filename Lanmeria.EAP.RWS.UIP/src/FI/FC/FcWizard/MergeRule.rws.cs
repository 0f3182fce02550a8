/*
 * Defines the merge rule page: a 500px-high grid panel and OK and Cancel buttons driven by client
 * script. Page_PreLoad positions the panel and adds the three controls. CollectControls returns
 * them by ID for the base FC view. CreateController makes one MergeRuleController on first use.
 */
using System.Collections.Generic;
using Ufida.T.BAP.Web.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using CAP.Base.BPD;
using Lanmeria.EAP.RWS.Base;
using Ufida.T.SM.UIP;
using Ufida.T.BAP.Base;
using Ufida.T.SM.General.UIP;

namespace Lanmeria.EAP.RWS.UIP.FI.FC.FcWizard
{
    public class MergeRule : Ufida.T.SM.FC.UIP.FCView
    {

        readonly Panel gridContainer = new Panel
        {
            ID = "gridContainer",
            Height = new Unit("500px")
        };

        /// <summary>
        /// The click script returns btnOk_Click's result, so that client function's return value
        /// decides whether the rest of the click handling goes on; btnCancel works the same way
        /// with btncancel_Click.
        /// </summary>
        readonly Button btnOk = new Button
        {
            ID = "btnOk",
            CssClass = "btn_normal",
            UseSubmitBehavior = false,
            OnClientClick = " return btnOk_Click();"
        };
        readonly Button btnCancel = new Button
        {
            ID = "btnCancel",
            CssClass = "btn_normal",
            UseSubmitBehavior = false,
            OnClientClick = "return btncancel_Click();"
        };
        #region IViewComponent Members
        protected override void Page_PreLoad()
        {

            // position:absolute takes the panel out of the normal flow, and width:100% sizes it
            // against its nearest positioned ancestor.
            gridContainer.AddStyle("position: absolute;width:100%;");
            this.AddControls(this.gridContainer);
            this.AddControls(this.btnOk);
            this.AddControls(this.btnCancel);


        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            Dictionary<string, Control> controlsDic = new Dictionary<string, Control>();
            List<string> controlList = new List<string>();
            controlList.Add("gridContainer");
            controlList.Add("btnOk");
            controlList.Add("btnCancel");
            // Each name must match an ID set in the field initializers, since FindControl resolves
            // them; Dictionary.Add throws on a repeated name.
            foreach (string controlName in controlList)
            {
                controlsDic.Add(controlName, this.FindControl(controlName));
            }
            return controlsDic;
        }

        IController controller;
        #endregion

        /// <summary>
        /// Creates the controller once and hands back the same instance on each later call.
        /// </summary>
        protected override IController CreateController()
        {
            if (controller == null)
            {
                controller = new MergeRuleController();
            }
            return controller;
        }
    }
}
