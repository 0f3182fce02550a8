// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.ListBox, which no part holds: written from its callers.
using System;

namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class ListBox : System.Web.UI.WebControls.ListBox
    {
        public bool MustRenderHtml { get; set; }

        public new ListSelectionMode SelectionMode
        {
            get { return (ListSelectionMode)base.SelectionMode; }
            set { base.SelectionMode = (System.Web.UI.WebControls.ListSelectionMode)value; }
        }

        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }
    }
}
