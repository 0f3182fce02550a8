// Stand-in for Ufida.T.EAP.WebControls.EditControl: the platform's edit box: a text input that holds a text and a value.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Ufida.T.EAP.WebControls
{
    public class EditControl : Lanmeria.EAP.TSystem.Web.UI.WebControls.WebControl
    {
        public EditControl() : base(HtmlTextWriterTag.Input)
        {
        }

        /// <summary>An edit control of another tag (a combo box is a select).</summary>
        protected EditControl(HtmlTextWriterTag tag) : base(tag)
        {
        }

        public bool AllowEdit { get; set; } = true;

        /// <summary>Whether the box can't be edited (the opposite of AllowEdit).</summary>
        public bool ReadOnly
        {
            get { return !AllowEdit; }
            set { AllowEdit = !value; }
        }

        public string Text { get; set; }

        public string Value { get; set; } = string.Empty;

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            if (WebTagKey != HtmlTextWriterTag.Input)
            {
                base.AddAttributesToRender(writer);
                return;
            }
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
