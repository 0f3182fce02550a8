// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlTable, which no part holds: written from its callers.
using System;

namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlTable : System.Web.UI.HtmlControls.HtmlTable
    {
        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }
    }
}
