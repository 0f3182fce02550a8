// Stand-in for Lanmeria.EAP.RWS.Base.Results.ControlResult: the result that a mapped control becomes (see MapperInstance).
using System.Web.UI;

namespace Lanmeria.EAP.RWS.Base.Results
{
    public abstract class ControlResult : IControlResult
    {
        /// <summary>The control; an [AjaxMethod]'s answer gives it as its Id and Html.</summary>
        [Newtonsoft.Json.JsonIgnore]
        public Control Control { get; set; }

        /// <summary>The control's HTML, as rendered now.</summary>
        public string Html
        {
            get
            {
                var html = new System.IO.StringWriter();
                Control.RenderControl(new HtmlTextWriter(html));
                return html.ToString();
            }
        }

        /// <summary>The control's id.</summary>
        public virtual string Id
        {
            get { return Control == null ? null : Control.ID; }
        }

        /// <summary>The control, rendered as ASP.NET renders it, inside an element that names the result.</summary>
        public virtual void Render(HtmlTextWriter writer)
        {
            writer.AddAttribute("data-result", GetType().Name);
            writer.AddAttribute("data-control", Control.ID);
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            Control.RenderControl(writer);
            writer.RenderEndTag();
        }
    }
}
