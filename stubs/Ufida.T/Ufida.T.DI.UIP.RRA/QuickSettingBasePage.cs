// Stand-in for Ufida.T.DI.UIP.RRA.QuickSettingBasePage, which no part holds: written from its callers.
using System;

namespace Ufida.T.DI.UIP.RRA
{
    public class QuickSettingBasePage
    {
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblTipTitle { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlForm form1 { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnOK { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnCancle { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlGenericControl voucherContainer { get; set; }

        protected virtual void Page_PreLoad()
        {
            throw new NotImplementedException();
        }

        protected virtual void Page_LoadComplete(global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            throw new NotImplementedException();
        }

        protected virtual void RegesiterControl()
        {
            throw new NotImplementedException();
        }

        public void AddControls(object form1)
        {
            throw new NotImplementedException();
        }
    }
}
