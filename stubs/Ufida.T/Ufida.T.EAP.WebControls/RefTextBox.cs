// Stand-in for Ufida.T.EAP.WebControls.RefTextBox: the platform's reference box: an edit box whose value is picked from a data source.
using System.Web.UI;

namespace Ufida.T.EAP.WebControls
{
    public class RefTextBox : EditControl
    {
        public string RefDataSource { get; set; }

        public bool RefAddButtonVisible { get; set; }

        public bool OpenCheck { get; set; }

        public string OnRefClicked { get; set; }

        public string OnRefChanged { get; set; }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute("data-ref", RefDataSource ?? string.Empty);
            base.AddAttributesToRender(writer);
        }

        public string RefPage { get; set; }
        public string RefObject { get; set; }
        public string RefWhere { get; set; }
        public bool RefCategoryTreeVisible { get; set; }

        /// <summary>Gives the box an attribute for its script (e.g. NotGetObject: keep the text and value, fetch no object).</summary>
        public void AddExtendAttribute(string p0, bool p1)
        {
            Attributes[p0] = p1 ? "true" : "false";
        }

        public string OnRefClick { get; set; }
        public string RefShowField { get; set; }
        public bool ReadOnly { get; set; }
    }
}
