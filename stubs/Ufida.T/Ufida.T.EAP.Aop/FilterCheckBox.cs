// Stand-in for Ufida.T.EAP.Aop.FilterCheckBox, which no part holds: written from its callers. A filter item whose control is
// a check box (an option of the search, no condition of its own).
using System;

namespace Ufida.T.EAP.Aop
{
    public class FilterCheckBox : FilterControl
    {
        public new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox SearcherControl1
        {
            get { return (global::Lanmeria.EAP.TSystem.Web.UI.WebControls.CheckBox)base.SearcherControl1; }
            set { base.SearcherControl1 = value; }
        }
    }
}
