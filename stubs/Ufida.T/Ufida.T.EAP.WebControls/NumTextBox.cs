// Stand-in for Ufida.T.EAP.WebControls.NumTextBox, which no part holds: the platform's number box, an input that holds a
// number (its attributes give the number's precision and format to the browser).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Ufida.T.EAP.WebControls
{
    public class NumTextBox : System.Web.UI.WebControls.TextBox
    {
        public string NegativeFormatColor { get; set; }

        public new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Width
        {
            get { return base.Width; }
            set { base.Width = value; }
        }

        public new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Height
        {
            get { return base.Height; }
            set { base.Height = value; }
        }

        public double Value
        {
            get { double value; return double.TryParse(Text, NumberStyles.Any, CultureInfo.InvariantCulture, out value) ? value : 0; }
            set { Text = value.ToString(CultureInfo.InvariantCulture); }
        }

        public string OnValueChange { get; set; }
        public int Number { get; set; }

        public void AddExtendAttribute(string p0, string p1)
        {
            Attributes[p0] = p1;
        }

        public bool AllowEdit { get; set; }

        public new int TabIndex
        {
            get { return base.TabIndex; }
            set { base.TabIndex = (short)value; }
        }
    }
}
