// Stand-in for Ufida.T.SM.FC.UIP.FCView, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SM.FC.UIP
{
    public class FCView : Ufida.T.BAP.Web.Base.TongPage
    {


        protected virtual Ufida.T.BAP.Web.Base.IController CreateController()
        {
            return null;
        }

        /// <summary>The control that the page collected under the name, else the page's control with that ID.</summary>
        public new global::Lanmeria.EAP.TSystem.Web.UI.Control FindControl(string controlName)
        {
            global::Lanmeria.EAP.TSystem.Web.UI.Control control;
            if (ViewControls != null && ViewControls.TryGetValue(controlName, out control))
            {
                return control;
            }
            System.Web.UI.Control found = base.FindControl(controlName);
            return found as global::Lanmeria.EAP.TSystem.Web.UI.Control ?? found as System.Web.UI.WebControls.WebControl ?? (global::Lanmeria.EAP.TSystem.Web.UI.Control)(found as System.Web.UI.HtmlControls.HtmlControl);
        }
    }
}
