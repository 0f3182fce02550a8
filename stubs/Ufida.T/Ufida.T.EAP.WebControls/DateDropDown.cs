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

        /// <summary>The box's date: a DateTime (DateTime.MinValue where the box holds none) or its text.</summary>
        public DateValue Value
        {
            get { return new DateValue(Text); }
            set { Text = value.ToString(); }
        }

        public string OnValueChange { get; set; }

        public DateTime? Date { get; set; }
    }
}
