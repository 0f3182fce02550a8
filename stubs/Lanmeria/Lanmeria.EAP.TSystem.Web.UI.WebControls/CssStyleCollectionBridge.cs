// The bridge between System.Web's style collection and the platform's: a TSystem control's Style, read and written by
// System.Web's or the platform's HtmlTextWriterStyle or by name, kept in the control's own System.Web collection.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class CssStyleCollectionBridge
    {
        private readonly System.Web.UI.CssStyleCollection style;

        public CssStyleCollectionBridge(System.Web.UI.CssStyleCollection style)
        {
            this.style = style;
        }

        public string this[string key]
        {
            get { return style[key]; }
            set { style[key] = value; }
        }

        public string this[System.Web.UI.HtmlTextWriterStyle key]
        {
            get { return style[key]; }
            set { style[key] = value; }
        }

        public string this[global::Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle key]
        {
            get { return style[(System.Web.UI.HtmlTextWriterStyle)key]; }
            set { style[(System.Web.UI.HtmlTextWriterStyle)key] = value; }
        }

        public int Count
        {
            get { return style.Count; }
        }

        public System.Collections.ICollection Keys
        {
            get { return style.Keys; }
        }

        public string Value
        {
            get { return style.Value; }
            set { style.Value = value; }
        }

        public void Add(string key, string value)
        {
            style.Add(key, value);
        }

        public void Add(System.Web.UI.HtmlTextWriterStyle key, string value)
        {
            style.Add(key, value);
        }

        public void Add(global::Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle key, string value)
        {
            style.Add((System.Web.UI.HtmlTextWriterStyle)key, value);
        }

        public void Remove(string key)
        {
            style.Remove(key);
        }

        public void Remove(System.Web.UI.HtmlTextWriterStyle key)
        {
            style.Remove(key);
        }

        public void Remove(global::Lanmeria.EAP.TSystem.Web.UI.HtmlTextWriterStyle key)
        {
            style.Remove((System.Web.UI.HtmlTextWriterStyle)key);
        }

        public void Clear()
        {
            style.Clear();
        }

        public static implicit operator System.Web.UI.CssStyleCollection(CssStyleCollectionBridge bridge)
        {
            return bridge == null ? null : bridge.style;
        }
    }
}
