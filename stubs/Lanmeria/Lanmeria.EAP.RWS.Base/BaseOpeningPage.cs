// Stand-in for Lanmeria.EAP.RWS.Base.BaseOpeningPage, which no part holds: written from its callers.
using System;

namespace Lanmeria.EAP.RWS.Base
{
    public class BaseOpeningPage
    {
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton BtnOpening1 { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton BtnOpening2 { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton BtnOpening3 { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton BtnOpening4 { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton BtnOpening5 { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton BtnOpening6 { get; set; }

        protected virtual void Page_PreLoad()
        {
            throw new NotImplementedException();
        }

        protected virtual void CollectControls()
        {
            throw new NotImplementedException();
        }

        public void AddControls(global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton btnopening1)
        {
            throw new NotImplementedException();
        }
    }
}
