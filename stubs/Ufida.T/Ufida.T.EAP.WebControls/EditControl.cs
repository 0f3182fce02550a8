// Stand-in for Ufida.T.EAP.WebControls.EditControl: the platform's edit box: a text input that holds a text and a value.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Ufida.T.EAP.WebControls
{
    public class EditControl : WebControl
    {
        public EditControl() : base(HtmlTextWriterTag.Input)
        {
        }

        public bool AllowEdit { get; set; } = true;

        public string Text { get; set; }

        public string Value { get; set; }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Text ?? string.Empty);
            if (!string.IsNullOrEmpty(Value))
            {
                writer.AddAttribute("data-value", Value);
            }
            if (!AllowEdit)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.ReadOnly, "readonly");
            }
            base.AddAttributesToRender(writer);
        }
    }
}
