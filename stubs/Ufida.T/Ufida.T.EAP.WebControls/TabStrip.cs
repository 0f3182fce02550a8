// Stand-in for Ufida.T.EAP.WebControls.TabStrip: the platform's a strip of tabs, rendered as a div.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Ufida.T.EAP.WebControls
{
    public class TabStrip : WebControl
    {
        public TabStrip() : base(HtmlTextWriterTag.Div)
        {
        }

        public System.Collections.Generic.List<dynamic> Tabs { get; set; }
        public bool MustRenderHtml { get; set; }
        public string Skin { get; set; }
        public string MultiPageID { get; set; }
        public int SelectedIndex { get; set; }
        public dynamic Align { get; set; }

        public string OnClientTabSelected { get; set; }

        public string OnClientTabSelecting { get; set; }

        public void AddStyle(string p0)
        {
            throw new System.NotImplementedException();
        }

        public bool ClickSelectedTab { get; set; }
    }
}
