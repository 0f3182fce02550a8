// Stand-in for Ufida.T.EAP.WebControls.RefComboBox: the platform's combo box over the items of an enumeration.
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Ufida.T.EAP.Domains;

namespace Ufida.T.EAP.WebControls
{
    public class RefComboBox : WebControl
    {
        public RefComboBox() : base(HtmlTextWriterTag.Select)
        {
        }

        public List<EnumItem> EnumItems { get; set; }

        public string EnumName { get; set; }

        public string DropDownPanelID { get; set; }

        public bool AllowAdd { get; set; }

        public string OnRefChanged { get; set; }

        public string Text { get; set; }

        public string Value { get; set; }

        public string Code { get; set; }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            base.AddAttributesToRender(writer);
        }

        /// <summary>One option an item, the item whose Id is the Value selected.</summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (EnumItem item in EnumItems ?? new List<EnumItem>())
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Value, item.Id ?? string.Empty);
                if (item.Id == Value)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
                }
                writer.RenderBeginTag(HtmlTextWriterTag.Option);
                writer.WriteEncodedText(item.Name ?? string.Empty);
                writer.RenderEndTag();
            }
        }
    }
}
