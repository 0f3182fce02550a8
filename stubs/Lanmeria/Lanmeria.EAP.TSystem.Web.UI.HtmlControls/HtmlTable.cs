// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlTable, which no part holds: written from its callers.
using System;

namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlTable : System.Web.UI.HtmlControls.HtmlTable
    {
        public void AddStyle(string p0)
        {
            string style = Attributes["style"];
            Attributes["style"] = string.IsNullOrEmpty(style) ? p0 : style.TrimEnd(';') + ";" + p0;
        }
    }
}
