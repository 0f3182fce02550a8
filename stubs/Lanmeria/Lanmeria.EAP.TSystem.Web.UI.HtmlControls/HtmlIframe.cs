// Stand-in for Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlIframe: an <iframe> element. Mono's System.Web has no
// HtmlIframe, so it is the generic html control of that tag.
using System;

namespace Lanmeria.EAP.TSystem.Web.UI.HtmlControls
{
    public class HtmlIframe : System.Web.UI.HtmlControls.HtmlGenericControl
    {
        public HtmlIframe() : base("iframe")
        {
        }

        public string Src
        {
            get { return Attributes["src"]; }
            set { Attributes["src"] = value; }
        }

        /// <summary>Adds declarations ("name:value;...") to the element's style.</summary>
        public void AddStyle(string p0)
        {
            Attributes["style"] = (Attributes["style"] ?? string.Empty) + p0;
        }
    }
}
