// Stand-in for Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult: the text that replaces the element with the given Id.
using System.Web.UI;

namespace Lanmeria.EAP.RWS.Base.Results
{
    public class ReplaceTextResult : IControlResult
    {
        public string Id { get; set; }

        /// <summary>The pages give strings and plain values (a flag, a number): rendered as their text.</summary>
        public object Text { get; set; }

        public virtual void Render(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Id, Id);
            writer.AddAttribute("data-result", "ReplaceText");
            writer.RenderBeginTag(HtmlTextWriterTag.Span);
            writer.WriteEncodedText(System.Convert.ToString(Text) ?? string.Empty);
            writer.RenderEndTag();
            writer.WriteLine();
        }
    }
}
