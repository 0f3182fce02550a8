// Stand-in for Ufida.T.EAP.WebControls.DropDownComboList: the platform's the drop-down panel that a combo box opens, rendered as a div.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Ufida.T.EAP.WebControls
{
    public class DropDownComboList : WebControl
    {
        public DropDownComboList() : base(HtmlTextWriterTag.Div)
        {
        }

        public bool ShowAddButton { get; set; }

        public bool ShowEditButton { get; set; }
        public bool ShowFindButton { get; set; }

        public string RefControlID { get; set; }

        public int DropDownWidth { get; set; }

        /// <summary>Adds CSS declarations ("name: value; ...") to the panel's style.</summary>
        public void AddStyle(string style)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, style);
        }
    }
}
