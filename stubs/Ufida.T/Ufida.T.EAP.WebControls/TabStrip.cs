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

        /// <summary>The tabs that it holds, rendered inside it in order.</summary>
        public System.Collections.Generic.List<dynamic> Tabs { get; set; } = new System.Collections.Generic.List<dynamic>();

        protected override void RenderContents(HtmlTextWriter writer)
        {
            base.RenderContents(writer);
            foreach (object item in Tabs)
            {
                Control control = item as Control;
                if (control != null)
                {
                    control.RenderControl(writer);
                }
            }
        }
        public bool MustRenderHtml { get; set; }
        public string Skin { get; set; }
        public string MultiPageID { get; set; }
        public int SelectedIndex { get; set; }
        public dynamic Align { get; set; }

        public string OnClientTabSelected { get; set; }

        public string OnClientTabSelecting { get; set; }

        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }

        public bool ClickSelectedTab { get; set; }

        private dynamic selectedTab;

        /// <summary>The tab selected: as set, else the first of its tabs whose Selected is set.</summary>
        public dynamic SelectedTab
        {
            get { return selectedTab ?? System.Linq.Enumerable.FirstOrDefault(Tabs, t => t is Tab && ((Tab)t).Selected); }
            set { selectedTab = value; }
        }
    }
}
