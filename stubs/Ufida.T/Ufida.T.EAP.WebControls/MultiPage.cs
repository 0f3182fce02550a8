// Stand-in for Ufida.T.EAP.WebControls.MultiPage: the platform's the pages that a tab strip switches between, rendered as a div.
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Ufida.T.EAP.WebControls
{
    public class MultiPage : Lanmeria.EAP.TSystem.Web.UI.WebControls.WebControl
    {
        public MultiPage() : base(HtmlTextWriterTag.Div)
        {
            PageViews = new PageViewCollection(this);
        }

        public int SelectedIndex { get; set; }
        /// <summary>The pages that it holds: its child controls, so that they run the page's lifecycle and render inside it
        /// in order.</summary>
        public PageViewCollection PageViews { get; private set; }

        public class PageViewCollection : System.Collections.ObjectModel.Collection<dynamic>
        {
            private readonly MultiPage owner;

            internal PageViewCollection(MultiPage owner)
            {
                this.owner = owner;
            }

            protected override void InsertItem(int index, dynamic item)
            {
                base.InsertItem(index, (object)item);
                owner.Controls.AddAt(index, (Control)item);
            }

            protected override void RemoveItem(int index)
            {
                owner.Controls.Remove((Control)this[index]);
                base.RemoveItem(index);
            }

            protected override void ClearItems()
            {
                foreach (object item in this)
                {
                    owner.Controls.Remove((Control)item);
                }
                base.ClearItems();
            }
        }

        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }

        public bool MustRenderHtml { get; set; }
    }
}
