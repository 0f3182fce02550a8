// Stand-in for Ufida.T.EAP.Aop.FilterCheckBox, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class FilterCheckBox
    {
        public global::Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox SearcherControl1 { get; set; }
    }
}
