// Stand-in for Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox: System.Web's TextBox, whose mode the platform names with its own enum.
namespace Lanmeria.EAP.TSystem.Web.UI.WebControls
{
    public class TextBox : System.Web.UI.WebControls.TextBox
    {
        /// <summary>The text box's style, by System.Web's or the platform's style names.</summary>
        public new CssStyleCollectionBridge Style
        {
            get { return new CssStyleCollectionBridge(base.Style); }
        }

        public new TextBoxMode TextMode
        {
            get { return (TextBoxMode)base.TextMode; }
            set { base.TextMode = (System.Web.UI.WebControls.TextBoxMode)value; }
        }

        public new AutoCompleteType AutoCompleteType
        {
            get { return (AutoCompleteType)base.AutoCompleteType; }
            set { base.AutoCompleteType = (System.Web.UI.WebControls.AutoCompleteType)value; }
        }

        public new global::Lanmeria.EAP.TSystem.Web.UI.ClientIDMode ClientIDMode
        {
            get { return (global::Lanmeria.EAP.TSystem.Web.UI.ClientIDMode)base.ClientIDMode; }
            set { base.ClientIDMode = (System.Web.UI.ClientIDMode)value; }
        }

        public void AddStyle(string p0)
        {
            Lanmeria.EAP.RWS.Base.Hosting.StyleAttribute.Add(Attributes, p0);
        }
    }
}
