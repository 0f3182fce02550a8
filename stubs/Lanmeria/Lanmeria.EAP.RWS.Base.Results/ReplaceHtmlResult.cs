// Stand-in for Lanmeria.EAP.RWS.Base.Results.ReplaceHtmlResult, which no part holds: the HTML of a control of the page, as
// rendered now, that replaces the element of the control's id.
using System;

namespace Lanmeria.EAP.RWS.Base.Results
{
    public class ReplaceHtmlResult : IControlResult
    {
        public string Id { get; set; }

        /// <summary>The control's HTML.</summary>
        public string Html { get; set; }

        public void Render(System.Web.UI.HtmlTextWriter writer)
        {
            writer.Write(Html);
        }

        /// <summary>Takes the control's id and renders it.</summary>
        public void InjectFrom(object gridDoc1)
        {
            var control = (System.Web.UI.Control)gridDoc1;
            var html = new System.IO.StringWriter();
            control.RenderControl(new System.Web.UI.HtmlTextWriter(html));
            Id = control.ID;
            Html = html.ToString();
        }
    }
}
