// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlSelect, which no part holds: written from its callers.
using System;

namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlSelect : System.Web.UI.HtmlControls.HtmlSelect
    {
        public void AddStyle(string p0)
        {
            string style = Attributes["style"];
            Attributes["style"] = string.IsNullOrEmpty(style) ? p0 : style.TrimEnd(';') + ";" + p0;
        }
    }
}
