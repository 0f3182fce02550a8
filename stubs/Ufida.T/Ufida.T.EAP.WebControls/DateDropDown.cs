// Stand-in for Ufida.T.EAP.WebControls.DateDropDown, which no part holds: the platform's date box, an input that holds
// a date (its attributes give the date's format to the browser).
using System;

namespace Ufida.T.EAP.WebControls
{
    public class DateDropDown : System.Web.UI.WebControls.TextBox
    {
        public new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Width
        {
            get { return base.Width; }
            set { base.Width = value; }
        }

        public DateTime Value
        {
            get { DateTime value; return DateTime.TryParse(Text, out value) ? value : DateTime.MinValue; }
            set { Text = value.ToString("yyyy-MM-dd"); }
        }

        public string OnValueChange { get; set; }

        public DateTime? Date { get; set; }
    }
}
