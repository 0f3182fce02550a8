// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlTextArea, which no part holds: written from its callers.
using System;

namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlTextArea : System.Web.UI.HtmlControls.HtmlTextArea
    {
        public void AddStyle(string p0)
        {
            string style = Attributes["style"];
            Attributes["style"] = string.IsNullOrEmpty(style) ? p0 : style.TrimEnd(';') + ";" + p0;
        }
    }
}
