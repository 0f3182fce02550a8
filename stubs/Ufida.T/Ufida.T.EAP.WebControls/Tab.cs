// Stand-in for Ufida.T.EAP.WebControls.Tab: the platform's one tab of a tab strip, rendered as a div; it shows the page
// view of its PageViewID.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Ufida.T.EAP.WebControls
{
    public class Tab : WebControl
    {
        public Tab() : base(HtmlTextWriterTag.Div)
        {
        }

        public string Text { get; set; }
        public string Value { get; set; }
        public string PageViewID { get; set; }

        public bool Selected { get; set; }

        private dynamic pageView;

        /// <summary>The page view that the tab shows: as set, else the one of the page being served whose ID is PageViewID.</summary>
        public dynamic PageView
        {
            get { return pageView ?? Find(System.Web.HttpContext.Current == null ? null : System.Web.HttpContext.Current.Handler as Control, PageViewID); }
            set { pageView = value; }
        }

        private static Control Find(Control parent, string id)
        {
            if (parent == null || string.IsNullOrEmpty(id))
            {
                return null;
            }
            foreach (Control child in parent.Controls)
            {
                Control found = child.ID == id ? child : Find(child, id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>A tab of the text, with the value (the id of what it shows).</summary>
        public Tab(string p0, string iD) : this()
        {
            Text = p0;
            Value = iD;
        }

        public Tab(string p0) : this()
        {
            Text = p0;
        }

        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }
    }
}
