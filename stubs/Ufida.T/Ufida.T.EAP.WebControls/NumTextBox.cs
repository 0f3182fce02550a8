// Stand-in for Ufida.T.EAP.WebControls.NumTextBox, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.WebControls
{
    public class NumTextBox
    {
        public string ID { get; set; }
        public string NegativeFormatColor { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Width { get; set; }
        public Dictionary<string, dynamic> Attributes { get; set; }
        public double Value { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit Height { get; set; }
        public string OnValueChange { get; set; }
        public bool ReadOnly { get; set; }
        public int Number { get; set; }

        public void AddExtendAttribute(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public bool AllowEdit { get; set; }
        public int TabIndex { get; set; }
    }
}
