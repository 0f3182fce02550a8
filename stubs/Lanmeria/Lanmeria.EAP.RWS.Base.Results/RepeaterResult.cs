// Stand-in for Lanmeria.EAP.RWS.Base.Results.RepeaterResult: the items that a repeater with the given Id shows, rendered
// as a list of their text.
using System.Web.UI;

namespace Lanmeria.EAP.RWS.Base.Results
{
    public class RepeaterResult : IControlResult
    {
        public string Id { get; set; }
        public System.Collections.IEnumerable DataSource { get; set; }

        public virtual void Render(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Id, Id);
            writer.AddAttribute("data-result", "Repeater");
            writer.RenderBeginTag(HtmlTextWriterTag.Ul);
            if (DataSource != null)
            {
                foreach (object item in DataSource)
                {
                    writer.RenderBeginTag(HtmlTextWriterTag.Li);
                    writer.WriteEncodedText(System.Convert.ToString(item) ?? string.Empty);
                    writer.RenderEndTag();
                }
            }
            writer.RenderEndTag();
            writer.WriteLine();
        }
    }
}
