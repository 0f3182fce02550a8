// Stand-in for Ufida.T.EAP.WebControls.TextComboBox, which no part holds: a text box whose list the browser drops down
// (BeforeDropDown names the script that fills it).
using System;

namespace Ufida.T.EAP.WebControls
{
    public class TextComboBox : System.Web.UI.WebControls.TextBox
    {
        public string BeforeDropDown { get; set; }

        protected override void AddAttributesToRender(System.Web.UI.HtmlTextWriter writer)
        {
            if (!string.IsNullOrEmpty(BeforeDropDown))
            {
                writer.AddAttribute("beforeDropDown", BeforeDropDown);
            }
            base.AddAttributesToRender(writer);
        }
    }
}
