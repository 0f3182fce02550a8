// Stand-in for Lanmeria.EAP.RWS.Base.BaseOpeningPage, which no part holds: written from its callers.
using System;

namespace Lanmeria.EAP.RWS.Base
{
    public class BaseOpeningPage : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton BtnOpening1 { get; set; } = new global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton { ID = "BtnOpening1" };
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton BtnOpening2 { get; set; } = new global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton { ID = "BtnOpening2" };
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton BtnOpening3 { get; set; } = new global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton { ID = "BtnOpening3" };
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton BtnOpening4 { get; set; } = new global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton { ID = "BtnOpening4" };
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton BtnOpening5 { get; set; } = new global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton { ID = "BtnOpening5" };
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton BtnOpening6 { get; set; } = new global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton { ID = "BtnOpening6" };

        protected virtual void CollectControls()
        {
        }

    }
}
