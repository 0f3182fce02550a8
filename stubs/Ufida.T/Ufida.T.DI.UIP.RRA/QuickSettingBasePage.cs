// Stand-in for Ufida.T.DI.UIP.RRA.QuickSettingBasePage, which no part holds: written from its callers. The replenishment
// rules' quick-settings page: a page with a controller (TongPage), to which the page hands its controls
// (RegesiterControl) when they are collected; the platform's controller that would fill them isn't here.
using System;
using System.Collections.Generic;

namespace Ufida.T.DI.UIP.RRA
{
    public class QuickSettingBasePage : Ufida.T.BAP.Web.Base.TongPage
    {
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblTipTitle { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlForm form1 { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnOK { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnCancle { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl voucherContainer { get; set; }

        /// <summary>Where the page hands its controls to the base page.</summary>
        protected virtual void RegesiterControl()
        {
        }

        /// <summary>Has the page hand its controls over (the controller, which would drive them, isn't here).</summary>
        protected override Dictionary<string, global::Lanmeria.EAP.TSystem.Web.UI.Control> CollectControls()
        {
            RegesiterControl();
            return base.CollectControls();
        }
    }
}
