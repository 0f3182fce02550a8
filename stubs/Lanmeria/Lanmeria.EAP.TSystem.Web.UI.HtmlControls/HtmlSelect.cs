// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlSelect, which no part holds: written from its callers.
using System;

namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlSelect : System.Web.UI.HtmlControls.HtmlSelect
    {
        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }
    }
}
