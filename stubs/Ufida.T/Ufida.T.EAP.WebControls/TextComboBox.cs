// Stand-in for Ufida.T.EAP.WebControls.TextComboBox, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WebControls
{
    public class TextComboBox : global::Lanmeria.EAP.TSystem.Web.UI.Control
    {
        public string ID { get; set; }
        public string BeforeDropDown { get; set; }

        public System.Collections.Generic.Dictionary<string, dynamic> Attributes { get; set; }
    }
}
