// Stand-in for Ufida.T.SM.SMWebControls.UFTong.BusinessDiagram.BusinessDiagram, the business diagram control (a renderer
// that draws the named diagram of its XML file, which is not in this repository): a div that names the diagram and file.
using System.Web.UI;

namespace Ufida.T.SM.SMWebControls.UFTong.BusinessDiagram
{
    public class BusinessDiagram : System.Web.UI.WebControls.WebControl
    {
        public BusinessDiagram() : base(HtmlTextWriterTag.Div)
        {
        }

        public string ConfigPath { get; set; }
        public bool MustRenderHtml { get; set; }
        public string DiagramName { get; set; }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute("data-config", ConfigPath);
            writer.AddAttribute("data-diagram", DiagramName ?? "");
        }
    }
}
