// Stand-in for Ufida.T.MP.UIP.QuickSettingBasePage, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.UIP
{
    public class QuickSettingBasePage
    {
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField voucherContainer { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField form1 { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField lblTipTitle { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField btnOK { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField btnCancle { get; set; }

        protected virtual void Page_PreLoad()
        {
            throw new NotImplementedException();
        }

        protected virtual void OnInit(EventArgs e)
        {
            throw new NotImplementedException();
        }

        public void AddControls(global::Lanmeria.EAP.TSystem.Web.UI.WebControls.HiddenField txtLoginDate)
        {
            throw new NotImplementedException();
        }
    }
}
