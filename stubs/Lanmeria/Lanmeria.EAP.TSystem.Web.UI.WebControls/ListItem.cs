// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.ListItem: a handle on one of System.Web's list items, which it converts into and from.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class ListItem
    {
        private readonly System.Web.UI.WebControls.ListItem item;

        public ListItem() : this(new System.Web.UI.WebControls.ListItem())
        {
        }

        public ListItem(string text) : this(new System.Web.UI.WebControls.ListItem(text))
        {
        }

        public ListItem(string text, string value) : this(new System.Web.UI.WebControls.ListItem(text, value))
        {
        }

        private ListItem(System.Web.UI.WebControls.ListItem item)
        {
            this.item = item;
        }

        public string Text
        {
            get { return item.Text; }
            set { item.Text = value; }
        }

        public string Value
        {
            get { return item.Value; }
            set { item.Value = value; }
        }

        public bool Selected
        {
            get { return item.Selected; }
            set { item.Selected = value; }
        }

        public bool Enabled
        {
            get { return item.Enabled; }
            set { item.Enabled = value; }
        }

        public System.Web.UI.AttributeCollection Attributes
        {
            get { return item.Attributes; }
        }

        public static implicit operator System.Web.UI.WebControls.ListItem(ListItem item)
        {
            return item == null ? null : item.item;
        }

        public static implicit operator ListItem(System.Web.UI.WebControls.ListItem item)
        {
            return item == null ? null : new ListItem(item);
        }

        public override string ToString()
        {
            return item.ToString();
        }
    }
}
