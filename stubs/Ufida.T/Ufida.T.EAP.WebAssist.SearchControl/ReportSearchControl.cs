// Stand-in for Ufida.T.EAP.WebAssist.SearchControl.ReportSearchControl, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WebAssist.SearchControl
{
    public class ReportSearchControl : System.Web.UI.WebControls.WebControl
    {
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Height { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Width { get; set; }

        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }
    }
}
